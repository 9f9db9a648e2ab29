using UnityEngine;

/// <summary>
/// RobotArmy does not cover player-added units, so those need a check of their own.
/// </summary>
public enum FactionOwnership
{
	None,
	PlayerSquad,
	RobotArmy, //excludes player additions
	ThirdPartyAggressors,
}
