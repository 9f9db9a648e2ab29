/// <summary>
/// Lists the effects a module can apply: stat increases (some exo-wide), AOE shape types,
/// robot-only effects, and disabling movement or attack. The Deprecated_DoNotReuse entries hold
/// their positions so later members keep their implicit numbers. Removing them would shift every
/// value after them. Length is 36.
/// </summary>
public enum ModuleEffectType
{
    None,
	IncreaseAmmoCapacity,
	IncreaseAreaOfEffect,
	IncreaseMaxStoredStealthTurns,
	Deprecated_DoNotReuse_1,
	Deprecated_DoNotReuse_3,
	IncreaseAttackRange,
	IncreaseSensorRange,
	IncreaseMaxHealth,
	IncreaseAutohealPerTurn,
	Deprecated_DoNotReuse_2,
	IncreaseDamageReduction,
	IncreaseAttackPower,
	IncreaseMaxHackingPoints,
	ReducesSystemPowerUsage,
	IncreaseAttackPower_ExoWide,
	IncreaseAllShieldStats_ExoWide,
	IncreaseAllPropulsionStats_ExoWide,
	IncreasePowerGeneration,
	IncreaseAllComputerStats_ExoWide,
	IncreaseTrapAvoidanceLevel,
	IncreaseVirusLevel,
	IncreaseSelfDestructionLevel,
	AOEType_Diagonal,
	AOEType_Line,
	AOEType_Radial,
	IncreaseMaxSentryTurretPoints,
	IncreaseMaxMineLayerPoints,
	MissesEveryXShots,
	RobotOnly_ExtraActions,
	IncreaseAlertCausingRange,
	Deprecated_DoNotReuse_4,
	IncreaseAttackPowerCumulative,
	MovementDisabled,
	AttackDisabled,
	RobotOnly_InvisibleMoreThanXDistanceFromExo,

	Length

}
