/*
 * Builds a static catalog with one GameEntityTypeData per GameEntityType value: Exo chassis, enemy
 * robots, bosses, fuel tanks and the player turret. Initialize creates the two shared exhaust
 * animators, then constructs every entry. Each constructor call switches on the type to set stats,
 * system slots, inherent and triggered effects, alert flags, seeding days, images and localized
 * names. Initialize then files each entry into Lookup and the Exo and levelled-robot lists, and
 * gives each levelled robot a RobotLevelIndex. That index points into
 * World.Instance.CurrentLevelByRobotIndex, from which the instance methods derive level, credits,
 * virus cost, name prefix and attack, shield and range scaling. UpdateUnitStatsForDifficulty and
 * the image preload, unload and update methods then act on the whole Lookup table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameEntityTypeData
{
    /// <summary>
    /// Global switch read in two places: FinalizeInitializationAfterAllLoading preloads every
    /// type's images when it is true, and UnloadAllImages returns at once when it is true.
    /// Initialize reads it through FinalizeInitializationAfterAllLoading, so it has to be set
    /// before Initialize runs to have any effect on preloading.
    /// </summary>
    public static bool LoadImagesImmediatelyAndNeverUnload = false;

    /// <summary>
    /// Alert flag set made from four conditions joined with bitwise OR. Most enemy cases in the
    /// constructor assign this same combination inline, then some of them add a flag with |= or
    /// replace the set outright.
    /// </summary>
    public const AlertConditionType DefaultEnemyAlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;
    
    /// <summary>
    /// The enum value this entry describes, and also its slot in Lookup. The constructor derives
    /// TypeAsString and every resource path and language key from it.
    /// </summary>
    public readonly GameEntityType Type;


    /// <summary>
    /// Indexed by (int)GameEntityType and sized to the Length marker, so every real enum value has
    /// a slot. Initialize fills each index from None up to Length - 1, and the None entry is a real
    /// object marked IsDeprecated rather than null.
    /// </summary>
    public static readonly GameEntityTypeData[] Lookup = new GameEntityTypeData[(int)GameEntityType.Length];

    /// <summary>
    /// Every entry whose Category is Exo, added in enum order by Initialize. The Contains check
    /// keeps an entry from being listed twice if Initialize logic ever reaches it again.
    /// </summary>
    public static readonly List<GameEntityTypeData> ExoList_Full = new List<GameEntityTypeData>();

    /// <summary>
    /// Exo entries that have an UpgradesIntoType. In the constructor only the first-tier chassis
    /// (Science1, Siege1, Sniper1, Assault1, Brawler1, Tank1) set it, so this list holds those six
    /// and leaves out their upgraded forms.
    /// </summary>
    public static readonly List<GameEntityTypeData> ExoList_Basic = new List<GameEntityTypeData>();

    /// <summary>
    /// Every entry with PITARating above zero, in enum order. An entry's position in this list is
    /// its RobotLevelIndex, and the list's count sizes World.Instance.CurrentLevelByRobotIndex.
    /// Reordering or removing entries after Initialize would therefore break the link between a
    /// type and its stored level.
    /// </summary>
    public static readonly List<GameEntityTypeData> RobotsWithLevels_All = new List<GameEntityTypeData>();
    /// <summary>
    /// Levelled robots whose Category is neither BossEnemy nor SpecialSeedingEnemy. Initialize
    /// sends everything else with a positive PITARating here, so in practice the NormalEnemy types
    /// land in this list.
    /// </summary>
    public static readonly List<GameEntityTypeData> RobotsWithLevels_Normal = new List<GameEntityTypeData>();
    /// <summary>
    /// Levelled robots in the SpecialSeedingEnemy category. This includes types whose inner switch
    /// changes the category to special after the group set it to NormalEnemy, such as
    /// AbsentmindedLeaderBot and DeathBot.
    /// </summary>
    public static readonly List<GameEntityTypeData> RobotsWithLevels_Special = new List<GameEntityTypeData>();
    /// <summary>
    /// Levelled robots in the BossEnemy category. Every boss case sets PITARating to 50, so all of
    /// them qualify.
    /// </summary>
    public static readonly List<GameEntityTypeData> RobotsWithLevels_Boss = new List<GameEntityTypeData>();

    /// <summary>
    /// Zero unless a robot case sets it. A positive value makes the type levelled in Initialize and
    /// lets UpdateUnitStatsForDifficulty scale its health. DoBalanceExport_BotStats also sorts by
    /// it within each category. Exos, MurderBot, fuel tanks and the player turret leave it at zero.
    /// </summary>
    public readonly int PITARating;

    /// <summary>
    /// Shared animator created in Initialize. No type stores it, so the static UpdateNonSim
    /// advances it directly, once per call.
    /// </summary>
    public static OtherAnimator animBasicEnemyExhaust;
    /// <summary>
    /// Shared animator created in Initialize before any entry is constructed. The constructor
    /// copies this reference into every type's AnimatorExhaust, so if an entry were built before
    /// Initialize it would get null.
    /// </summary>
    public static OtherAnimator animBasicExhaust;

    /// <summary>
    /// Each constructor case sets this value, and some inner cases change it again. If it is still
    /// None after the switch for a real type, a debug line is logged. Category also picks
    /// AlertOnShotRange, gates Exo-only images, and drives IsRobot, list placement and difficulty
    /// scaling.
    /// </summary>
    public readonly GameEntityCategory Category = GameEntityCategory.None;

    /// <summary>
    /// True only for the None and Length values, whose constructor path returns before anything
    /// else is set up.
    /// </summary>
    public readonly bool IsDeprecated = false;

    /// <summary>
    /// The enum name as text. The constructor copies it into StringForImagesAndNames, which builds
    /// the "Units/", "Portraits/" and "GameEntityType_*" keys. A renamed enum value therefore needs
    /// matching asset and language entries.
    /// </summary>
    public readonly string TypeAsString = "";
    public readonly string StringForImagesAndNames = "";

    /// <summary>
    /// Scale for the exhaust animation. Only the Siege chassis lowers it, to 0.5.
    /// </summary>
    public readonly float AnimatorExhaustScale = 0.7f;
    public readonly int AnimatorExhaustYOffset = 0;

    /// <summary>
    /// Loaded only for Exo entries, from "Portraits/&lt;name&gt;" at size 256. Every other category
    /// keeps null.
    /// </summary>
    public readonly IGameImage Portrait = null;

    /// <summary>
    /// Set to the shared animBasicExhaust for every type. PreloadAllImages, UnloadAllImages and
    /// UpdateThisNonSim all reach it through this reference.
    /// </summary>
    public readonly OtherAnimator AnimatorExhaust = null;
    /// <summary>
    /// Created for every type that gets past the None/Length early return, using the frame count,
    /// pixel size, movement-sound flag and speed that the type's case chose.
    /// </summary>
    public readonly OtherAnimator Animator = null;
    /// <summary>
    /// Created only when the case sets needsStealthAnimator, which the six Exo chassis groups do.
    /// It loads from the "_Stealth" variant of the unit path.
    /// </summary>
    public readonly OtherAnimator AnimatorStealth = null;
    
    /// <summary>
    /// Loaded from the "_Sensor" variant when needsSensor is set. Most enemy groups set it; Exos,
    /// fuel tanks and the turret do not.
    /// </summary>
    public readonly IGameImage ImageSensor = null;
    /// <summary>
    /// Loaded from the "_Deactivated" variant only for the cases that set needsImageDeactivated,
    /// such as DumBot, ThiefBot, BlunderBot, the Hunter group and several special seeders.
    /// </summary>
    public readonly IGameImage ImageDeactivated = null;
    /// <summary>
    /// Many robot cases set needsUnderglow, but the load runs only for Exo entries. Every non-Exo
    /// type keeps null here.
    /// </summary>
    public readonly IGameImage ImageUnderglow = null;

    /// <summary>
    /// Localized from "GameEntityType_Name_&lt;name&gt;". ShortName falls back to this value, and
    /// CalculateName prepends a level prefix to it.
    /// </summary>
    public readonly string Name = "";
    public readonly string ShortName = "";
    public readonly string Description = "";

    /// <summary>
    /// Localized label such as "ExoCategory_Siege", set only in the Exo chassis cases.
    /// </summary>
    public readonly string ExoCategoryName = "";

    /// <summary>
    /// Set only by the Tank chassis, together with DoesNotBreakStealthDueToActions.
    /// </summary>
    public readonly bool IsImmuneToSplashDamage = false;

    /// <summary>
    /// Cleared for BatBot, EagleBot, GaffeBot and the Bomb/EMP/Avalanche group. The balance export
    /// also reports FALSE for special seeders and unlevelled types, whatever this flag holds.
    /// </summary>
    public readonly bool CanBeInFinalBattle = true;

    /// <summary>
    /// Default sight distance for Exos. Only the Sniper chassis raises it, to 20.
    /// </summary>
    public readonly int ExoBaseLineOfSightDistance = 16;

    /// <summary>
    /// Multiplies the whole cost in CalculateVirusCost. MurderBot's 999 makes its cost at least
    /// 4995, since (5 + 0) * 999 = 4995 at no level.
    /// </summary>
    public readonly int VirusCostMultiplier = 1;

    /// <summary>
    /// Only RazorBot changes this, to ThirdPartyAggressors. CalculateCreditsToGrant returns zero
    /// when it is PlayerSquad.
    /// </summary>
    public readonly FactionOwnership RobotStartingFaction = FactionOwnership.RobotArmy;

    /// <summary>
    /// Set to 2 at the end of the constructor for every category except Exo, so only Exos keep 1.
    /// </summary>
    public readonly float PlaybackSpeed = 1f;
    /// <summary>
    /// Only MurderBot changes this, to 3.
    /// </summary>
    public readonly float PlaybackSpeedMultiplierForMovement = 1f;
    

    /// <summary>
    /// The sentinel -1 marks a type whose case never set health, and the constructor logs it.
    /// Upgraded Exo tiers double the group value, for example Brawler 200 becomes 400.
    /// </summary>
    public readonly int BaseMaxHealth = -1;
    /// <summary>
    /// Working health recomputed from BaseMaxHealth by UpdateUnitStatsForDifficulty on each call.
    /// GetMaxHealthAdjustedForLineageLevel scales it further by robot level.
    /// </summary>
    public int MaxHealth = -1;
    /// <summary>
    /// Thirty entries indexed by robot level minus one. CalculateCreditsToGrant clamps the level to
    /// 1..30 before reading, so the index always lands in 0..29.
    /// </summary>
    private static int[] creditsToGrantByLevel = new int[] { 5, 6, 7, 9, 11, 12, 14, 15, 16, 18, 20, 21, 22, 23, 24, 24, 25, 26, 27, 29, 30, 30, 31, 31, 32, 32, 33, 33, 34, 34 };

    /// <summary>
    /// Set only for fuel tanks. EMPBot uses the EMP flag below instead.
    /// </summary>
    public readonly bool DisplayAOESplashRangeInsteadOfAttackRangeWhenControlHeld = false;
    public readonly bool DisplayEMPRangeInsteadOfAttackRangeWhenControlHeld = false;

    /// <summary>
    /// Starts at the zero point. At the end of the constructor, Y becomes 64 whenever
    /// Configuration.USE_ISOMETRIC_PROJECTION is off.
    /// </summary>
    public readonly ZenmevelPoint PositionOffsetOnTiles = ZenmevelPoint.ZeroZeroPoint;

    /// <summary>
    /// Ordered list of default systems. Exo cases add weapons first and then propulsion, shields,
    /// computer and reactor, and robot cases mostly add DefaultPropulsion before their weapon.
    /// GetBiggestGunForTooltipsOnly scans it in this order, so order decides ties.
    /// </summary>
    public readonly List<EntitySystemSlot> SystemSlots = new List<EntitySystemSlot>();

    /// <summary>
    /// Bit flags combined with |. Groups assign the usual four-flag set. DeathBot and HunterBot add
    /// OutsideNeverSeenSpace, TreadBot replaces the set with two flags, SentryBot adds
    /// LineOfSightOnFriendThatHasTakenDamage, and MurderBot uses IsAbsolutelyAlwaysAlerted alone.
    /// </summary>
    public readonly AlertConditionType AlertConditionType = AlertConditionType.None;

    public readonly int StartingNumberOfAttacksMade = 0;

    /// <summary>
    /// Zero disables this. BlunderBot uses 2 and also prefers not to hit its real target; GaffeBot
    /// uses 1.
    /// </summary>
    public readonly int ShootsRandomOtherDirectionEveryXShots = 0;
    public readonly bool WhenShootingRandomOtherDirectionPreferNotHittingActualTarget = false;


    /// <summary>
    /// Zero disables this. Only MurderBot sets it, to 2.
    /// </summary>
    public readonly int DoesNothingEveryXActions = 0;

    public readonly bool IsImmuneToWeaponCausedDebuffs = false;



    /// <summary>
    /// The seeding window is inclusive of both ends, from 0 to 60 unless a type narrows it.
    /// </summary>
    public readonly int MinimumDayForSeeding = 0;
    /// <summary>
    /// Narrowed per type: LeaderBot-group and TeslaBot minimum 3, DoomBot 5, AvalancheBot and
    /// PantherBot 20, Wyvern/Raptor 30, DeathBot 40. RazorBot's maximum is 40, DiamondBot's and
    /// RecoilBot's 45. The balance export writes both ends as EarliestDay and LatestDay.
    /// </summary>
    public readonly int MaximumDayForSeeding = 60;

    /// <summary>
    /// Only SentryBot sets the range (40) and the broadcast triggers. Every other type keeps zero
    /// range and no triggers.
    /// </summary>
    public readonly int SentryPrimaryBroadcastAlertRange = 0;
    public readonly AlertConditionType SentryBroadcastTriggers = AlertConditionType.None;

    /// <summary>
    /// Stays -1 for unlevelled types. Initialize sets it to the entry's position in
    /// RobotsWithLevels_All, and every level-based method indexes
    /// World.Instance.CurrentLevelByRobotIndex with it after checking for a negative value.
    /// </summary>
    public int RobotLevelIndex = -1;

    /// <summary>
    /// Set from the ParticlePatternData entry for ObjectDustyExplosion or ExoDeath. It stays null
    /// if the constructor returns early or the pattern lookup is null, which is why
    /// PreloadAllImages checks for null before looping.
    /// </summary>
    public List<NonSimEffectSpawningProfile> OnDeathNonSimEffectSpawningProfiles = null;
    public List<NonSimEffectSpawningProfile> OnMovementNonSimEffectSpawningProfiles = null;

    /// <summary>
    /// Names the next tier for the first-tier Exo chassis and stays None otherwise. Initialize uses
    /// it to fill ExoList_Basic.
    /// </summary>
    public readonly GameEntityType UpgradesIntoType = GameEntityType.None;

    public readonly bool ImmuneToGlobalRobotFreeze = false;

    public readonly bool AIRandomlyMoves = false;
    public readonly bool DoesNotHaveAI = false;

    /// <summary>
    /// Built through AddInherentEffect, with the category always None. Several entries of one type
    /// can sit here together; GetSumOfInherentEffectsOfType adds their magnitudes.
    /// </summary>
    public readonly List<ModuleEffect> InherentEffects = new List<ModuleEffect>();

    public readonly bool WhenAlertedForcesAllOthersOfSameTypeToAlert = false;

    /// <summary>
    /// Effects given to nearby bots when this bot acts. Leader, Command, Mastermind,
    /// AbsentmindedLeaderBot and BlasterMaster fill it, each with range 5, no stacking, and
    /// immunity to their own effect type through ImmuneToTheseEffects.
    /// </summary>
    public readonly List<ModuleEffect> OnAction_AppliesTheseToNearbyBot = new List<ModuleEffect>();
    public readonly int OnAction_AppliesToWithinRange = 0;
    public readonly bool OnAction_EffectsMayStack = false;
    /// <summary>
    /// Set only for CommandBot, whose IncreaseMaxHealth magnitude of 250 is flagged to be
    /// multiplied by the current robot-level shield exponent.
    /// </summary>
    public readonly bool OnAction_MultiplyMagnitudeByCurrentRobotLevelShieldExponent = false;
    public readonly string[] OnAction_SoundEffectToPlay = null;


    /// <summary>
    /// Each levelled buffer or debuffer lists its own OnAction effect type here, so a bot of that
    /// type ignores the same effect from another bot of its kind.
    /// </summary>
    public readonly List<ModuleEffectType> ImmuneToTheseEffects = new List<ModuleEffectType>();


    public readonly bool IsGastrointestinallyChallenged = false;


    public readonly int OnDeath_ScoreToAdd = 0;


    public readonly bool ActsLikePlayerAlly = false;


    /// <summary>
    /// EMPBot is the only type with these: range 7, duration 4, plus an alert range of 14 on death.
    /// </summary>
    public readonly int EMPOnDeath_Range = 0;
    public readonly int EMPOnDeath_Duration = 0;
    public readonly int AlertOnDeathRange = 0;
    /// <summary>
    /// Never set inside a type case. The category switch after the main switch always sets it: 8
    /// for bosses, 4 for normal and special enemies, 2 for everything else.
    /// </summary>
    public readonly int AlertOnShotRange = 0;

    /// <summary>
    /// Only SilenceBot sets these: 0.75 with range 5.
    /// </summary>
    public readonly float RedirectsAllDamageToAllies_PercentToTake = 0f;
    public readonly int RedirectsAllDamageToAllies_Range = 0;

    public readonly int VampRepairsFromAllies_Range = 0;

    public readonly bool ClampsSightRangeOfNearbyExos = false;

    public readonly string[] VoicePlayedOnMove = null;

    public readonly int RedirectsDamageFromAlliesToSelf_Range = 0;

    public readonly bool DiesWhenAdjacentAllyDies = false;

    public readonly GameEntityType AutomaticallySpawnsTheseWhileActive = GameEntityType.None;
    
    public readonly bool GetsFreeShotAtFlavorObject = false;

    public readonly WorldMapTileType ConvertsAllAdjacentFloorTilesToThis = WorldMapTileType.None;

    public readonly List<ModuleEffect> OnHitTaken_ApplyToSelf = new List<ModuleEffect>();

    public readonly int CausesAllPlayerShotsWithinXDistanceToMiss = 0;

    public readonly List<ModuleEffect> OnIHitSomethingElse_ApplyToTarget = new List<ModuleEffect>();
    public readonly List<ModuleEffect> OnIHitSomethingElse_ApplyToSelf = new List<ModuleEffect>();
    public readonly bool OnIHitSomething_ReduceTargetAmmo = false;

    public readonly bool RefusesToActIfNotAdjacentToAlly = false;

    public readonly int OnHitTaken_ParalyzeSelfForTime = 0;

    /// <summary>
    /// Only ViperBot sets this, to 0.34.
    /// </summary>
    public readonly float GainExtraActionPerXPercentMissingHealth = 0f;

    public readonly int GetsFreeShotWheneverSomethingFiresWithinXRange = 0;

    public readonly bool PreventAdjacentAlliesFromMoving = false;

    public readonly int GetsFreeActionWhenShotIsMissedWithinXRange = 0;

    /// <summary>
    /// Only DiamondBot sets this, to 0.5.
    /// </summary>
    public readonly float OnIHitSomethingElse_GrantXPercentOfCreditValue = 0f;

    public readonly WorldMapTileType SwitchesFormerTilesToThis = WorldMapTileType.None;

    public readonly bool GetsLockedIntoDirectionOfMovement = false;

    /// <summary>
    /// ClawBot repairs and AmmoBot resupplies allies within 5 tiles; every other type keeps zero.
    /// </summary>
    public readonly int RepairsAllAlliesWithinXRange = 0;

    public readonly int ResuppliesAllAlliesWithinXRange = 0;

    /// <summary>
    /// Only StealthBot sets these: range 5, amount 3.
    /// </summary>
    public readonly int GainRobotStealthWhenNearbyPlayerAttack_Range = 0;
    public readonly int GainRobotStealthWhenNearbyPlayerAttack_Amount = 0;

    public readonly bool AlwaysCausesTileOnDeathAttackRegardlessOfMissionType = false;

    public readonly int OnDeath_BerserksBotsInXRange = 0;

    public readonly bool DoesNotBreakStealthDueToActions = false;

    /// <summary>
    /// Defaults to true. HideBot and the fuel tanks clear it.
    /// </summary>
    public readonly bool PermitsInvisibilityByAllies = true;

    public readonly bool AIShouldOnlyTargetExos = false;

    public readonly bool CanAttackBeMirroredEvenAsSplashDamage = false;

    /// <summary>
    /// Zero means no cap. When positive, GetAddedRangeForRobotLevel limits base range plus level
    /// bonus to this total. Only HideBot sets it, to 5.
    /// </summary>
    public readonly int MaxTotalRange = 0;

    public int WorkingPITARTritile = -1;
    public int WorkingBaseMaxHealthTritile = -1;

    /// <summary>
    /// Set at the top of Initialize so repeat calls do nothing. The static UpdateNonSim returns
    /// early until it is set, because the shared exhaust animators do not exist before then.
    /// </summary>
    private static bool HasInitialized = false;

    /// <summary>
    /// Set at the start of PreloadAllImages so nested or repeated calls return early.
    /// UnloadAllImages clears it so a later preload runs again.
    /// </summary>
    private bool haveImagesBeenPreloaded = false;

    /// <summary>
    /// Builds one entry in stages. The big switch fills stats and picks image needs through local
    /// flags; a category switch then sets AlertOnShotRange. Animators, images and localized names
    /// are created from StringForImagesAndNames, and a few checks and category defaults run last.
    /// It reads Language.Current, Game.Instance, Configuration and ParticlePatternData.Lookup, so
    /// all of them must be ready before Initialize.
    /// </summary>
    public GameEntityTypeData(GameEntityType Type)
    {
        this.Type = Type;
        this.TypeAsString = this.Type.ToString();
        this.StringForImagesAndNames = this.TypeAsString;

        // Copied before the switch, so every type, the early-returning None and Length included,
        // refers to the shared exhaust animator.
        this.AnimatorExhaust = GameEntityTypeData.animBasicExhaust;

        // Defaults for what the cases do not set: one frame, 128-pixel sprites, speed 10, and no
        // optional images. AvalancheBot and the fuel tanks keep the one-frame, 128-pixel defaults;
        // most other cases switch to 4 frames at 256.
        bool isMovementSoundLoud = false;
        bool isVehicle = false;
        int framesInAnim = 1;
        SpriteDict pixelCount = SpriteDict.d128;
        float animationSpeed = 10f;
        bool needsImageDeactivated = false;
        bool needsSensor = false;
        bool needsUnderglow = false;
        bool needsStealthAnimator = false;
        switch (this.Type)
        {
            // Both markers return before the category check, the animators, the names and the
            // health checks. Their entries therefore have Category None, a null Animator, empty
            // names and BaseMaxHealth -1, and no log line is written for them.
            case GameEntityType.None:
            case GameEntityType.Length:
                this.IsDeprecated = true;
                return;
            #region playerchassis
            case GameEntityType.PlayerChassis_Science1:
            case GameEntityType.PlayerChassis_Science2:
                {
                    // Each Exo group follows the same pattern: shared base health, weapons and
                    // effects, then an if/else that gives tier 1 an upgrade target and NonEpic
                    // systems, while tier 2 doubles health and gets Epic systems plus extra
                    // weapons.
                    this.Category = GameEntityCategory.Exo;
                    this.ExoCategoryName = Language.Current.GetValue("ExoCategory_Science");

                    this.BaseMaxHealth = 100;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;
                    needsStealthAnimator = true;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Volatizer, EntitySystemCategory.Weapon));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Pistol, EntitySystemCategory.Weapon));

                    // Only tier 1 sets UpgradesIntoType, which is what places it in ExoList_Basic
                    // during Initialize.
                    if (this.Type == GameEntityType.PlayerChassis_Science1)
                    {
                        this.UpgradesIntoType = GameEntityType.PlayerChassis_Science2;

                        this.AddInherentEffect(ModuleEffectType.IncreaseSensorRange, 12f);
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Propulsion_Average_NonEpic, EntitySystemCategory.Propulsion));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shields_Poor_NonEpic, EntitySystemCategory.Shields));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Computer_Poor_NonEpic, EntitySystemCategory.Computer));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Reactor_Poor_NonEpic, EntitySystemCategory.Reactor));
                    }
                    else
                    {
                        // Doubles the group base, so Science2 ends at 200 health against
                        // Science1's 100.
                        this.BaseMaxHealth *= 2;

                        this.AddInherentEffect(ModuleEffectType.IncreaseSensorRange, 15f);
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.GammaRayLaser, EntitySystemCategory.Weapon));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Propulsion_Good_Epic, EntitySystemCategory.Propulsion));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shields_Poor_Epic, EntitySystemCategory.Shields));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Computer_Poor_Epic, EntitySystemCategory.Computer));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Reactor_Poor_Epic, EntitySystemCategory.Reactor));
                    }

                    // These are added after the tier branch, so both tiers end up with them along
                    // with their own sensor-range entry.
                    this.AddInherentEffect(ModuleEffectType.IncreaseAllComputerStats_ExoWide, 0.5f);
                    this.AddInherentEffect(ModuleEffectType.IncreaseMaxHackingPoints, 6f);
                    this.AddInherentEffect(ModuleEffectType.IncreaseMaxStoredStealthTurns, 15f);

                    // Exos take movement particles from the ExhaustSmoke pattern and death
                    // particles from ExoDeath, while robots only take the ObjectDustyExplosion
                    // death pattern.
                    this.AddOnMovementNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ExhaustSmoke);
                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ExoDeath);
                }
                break;
            case GameEntityType.PlayerChassis_Siege1:
            case GameEntityType.PlayerChassis_Siege2:
                {
                    this.Category = GameEntityCategory.Exo;
                    this.ExoCategoryName = Language.Current.GetValue("ExoCategory_Siege");

                    this.BaseMaxHealth = 130;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;
                    needsStealthAnimator = true;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.MachineGun, EntitySystemCategory.Weapon));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.LaserRifle, EntitySystemCategory.Weapon));

                    if (this.Type == GameEntityType.PlayerChassis_Siege1)
                    {
                        this.UpgradesIntoType = GameEntityType.PlayerChassis_Siege2;

                        this.AddInherentEffect(ModuleEffectType.IncreaseSensorRange, 10f);
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Propulsion_Poor_NonEpic, EntitySystemCategory.Propulsion));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shields_Average_NonEpic, EntitySystemCategory.Shields));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Computer_Good_NonEpic, EntitySystemCategory.Computer));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Reactor_Poor_NonEpic, EntitySystemCategory.Reactor));
                    }
                    else
                    {
                        // Siege2 reaches 260 health from the group base of 130.
                        this.BaseMaxHealth *= 2;

                        this.AddInherentEffect(ModuleEffectType.IncreaseSensorRange, 12f);
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.ChainGun, EntitySystemCategory.Weapon));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.GrenadeLauncher, EntitySystemCategory.Weapon));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Propulsion_Poor_Epic, EntitySystemCategory.Propulsion));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shields_Average_Epic, EntitySystemCategory.Shields));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Computer_Average_Epic, EntitySystemCategory.Computer));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Reactor_Poor_Epic, EntitySystemCategory.Reactor));
                    }

                    this.AddInherentEffect(ModuleEffectType.IncreaseMaxStoredStealthTurns, 5f);

                    // Only the Siege chassis shrinks the exhaust, set after the tier branch so
                    // both tiers get it.
                    this.AnimatorExhaustScale = 0.5f;

                    this.AddOnMovementNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ExhaustSmoke);
                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ExoDeath);
                }
                break;
            case GameEntityType.PlayerChassis_Sniper1:
            case GameEntityType.PlayerChassis_Sniper2:
                {
                    this.Category = GameEntityCategory.Exo;
                    this.ExoCategoryName = Language.Current.GetValue("ExoCategory_Sniper");

                    this.BaseMaxHealth = 130;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;
                    needsStealthAnimator = true;

                    // Sniper chassis see farther than the default 16.
                    this.ExoBaseLineOfSightDistance = 20;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.ShadowTorpedoLauncher, EntitySystemCategory.Weapon));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Pistol, EntitySystemCategory.Weapon));

                    if (this.Type == GameEntityType.PlayerChassis_Sniper1)
                    {
                        this.UpgradesIntoType = GameEntityType.PlayerChassis_Sniper2;

                        this.AddInherentEffect(ModuleEffectType.IncreaseSensorRange, 10f);
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Propulsion_Average_NonEpic, EntitySystemCategory.Propulsion));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shields_Average_NonEpic, EntitySystemCategory.Shields));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Computer_Good_NonEpic, EntitySystemCategory.Computer));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Reactor_Average_NonEpic, EntitySystemCategory.Reactor));
                    }
                    else
                    {
                        // Sniper2 reaches 260 health from the group base of 130.
                        this.BaseMaxHealth *= 2;

                        this.AddInherentEffect(ModuleEffectType.IncreaseSensorRange, 12f);
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Railgun, EntitySystemCategory.Weapon));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.PlasmaRifle, EntitySystemCategory.Weapon));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Propulsion_Good_Epic, EntitySystemCategory.Propulsion));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shields_Average_Epic, EntitySystemCategory.Shields));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Computer_Average_Epic, EntitySystemCategory.Computer));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Reactor_Average_Epic, EntitySystemCategory.Reactor));
                    }

                    this.AddInherentEffect(ModuleEffectType.IncreaseMaxStoredStealthTurns, 12f);

                    this.AddOnMovementNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ExhaustSmoke);
                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ExoDeath);
                }
                break;
            case GameEntityType.PlayerChassis_Assault1:
            case GameEntityType.PlayerChassis_Assault2:
                {
                    this.Category = GameEntityCategory.Exo;
                    this.ExoCategoryName = Language.Current.GetValue("ExoCategory_Assault");

                    this.BaseMaxHealth = 170;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;
                    needsStealthAnimator = true;

                    this.AddInherentEffect(ModuleEffectType.IncreaseAllShieldStats_ExoWide, 0.6f);

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Pistol, EntitySystemCategory.Weapon));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.MachineGun, EntitySystemCategory.Weapon));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.PlasmaCannon, EntitySystemCategory.Weapon));

                    if (this.Type == GameEntityType.PlayerChassis_Assault1)
                    {
                        this.UpgradesIntoType = GameEntityType.PlayerChassis_Assault2;

                        this.AddInherentEffect(ModuleEffectType.IncreaseSensorRange, 8f);
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Propulsion_Good_NonEpic, EntitySystemCategory.Propulsion));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shields_Good_NonEpic, EntitySystemCategory.Shields));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Computer_Average_NonEpic, EntitySystemCategory.Computer));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Reactor_Average_NonEpic, EntitySystemCategory.Reactor));
                    }
                    else
                    {
                        // Assault2 reaches 340 health from the group base of 170.
                        this.BaseMaxHealth *= 2;

                        this.AddInherentEffect(ModuleEffectType.IncreaseSensorRange, 10f);
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.PlasmaRifle, EntitySystemCategory.Weapon));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Dissolver, EntitySystemCategory.Weapon));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Propulsion_Average_Epic, EntitySystemCategory.Propulsion));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shields_Good_Epic, EntitySystemCategory.Shields));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Computer_Good_Epic, EntitySystemCategory.Computer));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Reactor_Average_Epic, EntitySystemCategory.Reactor));
                    }

                    this.AddInherentEffect(ModuleEffectType.IncreaseMaxStoredStealthTurns, 10f);

                    this.AddOnMovementNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ExhaustSmoke);
                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ExoDeath);
                }
                break;
            case GameEntityType.PlayerChassis_Brawler1:
            case GameEntityType.PlayerChassis_Brawler2:
                {
                    this.Category = GameEntityCategory.Exo;
                    this.ExoCategoryName = Language.Current.GetValue("ExoCategory_Brawler");

                    this.BaseMaxHealth = 200;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;
                    needsStealthAnimator = true;

                    // Passed to OtherAnimator.Create as the movement-sound argument. TeslaBot is
                    // the only robot that also sets it.
                    isMovementSoundLoud = true;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.WeldingLaser, EntitySystemCategory.Weapon));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.RocketLauncher, EntitySystemCategory.Weapon));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Volatizer, EntitySystemCategory.Weapon));

                    if (this.Type == GameEntityType.PlayerChassis_Brawler1)
                    {
                        this.UpgradesIntoType = GameEntityType.PlayerChassis_Brawler2;

                        this.AddInherentEffect(ModuleEffectType.IncreaseSensorRange, 8f);
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Propulsion_Poor_NonEpic, EntitySystemCategory.Propulsion));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shields_Good_NonEpic, EntitySystemCategory.Shields));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Computer_Average_NonEpic, EntitySystemCategory.Computer));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Reactor_Good_NonEpic, EntitySystemCategory.Reactor));
                    }
                    else
                    {
                        // Brawler2 reaches 400 health from the group base of 200.
                        this.BaseMaxHealth *= 2;

                        this.AddInherentEffect(ModuleEffectType.IncreaseSensorRange, 10f);
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.KineticBurstWeapon, EntitySystemCategory.Weapon));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Dissolver, EntitySystemCategory.Weapon));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Propulsion_Poor_Epic, EntitySystemCategory.Propulsion));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shields_Good_Epic, EntitySystemCategory.Shields));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Computer_Good_Epic, EntitySystemCategory.Computer));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Reactor_Good_Epic, EntitySystemCategory.Reactor));
                    }

                    this.AddInherentEffect(ModuleEffectType.IncreaseMaxStoredStealthTurns, 10f);

                    this.AddOnMovementNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ExhaustSmoke);
                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ExoDeath);
                }
                break;
            case GameEntityType.PlayerChassis_Tank1:
            case GameEntityType.PlayerChassis_Tank2:
                {
                    this.Category = GameEntityCategory.Exo;
                    // The Tank chassis reads its category label from the "ExoCategory_Ninja" key.
                    this.ExoCategoryName = Language.Current.GetValue("ExoCategory_Ninja");

                    this.BaseMaxHealth = 170;

                    // Tank chassis ignore splash damage and keep stealth while acting.
                    this.IsImmuneToSplashDamage = true;
                    this.DoesNotBreakStealthDueToActions = true;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;
                    needsStealthAnimator = true;

                    this.AddInherentEffect(ModuleEffectType.IncreaseAllPropulsionStats_ExoWide, 0.5f);

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shotgun, EntitySystemCategory.Weapon));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.MachineGun, EntitySystemCategory.Weapon));

                    if (this.Type == GameEntityType.PlayerChassis_Tank1)
                    {
                        this.UpgradesIntoType = GameEntityType.PlayerChassis_Tank2;

                        this.AddInherentEffect(ModuleEffectType.IncreaseSensorRange, 10f);
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Propulsion_Average_NonEpic, EntitySystemCategory.Propulsion));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shields_Average_NonEpic, EntitySystemCategory.Shields));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Computer_Good_NonEpic, EntitySystemCategory.Computer));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Reactor_Average_NonEpic, EntitySystemCategory.Reactor));
                    }
                    else
                    {
                        // Tank2 reaches 340 health from the group base of 170.
                        this.BaseMaxHealth *= 2;

                        this.AddInherentEffect(ModuleEffectType.IncreaseSensorRange, 12f);
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.KineticBurstWeapon, EntitySystemCategory.Weapon));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Propulsion_Good_Epic, EntitySystemCategory.Propulsion));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Shields_Average_Epic, EntitySystemCategory.Shields));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Computer_Average_Epic, EntitySystemCategory.Computer));
                        this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Reactor_Average_Epic, EntitySystemCategory.Reactor));
                    }

                    this.AddInherentEffect(ModuleEffectType.IncreaseMaxStoredStealthTurns, 12f);

                    this.AddOnMovementNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ExhaustSmoke);
                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ExoDeath);
                }
                break;
            #endregion

            #region basicenemies
            case GameEntityType.DumBot:
            case GameEntityType.BlasterBot:
            case GameEntityType.BlasterMaster:
            case GameEntityType.DumBotInvigorated:
                {
                    // Robot groups set shared fields first (category, alert flags, image needs,
                    // health, propulsion slot, death particles), then an inner switch on the same
                    // type adds the per-bot PITARating, weapons and quirks. Per-bot values written
                    // in the inner switch win over group values.
                    this.Category = GameEntityCategory.NormalEnemy;

                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;

                    needsSensor = true;

                    this.BaseMaxHealth = 50;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    // DumBot's group also wants the "_Deactivated" image; the needsUnderglow flag
                    // set here has no effect for robots because the underglow load is Exo-only.
                    needsImageDeactivated = true;
                    needsUnderglow = true;

                    switch (this.Type)
                    {
                        case GameEntityType.DumBot:
                            this.PITARating = 4;

                            // The misses magnitude differs by variant: DumBot 2, DumBotInvigorated
                            // 3.
                            this.AddInherentEffect(ModuleEffectType.MissesEveryXShots, 2f);

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_MachineGun_DumBot, EntitySystemCategory.Weapon));
                            break;
                        case GameEntityType.DumBotInvigorated:
                            this.PITARating = 5;

                            this.AddInherentEffect(ModuleEffectType.MissesEveryXShots, 3f);

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_MachineGun_DumBotInvigorated, EntitySystemCategory.Weapon));
                            break;
                        case GameEntityType.BlasterBot:
                            this.PITARating = 8;

                            this.IsGastrointestinallyChallenged = true;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_MachineGun_BlasterBot, EntitySystemCategory.Weapon));
                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_GammaRayLaser_BlasterBot, EntitySystemCategory.Weapon));
                            break;
                        case GameEntityType.BlasterMaster:
                            this.PITARating = 12;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_PlasmaRifle_BlasterMaster, EntitySystemCategory.Weapon));
                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_MachineGun_BlasterMaster, EntitySystemCategory.Weapon));

                            // BlasterMaster spreads MissesEveryXShots with magnitude 2 to bots
                            // within 5 tiles when it acts. Its own immunity below keeps it from
                            // receiving the same debuff.
                            this.OnAction_AppliesTheseToNearbyBot.Add(ModuleEffect.Create(ModuleEffectType.MissesEveryXShots, EntitySystemCategory.None, 2f));
                            this.OnAction_AppliesToWithinRange = 5;
                            this.OnAction_EffectsMayStack = false;

                            this.ImmuneToTheseEffects.Add(ModuleEffectType.MissesEveryXShots);
                            break;
                    }
                }
                break;
            case GameEntityType.ThiefBot:
            case GameEntityType.AmmoBot:
                {
                    this.Category = GameEntityCategory.NormalEnemy;

                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;

                    needsSensor = true;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsImageDeactivated = true;
                    needsUnderglow = true;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    switch (this.Type)
                    {
                        case GameEntityType.ThiefBot:
                            this.PITARating = 6;
                            this.BaseMaxHealth = 50;

                            this.OnIHitSomething_ReduceTargetAmmo = true;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_ChainGun_ThiefBot, EntitySystemCategory.Weapon));
                            break;
                        case GameEntityType.AmmoBot:
                            this.PITARating = 12;
                            // AmmoBot has double ThiefBot's health and a virus multiplier of 2, so
                            // at level 3 its virus cost is (5 + 3) * 2 = 16.
                            this.BaseMaxHealth = 100;

                            this.ResuppliesAllAlliesWithinXRange = 5;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Volatizer_AmmoBot, EntitySystemCategory.Weapon));

                            this.VirusCostMultiplier = 2;
                            break;
                    }
                }
                break;
            case GameEntityType.BatBot:
            case GameEntityType.EagleBot:
            case GameEntityType.NinjaBot:
                {
                    this.Category = GameEntityCategory.NormalEnemy;

                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;

                    needsSensor = true;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    switch (this.Type)
                    {
                        case GameEntityType.BatBot:
                            this.PITARating = 5;
                            this.BaseMaxHealth = 75;

                            // BatBot and EagleBot are kept out of the final battle.
                            this.CanBeInFinalBattle = false;

                            this.AIRandomlyMoves = true;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_BatBot_KineticBurstWeapon, EntitySystemCategory.Weapon));
                            break;
                        case GameEntityType.EagleBot:
                            this.PITARating = 8;
                            this.BaseMaxHealth = 100;

                            this.CanBeInFinalBattle = false;

                            this.GetsLockedIntoDirectionOfMovement = true;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Volatizer_EagleBot, EntitySystemCategory.Weapon));
                            break;
                        case GameEntityType.NinjaBot:
                            this.PITARating = 16;
                            this.BaseMaxHealth = 50;

                            this.ClampsSightRangeOfNearbyExos = true;
                            // NinjaBot pairs sight clamping with a voice line on movement, taken
                            // from Configuration.
                            this.VoicePlayedOnMove = Configuration.VOICE_ROBOT_BLINDING;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Shotgun_NinjaBot, EntitySystemCategory.Weapon));
                            break;
                    }
                }
                break;
                            case GameEntityType.LeaderBot:
            case GameEntityType.CommandBot:
            case GameEntityType.MastermindBot:
            case GameEntityType.AbsentmindedLeaderBot:
                {
                    this.Category = GameEntityCategory.NormalEnemy;

                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;

                    needsSensor = true;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    // Applied to the whole Leader group before the inner switch, so all four bots
                    // are seeded from day 3 at the earliest.
                    this.MinimumDayForSeeding = 3;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    switch (this.Type)
                    {
                        case GameEntityType.LeaderBot:
                            this.PITARating = 16;
                            this.BaseMaxHealth = 50;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Pistol_Leaderbot, EntitySystemCategory.Weapon));

                            this.OnAction_AppliesTheseToNearbyBot.Add(ModuleEffect.Create(ModuleEffectType.IncreaseAttackPower, EntitySystemCategory.None, 0.5f));
                            this.OnAction_AppliesToWithinRange = 5;
                            this.OnAction_EffectsMayStack = false;
                            this.OnAction_SoundEffectToPlay = Configuration.VOICE_ROBOT_ATTACK_BUFF;

                            this.ImmuneToTheseEffects.Add(ModuleEffectType.IncreaseAttackPower);

                            this.VirusCostMultiplier = 5;
                            break;
                        case GameEntityType.AbsentmindedLeaderBot:
                            // The category changes from the group's NormalEnemy to
                            // SpecialSeedingEnemy, so Initialize files this bot in
                            // RobotsWithLevels_Special and it gets the special AlertOnShotRange of
                            // 4.
                            this.Category = GameEntityCategory.SpecialSeedingEnemy;
                            this.BaseMaxHealth = 250;
                            this.PITARating = 28;

                            this.AIRandomlyMoves = true;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Shotgun_Leaderbot, EntitySystemCategory.Weapon));

                            this.OnAction_AppliesTheseToNearbyBot.Add(ModuleEffect.Create(ModuleEffectType.IncreaseAttackPower, EntitySystemCategory.None, 0.5f));
                            this.OnAction_AppliesToWithinRange = 5;
                            this.OnAction_EffectsMayStack = false;
                            this.OnAction_SoundEffectToPlay = Configuration.VOICE_ROBOT_ATTACK_BUFF;

                            this.ImmuneToTheseEffects.Add(ModuleEffectType.IncreaseAttackPower);

                            this.VirusCostMultiplier = 5;
                            break;
                        case GameEntityType.CommandBot:
                            this.PITARating = 20;
                            this.BaseMaxHealth = 50;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Pistol_Leaderbot, EntitySystemCategory.Weapon));

                            this.OnAction_AppliesTheseToNearbyBot.Add(ModuleEffect.Create(ModuleEffectType.IncreaseMaxHealth, EntitySystemCategory.None, 250f));
                            this.OnAction_AppliesToWithinRange = 5;
                            this.OnAction_EffectsMayStack = false;
                            this.OnAction_SoundEffectToPlay = Configuration.VOICE_ROBOT_GRANT_HEALTH;
                            // CommandBot is the only type that sets this flag; its
                            // IncreaseMaxHealth magnitude of 250 is the value the flag applies to.
                            this.OnAction_MultiplyMagnitudeByCurrentRobotLevelShieldExponent = true;

                            this.ImmuneToTheseEffects.Add(ModuleEffectType.IncreaseMaxHealth);

                            this.VirusCostMultiplier = 3;
                            break;
                        case GameEntityType.MastermindBot:
                            this.PITARating = 30;
                            this.BaseMaxHealth = 50;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Pistol_Leaderbot, EntitySystemCategory.Weapon));

                            // MastermindBot hands out one extra action with range 5, no stacking,
                            // and does not set a virus multiplier, so it keeps the default of 1.
                            this.OnAction_AppliesTheseToNearbyBot.Add(ModuleEffect.Create(ModuleEffectType.RobotOnly_ExtraActions, EntitySystemCategory.None, 1f));
                            this.OnAction_AppliesToWithinRange = 5;
                            this.OnAction_EffectsMayStack = false;
                            this.OnAction_SoundEffectToPlay = Configuration.VOICE_ROBOT_GRANTING_DOUBLE_MOVES;

                            this.ImmuneToTheseEffects.Add(ModuleEffectType.RobotOnly_ExtraActions);
                            break;
                    }
                }
                break;
            case GameEntityType.BombBot:
            case GameEntityType.EMPBot:
            case GameEntityType.AvalancheBot:
                {
                    this.Category = GameEntityCategory.NormalEnemy;

                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;

                    needsSensor = true;

                    // All three bots in this group are kept out of the final battle. Framing and
                    // underglow are set per bot below, so AvalancheBot keeps the one-frame
                    // default.
                    this.CanBeInFinalBattle = false;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    switch (this.Type)
                    {
                        case GameEntityType.BombBot:
                            this.PITARating = 30;
                            this.BaseMaxHealth = 75;

                            // AttackDisabled with magnitude 0 stops the bot from attacking, while
                            // the weapon slots still give it a gun entry for tooltip and balance
                            // lookups.
                            this.AddInherentEffect(ModuleEffectType.AttackDisabled, 0f);

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.SelfDestructDevice, EntitySystemCategory.Weapon));
                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Pistol_NotForFiring, EntitySystemCategory.Weapon));

                            // BombBot is the only type that sets this flag.
                            this.CanAttackBeMirroredEvenAsSplashDamage = true;

                            framesInAnim = 4;
                            pixelCount = SpriteDict.d256;
                            needsUnderglow = true;
                            break;
                        case GameEntityType.EMPBot:
                            this.PITARating = 35;
                            this.BaseMaxHealth = 100;

                            // EMPBot pulses an EMP of range 7 for 4 turns and alerts within 14 on
                            // death. The display flag below makes the held-control overlay show
                            // the EMP range.
                            this.EMPOnDeath_Range = 7;
                            this.EMPOnDeath_Duration = 4;

                            this.AlertOnDeathRange = 14;

                            this.AddInherentEffect(ModuleEffectType.AttackDisabled, 0f);

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Pistol_NotForFiring, EntitySystemCategory.Weapon));

                            framesInAnim = 4;
                            pixelCount = SpriteDict.d256;
                            needsUnderglow = true;

                            this.DisplayEMPRangeInsteadOfAttackRangeWhenControlHeld = true;

                            this.AIShouldOnlyTargetExos = true;
                            break;
                        case GameEntityType.AvalancheBot:
                            this.PITARating = 40;
                            this.BaseMaxHealth = 150;

                            // AvalancheBot turns every adjacent floor tile into ElectricFloor and
                            // is seeded only from day 20.
                            this.ConvertsAllAdjacentFloorTilesToThis = WorldMapTileType.ElectricFloor;
                            this.MinimumDayForSeeding = 20;

                            this.AddInherentEffect(ModuleEffectType.AttackDisabled, 0f);

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Pistol_NotForFiring, EntitySystemCategory.Weapon));
                            break;
                    }
                }
                break;                case GameEntityType.HideBot:
            case GameEntityType.StealthBot:
            case GameEntityType.SilenceBot:
                {
                    this.Category = GameEntityCategory.NormalEnemy;

                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;

                    needsSensor = true;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    switch (this.Type)
                    {
                        case GameEntityType.HideBot:
                            this.PITARating = 6;
                            this.BaseMaxHealth = 30;

                            // The invisibility magnitude is MaxTotalRange + 1, which is 6 here,
                            // and the same cap of 5 also limits HideBot's level-based range gain.
                            this.MaxTotalRange = 5;
                            this.AddInherentEffect(ModuleEffectType.RobotOnly_InvisibleMoreThanXDistanceFromExo, this.MaxTotalRange + 1);

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Pistol_HideBot, EntitySystemCategory.Weapon));

                            // HideBot opts out of invisibility granted by allies.
                            this.PermitsInvisibilityByAllies = false;
                            break;
                        case GameEntityType.StealthBot:
                            this.PITARating = 8;
                            this.BaseMaxHealth = 75;

                            this.GainRobotStealthWhenNearbyPlayerAttack_Range = 5;
                            this.GainRobotStealthWhenNearbyPlayerAttack_Amount = 3;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Shotgun_StealthBot, EntitySystemCategory.Weapon));
                            break;
                        case GameEntityType.SilenceBot:
                            this.PITARating = 40;
                            this.BaseMaxHealth = 50;

                            // SilenceBot takes 0.75 of damage sent to it and redirects within
                            // range 5.
                            this.RedirectsAllDamageToAllies_PercentToTake = 0.75f;
                            this.RedirectsAllDamageToAllies_Range = 5;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Volatizer_SilenceBot, EntitySystemCategory.Weapon));
                            break;
                    }
                }
                break;
            case GameEntityType.BlunderBot:
            case GameEntityType.CannonBot:
            case GameEntityType.DoomBot:
            case GameEntityType.GaffeBot:
            case GameEntityType.DeathBot:
                {
                    this.Category = GameEntityCategory.NormalEnemy;

                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;

                    needsSensor = true;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    switch (this.Type)
                    {
                        case GameEntityType.BlunderBot:
                            this.PITARating = 28;
                            this.BaseMaxHealth = 200;

                            // BlunderBot fires in a random other direction every second shot and
                            // prefers not to hit its real target with those shots.
                            this.ShootsRandomOtherDirectionEveryXShots = 2;
                            this.WhenShootingRandomOtherDirectionPreferNotHittingActualTarget = true;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_RocketLauncher_BlunderBot, EntitySystemCategory.Weapon));

                            needsImageDeactivated = true;
                            break;
                        case GameEntityType.GaffeBot:
                            this.PITARating = 28;
                            this.BaseMaxHealth = 200;

                            this.CanBeInFinalBattle = false;

                            this.AIRandomlyMoves = true;

                            // A value of 1 makes every GaffeBot shot go in a random other
                            // direction.
                            this.ShootsRandomOtherDirectionEveryXShots = 1;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_RocketLauncher_GaffeBot, EntitySystemCategory.Weapon));

                            needsImageDeactivated = true;
                            break;
                        case GameEntityType.CannonBot:
                            this.PITARating = 28;
                            this.BaseMaxHealth = 200;

                            this.RefusesToActIfNotAdjacentToAlly = true;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_PlasmaRifle_CannonBot, EntitySystemCategory.Weapon));

                            needsImageDeactivated = true;
                            break;
                        case GameEntityType.DoomBot:
                            this.PITARating = 40;
                            this.BaseMaxHealth = 500;

                            // The cumulative attack boost of 1.5 is applied to itself each time it
                            // hits; DeathBot uses the same effect.
                            this.OnIHitSomethingElse_ApplyToSelf.Add(ModuleEffect.Create(ModuleEffectType.IncreaseAttackPowerCumulative, EntitySystemCategory.None, 1.5f));

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_LaserRifle_DoomBot, EntitySystemCategory.Weapon));

                            this.VirusCostMultiplier = 5;

                            this.MinimumDayForSeeding = 5;

                            needsImageDeactivated = true;
                            break;
                        case GameEntityType.DeathBot:
                            // DeathBot becomes a special seeder with PITARating 16 and a minimum
                            // day of 40, and attacks only Exos.
                            this.Category = GameEntityCategory.SpecialSeedingEnemy;
                            this.PITARating = 16;
                            this.BaseMaxHealth = 500;

                            this.OnIHitSomethingElse_ApplyToSelf.Add(ModuleEffect.Create(ModuleEffectType.IncreaseAttackPowerCumulative, EntitySystemCategory.None, 1.5f));

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_GammaRayLaser_DeathBot, EntitySystemCategory.Weapon));

                            this.VirusCostMultiplier = 5;

                            this.MinimumDayForSeeding = 40;

                            this.AIShouldOnlyTargetExos = true;

                            // Adds OutsideNeverSeenSpace to the four group flags instead of
                            // replacing them.
                            this.AlertConditionType |= AlertConditionType.OutsideNeverSeenSpace;

                            break;
                    }
                }
                break;
            case GameEntityType.TreadBot:
            case GameEntityType.PantherBot:
            case GameEntityType.TigerBot:
                {
                    this.Category = GameEntityCategory.NormalEnemy;

                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;

                    needsSensor = true;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    switch (this.Type)
                    {
                        case GameEntityType.TreadBot:
                            this.PITARating = 12;
                            this.BaseMaxHealth = 150;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_TreadBot_KineticBurstWeapon, EntitySystemCategory.Weapon));

                            this.WhenAlertedForcesAllOthersOfSameTypeToAlert = true;

                            // Written after the group assignment, so it replaces the usual flags.
                            // TreadBot then alerts only on damage or prior alert, dropping line of
                            // sight and sentry forcing, and it spreads its alert to every other
                            // TreadBot.
                            this.AlertConditionType = AlertConditionType.HasTakenDamage | AlertConditionType.HasEverBeenAlerted;
                            break;
                        case GameEntityType.PantherBot:
                            this.PITARating = 40;
                            this.BaseMaxHealth = 200;

                            // PantherBot leaves Mines on the tiles it leaves behind and is seeded
                            // from day 20.
                            this.SwitchesFormerTilesToThis = WorldMapTileType.Mines;

                            this.MinimumDayForSeeding = 20;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_RocketLauncher_PantherBot, EntitySystemCategory.Weapon));
                            break;
                        case GameEntityType.TigerBot:
                            this.PITARating = 28;
                            this.BaseMaxHealth = 400;

                            // TigerBot is paralyzed for 3 when hit.
                            this.OnHitTaken_ParalyzeSelfForTime = 3;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_LaserRifle_TigerBot, EntitySystemCategory.Weapon));
                            break;
                    }
                }
                break;
            case GameEntityType.HunterBot:
            case GameEntityType.TeslaBot:
            case GameEntityType.ThunderBot:
                {
                    this.Category = GameEntityCategory.NormalEnemy;

                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;

                    needsSensor = true;

                    // The group health of 200 is shared by all three bots because none of the
                    // inner cases overrides it.
                    this.BaseMaxHealth = 200;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsImageDeactivated = true;
                    needsUnderglow = true;

                    switch (this.Type)
                    {
                        case GameEntityType.TeslaBot:
                            this.PITARating = 40;
                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_GammaRayLaser_TeslaBot, EntitySystemCategory.Weapon));

                            isMovementSoundLoud = true;

                            this.MinimumDayForSeeding = 3;
                            break;
                        case GameEntityType.HunterBot:
                            this.PITARating = 40;

                            this.AIShouldOnlyTargetExos = true;

                            // HunterBot, like DeathBot, adds OutsideNeverSeenSpace to the shared
                            // flags and targets only Exos.
                            this.AlertConditionType |= AlertConditionType.OutsideNeverSeenSpace;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_GammaRayLaser_HunterBot, EntitySystemCategory.Weapon));
                            break;
                        case GameEntityType.ThunderBot:
                            this.PITARating = 40;

                            this.GetsFreeShotAtFlavorObject = true;

                            // ThunderBot gets a free shot at flavor objects and always causes its
                            // tile-on-death attack, whatever the mission type.
                            this.AlwaysCausesTileOnDeathAttackRegardlessOfMissionType = true;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_GammaRayLaser_ThunderBot, EntitySystemCategory.Weapon));
                            break;
                    }
                }
                break;
            case GameEntityType.WyvernBot:
            case GameEntityType.RaptorBot:
                {
                    this.Category = GameEntityCategory.NormalEnemy;

                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;

                    needsSensor = true;

                    this.BaseMaxHealth = 500;

                    // The whole Wyvern group starts seeding on day 30 and has a virus multiplier
                    // of 2.
                    this.MinimumDayForSeeding = 30;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    this.VirusCostMultiplier = 2;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    switch (this.Type)
                    {
                        case GameEntityType.WyvernBot:
                            this.BaseMaxHealth = 500;

                            this.PITARating = 40;
                            this.GetsFreeShotAtFlavorObject = true;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_PlasmaRifle_WyvernBot, EntitySystemCategory.Weapon));
                            break;
                        case GameEntityType.RaptorBot:
                            this.PITARating = 40;

                            // RaptorBot drains repairs from allies within 3 tiles.
                            this.VampRepairsFromAllies_Range = 3;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Volatizer_RaptorBot, EntitySystemCategory.Weapon));
                            break;
                    }
                }
                break;
            case GameEntityType.SentryBot:
            case GameEntityType.SkyBot:
            case GameEntityType.GalaxyBot:
                {
                    // This group sets no alert flags at group level; each inner case assigns its
                    // own set.
                    this.Category = GameEntityCategory.SpecialSeedingEnemy;

                    needsSensor = true;

                    needsImageDeactivated = true;
                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    this.BaseMaxHealth = 200;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    switch (this.Type)
                    {
                        case GameEntityType.SentryBot:
                            // SentryBot's own flags add LineOfSightOnFriendThatHasTakenDamage. It
                            // broadcasts alerts up to 40 tiles when one of the three trigger
                            // conditions fires.
                            this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.LineOfSightOnFriendThatHasTakenDamage | AlertConditionType.HasEverBeenAlerted;
                            this.SentryPrimaryBroadcastAlertRange = 40;

                            this.SentryBroadcastTriggers = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.LineOfSightOnFriendThatHasTakenDamage;

                            this.PITARating = 40;
                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_MachineGun_SentryBot, EntitySystemCategory.Weapon));
                            break;
                        case GameEntityType.SkyBot:
                            this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;
                            
                            this.PITARating = 28;
                            // SkyBot keeps spawning DumBots while active.
                            this.AutomaticallySpawnsTheseWhileActive = GameEntityType.DumBot;
                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_MachineGun_Skybot, EntitySystemCategory.Weapon));

                            this.VirusCostMultiplier = 3;
                            break;
                        case GameEntityType.GalaxyBot:
                            this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;
                            
                            this.PITARating = 16;
                            // Each GalaxyBot hit applies IncreaseAlertCausingRange with magnitude
                            // 5 to its target.
                            this.OnIHitSomethingElse_ApplyToTarget.Add(ModuleEffect.Create(ModuleEffectType.IncreaseAlertCausingRange, EntitySystemCategory.None, 5f));
                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_MachineGun_GalaxyBot, EntitySystemCategory.Weapon));
                            break;
                    }
                }
                break;
            case GameEntityType.MurderBot:
                {
                    // MurderBot has no PITARating, so it is not levelled. Because its category is
                    // Other and it has AI, IsRobot is true for it. UpdateUnitStatsForDifficulty
                    // leaves its huge health unscaled, and its credits come from the level-1 table
                    // entry.
                    this.Category = GameEntityCategory.Other;

                    // Uses only IsAbsolutelyAlwaysAlerted instead of the usual four flags.
                    this.AlertConditionType = AlertConditionType.IsAbsolutelyAlwaysAlerted;

                    needsSensor = true;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;
                    
                    this.VirusCostMultiplier = 999;

                    this.AIShouldOnlyTargetExos = true;

                    this.IsImmuneToWeaponCausedDebuffs = true;

                    // MurderBot skips every second action, moves at triple playback speed and
                    // ignores weapon-caused debuffs.
                    this.DoesNothingEveryXActions = 2;

                    this.PlaybackSpeedMultiplierForMovement = 3f;

                    this.BaseMaxHealth = 999999999;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_KineticBurstWeapon_MurderBot, EntitySystemCategory.Weapon));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);
                }
                break;
            case GameEntityType.RazorBot:
                {
                    this.PITARating = 40;

                    this.Category = GameEntityCategory.SpecialSeedingEnemy;
                    
                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;

                    // RazorBot starts in the ThirdPartyAggressors faction rather than the robot
                    // army, and stops being seeded after day 40.
                    this.RobotStartingFaction = FactionOwnership.ThirdPartyAggressors;

                    needsSensor = true;

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsImageDeactivated = true;
                    needsUnderglow = true;

                    this.MaximumDayForSeeding = 40;

                    this.BaseMaxHealth = 200;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_KineticBurstWeapon_RazorBot, EntitySystemCategory.Weapon));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);
                }
                break;
            case GameEntityType.RadarBot:
                {
                    this.PITARating = 40;

                    this.Category = GameEntityCategory.SpecialSeedingEnemy;
                    
                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;
                    
                    needsSensor = true;
                    needsImageDeactivated = true;
                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    this.BaseMaxHealth = 100;

                    // RadarBot does not attack; it makes every player shot within 5 tiles miss.
                    this.CausesAllPlayerShotsWithinXDistanceToMiss = 5;

                    this.AddInherentEffect(ModuleEffectType.AttackDisabled, 0f);
                    
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Pistol_NotForFiring, EntitySystemCategory.Weapon));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);
                }
                break;

            case GameEntityType.BodyBot:
                {
                    this.PITARating = 16;

                    this.Category = GameEntityCategory.SpecialSeedingEnemy;
                    
                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;
                    
                    needsSensor = true;

                    needsImageDeactivated = true;
                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    this.BaseMaxHealth = 3000;

                    // BodyBot has 3000 health but dies when an adjacent ally dies.
                    this.DiesWhenAdjacentAllyDies = true;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Dissolver_BodyBot, EntitySystemCategory.Weapon));
                    
                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);
                }
                break;
            case GameEntityType.ShieldBot:
                {
                    this.PITARating = 28;

                    this.Category = GameEntityCategory.SpecialSeedingEnemy;
                    
                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;
                    
                    needsSensor = true;

                    needsImageDeactivated = true;
                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    this.BaseMaxHealth = 1000;

                    // ShieldBot takes damage meant for allies within 5 tiles, has 1000 health and
                    // cannot attack.
                    this.RedirectsDamageFromAlliesToSelf_Range = 5;

                    this.VirusCostMultiplier = 2;

                    this.AddInherentEffect(ModuleEffectType.AttackDisabled, 0f);

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Pistol_NotForFiring, EntitySystemCategory.Weapon));
                    
                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);
                }
                break;
            case GameEntityType.DiamondBot:
                {
                    this.PITARating = 40;

                    this.Category = GameEntityCategory.SpecialSeedingEnemy;
                    
                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;
                    
                    needsSensor = true;

                    this.MaximumDayForSeeding = 45;

                    needsImageDeactivated = true;
                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    this.BaseMaxHealth = 10;

                    // Each hit it lands grants the players half of this bot's credit value, and
                    // the bot has only 10 health.
                    this.OnIHitSomethingElse_GrantXPercentOfCreditValue = 0.5f;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_ChainGun_DiamondBot, EntitySystemCategory.Weapon));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);
                }
                break;
            case GameEntityType.RecoilBot:
                {
                    this.PITARating = 40;

                    this.Category = GameEntityCategory.SpecialSeedingEnemy;
                    
                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;
                    
                    needsSensor = true;

                    needsImageDeactivated = true;
                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    this.MaximumDayForSeeding = 45;

                    this.BaseMaxHealth = 300;

                    // RecoilBot sends bots within 2 tiles berserk when it dies.
                    this.OnDeath_BerserksBotsInXRange = 2;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_MachineGun_RecoilBot, EntitySystemCategory.Weapon));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);
                }
                break;
            
            case GameEntityType.MantaBot:
                {
                    this.PITARating = 4;

                    this.Category = GameEntityCategory.SpecialSeedingEnemy;
                    
                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;
                    
                    needsSensor = true;

                    needsImageDeactivated = true;
                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;

                    // MantaBot animates faster than the default of 10.
                    animationSpeed = 15f;

                    this.BaseMaxHealth = 50;

                    // MantaBot stops adjacent allies from moving.
                    this.PreventAdjacentAlliesFromMoving = true;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));
                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Railgun_MantaBot, EntitySystemCategory.Weapon));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);
                }
                break;
            #endregion

            #region bosses
            case GameEntityType.ViperBot:
            case GameEntityType.TethysBot:
            case GameEntityType.ClawBot:
            case GameEntityType.ScorpionBot:
            case GameEntityType.DragonBot:
                {
                    // Every boss shares PITARating 50, a virus multiplier of 3 and the boss
                    // AlertOnShotRange of 8. Each subtype supplies its health, weapon, quirk,
                    // score bonus of 25 and framing.
                    this.Category = GameEntityCategory.BossEnemy;

                    this.AlertConditionType = AlertConditionType.LineOfSightOnPlayerUnit | AlertConditionType.HasTakenDamage | AlertConditionType.ForcedAlertBySentry | AlertConditionType.HasEverBeenAlerted;

                    needsSensor = true;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.DefaultPropulsion, EntitySystemCategory.Propulsion));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);
                    this.PITARating = 50;
                    this.VirusCostMultiplier = 3;

                    switch (this.Type)
                    {
                        case GameEntityType.ViperBot:
                            this.BaseMaxHealth = 3400;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_WeldingLaser_ViperBot, EntitySystemCategory.Weapon));

                            // ViperBot gains an extra action per 0.34 fraction of missing health.
                            this.GainExtraActionPerXPercentMissingHealth = 0.34f;

                            this.OnDeath_ScoreToAdd = 25;

                            framesInAnim = 4;
                            pixelCount = SpriteDict.d256;
                            needsUnderglow = true;
                            break;
                        case GameEntityType.TethysBot:
                            this.BaseMaxHealth = 1200;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_LaserRifle_TethysBot, EntitySystemCategory.Weapon));

                            this.OnHitTaken_ApplyToSelf.Add(ModuleEffect.Create(ModuleEffectType.IncreaseMaxHealth, EntitySystemCategory.None, 0));

                            this.OnDeath_ScoreToAdd = 25;

                            framesInAnim = 4;
                            pixelCount = SpriteDict.d256;
                            needsUnderglow = true;
                            break;
                        case GameEntityType.ScorpionBot:
                            this.BaseMaxHealth = 1800;

                            this.AddInherentEffect(ModuleEffectType.AttackDisabled, 0f);
                            // ScorpionBot has attacks disabled but gets a free shot whenever
                            // something fires within 10 tiles.
                            this.GetsFreeShotWheneverSomethingFiresWithinXRange = 10;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_GammaRayLaser_ScorpionBot, EntitySystemCategory.Weapon));

                            this.OnDeath_ScoreToAdd = 25;

                            framesInAnim = 4;
                            pixelCount = SpriteDict.d256;
                            needsUnderglow = true;
                            break;
                        case GameEntityType.DragonBot:
                            this.BaseMaxHealth = 2500;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_GrenadeLauncher_DragonBot, EntitySystemCategory.Weapon));

                            // DragonBot gets a free action when a shot is missed within 5 tiles.
                            this.GetsFreeActionWhenShotIsMissedWithinXRange = 5;

                            this.OnDeath_ScoreToAdd = 25;

                            framesInAnim = 4;
                            pixelCount = SpriteDict.d256;
                            needsUnderglow = true;
                            break;
                        case GameEntityType.ClawBot:
                            this.BaseMaxHealth = 3900;

                            this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.Robot_Railgun_ClawBot, EntitySystemCategory.Weapon));

                            // ClawBot repairs all allies within 5 tiles and is the only boss with
                            // a "_Deactivated" image.
                            this.RepairsAllAlliesWithinXRange = 5;

                            this.OnDeath_ScoreToAdd = 25;

                            needsImageDeactivated = true;
                            framesInAnim = 4;
                            pixelCount = SpriteDict.d256;
                            needsUnderglow = true;
                            break;
                        case GameEntityType.FuelTank2:
                            break;
                    }
                }
                break;                                case GameEntityType.FuelTank:
            case GameEntityType.FuelTank2:
                {
                    // Fuel tanks have no AI, so IsRobot is false for them. With PITARating zero
                    // they are neither levelled nor difficulty-scaled. They keep the one-frame,
                    // 128-pixel animator defaults.
                    this.Category = GameEntityCategory.Other;
                    
                    this.BaseMaxHealth = 300;

                    this.DoesNotHaveAI = true;

                    this.DisplayAOESplashRangeInsteadOfAttackRangeWhenControlHeld = true;

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.SelfDestructDevice, EntitySystemCategory.Weapon));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    this.PermitsInvisibilityByAllies = false;
                }
                break;
            // The turret counts as a player ally, so CalculateCreditsToGrant returns zero for it.
            // It is a robot by IsRobot because it has AI, and it cannot move.
            case GameEntityType.PlayerTurret:
                {
                    this.Category = GameEntityCategory.Other;
                    
                    this.BaseMaxHealth = 300;

                    this.ActsLikePlayerAlly = true;

                    this.AddInherentEffect(ModuleEffectType.MovementDisabled, 0f);

                    this.SystemSlots.Add(new EntitySystemSlot(EntitySystemType.PlayerTurret_MachineGun, EntitySystemCategory.Weapon));

                    this.AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.ObjectDustyExplosion);

                    framesInAnim = 4;
                    pixelCount = SpriteDict.d256;
                    needsUnderglow = true;
                    animationSpeed = 8f;
                }
                break;
            #endregion
        }

        // None and Length have already returned, so reaching this line with None means a real type
        // with no case in the switch.
        if (this.Category == GameEntityCategory.None) ZenmevelDebugging.ZenmevelDebugLogSingleLine(this.Type + " has no Category set.", Verbosity.Displayed);

        // Sets AlertOnShotRange from the final category, after inner switches may have changed it:
        // 8 for bosses, 4 for normal and special enemies, 2 for Exo, Other and anything else.
        switch (this.Category)
        {
            case GameEntityCategory.BossEnemy:
                this.AlertOnShotRange = 8;
                break;
            case GameEntityCategory.NormalEnemy:
            case GameEntityCategory.SpecialSeedingEnemy:
                this.AlertOnShotRange = 4;
                break;
            default:
                this.AlertOnShotRange = 2;
                break;
        }

        // All unit art loads from "Units/<name>" with the frame count, pixel size and speed the
        // case chose; 128 is passed to the animator alongside those settings.
        this.Animator = OtherAnimator.Create("Units/" + this.StringForImagesAndNames, framesInAnim, isMovementSoundLoud, animationSpeed, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, 128, pixelCount);
        if (needsStealthAnimator) this.AnimatorStealth = OtherAnimator.Create("Units/" + this.StringForImagesAndNames + "_Stealth", framesInAnim, isMovementSoundLoud, animationSpeed, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, 128, pixelCount);

        if (needsImageDeactivated) this.ImageDeactivated = Game.Instance.LoadImage("Units/" + this.StringForImagesAndNames + "_Deactivated", 128, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
        if (needsSensor) this.ImageSensor = Game.Instance.LoadImage("Units/" + this.StringForImagesAndNames + "_Sensor", 128, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
        // Many robot cases set needsUnderglow, but the Category check means only Exo entries ever
        // load this image.
        if (needsUnderglow && this.Category == GameEntityCategory.Exo) this.ImageUnderglow = Game.Instance.LoadImage("Units/" + this.StringForImagesAndNames + "_Underglow", 128, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);

        if (this.Category == GameEntityCategory.Exo) this.Portrait = Game.Instance.LoadImage("Portraits/" + this.StringForImagesAndNames, 256, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);

        // Names and descriptions use language keys built from StringForImagesAndNames.
        this.Name = Language.Current.GetValue("GameEntityType_Name_" + this.StringForImagesAndNames);
        if (isVehicle) this.Description = this.Name; //vehicles have no description key, so the name is used instead
        else this.Description = Language.Current.GetValue("GameEntityType_Desc_" + this.StringForImagesAndNames);
        // The short name is optional: when the lookup gives an empty string, the full Name is used
        // instead.
        this.ShortName = Language.Current.GetValueIfExists("GameEntityType_ShortName_" + this.StringForImagesAndNames);
        if (this.ShortName == "") this.ShortName = this.Name;
        
        if (this.BaseMaxHealth == -1) ZenmevelDebugging.ZenmevelDebugLogSingleLine("Invalid BaseMaxHealth for " + Type, Verbosity.Displayed);
        // Non-isometric rendering shifts units 64 down on their tiles.
        if (!Configuration.USE_ISOMETRIC_PROJECTION) this.PositionOffsetOnTiles.Y = 64;

        if(!IsDeprecated)
        {
            if(BaseMaxHealth == -1)
            {
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("BaseMaxHealth missing for " + Type, Verbosity.Displayed);
            }
        }
        // Every non-Exo entry that reaches this point plays back at double speed; None and Length
        // returned earlier and keep 1.
        if (Category != GameEntityCategory.Exo) this.PlaybackSpeed = 2f;
    }

    /// <summary>
    /// Adds an untargeted effect (category None) to InherentEffects. Calls append, so the same
    /// effect type can appear more than once and GetSumOfInherentEffectsOfType adds them up.
    /// </summary>
    private void AddInherentEffect(ModuleEffectType EffectType, float EffectMagnitude)
    {
        this.InherentEffects.Add(ModuleEffect.Create(EffectType, EntitySystemCategory.None, EffectMagnitude));
    }

    /// <summary>
    /// Returns zero for PlayerSquad-faction or ally types. Otherwise it clamps the robot level to
    /// 1..30 and reads the table at level - 1. An unlevelled robot (level 0) reads index 0, and
    /// level 35 reads index 29, the last entry.
    /// </summary>
    public int CalculateCreditsToGrant()
    {
        if (this.RobotStartingFaction == FactionOwnership.PlayerSquad) return 0;
        else if (this.ActsLikePlayerAlly) return 0;
        else
        {
            int robotLevel = this.CalculateRobotLevel();
            if (robotLevel < 1) robotLevel = 1;
            if (robotLevel > 30) robotLevel = 30;
            return creditsToGrantByLevel[robotLevel - 1];
        }
    }

    /// <summary>
    /// Returns 0 for unlevelled types, otherwise one more than the stored value. Stored 0 means
    /// level 1, stored 4 means level 5.
    /// </summary>
    public int CalculateRobotLevel()
    {
        if (this.RobotLevelIndex < 0) return 0;
        else return 1 + World.Instance.CurrentLevelByRobotIndex[this.RobotLevelIndex];
    }
    /// <summary>
    /// Example: LeaderBot (multiplier 5) at level 2 costs (5 + 2) * 5 = 35. An unlevelled type
    /// costs 5 times its multiplier.
    /// </summary>
    public int CalculateVirusCost()
    {
        return (5 + this.CalculateRobotLevel()) * this.VirusCostMultiplier;
    }

    /// <summary>
    /// Returns a multiplier that should be multiplied by the maximum shields on this robot, taken from the current difficulty.
    /// This will be 1 if the robot does not have a level (or at level 0)
    /// </summary>
    public float GetShieldMultiplierForCurrentRobotLevel()
    {
        // Unlevelled types return 1 without touching World.
        if (this.RobotLevelIndex < 0) return 1f;
        // Adds one as CalculateRobotLevel does, so stored 0 asks the difficulty for level 1. The
        // next check only catches stored values below 0.
        int currentLevelByRobotIndex = World.Instance.CurrentLevelByRobotIndex[this.RobotLevelIndex] + 1;
        if (currentLevelByRobotIndex < 1) return 1f;
        
        // The difficulty gets the boss flag so bosses can follow their own shield curve.
        return World.Instance.Difficulty.GetShieldMultiplierForLevel(currentLevelByRobotIndex, this.Category == GameEntityCategory.BossEnemy);
    }
    /// <summary>
    /// Returns a multiplier that should be multiplied by the attack values on this robot, taken from the current difficulty.
    /// This will be 1 if the robot does not have a level (or at level 0)
    /// </summary>
    public float GetAttackMultiplierForCurrentRobotLevel()
    {
        // Mirrors the shield method: unlevelled types and stored levels below 0 return 1.
        if (this.RobotLevelIndex < 0) return 1f;
        int currentLevelByRobotIndex = World.Instance.CurrentLevelByRobotIndex[this.RobotLevelIndex] + 1;
        if (currentLevelByRobotIndex < 1) return 1f;

        // The boss flag is passed here too, so bosses can use their own attack curve.
        return World.Instance.Difficulty.GetAttackMultiplierForLevel(currentLevelByRobotIndex, this.Category == GameEntityCategory.BossEnemy);
    }
    /// <summary>
    /// Takes in a range, and adds to it based on robot level. 1 range adds nothing. Caps at MaxTotalRange when that is set.
    /// </summary>
    public int GetAddedRangeForRobotLevel(int OriginalRange)
    {
        // Ranges of 0 or 1 never grow, whatever the level.
        if (OriginalRange <= 1) return 0;

        int calculatedRobotLevel = CalculateRobotLevel();

        // Integer division gives whole steps. At level 7 with BotRangeIncreasesEveryXLevels of 3,
        // the bonus is 7 / 3 = 2.
        int toReturn = calculatedRobotLevel / World.Instance.Difficulty.BotRangeIncreasesEveryXLevels;
        // With a cap, the bonus is cut to what fits. HideBot (cap 5) with range 4 and a bonus of 2
        // gets 1, and a base range of 6 would give 5 - 6 = -1, which is raised to 0.
        if (MaxTotalRange > 0 && OriginalRange + toReturn > MaxTotalRange)
        {
            toReturn = this.MaxTotalRange - OriginalRange;
            if (toReturn < 0) toReturn = 0;
        }
        return toReturn;
    }

    /// <summary>
    /// Levelled robots get the localized "RobotLevel" format with the level as its single argument,
    /// followed directly by Name with no separator added here. Level 0 returns Name unchanged.
    /// </summary>
    public string CalculateName()
    {
        int robotLevel = CalculateRobotLevel();
        if (robotLevel > 0) return string.Format(
          Language.Current.GetValue("RobotLevel"),
          robotLevel) + Name;
        else return Name;
    }

    /// <summary>
    /// True for the three enemy categories, and for Other only when the type has AI. MurderBot and
    /// the player turret count, fuel tanks do not, and Exos and None never do.
    /// </summary>
    public bool IsRobot
    {
        get
        {
            switch (this.Category)
            {
                case GameEntityCategory.NormalEnemy:
                case GameEntityCategory.SpecialSeedingEnemy:
                case GameEntityCategory.BossEnemy:
                    return true;
                case GameEntityCategory.Other:
                    if (!this.DoesNotHaveAI) return true;
                    break;
            }

            return false;
        }
    }

    /// <summary>
    /// Called for each type by Initialize after every entry exists, so preloading can follow
    /// particle profiles into other type data.
    /// </summary>
    public void FinalizeInitializationAfterAllLoading()
    {
        if (LoadImagesImmediatelyAndNeverUnload) PreloadAllImages();
    }

    /// <summary>
    /// The flag is set before any loading so a repeat call returns at once. It preloads the
    /// particle effect type data of both profile lists, the three animators, and the optional
    /// deactivated, sensor and underglow images, skipping any that are null.
    /// </summary>
    public void PreloadAllImages()
    {
        if (this.haveImagesBeenPreloaded) return;
        this.haveImagesBeenPreloaded = true;

        if( this.OnDeathNonSimEffectSpawningProfiles != null )
        {
            for( int i = 0; i < this.OnDeathNonSimEffectSpawningProfiles.Count; i++) this.OnDeathNonSimEffectSpawningProfiles[i].TypeData.PreloadAllImages();
        }
        if( this.OnMovementNonSimEffectSpawningProfiles != null )
        {
            for( int i = 0; i < this.OnMovementNonSimEffectSpawningProfiles.Count; i++) this.OnMovementNonSimEffectSpawningProfiles[i].TypeData.PreloadAllImages();
        }
        if( this.Animator != null ) this.Animator.PreloadAllImages();
        if( this.AnimatorStealth != null ) this.AnimatorStealth.PreloadAllImages();
        if( this.AnimatorExhaust != null ) this.AnimatorExhaust.PreloadAllImages();
        if( this.ImageDeactivated != null ) this.ImageDeactivated.CheckIfNeedsToLoad();
        if( this.ImageSensor != null ) this.ImageSensor.CheckIfNeedsToLoad();
        if( this.ImageUnderglow != null ) this.ImageUnderglow.CheckIfNeedsToLoad();
    }

    /// <summary>
    /// Replaces the whole death-profile list with the pattern's own list instead of appending. A
    /// missing pattern entry leaves the field unchanged, which is null for a fresh entry.
    /// </summary>
    private void AddOnDeathNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern Pattern)
    {
        ParticlePatternData pattern = ParticlePatternData.Lookup[(int)Pattern];
        if (pattern == null) return;
        this.OnDeathNonSimEffectSpawningProfiles = pattern.OnDeathNonSimEffectSpawningProfiles;
    }

    /// <summary>
    /// Takes the pattern's per-frame profiles as this type's movement profiles; a missing pattern
    /// entry leaves the field unchanged.
    /// </summary>
    private void AddOnMovementNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern Pattern)
    {
        ParticlePatternData pattern = ParticlePatternData.Lookup[(int)Pattern];
        if (pattern == null) return;
        this.OnMovementNonSimEffectSpawningProfiles = pattern.PerFrameNonSimEffectSpawningProfiles;
    }

    /// <summary>
    /// When the global keep-loaded switch is on, nothing is unloaded. Otherwise the preload flag is
    /// cleared first so a later PreloadAllImages runs again, then the three animators are unloaded.
    /// </summary>
    public void UnloadAllImages(bool UnloadParticles)
    {
        if (LoadImagesImmediatelyAndNeverUnload) return;
        this.haveImagesBeenPreloaded = false;
        if (this.Animator != null) this.Animator.UnloadAllImages();
        if (this.AnimatorStealth != null) this.AnimatorStealth.UnloadAllImages();
        if (this.AnimatorExhaust != null) this.AnimatorExhaust.UnloadAllImages();
    }

    /// <summary>
    /// Advances this type's three animators when they exist. None and Length have no Animator or
    /// stealth animator, but they still hold the shared exhaust reference.
    /// </summary>
    private void UpdateThisNonSim()
    {
        if (this.Animator != null) this.Animator.UpdateNonSim();
        if (this.AnimatorStealth != null) this.AnimatorStealth.UpdateNonSim();
        if (this.AnimatorExhaust != null) this.AnimatorExhaust.UpdateNonSim();
    }

    /// <summary>
    /// Does nothing before Initialize, since the shared animators would not exist yet. It advances
    /// the enemy exhaust animator once, then walks Lookup; the shared basic exhaust is reached
    /// through each type's AnimatorExhaust reference.
    /// </summary>
    public static void UpdateNonSim()
    {
        if (!HasInitialized) return;
        GameEntityTypeData.animBasicEnemyExhaust.UpdateNonSim();
        for (GameEntityType type = GameEntityType.None; (int)type < (int)GameEntityType.Length; type++)
        {
            GameEntityTypeData tb = GameEntityTypeData.Lookup[(int)type];
            if (tb != null) tb.UpdateThisNonSim();
        }
    }

    /// <summary>
    /// Order matters here: the two shared animators must exist before any constructor copies
    /// animBasicExhaust. Every type is then built and filed, finalization runs only after all
    /// entries exist, and last the World level array is sized and Easy difficulty health is
    /// applied.
    /// </summary>
    public static void Initialize()
    {
        if (HasInitialized) return;
        HasInitialized = true;

        GameEntityTypeData.animBasicEnemyExhaust = OtherAnimator.Create("TileModifiers/BasicEnemyExhaust", 33, true, 10, CompressionType.None);
        GameEntityTypeData.animBasicExhaust = OtherAnimator.Create("TileModifiers/BasicExhaust", 19, true, 5, CompressionType.None);
        
        for (GameEntityType type = GameEntityType.None; (int)type < (int)GameEntityType.Length; type++)
        {
            GameEntityTypeData tb = new GameEntityTypeData(type);
            GameEntityTypeData.Lookup[(int)type] = tb;
            if( tb.Category == GameEntityCategory.Exo )
            {
                if (!GameEntityTypeData.ExoList_Full.Contains(tb)) GameEntityTypeData.ExoList_Full.Add(tb);
                // Only tier-1 chassis pass this check, since they alone set UpgradesIntoType.
                if (tb.UpgradesIntoType != GameEntityType.None && !GameEntityTypeData.ExoList_Basic.Contains(tb)) GameEntityTypeData.ExoList_Basic.Add(tb);
            }

            if (tb.PITARating > 0)
            {
                // Takes the current list count before adding, so the first levelled type in enum
                // order gets index 0, the next 1, and so on. This index is how World's level array
                // stays aligned with each type.
                tb.RobotLevelIndex = GameEntityTypeData.RobotsWithLevels_All.Count;
                GameEntityTypeData.RobotsWithLevels_All.Add(tb);
                if (tb.Category == GameEntityCategory.BossEnemy) GameEntityTypeData.RobotsWithLevels_Boss.Add(tb);
                else if (tb.Category == GameEntityCategory.SpecialSeedingEnemy) GameEntityTypeData.RobotsWithLevels_Special.Add(tb);
                else GameEntityTypeData.RobotsWithLevels_Normal.Add(tb);
            }
        }

        //and post-init
        for (GameEntityType type = GameEntityType.PlayerChassis_Science1; (int)type < (int)GameEntityType.Length; type++)
        {
            GameEntityTypeData tb = GameEntityTypeData.Lookup[(int)type];
            // Starts after None so only real types run finalization.
            tb.FinalizeInitializationAfterAllLoading();
        }

        // A new int array starts at all zeros, so every levelled robot begins at stored level 0,
        // which CalculateRobotLevel reports as level 1.
        World.Instance.CurrentLevelByRobotIndex = new int[RobotsWithLevels_All.Count];
        // Easy is applied as the first difficulty; calling UpdateUnitStatsForDifficulty again
        // later recomputes MaxHealth from BaseMaxHealth rather than stacking on the old value.
        GameEntityTypeData.UpdateUnitStatsForDifficulty(new GeneralDifficultyData(GeneralDifficulty.Easy));
    }

    /// <summary>
    /// Writes a CSV with one header row of 13 columns and one row per levelled enemy, sorted by
    /// category and then PITARating. The file is written through Configuration.WriteToInfoFile.
    /// </summary>
    public static void DoBalanceExport_BotStats()
    {
        ZenmevelCharacterBuffer writer = new ZenmevelCharacterBuffer();

        writer.Add("Type");
        writer.Add(",").Add("Category");
        writer.Add(",").Add("EarliestDay");
        writer.Add(",").Add("LatestDay");
        writer.Add(",").Add("PITARating");
        writer.Add(",").Add("BaseMaxHealth");
        writer.Add(",").Add("CanBeInFinalBattle");
        writer.Add(",").Add("VirusCostMultiplier");
        writer.Add(",").Add("AttackPower");
        writer.Add(",").Add("AttackRange");
        writer.Add(",").Add("MaxAmmoCapacity");
        writer.Add(",").Add("AreaOfEffect_SplashDamageDistance");
        writer.Add(",").Add("AreaOfEffect_Type");

        List<GameEntityTypeData> alltypes = new List<GameEntityTypeData>();
        // Starts after None and stops before Length, reading entries that Initialize has already
        // filled.
        for (GameEntityType type = GameEntityType.PlayerChassis_Science1; type < GameEntityType.Length; type++)
        {
            GameEntityTypeData data = GameEntityTypeData.Lookup[(int)type];

            switch (data.Category)
            {
                case GameEntityCategory.NormalEnemy:
                case GameEntityCategory.SpecialSeedingEnemy:
                case GameEntityCategory.BossEnemy:
                    {
                        // Enemies without a PITARating are left out. The continue moves on to the
                        // next type, as does the default branch for Exo and Other.
                        if (data.PITARating <= 0) continue;
                        alltypes.Add(data);
                    }
                    break;
                default:
                    continue;
            }
        }
        // Sorts by the category enum's order first, then by ascending PITARating within a
        // category.
        alltypes.Sort((Left, Right) =>
        {
            if (Left.Category != Right.Category)
            {
                return Left.Category.CompareTo(Right.Category);
            }
            return Left.PITARating.CompareTo(Right.PITARating);
        });

        for (int i = 0; i < alltypes.Count; i++)
        {
            GameEntityTypeData data = alltypes[i];

            writer.Add("\n");

            writer.Add(data.Type.ToString());
            writer.Add(",").Add(data.Category.ToString());
            writer.Add(",").Add(data.MinimumDayForSeeding);
            writer.Add(",").Add(data.MaximumDayForSeeding);
            writer.Add(",").Add(data.PITARating);
            writer.Add(",").Add(data.BaseMaxHealth);
            // Reports TRUE only when the flag is set and the bot is a levelled, non-special type,
            // so special seeders always show FALSE.
            writer.Add(",").Add(data.CanBeInFinalBattle && data.Category != GameEntityCategory.SpecialSeedingEnemy && data.PITARating > 0 ? "TRUE" : "FALSE");
            writer.Add(",").Add(data.VirusCostMultiplier);

            // When no slot holds a usable gun, five empty fields keep the row at the header's 13
            // columns.
            EntitySystemTypeData weapon = data.GetBiggestGunForTooltipsOnly();
            if (weapon == null)
            {
                writer.Add(",").Add("");
                writer.Add(",").Add("");
                writer.Add(",").Add("");
                writer.Add(",").Add("");
                writer.Add(",").Add("");
            }
            else
            {
                writer.Add(",").Add(weapon.AttackPower);
                writer.Add(",").Add(weapon.AttackRange);
                writer.Add(",").Add(weapon.MaxAmmoCapacity);
                writer.Add(",").Add(weapon.AreaOfEffect_SplashDamageDistance);
                writer.Add(",").Add(weapon.AreaOfEffect_Type.ToString());
            }
        }

        Configuration.WriteToInfoFile("BalanceInfo_BotStats.csv", writer.ToString(), false);
    }

    /// <summary>
    /// Resets MaxHealth to the base on every call, then scales Exos by MultiplierForExoHealth and
    /// levelled non-boss robots by MultiplierForNonBossBotHealth. Example: Science1's 100 with a
    /// 1.5 multiplier becomes 150. Bosses and unlevelled Other types keep their base value, and a
    /// null difficulty leaves everything unchanged.
    /// </summary>
    public static void UpdateUnitStatsForDifficulty(GeneralDifficultyData Difficulty)
    {
        if (Difficulty == null) return;
        for (GameEntityType type = GameEntityType.None; (int)type < (int)GameEntityType.Length; type++)
        {
            GameEntityTypeData data = GameEntityTypeData.Lookup[(int)type];
            if (data == null) continue;
            data.MaxHealth = data.BaseMaxHealth;
            if (data.Category == GameEntityCategory.Exo)
                data.MaxHealth = Mathf.RoundToInt(data.BaseMaxHealth * Difficulty.MultiplierForExoHealth);
            else if (data.PITARating > 0 && data.Category != GameEntityCategory.BossEnemy)
                data.MaxHealth = Mathf.RoundToInt(data.BaseMaxHealth * Difficulty.MultiplierForNonBossBotHealth);
        }
    }

    /// <summary>
    /// Case-insensitive parse of the enum name. .NET's Enum.Parse also accepts numeric strings. Any
    /// failure posts a red on-screen message and a debug log line, then returns None instead of
    /// throwing.
    /// </summary>
    public static GameEntityType ParseFromString(string Value)
    {
        try
        {
            return (GameEntityType)System.Enum.Parse(typeof(GameEntityType), Value, true);
        }
        catch
        {
            ZenmevelGUIManager.Instance.AddLocalMessage("Unknown GameEntityType '" + Value + "'", ColorMath.LightRed);
            ZenmevelDebugging.ZenmevelDebugLog("Unknown GameEntityType '" + Value + "'", Verbosity.Displayed);
            return GameEntityType.None;
        }
    }

    /// <summary>
    /// Scans SystemSlots in order and keeps the system with the highest AttackPower among those
    /// with positive power, range and ammo capacity. The strict less-than keeps the earlier slot on
    /// a tie. Returns null when no slot qualifies.
    /// </summary>
    public EntitySystemTypeData GetBiggestGunForTooltipsOnly()
    {
        EntitySystemTypeData biggest = null;
        EntitySystemTypeData data = null;
        for (int i = 0; i < this.SystemSlots.Count; i++)
        {
            EntitySystemSlot slot = this.SystemSlots[i];
            if (slot == null) continue;
            data = EntitySystemTypeData.Lookup[(int)slot.DefaultSystemType];
            if (data.AttackPower <= 0) continue;
            if (data.AttackRange <= 0) continue;
            if (data.MaxAmmoCapacity <= 0) continue;
            if (biggest == null) biggest = data;
            else if (biggest.AttackPower < data.AttackPower) biggest = data;
        }
        return biggest;
    }

    /// <summary>
    /// Base range plus the level bonus. Example: a gun with range 4 on a bot whose level adds 2
    /// reports 6; with no qualifying gun the result is 0.
    /// </summary>
    public int GetRangeOnBiggestGunICanFireForTooltipsOnly()
    {
        EntitySystemTypeData biggest = this.GetBiggestGunForTooltipsOnly();
        if (biggest == null) return 0;
        return biggest.AttackRange + this.GetAddedRangeForRobotLevel(biggest.AttackRange);
    }

    /// <summary>
    /// Ammo capacity is reported unscaled by level.
    /// </summary>
    public int GetMaxAmmoOnBiggestGunICanFireForTooltipsOnly()
    {
        EntitySystemTypeData biggest = this.GetBiggestGunForTooltipsOnly();
        if (biggest == null) return 0;
        return biggest.MaxAmmoCapacity;
    }

    /// <summary>
    /// Attack power is scaled by the level multiplier and rounded. Example: 10 * 1.26 = 12.6, which
    /// rounds to 13.
    /// </summary>
    public int GetAttackPowerOnBiggestGunICanFireForTooltipsOnly()
    {
        EntitySystemTypeData biggest = this.GetBiggestGunForTooltipsOnly();
        if (biggest == null) return 0;
        return Mathf.RoundToInt(biggest.AttackPower * this.GetAttackMultiplierForCurrentRobotLevel());
    }

    /// <summary>
    /// Gets max health for robots, scaled by the shield multiplier for the robot's current level
    /// </summary>
    public int GetMaxHealthAdjustedForLineageLevel()
    {
        float toReturn = this.MaxHealth;

        float workingMultiplier = GetShieldMultiplierForCurrentRobotLevel();
        toReturn *= workingMultiplier;
        return Mathf.RoundToInt(toReturn);
    }

    /// <summary>
    /// Adds the magnitudes of every inherent effect of the given type and returns 0 when there are
    /// none. Science1 would give 12 for IncreaseSensorRange.
    /// </summary>
    public float GetSumOfInherentEffectsOfType( ModuleEffectType Type )
    {
        float toReturn = 0f;
        for ( int i = 0; i < this.InherentEffects.Count; i++ )
        {
            ModuleEffect effect = this.InherentEffects[i];
            if ( effect.TypeData.Type != Type ) continue;
            toReturn += effect.Magnitude;
        }
        return toReturn;
    }
}
