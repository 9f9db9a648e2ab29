/*
 * Named font styles, with implicit values 0 through 7.
 */
using UnityEngine;

public enum FontType
{
	BlackSemiSmall,
	ChatText,
	LightNormal,
	LightSmall,
	BlackSmall,
	BlackTiny,
	LightNormalNowrap,
    BlackSemiTiny,
}
