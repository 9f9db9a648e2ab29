/*
 * Visibility states, including a seen-without-vision variant that bots can still shoot from.
 */
using UnityEngine;

public enum FogOfWarState
{
	NeverSeen,
	SeenButNoCurrentVision,
	CurrentVision,
    SeenButNoCurrentVisionButBotsCanShootYouFromIt
}
