/*
 * Mission map kinds: Standard is the only one besides None; Length is 2.
 */
using UnityEngine;

public enum MissionMapType
{
    None,
    Standard,

    Length
}
