/*
 * Lists the goals that can end a mission: destroying a specific target, killing all enemies or
 * bosses, saving hostages, or standing next to a named facility. Values are implicit from None at
 * 0, so Length is 17.
 */
using UnityEngine;

//NOTE!!! Consider: GameRepStorage.LoadMissionFromMap
public enum MissionVictoryConditionType
{
    None,
	ReactorDestroyed,
	AllEnemiesDestroyed,
	InvincibleRobotControlComputerDestroyed,
	AllBossesDestroyed,
	StandingNextToArmory,
	StandingNextToConstructionVehicle,
	RobotCommandComputerDestroyed,
	StandingNextToPartsFabricator,
	StandingNextToScienceStation,
	HostagesSaved,
	RobotFabricationMachineDestroyed,
	StandingNextToShieldworks,
	StandingNextToReactorFabricator,
	StandingNextToPropulsionLab,
	LargeFuelDepotTankDestroyed,
	StandingNextToBahamutDevice,
	Length
}
