using UnityEngine;

/// <summary>
/// AutoFollow is 0 and is the default value.
/// </summary>
public enum FollowType
{
	AutoFollow, //camera moves to whatever is visible
	JumpToUnit, //camera jumps immediately when a unit is visible, but then lingers there
	NoFollow,
}
