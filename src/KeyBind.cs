/// <summary>
/// Enumerates every bindable action. These cover debug tools, exo and viewport movement, zoom and
/// mouse panning, exo and weapon switching, and abilities such as hacking, mines, sentry turrets
/// and self-destruct. Modifier keys such as Shift, LayawayModifier and the alternate-fire hold are
/// included too. Members are numbered implicitly from None at 0, so Length equals the member count,
/// 60. Adding a bind anywhere above Length renumbers every bind after it, so new entries belong
/// just before Length.
/// </summary>
public enum KeyBind {
	None, //this must always be index 0
    TakeScreenshot,
    MarkAllLocalMessagesAsNew,
    Debug,
    DebugNetwork,
    StartStopPerFrameDebugger,
    NextFrameInPerFrameDebugger,
    Ingame_MoveExoLeft,
    Ingame_MoveExoRight,
    Ingame_MoveExoDown,
    Ingame_MoveExoUp,
    HoldToSeeAttackRangesAndGroundFire,
	HoldToSeeEnemyAttackRanges,
    SmoothZoomIn,
    SmoothZoomOut,
    Ingame_MoveViewportLeft_UKB1,
    Ingame_MoveViewportRight_UKB1,
    Ingame_MoveViewportDown_UKB1,
    Ingame_MoveViewportUp_UKB1,
    HoldToPanViaMouse,
    Ingame_ConfirmOrAction2_UKB1,
    CenterOnExo,
    WaitOneTurn,
    OpenMenuSlashCancel,
    OpenChatPopup_UKB3,
    DebugReloadLanguageFiles,
    OpenDebugMenu,
    SwapLeftAndRightMouseButtons,
    DebugDoMemoryProfilingSample,
    Shift,
    SwitchToExo_1_UKB1,
    SwitchToExo_2_UKB1,
    SwitchToExo_3_UKB1,
    SwitchToExo_4_UKB1,
    SwitchToRingMenuItem_WeaponSystem1_UKB1,
    SwitchToRingMenuItem_WeaponSystem2_UKB1,
    SwitchToRingMenuItem_WeaponSystem3,
    Debug_RegenerateGameAndMission,
    DebugReloadParticlePatterns,
    SwitchToRingMenuItem_WeaponSystem4,
    SwitchToRingMenuItem_WeaponSystem5,
    Whistle,
    ToggleStealth,
    DoHacking,
    Virus,
    DeploySentryTurret,
    DeployMine,
    SelfDestruct,
    CycleExoForward,
    CycleExoBackward,
    CycleWeaponForward,
    CycleWeaponBackward,
    LayawayModifier,
    HoldToSkipAnimationOfEnemyMoves,
    DebugClearGraphicalEffects,
    ExportCurrentMissionBotDistribution,
    HoldToSeeEnemyDetectionRanges,
    AltFireModifier_HoldForAlternateFire,
    Sell,
    StashCursorInventory,

	//this must always be the highest value available. 
	//Also, don't use it as a destination for UnityKeyCode, it's not a valid state like that
	Length
}
