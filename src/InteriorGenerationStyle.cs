/*
 * Names the layout styles for generating interior maps. They range from general shapes such as
 * caverns, worm tunnels and towns to Mission_ styles named after a mission type. Values are
 * implicit from None at 0, so Length is 44, and inserting a member renumbers every member after
 * it.
 */
using UnityEngine;

public enum InteriorGenerationStyle
{
	None,
	EvilRoom,
	BasicMission,
	BlockadeMission,
	Basement,
	SwitchRoom,
	InteriorNPCRescue,
	InteriorLavaEscape,
	InteriorJourneyToPerfection,
	InteriorForAnachronism,
	LieutenantClimbingRoom,
	WindyMap,
	WindyMapWithSpokes,
	WindyMapFatAndOpen,
	Cavernous,
	WormTunnels,
	Mission_OfficeBuilding,
	Mission_Hacker,
	Mission_Firefight,
	Mission_Armory,
	Mission_Salvage,
	Mission_Overdrive,
	Xes,
	Mission_Outrun,
	Mission_RobotCommand,
	Town,
	InverseTown,
	CrazyOverlap,
	Ringland,
	Mission_Blockade,
	Mission_Defense,
	Mission_PartsFabricator,
	WildernessClusters,
	Mission_ScienceLab,
	Mission_TrainingGround,
	Mission_Destruction,
	Mission_Hostage,
	Mission_ReactorFab,
	Mission_Shieldworks,
	Mission_PropulsionLab,
	Mission_Assassination,
	Mission_Factory,
	Mission_FuelDepot,
	Mission_Bahamut,

	Length

}
