/// <summary>
/// How an ability travels in multiplayer (QueuedAbilityUse routes by it).
/// </summary>
public enum AbilityMultiplayerModelType
{
	/// <summary>
	/// Value 0, so an AbilityMultiplayerModelType left at its default reads as NotApplicable, which
	/// is neither of the two routes described below. LocalOnly is 1 and HostGeneratesResultForAll
	/// is 2.
	/// </summary>
	NotApplicable,
	/// <summary>Runs only in the process that queued it; nothing is sent.</summary>
	LocalOnly,
	/// <summary>A client's use is a request: the host executes it, generating the result, and every
	/// client replays that result.</summary>
	HostGeneratesResultForAll
}
/// <summary>
/// Numbers each ability, starting at None = 0, so a default value names no ability. Length comes
/// last with value 44, one past the final real member, and so gives the count to anything sized or
/// looped by it. The _Deprecated members still hold their slots; removing one, such as
/// EchoAdminCommand_Deprecated at 5, would shift every later member down by one.
/// </summary>
public enum AbilityType
{
	None,
	PlayExitCrossChunkEffectFromMainMenu,
	QuitGame,
	QuitGameAndExitToOS,
	ProcessDisconnectionOfPlayer,
	EchoAdminCommand_Deprecated,
	StartTextInterjection_Deprecated,
	EndTextInterjection_Deprecated,
	SendActionReplays,
	BlindlyCreateEntityForFactionOnTile_Deprecated,
	DeclareMissionDefeat,
	DeclareMissionVictory,
	SpawnEntityAtRandomLocation_Deprecated,
	RemoveGameEntityFromAI,
	RenamePlayer,
	DirectMovementOrderFromPlayer_Deprecated,
	KeyDirectionalMovementOrderFromPlayer_Deprecated,
	KeySingleTileMovementOrderFromPlayer,
	WaitOrderFromPlayer,
	/// <summary>
	/// The two direct attack orders are adjacent here, 19 for the ground shot and 20 for the direct
	/// shot. ActionReplayType numbers its AttackTile members 2 and 7, so values cannot be carried
	/// from one enum to the other by casting.
	/// </summary>
	DirectAttackOrderFromPlayer_GroundShot,
	DirectAttackOrderFromPlayer_DirectShot,
	DirectHackOrderFromPlayer,
	StartSwitchToExo,
	StartMissionAtCityMapNode,
	DeclareCampaignDefeat,
	DeclareCampaignVictory,
	GrantRandomSystemPart,
	InstallSystemModule,
	TransformExoIntoEpicVersion,
	ArchivePart,
	UnarchivePart,
	Whistle,
	ToggleStealth,
	PutItemInLayaway,
	RemoveItemFromLayaway,
	PopulateBuyableItem,
	BuyItem,
	SellItem,
	DoHacking,
	Virus,
	SelfDestruct,
	DeploySentryTurret,
	DeployMine,
	ElapseDays,
	Length
}
/// <summary>
/// Unknown is 0, so a result that was never assigned reads as Unknown, not as Success, which is 1.
/// The remaining members run from ExceptionOccurredDoNotEchoUnderAnyCircumstances = 2 to
/// StoreIndexIsOnLayaway = 41, and no Length member counts them.
/// </summary>
public enum AbilityUseResultType
{
	Unknown,
	Success,
	ExceptionOccurredDoNotEchoUnderAnyCircumstances,
	DeferExecution,
	NotSupposedToFinishExecution,
	UnspecifiedErrorTypeThatShouldBeReplacedWithSomethingReal,
	/// <summary>
	/// From EntityNotFound (6) onward the members are grouped by their name prefix: entity, second
	/// entity, system, module, exo, tile, city map node, then mission, process and store
	/// conditions.
	/// </summary>
	EntityNotFound,
	EntityAlreadyMoved,
	EntityAlreadyActed,
	EntityCannotPathThere,
	EntityHasNoLineOfSight,
	EntityActionPointsInsufficient,
	EntityHasNoTile,
	EntityCannotEnterTile,
	SecondEntityNotFound,
	SystemNotFound,
	SystemAttackPowerZero,
	SystemAttackRangeZero,
	SystemAmmoInsufficient,
	ModuleNotFound,
	ModuleTooExpensive,
	ExoNotFound,
	ExoAlreadyControlled,
	ExoAlreadyUpgraded,
	ExoNotPowerBalanced,
	SecondExoNotFound,
	ModuleSlotNotFound,
	WorldMapTileNotFound,
	WorldMapTileIsNotDoor,
	WorldMapTileCannotBePlacedThere,
	TrialExceeded,
	CityMapNodeNotFound,
	CityMapNodeHasNoMission,
	CityMapNodeCompleted,
	CiityMapNodeInFog,
	MissionInProgress,
	CampaignOver,
	ProcessLacksDevPermissions,
	PlayerCannotAddActionReplay,
	ActionIsNotValidToExecute,
	StoreIndexInvalid,
	StoreIndexIsOnLayaway
}
/// <summary>
/// Lists each achievement condition once, without difficulty. AchievementType repeats these
/// conditions in the same order, expands some of them by exo kind or commander, and then gives each
/// one five difficulty steps. None is 0.
/// </summary>
public enum AchievementBaseType
{
	None,
	WinMissionWithOnlyExo,
	WinMissionWithoutUsingStealth,
	WinMissionWithoutUsingStandardWeapon,
	WinCampaignWithoutEpicExos,
	WinCampaignWithOnlyExoType,
	WinCampaignWithoutTakingHQDamage,
	WinCampaignWithoutLosingAnyExos,
	WinCampaign,
	WinCampaignWithCommander,
	DoAllAssassinationsInMissionWithPistol,
	WinHostageMissionWithoutLosingACryopod,
	Destroy20BotsInOneAction,
	Destroy50BotsInOneAction,
	Destroy100BotsInOneAction,
	WinCampaignOnIronman,
	WinCampaignWithDeadIsDead,
	WinCampaignWithOnYourToes,
	WinCampaignWithWhoDesignedThisCircuit,
	WinCampaignWithThreeOrFewerExos,
	WinCampaignWithTwoOrFewerExos,
	WinCampaignWithSingleExoOfType,
	WinCampaignWithBothDeadIsDeadAndIronman,
	WinCampaignWithBothOnYourToesAndIronman,
	WinCampaignWithBothWhoDesignedThisCircuitAndIronman
}
/// <summary>
/// Bronze is 0, so a default level is Bronze; there is no None member to mark an absent level.
/// </summary>
public enum AchievementLevel
{
	Bronze,
	Silver,
	Gold
}
/// <summary>
/// Each condition takes five consecutive values ordered Casual, Easy, Medium, Hard, Expert, so the
/// difficulty is the offset from the group's Casual member. For example, WinCampaign_Casual is 86
/// and WinCampaign_Expert is 90. None is 0 and Length is 221, which gives 220 achievements.
/// </summary>
public enum AchievementType
{
	None,
	/// <summary>
	/// In this group and in WinCampaignWithOnlyExoType the exo kinds run Assault, Siege, Sniper,
	/// Ninja, Brawler, Science, with five difficulties each. So WinMissionWithOnlyExo_Siege_Casual
	/// is 1 + 5 = 6.
	/// </summary>
	WinMissionWithOnlyExo_Assault_Casual,
	WinMissionWithOnlyExo_Assault_Easy,
	WinMissionWithOnlyExo_Assault_Medium,
	WinMissionWithOnlyExo_Assault_Hard,
	WinMissionWithOnlyExo_Assault_Expert,
	WinMissionWithOnlyExo_Siege_Casual,
	WinMissionWithOnlyExo_Siege_Easy,
	WinMissionWithOnlyExo_Siege_Medium,
	WinMissionWithOnlyExo_Siege_Hard,
	WinMissionWithOnlyExo_Siege_Expert,
	WinMissionWithOnlyExo_Sniper_Casual,
	WinMissionWithOnlyExo_Sniper_Easy,
	WinMissionWithOnlyExo_Sniper_Medium,
	WinMissionWithOnlyExo_Sniper_Hard,
	WinMissionWithOnlyExo_Sniper_Expert,
	WinMissionWithOnlyExo_Ninja_Casual,
	WinMissionWithOnlyExo_Ninja_Easy,
	WinMissionWithOnlyExo_Ninja_Medium,
	WinMissionWithOnlyExo_Ninja_Hard,
	WinMissionWithOnlyExo_Ninja_Expert,
	WinMissionWithOnlyExo_Brawler_Casual,
	WinMissionWithOnlyExo_Brawler_Easy,
	WinMissionWithOnlyExo_Brawler_Medium,
	WinMissionWithOnlyExo_Brawler_Hard,
	WinMissionWithOnlyExo_Brawler_Expert,
	WinMissionWithOnlyExo_Science_Casual,
	WinMissionWithOnlyExo_Science_Easy,
	WinMissionWithOnlyExo_Science_Medium,
	WinMissionWithOnlyExo_Science_Hard,
	WinMissionWithOnlyExo_Science_Expert,
	WinMissionWithoutUsingStealth_Casual,
	WinMissionWithoutUsingStealth_Easy,
	WinMissionWithoutUsingStealth_Medium,
	WinMissionWithoutUsingStealth_Hard,
	WinMissionWithoutUsingStealth_Expert,
	WinMissionWithoutUsingStandardWeapon_Casual,
	WinMissionWithoutUsingStandardWeapon_Easy,
	WinMissionWithoutUsingStandardWeapon_Medium,
	WinMissionWithoutUsingStandardWeapon_Hard,
	WinMissionWithoutUsingStandardWeapon_Expert,
	WinCampaignWithoutEpicExos_Casual,
	WinCampaignWithoutEpicExos_Easy,
	WinCampaignWithoutEpicExos_Medium,
	WinCampaignWithoutEpicExos_Hard,
	WinCampaignWithoutEpicExos_Expert,
	WinCampaignWithOnlyExoType_Assault_Casual,
	WinCampaignWithOnlyExoType_Assault_Easy,
	WinCampaignWithOnlyExoType_Assault_Medium,
	WinCampaignWithOnlyExoType_Assault_Hard,
	WinCampaignWithOnlyExoType_Assault_Expert,
	WinCampaignWithOnlyExoType_Siege_Casual,
	WinCampaignWithOnlyExoType_Siege_Easy,
	WinCampaignWithOnlyExoType_Siege_Medium,
	WinCampaignWithOnlyExoType_Siege_Hard,
	WinCampaignWithOnlyExoType_Siege_Expert,
	WinCampaignWithOnlyExoType_Sniper_Casual,
	WinCampaignWithOnlyExoType_Sniper_Easy,
	WinCampaignWithOnlyExoType_Sniper_Medium,
	WinCampaignWithOnlyExoType_Sniper_Hard,
	WinCampaignWithOnlyExoType_Sniper_Expert,
	WinCampaignWithOnlyExoType_Ninja_Casual,
	WinCampaignWithOnlyExoType_Ninja_Easy,
	WinCampaignWithOnlyExoType_Ninja_Medium,
	WinCampaignWithOnlyExoType_Ninja_Hard,
	WinCampaignWithOnlyExoType_Ninja_Expert,
	WinCampaignWithOnlyExoType_Brawler_Casual,
	WinCampaignWithOnlyExoType_Brawler_Easy,
	WinCampaignWithOnlyExoType_Brawler_Medium,
	WinCampaignWithOnlyExoType_Brawler_Hard,
	WinCampaignWithOnlyExoType_Brawler_Expert,
	WinCampaignWithOnlyExoType_Science_Casual,
	WinCampaignWithOnlyExoType_Science_Easy,
	WinCampaignWithOnlyExoType_Science_Medium,
	WinCampaignWithOnlyExoType_Science_Hard,
	WinCampaignWithOnlyExoType_Science_Expert,
	WinCampaignWithoutTakingHQDamage_Casual,
	WinCampaignWithoutTakingHQDamage_Easy,
	WinCampaignWithoutTakingHQDamage_Medium,
	WinCampaignWithoutTakingHQDamage_Hard,
	WinCampaignWithoutTakingHQDamage_Expert,
	WinCampaignWithoutLosingAnyExos_Casual,
	WinCampaignWithoutLosingAnyExos_Easy,
	WinCampaignWithoutLosingAnyExos_Medium,
	WinCampaignWithoutLosingAnyExos_Hard,
	WinCampaignWithoutLosingAnyExos_Expert,
	WinCampaign_Casual,
	WinCampaign_Easy,
	WinCampaign_Medium,
	WinCampaign_Hard,
	WinCampaign_Expert,
	/// <summary>
	/// The commander groups follow CommanderType's order. For a commander whose CommanderType value
	/// is c, from 1 to 6, the Casual member here is 91 + 5 × (c − 1); the last commander, c = 6,
	/// starts at 116.
	/// </summary>
	WinCampaignWithCommander_Axis_Casual,
	WinCampaignWithCommander_Axis_Easy,
	WinCampaignWithCommander_Axis_Medium,
	WinCampaignWithCommander_Axis_Hard,
	WinCampaignWithCommander_Axis_Expert,
	WinCampaignWithCommander_Emma_Casual,
	WinCampaignWithCommander_Emma_Easy,
	WinCampaignWithCommander_Emma_Medium,
	WinCampaignWithCommander_Emma_Hard,
	WinCampaignWithCommander_Emma_Expert,
	WinCampaignWithCommander_Meg_Casual,
	WinCampaignWithCommander_Meg_Easy,
	WinCampaignWithCommander_Meg_Medium,
	WinCampaignWithCommander_Meg_Hard,
	WinCampaignWithCommander_Meg_Expert,
	WinCampaignWithCommander_Tuck_Casual,
	WinCampaignWithCommander_Tuck_Easy,
	WinCampaignWithCommander_Tuck_Medium,
	WinCampaignWithCommander_Tuck_Hard,
	WinCampaignWithCommander_Tuck_Expert,
	WinCampaignWithCommander_Genji_Casual,
	WinCampaignWithCommander_Genji_Easy,
	WinCampaignWithCommander_Genji_Medium,
	WinCampaignWithCommander_Genji_Hard,
	WinCampaignWithCommander_Genji_Expert,
	WinCampaignWithCommander_Rey_Casual,
	WinCampaignWithCommander_Rey_Easy,
	WinCampaignWithCommander_Rey_Medium,
	WinCampaignWithCommander_Rey_Hard,
	WinCampaignWithCommander_Rey_Expert,
	DoAllAssassinationsInMissionWithPistol_Casual,
	DoAllAssassinationsInMissionWithPistol_Easy,
	DoAllAssassinationsInMissionWithPistol_Medium,
	DoAllAssassinationsInMissionWithPistol_Hard,
	DoAllAssassinationsInMissionWithPistol_Expert,
	WinHostageMissionWithoutLosingACryopod_Casual,
	WinHostageMissionWithoutLosingACryopod_Easy,
	WinHostageMissionWithoutLosingACryopod_Medium,
	WinHostageMissionWithoutLosingACryopod_Hard,
	WinHostageMissionWithoutLosingACryopod_Expert,
	Destroy20BotsInOneAction_Casual,
	Destroy20BotsInOneAction_Easy,
	Destroy20BotsInOneAction_Medium,
	Destroy20BotsInOneAction_Hard,
	Destroy20BotsInOneAction_Expert,
	Destroy50BotsInOneAction_Casual,
	Destroy50BotsInOneAction_Easy,
	Destroy50BotsInOneAction_Medium,
	Destroy50BotsInOneAction_Hard,
	Destroy50BotsInOneAction_Expert,
	Destroy100BotsInOneAction_Casual,
	Destroy100BotsInOneAction_Easy,
	Destroy100BotsInOneAction_Medium,
	Destroy100BotsInOneAction_Hard,
	Destroy100BotsInOneAction_Expert,
	WinCampaignOnIronman_Casual,
	WinCampaignOnIronman_Easy,
	WinCampaignOnIronman_Medium,
	WinCampaignOnIronman_Hard,
	WinCampaignOnIronman_Expert,
	WinCampaignWithDeadIsDead_Casual,
	WinCampaignWithDeadIsDead_Easy,
	WinCampaignWithDeadIsDead_Medium,
	WinCampaignWithDeadIsDead_Hard,
	WinCampaignWithDeadIsDead_Expert,
	WinCampaignWithOnYourToes_Casual,
	WinCampaignWithOnYourToes_Easy,
	WinCampaignWithOnYourToes_Medium,
	WinCampaignWithOnYourToes_Hard,
	WinCampaignWithOnYourToes_Expert,
	WinCampaignWithWhoDesignedThisCircuit_Casual,
	WinCampaignWithWhoDesignedThisCircuit_Easy,
	WinCampaignWithWhoDesignedThisCircuit_Medium,
	WinCampaignWithWhoDesignedThisCircuit_Hard,
	WinCampaignWithWhoDesignedThisCircuit_Expert,
	WinCampaignWithThreeOrFewerExos_Casual,
	WinCampaignWithThreeOrFewerExos_Easy,
	WinCampaignWithThreeOrFewerExos_Medium,
	WinCampaignWithThreeOrFewerExos_Hard,
	WinCampaignWithThreeOrFewerExos_Expert,
	WinCampaignWithTwoOrFewerExos_Casual,
	WinCampaignWithTwoOrFewerExos_Easy,
	WinCampaignWithTwoOrFewerExos_Medium,
	WinCampaignWithTwoOrFewerExos_Hard,
	WinCampaignWithTwoOrFewerExos_Expert,
	/// <summary>
	/// This group lists the exo kinds in a different order from the two earlier per-exo groups: it
	/// starts with Sniper and ends with Brawler. An exo offset worked out from either earlier group
	/// does not apply here.
	/// </summary>
	WinCampaignWithSingleExoOfType_Sniper_Casual,
	WinCampaignWithSingleExoOfType_Sniper_Easy,
	WinCampaignWithSingleExoOfType_Sniper_Medium,
	WinCampaignWithSingleExoOfType_Sniper_Hard,
	WinCampaignWithSingleExoOfType_Sniper_Expert,
	WinCampaignWithSingleExoOfType_Assault_Casual,
	WinCampaignWithSingleExoOfType_Assault_Easy,
	WinCampaignWithSingleExoOfType_Assault_Medium,
	WinCampaignWithSingleExoOfType_Assault_Hard,
	WinCampaignWithSingleExoOfType_Assault_Expert,
	WinCampaignWithSingleExoOfType_Siege_Casual,
	WinCampaignWithSingleExoOfType_Siege_Easy,
	WinCampaignWithSingleExoOfType_Siege_Medium,
	WinCampaignWithSingleExoOfType_Siege_Hard,
	WinCampaignWithSingleExoOfType_Siege_Expert,
	WinCampaignWithSingleExoOfType_Ninja_Casual,
	WinCampaignWithSingleExoOfType_Ninja_Easy,
	WinCampaignWithSingleExoOfType_Ninja_Medium,
	WinCampaignWithSingleExoOfType_Ninja_Hard,
	WinCampaignWithSingleExoOfType_Ninja_Expert,
	WinCampaignWithSingleExoOfType_Science_Casual,
	WinCampaignWithSingleExoOfType_Science_Easy,
	WinCampaignWithSingleExoOfType_Science_Medium,
	WinCampaignWithSingleExoOfType_Science_Hard,
	WinCampaignWithSingleExoOfType_Science_Expert,
	WinCampaignWithSingleExoOfType_Brawler_Casual,
	WinCampaignWithSingleExoOfType_Brawler_Easy,
	WinCampaignWithSingleExoOfType_Brawler_Medium,
	WinCampaignWithSingleExoOfType_Brawler_Hard,
	WinCampaignWithSingleExoOfType_Brawler_Expert,
	WinCampaignWithBothDeadIsDeadAndIronman_Casual,
	WinCampaignWithBothDeadIsDeadAndIronman_Easy,
	WinCampaignWithBothDeadIsDeadAndIronman_Medium,
	WinCampaignWithBothDeadIsDeadAndIronman_Hard,
	WinCampaignWithBothDeadIsDeadAndIronman_Expert,
	WinCampaignWithBothOnYourToesAndIronman_Casual,
	WinCampaignWithBothOnYourToesAndIronman_Easy,
	WinCampaignWithBothOnYourToesAndIronman_Medium,
	WinCampaignWithBothOnYourToesAndIronman_Hard,
	WinCampaignWithBothOnYourToesAndIronman_Expert,
	WinCampaignWithBothWhoDesignedThisCircuitAndIronman_Casual,
	WinCampaignWithBothWhoDesignedThisCircuitAndIronman_Easy,
	WinCampaignWithBothWhoDesignedThisCircuitAndIronman_Medium,
	WinCampaignWithBothWhoDesignedThisCircuitAndIronman_Hard,
	WinCampaignWithBothWhoDesignedThisCircuitAndIronman_Expert,
	Length
}
/// <summary>
/// MoveSingle is 0, so a default replay type is a single move. ReduceCounters is the last member at
/// 13, and there is no Length member.
/// </summary>
public enum ActionReplayType
{
	MoveSingle,
	MoveMulti,
	AttackTile_GroundShot,
	LookAtUnitAfterCreation,
	BroadcastAlertToSentries,
	Hack,
	ExecuteAbility,
	AttackTile_DirectShot,
	Wait,
	SwitchToExo,
	DoSecondaryEveryTurnActions,
	PopupMessage,
	DoInitialAlertActions,
	ReduceCounters
}
/// <summary>
/// kick_player is 1, reset_all_achievements is 2 and Length is 3. Enum ToString returns these
/// lowercase, underscored names exactly as written.
/// </summary>
public enum AdminCommandType
{
	None,
	kick_player,
	reset_all_achievements,
	Length
}
/// <summary>
/// Each member is its own bit, so conditions combine with bitwise OR; LineOfSightOnPlayerUnit |
/// HasTakenDamage is 3, and all seven conditions together make 127. None = 0 is the empty set, and
/// Enum.HasFlag(None) is true for every value, so a test against None tells nothing.
/// </summary>
[System.Flags]
public enum AlertConditionType
{
	None = 0,
	LineOfSightOnPlayerUnit = 1,
	HasTakenDamage = 2,
	ForcedAlertBySentry = 4,
	LineOfSightOnFriendThatHasTakenDamage = 8,
	HasEverBeenAlerted = 16,
	IsAbsolutelyAlwaysAlerted = 32,
	OutsideNeverSeenSpace = 64,
	/// <summary>
	/// Length = 128 is the next bit above the seven conditions, not a member count. Masking a value
	/// with 127 keeps every condition bit and drops Length.
	/// </summary>
	Length = 128
}
/// <summary>
/// Center is 0 and the eight compass members follow as 1 to 8, so Length is 9 and a default
/// Alignment is Center.
/// </summary>
public enum Alignment
{
	Center,
	N,
	S,
	E,
	W,
	NE,
	NW,
	SE,
	SW,
	Length
}
/// <summary>
/// Center is 0, the four edges Left, Right, Up and Down are 1 to 4, the four corners are 5 to 8,
/// and CenterLeft and CenterRight are 9 and 10; Length is 11. This numbering does not match
/// Alignment's, where N is 1 and E is 3.
/// </summary>
public enum AnchorLocation
{
	Center,
	Left,
	Right,
	Up,
	Down,
	UpLeft,
	UpRight,
	DownLeft,
	DownRight,
	CenterLeft,
	CenterRight,
	Length
}
/// <summary>
/// None is 0 and there is no Length member, so VolatizerConical, at 7, is the highest value.
/// SystemModuleType's area-of-effect parts name three of these shapes: Diagonal, Line and Radial.
/// </summary>
public enum AOEType
{
	None,
	Radial,
	Conical,
	Ring,
	Line,
	Diagonal,
	ShotgunConical,
	VolatizerConical
}
/// <summary>
/// None is 0, so a value left at its default picks neither of the two special formats.
/// </summary>
public enum ZenmevelCharacterBufferIntSpecialFormat
{
	None,
	Timespan_HH_MM_SS,
	ThousandsCommas
}
public enum ZenmevelLineType
{
	Normal,
	Basic
}
/// <summary>
/// NONE is 0, so a textbox whose validation type is never set gets neither the INTEGER nor the
/// SERIALIZATION_SAFE_TEXT check.
/// </summary>
public enum ZenmevelTextboxValidationType
{
	NONE,
	INTEGER,
	SERIALIZATION_SAFE_TEXT
}
public enum BindingDisplayPurpose
{
	None,
	AbilityBarMouseBind,
	SecondaryKeyboardDisplay
}
/// <summary>
/// None is 0 and Length is 14. The five SpaceExplorerRarity members are consecutive, 8 to 12, and
/// are listed alphabetically by colour.
/// </summary>
public enum BitmapFontType
{
	None,
	SpaceExplorerBlackOutline,
	SommetBlackTinyPlain,
	SommetLight,
	SommetBlackGradient,
	MirForParagraphs,
	SpaceExplorerLight,
	SpaceExplorerColoredBlackOutline,
	SpaceExplorerRarityBlue,
	SpaceExplorerRarityGreen,
	SpaceExplorerRarityOrange,
	SpaceExplorerRarityPurple,
	SpaceExplorerRarityWhite,
	SpaceExplorerGiant,
	Length
}
/// <summary>
/// Fog is 0 and None is 1, so a default Brightness is Fog, not None; None has to be set explicitly.
/// </summary>
public enum Brightness
{
	Fog,
	None
}
/// <summary>
/// NotAttempted is 0, so a node state that is never set reads as not attempted, not as Won or Lost.
/// </summary>
public enum CityMapNodeState
{
	NotAttempted,
	Won,
	Lost,
	Destroyed
}
/// <summary>
/// None is 0 and Length is 24. HomeCommand is 1 and HomeCommandDefense, the last real type, is 23,
/// so the two are not adjacent.
/// </summary>
public enum CityMapNodeType
{
	None,
	HomeCommand,
	Factory,
	OfficeBuilding,
	Hacker,
	Destruction,
	HostageRescue,
	Firefight,
	Outrun,
	Overdrive,
	Armory,
	ScienceStation,
	PartsFab,
	Shieldworks,
	ReactorFab,
	PropulsionLab,
	Salvage,
	Blockade,
	Assassination,
	FuelDepot,
	TrainingGround,
	Bahamut,
	RobotCommandCenter,
	HomeCommandDefense,
	Length
}
/// <summary>
/// PortCity, at 1, is the only city map between None and Length, which is 2.
/// </summary>
public enum CityMapType
{
	None,
	PortCity,
	Length
}
/// <summary>
/// Unrecognized is 0, so a default click type is none of left, right or middle.
/// </summary>
public enum ClickType
{
	Unrecognized,
	Left,
	Right,
	Middle
}
/// <summary>
/// None is 0, the six commanders run 1 to 6 and Length is 7. The WinCampaignWithCommander groups of
/// AchievementType use this order.
/// </summary>
public enum CommanderType
{
	None,
	Axis,
	Emma,
	Meg,
	Tuck,
	Genji,
	Rey,
	Length
}
/// <summary>
/// None is 0 and there is no Length member, so DefaultForScaledTexture, at 5, is the highest value.
/// </summary>
public enum CompressionType
{
	None,
	AlwaysCompressed,
	AlwaysCompressedUnlessLowCompression,
	UsuallyCompressed,
	OptionalCompressed,
	DefaultForScaledTexture
}
/// <summary>
/// None is 0, the seven conducts run 1 to 7 and Length is 8.
/// </summary>
public enum ConductType
{
	None,
	CannotManuallySwitchExos,
	ExoDeathIsPermanent,
	TriplePowerCost,
	AutoWait,
	OnlyReplenishAmmoEtcOnLoss,
	ShorterCampaign,
	RandomExos,
	Length
}
/// <summary>
/// KeyboardAction is 0, so the default control mode is the keyboard one.
/// </summary>
public enum ControlMode
{
	KeyboardAction,
	GamepadAction
}
/// <summary>
/// The directions come in nine pairs: Left and Right, Up and Down, then a Positive and a Negative
/// member for each of 3rd to 8th, then the two scroll directions. None is 0 and Length is 19.
/// </summary>
public enum CustomAxis
{
	None,
	Left,
	Right,
	Up,
	Down,
	Positive3rd,
	Negative3rd,
	Positive4th,
	Negative4th,
	Positive5th,
	Negative5th,
	Positive6th,
	Negative6th,
	Positive7th,
	Negative7th,
	Positive8th,
	Negative8th,
	ScrollwheelUp,
	ScrollwheelDown,
	Length
}
/// <summary>
/// None is 0 and Length is 10. By value, axis a from 1 to 9 lines up with the CustomAxis pair 2a −
/// 1 and 2a: Horizontal is 1 against Left 1 and Right 2, and Scrollwheel is 9 against ScrollwheelUp
/// 17 and ScrollwheelDown 18.
/// </summary>
public enum CustomAxisInternal
{
	None,
	Horizontal,
	Vertical,
	a3rd,
	a4th,
	a5th,
	a6th,
	a7th,
	a8th,
	Scrollwheel,
	Length
}
/// <summary>
/// ZenmevelDebugLog is 0 and so is the default destination.
/// </summary>
public enum DebugLogDestination
{
	ZenmevelDebugLog,
	ChunkGenTimes
}
/// <summary>
/// None is 0. The PlayerAttack members are not one run, since EnemyAttack (4) sits between
/// PlayerAttack_AOESplash (3) and PlayerAttack_RangeDisplay (5).
/// </summary>
public enum DisplayOverlayType
{
	None,
	PlayerAttack_EligibleButOutOfRange,
	PlayerAttack_EligibleAndInRange,
	PlayerAttack_AOESplash,
	EnemyAttack,
	PlayerAttack_RangeDisplay,
	EnemyDetection
}
/// <summary>
/// UpperLeftScreen is 0 and so is the default origin. Screen and GameUnits members are mixed in the
/// numbering (BottomCenterScreen is 5, after three GameUnits members), so the unit cannot be read
/// from a value range.
/// </summary>
public enum DrawFrom
{
	UpperLeftScreen,
	CenterScreen,
	UpperLeftGameUnits,
	CenterGameUnits,
	BottomCenterGameUnits,
	BottomCenterScreen
}
/// <summary>
/// ScreenUnits is 0 and so is the default.
/// </summary>
public enum DrawIn
{
	ScreenUnits,
	GameUnits
}
/// <summary>
/// Numbered in declaration order, from BottommostHiddenJunk = 0 to MouseCursorOnly = 53, with
/// Length 54. Inserting a layer anywhere renumbers every layer after it.
/// </summary>
public enum DrawLayer
{
	BottommostHiddenJunk,
	Skybox,
	WorldMap_FloorBySeries,
	WorldMap_FloorFogOfWarBySeries,
	WorldMap_HighlightsForObjects,
	WorldMap_LandBackgroundBySeries,
	WorldMap_LandBackgroundHighlightsUnsorted,
	NonSimEffects_BackgroundBySeries,
	WorldMap_MapTileFlags,
	WorldMap_GameEntities_TokensBySeries,
	WorldMap_GameEntities_UnitsUnderlaysBySeries,
	NonSimEffects_PreCenterEntitiesBySeries,
	WorldMap_GameEntities_UnitsBySeries,
	WorldMap_DoorsBySeries,
	NonSimEffects_PreCentralTileLayersBySeries,
	WorldMap_LargeDebrisBySeries,
	WorldMap_CeilingHighBySeries,
	WorldMap_CeilingHigherBySeries,
	WorldMap_CeilingHighestBySeries,
	WorldMap_FogOfWarHighBySeries,
	WorldMap_MapTileWarningsHigh,
	WorldMap_NonSimText,
	CityMapLinksBySeries,
	CityMapNodesBySeries,
	Lighting,
	PreGUI_FreestandingStuffUnsorted,
	PreGUI_FreestandingStuffUnsorted2,
	GUI_LowestFreestandingStuff,
	CutsceneGraphicsUnsorted,
	LetterboxingLow,
	/// <summary>
	/// This member is 30. Adding or removing a layer before it changes that number and the point it
	/// marks in the sequence.
	/// </summary>
	DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed,
	CutsceneGUIAndText,
	GUI_CentralScreenMessage,
	PreGUI_LowestWorldMapPopups,
	PreGUI_SystemModuleSelectorPopup,
	PreGUI_Popups,
	GUI_ServerDisplay,
	GUI_MessagesWindow,
	GUI_SubMainWindows,
	GUI_MainWindow_PopupUnderlays,
	GUI_MainWindowsUnsorted,
	DebugText,
	GUI_FloatingText,
	GUI_ExpandedDropdown,
	GUI_TooltipSpecial,
	GUI_TooltipWindows,
	GUI_ChatPopup,
	GUI_LesserPopups,
	GUI_LesserPopups2,
	GUI_LesserPopups3,
	GUI_MainPopupOnly,
	GUI_ConfirmPopups,
	OnMouseModule,
	MouseCursorOnly,
	Length
}
/// <summary>
/// Numbers its categories 1 to 5 in sequence, while SystemModuleCategory uses bits, so only Weapons
/// (1) matches in both. Casting EntitySystemCategory.Propulsion (2) to SystemModuleCategory gives
/// EnergyWeapons, not Propulsion (16).
/// </summary>
public enum EntitySystemCategory
{
	None,
	Weapon,
	Propulsion,
	Shields,
	Computer,
	Reactor,
	Length
}
/// <summary>
/// The conditions Game.CheckInput sets each frame in InputBindings.ActiveInputContexts; each
/// InputContext of a bind needs one of them.
/// </summary>
public enum InputBindingContext
{
	/// <summary>
	/// Standard is 0, the five contexts are 0 to 4, and Length is 5.
	/// </summary>
	Standard,
	BlockingUIIsOpen,
	MissionInProgress,
	MissionInProgressWithNoBlockingUI,
	MissionInProgressWithAsyncActivities,
	Length
}
/// <summary>
/// MusicTypeData.Lookup is indexed by these numbers (Game.Update.cs picks 1 to 4 by game state).
/// </summary>
public enum MusicType
{
	/// <summary>
	/// None is 0 and is not one of the four values picked. Length is 5, so anything sized by Length
	/// has a slot for None as well.
	/// </summary>
	None,
	MainMenu,
	Mission,
	CityMap,
	Comic,
	Length
}
/// <summary>
/// Sent as one byte before each message, so both ends must share this numbering and it must stay
/// below 256.
/// </summary>
public enum NetworkMessageType : byte
{
	/// <summary>
	/// None is 0, the C_ members take 1 to 18, the S_ members take 19 to 24, and the last member is
	/// 25. Adding a C_ member inside its run would renumber every S_ member after it.
	/// </summary>
	None,
	C_ReceiveRequestForCustomerID,
	C_NotifyOfRefusedLoginDueToVersionMismatch,
	C_NotifyOfRefusedLoginDueToSameProfileNameAsHost,
	C_NotifyOfRefusedLoginDueToLackOfRoom,
	C_NotifyOfRefusedLoginDueToBan,
	C_NotifyOfRefusedLoginDueToTrialPlayer,
	C_NotifyOfRefusedLoginDueToPlayerAccountAlreadyInUse,
	C_NotifyOfAdminKick,
	C_NotifyOfAdminKickDueToSomeoneElseConnectingWithSameName,
	C_SendWorldData,
	C_NotifyOfNewPlayerAccount,
	C_NotifyOfAbilityUse,
	C_NotifyOfServerHadFatalError,
	C_ChatMessage,
	C_ReportPause,
	C_ReconnectPlayer,
	C_PingResponse,
	C_Heartbeat,
	S_ReceiveCustomerID,
	S_RequestAbilityUse,
	S_ChatMessage,
	S_ReportPause,
	S_ReconnectPlayer,
	S_Heartbeat,
	YourProgressAtSecondaryDataLoadThisMany
}
public enum NonWindowFadeDisplayType
{
	DebugText,
	EscapeMenuPlayerStats,
	Length
}
/// <summary>
/// Popups the player can dismiss for good; GameSettings.OptOutStatuses is indexed by these numbers.
/// </summary>
public enum OptOutType
{
	/// <summary>
	/// None is 0 and takes slot 0 of that index. The two real opt-outs are 1 and 2, and Length is
	/// 3.
	/// </summary>
	None,
	CustomizationAndLootHotTips,
	StartNewWorldHotTips,
	Length
}
/// <summary>
/// None is 0, the eleven patterns are 1 to 11 and Length is 12.
/// </summary>
public enum ParticlePattern
{
	None,
	ShotHit,
	BigGreenExplosiveHit,
	MiddleBlueExplosiveHit,
	BigBlueExplosiveHit,
	DissolverShotHit,
	Shotgun,
	VolatizerShotHit,
	BigTraditionalExplosiveHit,
	ExhaustSmoke,
	ExoDeath,
	ObjectDustyExplosion,
	Length
}
/// <summary>
/// Selected is 0, so a default status is Selected, not Unselected.
/// </summary>
public enum RingMenuItemStatus
{
	Selected,
	Unselected,
	Disabled
}
/// <summary>
/// UseSystemN is the Nth weapon of the unit; cycling (Game.KeyInput.cs) counts on them being consecutive
/// and below WaitOneTurn. Length means no item.
/// </summary>
public enum RingMenuItemType
{
	/// <summary>
	/// Numbering starts at 0, so the Nth weapon is value N − 1: UseSystem3 is 2 and UseSystem5 is
	/// 4. WaitOneTurn is 5, one past the last weapon slot, and Length is 6.
	/// </summary>
	UseSystem1,
	UseSystem2,
	UseSystem3,
	UseSystem4,
	UseSystem5,
	WaitOneTurn,
	Length
}
/// <summary>
/// OnBotSpots is the only member, with value 0, so it is also the default.
/// </summary>
public enum RoomEnemyPopulationPattern
{
	OnBotSpots
}
/// <summary>
/// VALID_LITERAL_IP_ADDRESS is 0, so a result that was never assigned reads as a valid literal
/// address. HOST_NOT_FOUND and MALFORMED_SERVER_ADDRESS are 2 and 3.
/// </summary>
public enum ServerAddressResolutionResultType
{
	VALID_LITERAL_IP_ADDRESS,
	FOUND_IP_ADDRESS_FROM_DNS_LOOKUP,
	HOST_NOT_FOUND,
	MALFORMED_SERVER_ADDRESS
}
/// <summary>
/// The shader a draw asks for; Game.GetFinalShaderType maps it to the one used. Invalid is 0, so an
/// unset shader type draws nothing.
/// </summary>
public enum ShaderType
{
	/// <summary>
	/// The members after Invalid run 1 to 17, ending with TintPerspective; there is no Length
	/// member.
	/// </summary>
	Invalid,
	Normal,
	NormalAffectsLighting,
	NormalImmuneToDiffuseOffsets,
	Additive,
	AdditiveAffectsLighting,
	PartialBlend,
	Multiplicative,
	InverseAdditive,
	InverseAdditiveWithAlpha,
	InverseSubtractive,
	Experimental,
	ExperimentalCutoff,
	HSV,
	HSVAdditive,
	InvisibleAffectsLighting,
	TintOrthographic,
	TintPerspective
}
/// <summary>
/// GeneralSound is 0 and so is the default; VoiceNormal and VoiceLoud are 3 and 4.
/// </summary>
public enum SoundType
{
	GeneralSound,
	Interface,
	Ambience,
	VoiceNormal,
	VoiceLoud
}
/// <summary>
/// The buttons whose hover shows a SpecialtyTooltip without a map object behind it.
/// </summary>
public enum SpecialtyTooltipEdgeCaseType
{
	/// <summary>
	/// None is 0 and marks no edge case; the six buttons are 1 to 6.
	/// </summary>
	None,
	CommanderButton,
	EnemyForcesButton,
	HQButton,
	MissionButton,
	StoreButton,
	WaitButton
}
/// <summary>
/// The frame size class of an animation, in pixels.
/// </summary>
public enum SpriteDict
{
	/// <summary>
	/// Each name's number is 32 &lt;&lt; value: d32 is 0, d64 is 1, d128 is 2 (32 &lt;&lt; 2 = 128)
	/// and d256 is 3.
	/// </summary>
	d32,
	d64,
	d128,
	d256
}
/// <summary>
/// Whose counts a StatisticSet holds: the installation's (with its achievements) or one faction's
/// in a player profile.
/// </summary>
public enum StatisticsSetType
{
	/// <summary>
	/// PerInstallation is 0 and so is the default.
	/// </summary>
	PerInstallation,
	PerProfile
}
/// <summary>
/// Each member is one bit, so categories combine with bitwise OR: Weapons | ProjectileWeapons is 5,
/// and all eight together make 255. Unlike AlertConditionType, this enum has no Length member.
/// </summary>
[System.Flags]
public enum SystemModuleCategory
{
	None = 0,
	Weapons = 1,
	EnergyWeapons = 2,
	ProjectileWeapons = 4,
	AreaOfEffectWeapons = 8,
	Propulsion = 16,
	Shields = 32,
	Computer = 64,
	Reactor = 128
}
/// <summary>
/// None is 0 and the rarities rise from Common = 1 to Legendary = 5, so comparing two values
/// compares their place in this list. Length is 6.
/// </summary>
public enum SystemModuleRarity
{
	None,
	Common,
	Uncommon,
	Rare,
	Epic,
	Legendary,
	Length
}
/// <summary>
/// None is 0, so a part whose storage type is never set is in none of the four stores.
/// </summary>
public enum SystemModuleStorageType
{
	None,
	Inventory,
	Archive,
	Buyable,
	Buybackable
}
/// <summary>
/// Each name reads Category_Effect_Variant: the SystemModuleCategory whose slots the part fits, the
/// ModuleEffectType it gives and how it trades strength for power (SystemModuleTypeData parses the
/// name). Saved and sent as numbers, so new members go just before Length.
/// </summary>
public enum SystemModuleType
{
	/// <summary>
	/// After None the variants repeat in fours. For a value v from 1 to 124, the variant is (v − 1)
	/// % 4, where 0 is Standard, 1 Efficient, 2 Overcharged and 3 Prototype, and the group is (v −
	/// 1) / 4. Reactor_IncreasePowerGeneration_Standard is 121 and (121 − 1) % 4 = 0. Length is
	/// 125, which covers 31 groups.
	/// </summary>
	None,
	Weapons_IncreaseAttackPower_Standard,
	Weapons_IncreaseAttackPower_Efficient,
	Weapons_IncreaseAttackPower_Overcharged,
	Weapons_IncreaseAttackPower_Prototype,
	Weapons_IncreaseAttackRange_Standard,
	Weapons_IncreaseAttackRange_Efficient,
	Weapons_IncreaseAttackRange_Overcharged,
	Weapons_IncreaseAttackRange_Prototype,
	Weapons_IncreaseAmmoCapacity_Standard,
	Weapons_IncreaseAmmoCapacity_Efficient,
	Weapons_IncreaseAmmoCapacity_Overcharged,
	Weapons_IncreaseAmmoCapacity_Prototype,
	/// <summary>
	/// Some names carry an extra segment between category and variant, such as ExoWide here or
	/// AOEType plus a shape further down. In every member between None and Length the category is
	/// still the first segment and the variant the last.
	/// </summary>
	Weapons_IncreaseAttackPower_ExoWide_Standard,
	Weapons_IncreaseAttackPower_ExoWide_Efficient,
	Weapons_IncreaseAttackPower_ExoWide_Overcharged,
	Weapons_IncreaseAttackPower_ExoWide_Prototype,
	Weapons_ReducesSystemPowerUsage_Standard,
	Weapons_ReducesSystemPowerUsage_Efficient,
	Weapons_ReducesSystemPowerUsage_Overcharged,
	Weapons_ReducesSystemPowerUsage_Prototype,
	EnergyWeapons_IncreaseAttackPower_Standard,
	EnergyWeapons_IncreaseAttackPower_Efficient,
	EnergyWeapons_IncreaseAttackPower_Overcharged,
	EnergyWeapons_IncreaseAttackPower_Prototype,
	EnergyWeapons_IncreaseAttackRange_Standard,
	EnergyWeapons_IncreaseAttackRange_Efficient,
	EnergyWeapons_IncreaseAttackRange_Overcharged,
	EnergyWeapons_IncreaseAttackRange_Prototype,
	EnergyWeapons_IncreaseAmmoCapacity_Standard,
	EnergyWeapons_IncreaseAmmoCapacity_Efficient,
	EnergyWeapons_IncreaseAmmoCapacity_Overcharged,
	EnergyWeapons_IncreaseAmmoCapacity_Prototype,
	ProjectileWeapons_IncreaseAttackPower_Standard,
	ProjectileWeapons_IncreaseAttackPower_Efficient,
	ProjectileWeapons_IncreaseAttackPower_Overcharged,
	ProjectileWeapons_IncreaseAttackPower_Prototype,
	ProjectileWeapons_IncreaseAttackRange_Standard,
	ProjectileWeapons_IncreaseAttackRange_Efficient,
	ProjectileWeapons_IncreaseAttackRange_Overcharged,
	ProjectileWeapons_IncreaseAttackRange_Prototype,
	ProjectileWeapons_IncreaseAmmoCapacity_Standard,
	ProjectileWeapons_IncreaseAmmoCapacity_Efficient,
	ProjectileWeapons_IncreaseAmmoCapacity_Overcharged,
	ProjectileWeapons_IncreaseAmmoCapacity_Prototype,
	AreaOfEffectWeapons_IncreaseAttackPower_Standard,
	AreaOfEffectWeapons_IncreaseAttackPower_Efficient,
	AreaOfEffectWeapons_IncreaseAttackPower_Overcharged,
	AreaOfEffectWeapons_IncreaseAttackPower_Prototype,
	AreaOfEffectWeapons_IncreaseAreaOfEffect_Standard,
	AreaOfEffectWeapons_IncreaseAreaOfEffect_Efficient,
	AreaOfEffectWeapons_IncreaseAreaOfEffect_Overcharged,
	AreaOfEffectWeapons_IncreaseAreaOfEffect_Prototype,
	/// <summary>
	/// Diagonal, Line and Radial are AOEType member names. AOEType's Conical, Ring, ShotgunConical
	/// and VolatizerConical have no part here.
	/// </summary>
	AreaOfEffectWeapons_AOEType_Diagonal_Standard,
	AreaOfEffectWeapons_AOEType_Diagonal_Efficient,
	AreaOfEffectWeapons_AOEType_Diagonal_Overcharged,
	AreaOfEffectWeapons_AOEType_Diagonal_Prototype,
	AreaOfEffectWeapons_AOEType_Line_Standard,
	AreaOfEffectWeapons_AOEType_Line_Efficient,
	AreaOfEffectWeapons_AOEType_Line_Overcharged,
	AreaOfEffectWeapons_AOEType_Line_Prototype,
	AreaOfEffectWeapons_AOEType_Radial_Standard,
	AreaOfEffectWeapons_AOEType_Radial_Efficient,
	AreaOfEffectWeapons_AOEType_Radial_Overcharged,
	AreaOfEffectWeapons_AOEType_Radial_Prototype,
	Propulsion_IncreaseMaxStoredStealthTurns_Standard,
	Propulsion_IncreaseMaxStoredStealthTurns_Efficient,
	Propulsion_IncreaseMaxStoredStealthTurns_Overcharged,
	Propulsion_IncreaseMaxStoredStealthTurns_Prototype,
	Propulsion_IncreaseTrapAvoidanceLevel_Standard,
	Propulsion_IncreaseTrapAvoidanceLevel_Efficient,
	Propulsion_IncreaseTrapAvoidanceLevel_Overcharged,
	Propulsion_IncreaseTrapAvoidanceLevel_Prototype,
	Propulsion_IncreaseSelfDestructionLevel_Standard,
	Propulsion_IncreaseSelfDestructionLevel_Efficient,
	Propulsion_IncreaseSelfDestructionLevel_Overcharged,
	Propulsion_IncreaseSelfDestructionLevel_Prototype,
	Propulsion_IncreaseAllPropulsionStats_ExoWide_Standard,
	Propulsion_IncreaseAllPropulsionStats_ExoWide_Efficient,
	Propulsion_IncreaseAllPropulsionStats_ExoWide_Overcharged,
	Propulsion_IncreaseAllPropulsionStats_ExoWide_Prototype,
	Shields_IncreaseMaxHealth_Standard,
	Shields_IncreaseMaxHealth_Efficient,
	Shields_IncreaseMaxHealth_Overcharged,
	Shields_IncreaseMaxHealth_Prototype,
	Shields_IncreaseAutohealPerTurn_Standard,
	Shields_IncreaseAutohealPerTurn_Efficient,
	Shields_IncreaseAutohealPerTurn_Overcharged,
	Shields_IncreaseAutohealPerTurn_Prototype,
	Shields_IncreaseDamageReduction_Standard,
	Shields_IncreaseDamageReduction_Efficient,
	Shields_IncreaseDamageReduction_Overcharged,
	Shields_IncreaseDamageReduction_Prototype,
	Shields_IncreaseAllShieldStats_ExoWide_Standard,
	Shields_IncreaseAllShieldStats_ExoWide_Efficient,
	Shields_IncreaseAllShieldStats_ExoWide_Overcharged,
	Shields_IncreaseAllShieldStats_ExoWide_Prototype,
	Computer_IncreaseSensorRange_Standard,
	Computer_IncreaseSensorRange_Efficient,
	Computer_IncreaseSensorRange_Overcharged,
	Computer_IncreaseSensorRange_Prototype,
	Computer_IncreaseMaxHackingPoints_Standard,
	Computer_IncreaseMaxHackingPoints_Efficient,
	Computer_IncreaseMaxHackingPoints_Overcharged,
	Computer_IncreaseMaxHackingPoints_Prototype,
	Computer_IncreaseVirusLevel_Standard,
	Computer_IncreaseVirusLevel_Efficient,
	Computer_IncreaseVirusLevel_Overcharged,
	Computer_IncreaseVirusLevel_Prototype,
	Computer_IncreaseMaxSentryTurretPoints_Standard,
	Computer_IncreaseMaxSentryTurretPoints_Efficient,
	Computer_IncreaseMaxSentryTurretPoints_Overcharged,
	Computer_IncreaseMaxSentryTurretPoints_Prototype,
	Computer_IncreaseMaxMineLayerPoints_Standard,
	Computer_IncreaseMaxMineLayerPoints_Efficient,
	Computer_IncreaseMaxMineLayerPoints_Overcharged,
	Computer_IncreaseMaxMineLayerPoints_Prototype,
	Computer_IncreaseAllComputerStats_ExoWide_Standard,
	Computer_IncreaseAllComputerStats_ExoWide_Efficient,
	Computer_IncreaseAllComputerStats_ExoWide_Overcharged,
	Computer_IncreaseAllComputerStats_ExoWide_Prototype,
	Reactor_IncreasePowerGeneration_Standard,
	Reactor_IncreasePowerGeneration_Efficient,
	Reactor_IncreasePowerGeneration_Overcharged,
	Reactor_IncreasePowerGeneration_Prototype,
	Length
}
/// <summary>
/// How an extended sprite draw lays its UVs out; no values are used yet.
/// </summary>
public enum TileType
{
}
/// <summary>
/// Where the mouse tooltip sits against the cursor: None puts it below and to the right,
/// DownFromTop hangs it below the cursor and UpFromBottom stands it above.
/// </summary>
public enum TooltipAnchoringType
{
	None,
	DownFromTop,
	UpFromBottom
}
/// <summary>
/// Lines of a higher priority push out the lower ones queued for the same tooltip, so an open
/// dropdown row wins over the controls under it.
/// </summary>
public enum TooltipLinePriorityType
{
	/// <summary>
	/// Normal is 0 and DropdownItem is 1, so a line whose priority is never set takes Normal.
	/// </summary>
	Normal,
	DropdownItem
}
/// <summary>
/// Tiled repeats the image over the draw size from the UV origin; stretched spreads it once over it.
/// </summary>
public enum UVUseType
{
	/// <summary>
	/// ExtendedTiled is 0, so a default UV use tiles the image instead of stretching it.
	/// </summary>
	ExtendedTiled,
	ExtendedStretched
}
public enum WorkingTilesInRangeUsage
{
	/// <summary>
	/// WorldMapDisplay is 0 and so is the default usage.
	/// </summary>
	WorldMapDisplay,
	Tile_RenderBackgroundCheckForOverlay,
	ActionReplayExecution
}
/// <summary>
/// None can be entered; OutOfBounds never, and it also stops splash and line effects; Blockade
/// blocks except for doors that can be opened and tiles robots may override.
/// </summary>
public enum WorldMapTileSpecialFunction
{
	/// <summary>
	/// None is 0, so a tile whose special function is never set gets the default, enterable
	/// behaviour.
	/// </summary>
	None,
	OutOfBounds,
	Blockade
}
/// <summary>
/// Saved and sent as numbers, so new members go just before Length. PotionTerminal1 to 12 trigger
/// potion indexes 0 to 11; the Flavor members follow FlavorObjectSet's order.
/// </summary>
public enum WorldMapTileType
{
	/// <summary>
	/// None is 0 and Floor is 1. PotionTerminal1 is 27 and PotionTerminal12 is 38, so a terminal's
	/// potion index is its value minus 27; for example, PotionTerminal5 = 31 gives index 4. The
	/// seven Flavor members are 39 to 45 and Length is 46.
	/// </summary>
	None,
	Floor,
	Wall,
	Door,
	LockedDoor,
	BotSpot,
	BotSpotSpecial,
	ExoStart,
	ExoExit,
	ElectricFloor,
	Mines,
	NewlyPlacedMine,
	HumanCryopod,
	HumanReactor,
	RobotReactor,
	InvincibleRobotControlComputer,
	Armory,
	ConstructionVehicle,
	RobotCommandComputer,
	PartsFabricator,
	ScienceStation,
	RobotFabricationMachine,
	Shieldworks,
	ReactorFabricator,
	PropulsionLab,
	LargeFuelDepotTank,
	BahamutDevice,
	PotionTerminal1,
	PotionTerminal2,
	PotionTerminal3,
	PotionTerminal4,
	PotionTerminal5,
	PotionTerminal6,
	PotionTerminal7,
	PotionTerminal8,
	PotionTerminal9,
	PotionTerminal10,
	PotionTerminal11,
	PotionTerminal12,
	FlavorJunk,
	FlavorMainframes,
	FlavorTrainingGround,
	FlavorTestTubes,
	FlavorScienceLab,
	FlavorArmory,
	FlavorRobotConstruction,
	Length
}
