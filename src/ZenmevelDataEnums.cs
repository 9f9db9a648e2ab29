/// <summary>
/// Values are implicit, so each member's number is its position. Length equals the count of members
/// before it. Inserting a member anywhere but just before Length shifts every later ability, and
/// any ability kept or sent as a number would then name a different one.
/// </summary>
public enum AbilityType
{
	None,
	PlayExitCrossChunkEffectFromMainMenu,
	QuitGame,
	QuitGameAndExitToOS,
	ProcessDisconnectionOfPlayer,
	/// <summary>
	/// Deprecated members stay in the list; removing one would renumber every ability after it.
	/// </summary>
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
/// Unknown is 0, the default of an unset field, so a result that is never assigned reads as Unknown
/// rather than Success.
/// </summary>
public enum AbilityUseResultType
{
	Unknown,
	Success,
	/// <summary>
	/// This member's name says this result must never be echoed, whatever the circumstances.
	/// </summary>
	ExceptionOccurredDoNotEchoUnderAnyCircumstances,
	DeferExecution,
	NotSupposedToFinishExecution,
	UnspecifiedErrorTypeThatShouldBeReplacedWithSomethingReal,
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
/// Each base type here matches the prefix of a run in AchievementType. A base added here has no
/// graded entries there unless a run is added as well.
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
/// Bronze is 0, so an unset level reads as Bronze. Silver and Gold compare higher as integers.
/// </summary>
public enum AchievementLevel
{
	Bronze,
	Silver,
	Gold
}
/// <summary>
/// Entries come in runs of five per base goal, always ordered Casual, Easy, Medium, Hard, Expert.
/// For example WinMissionWithOnlyExo_Assault_Casual is 1 and WinMissionWithOnlyExo_Assault_Expert
/// is 5. Adding a level or reordering one run shifts the value of every later entry.
/// </summary>
public enum AchievementType
{
	None,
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
	/// This run starts with Sniper, unlike the other exo-type runs, which start with Assault. Code
	/// that computes an entry's value from exo-type order would get the wrong entry here.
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
	/// <summary>
	/// With 220 achievements after None, Length is 221, so arrays sized by it hold one slot for
	/// None plus one for each achievement.
	/// </summary>
	Length
}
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
/// Member names are lowercase with underscores, so ToString gives text in exactly that form.
/// Renaming one changes that text.
/// </summary>
public enum AdminCommandType
{
	None,
	kick_player,
	reset_all_achievements,
	Length
}
/// <summary>
/// A flags enum: each condition has its own bit, so several can be combined with bitwise OR and
/// tested with AND. A new condition needs the next unused power of two, not the next integer.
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
	/// Length here is the next free bit, not a member count. OR-ing every real condition gives
	/// 1+2+4+8+16+32+64 = 127, one below Length, so Length is larger than any valid combination.
	/// </summary>
	Length = 128
}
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
public enum ZenmevelTextboxValidationType
{
	/// <summary>
	/// Names are uppercase; ToString and Enum.Parse use them exactly as written.
	/// </summary>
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
/// Fog is 0, so an unset brightness is Fog, not None.
/// </summary>
public enum Brightness
{
	Fog,
	None
}
/// <summary>
/// NotAttempted is 0, so an unset node state reads as not attempted.
/// </summary>
public enum CityMapNodeState
{
	NotAttempted,
	Won,
	Lost,
	Destroyed
}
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
public enum CityMapType
{
	None,
	PortCity,
	Length
}
public enum ClickType
{
	Unrecognized,
	Left,
	Right,
	Middle
}
/// <summary>
/// None is 0 and Length is 7, one past the six commanders.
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
public enum CompressionType
{
	None,
	AlwaysCompressed,
	AlwaysCompressedUnlessLowCompression,
	UsuallyCompressed,
	OptionalCompressed,
	DefaultForScaledTexture
}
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
	/// <summary>
	/// Length is 8: None plus seven conduct rules.
	/// </summary>
	Length
}
public enum ControlMode
{
	KeyboardAction,
	GamepadAction
}
/// <summary>
/// Each numbered axis from the 3rd to the 8th has a Positive and a Negative member, declared in
/// that order.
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
/// After None, this list has nine axes and Length 10. Horizontal and Vertical come first, then a3rd
/// through a8th, then Scrollwheel.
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
public enum DebugLogDestination
{
	ZenmevelDebugLog,
	ChunkGenTimes
}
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
/// Members ending in Screen measure in screen space, and those ending in GameUnits in game units.
/// This matches the two members of DrawIn.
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
public enum DrawIn
{
	ScreenUnits,
	GameUnits
}
/// <summary>
/// Members are listed in stacking order, bottommost first. With default numbering each value is its
/// position, so inserting a member raises every later layer by one and changes how it sorts against
/// the others.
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
	/// This member's position in the order is what matters. Moving it, or moving a layer across it,
	/// changes which layers fall below it and which fall above it.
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
