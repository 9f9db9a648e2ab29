/*
 * Holds the game's startup and shared runtime state, and the helpers that run early or are called
 * from elsewhere. LoadFirstCriticalData runs once: it records the main thread, works out the
 * RuntimeData folder and base directory, clears stale error files, loads language and font data,
 * defines the sprite meshes, detects installed expansions and applies saved settings.
 * InvokeRequired compares against the main thread recorded there, and image loads use the
 * directory it resolves. Image lookups share two caches on GameImage, one for clamped textures and
 * one for every other wrap mode, so LoadImage and GetGameImage always agree on which dictionary to
 * check. The coordinate helpers convert between world-map pixel positions and whole tile
 * coordinates, dividing by 128 pixels per tile.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine;
using Random = UnityEngine.Random;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Mathf = UnityEngine.Mathf;

public partial class Game {

    #region Variables to handle startup order weirdness
    public bool HasStartedInit = false;
    public bool HasFinishedInit = false;
    #endregion
    #region Variables to handle music and audio ducking
    #region Music ducking while audio happens
    /// <summary>
    /// Starts one second in the past so that sounds are not blocked on the very first check after
    /// startup.
    /// </summary>
    private DateTime MoreSoundsBlockedUntil = DateTime.Now.AddSeconds(-1);
    /// <summary>
    /// Each entry pairs a sound name and its SoundType with a float, so a sound can be held here
    /// while MoreSoundsBlockedUntil is still in the future.
    /// </summary>
    private List<RefPair<RefPair<string, SoundType>, float>> QueuedSounds = new List<RefPair<RefPair<string, SoundType>, float>>();
    #endregion
    #endregion

    #region Variables to handle threaded resource loading
    public int LoadingItems = 0;
    public int LoadingHighPriorityItems = 0;
    /// <summary>
    /// Counts up as queued images finish loading, separate from LoadingItems.
    /// </summary>
    public int LoadingImageCount = 0; //just handles how many images we've loaded so far in the loading queue; used for the progress bar UI element
    #endregion

    #region Non-sim effects
    public int CurrentNonSimCycle = 0;

    //these are meant for things that do their own timing, etc.
    public readonly List<NonSimEffect> NonSimEffectsBackground = new List<NonSimEffect>();
    public readonly List<NonSimEffect> NonSimEffectsPreCentral = new List<NonSimEffect>();
    public readonly List<NonSimEffect> NonSimEffectsPreForeground = new List<NonSimEffect>();
    public readonly List<NonSimFloatingText> NonSimFloatingTexts = new List<NonSimFloatingText>();

    public readonly List<NonSimLargeDebris> NonSimDebris = new List<NonSimLargeDebris>();

    public float TextInterjectionCharactersToShow = 0f;
    public bool TextInterjectionHaveReachedEndOfCurrentPage = false;
    private readonly ZenmevelCharacterDoubleBuffer textInterjectionBuffer = new ZenmevelCharacterDoubleBuffer();

    //This is for the "x and y have visited this location" stuff when point logging
    public List<RefPair<ZenmevelPoint, DateTime>> NonSimPointsLoggedRecently = new List<RefPair<ZenmevelPoint, DateTime>>();
    #endregion

    //this is the colorization of whole worlds on the world map
    public ColorCycle WorldMapEntityDiffuse = new ColorCycle(0.6f, new Color[] {
            ColorMath.FromAlphaAndColor(ColorMath.White, 1f), ColorMath.FromAlphaAndColor(ColorMath.Black, 0.5f) } );

    public ColorCycle WorldMapCorruptButEnterableDiffuse = new ColorCycle(0.5f, new Color[] {
            ColorMath.LessDarkGray, ColorMath.DarkGray } );

    private readonly ZenmevelCharacterDoubleBuffer versionMessageBufferTop = new ZenmevelCharacterDoubleBuffer();
    private readonly ZenmevelCharacterDoubleBuffer versionMessageBufferBottom = new ZenmevelCharacterDoubleBuffer();

    public List<GameObject> audioObjects = new List<GameObject>();

    bool hasUpdatedCrossChunkEffects = false;
    public List<CrossChunkEffect> QueuedCrossChunkEffects = new List<CrossChunkEffect>();

    int LastWidth = 0;
    int LastHeight = 0;

    #region Pinging & Reconnecting
    public DateTime LastPingSent = DateTime.Now;
    public DateTime LastPingRecieved = DateTime.Now;
    public bool WasMusicJustEnabled = false;

    public bool DisconnectedFromServer = false;
    public DateTime LastTriedReconnect = DateTime.Now;
    #endregion

    public bool FreezeGameLoop = false;

    public RunStatus RunStatus = RunStatus.GameStart;
    public bool IsRunningCycle = false;

    public bool IsPausing = false;

    /// <summary>
    /// Drawn once, when the Game is constructed, from the range 3 to 15 seconds, so the first
    /// ambient sound does not play at startup.
    /// </summary>
    public float TimeRemainingUntilNextAmbientSound = Configuration.PermanentRandom.NextFloat(3f, 15f);

    /// <summary>
    /// This is stored in here as a game value rather than a configuration value because it changes depending on your screen resolution.
    /// </summary>
    public int GameUnitsOffsetX = 0;
    /// <summary>
    /// This is stored in here as a game value rather than a configuration value because it changes depending on your screen resolution.
    /// </summary>
    public int GameUnitsOffsetY = 0;

    /// <summary>
    /// This is what the renderable pixels actually are.
    /// </summary>
    public int ActualWidth = 0;
    /// <summary>
    /// This is what the renderable pixels actually are.
    /// </summary>
    public int ActualHeight = 0;

    public bool ShowGameHUD = true;

    private int viewportX = 0;
    private int viewportY = 0;
    private int viewportWidth = 0;
    private int viewportHeight = 0;

    #region Centered Figure Variables
    private float viewportCenterXActual = 0;
    private float viewportCenterYActual = 0;
    private int viewportCenterXRounded = 0;
    private int viewportCenterYRounded = 0;

    public int MaxViewportCenterX = 0;
    public int MinViewportCenterX = 0;

    public int MaxViewportCenterY = 0;
    public int MinViewportCenterY = 0;

    public float HasCenteredViewportAccumulatedTime = 0;
    #endregion

    #region GL Rendering Controls
    public bool MouseCursorWasOverClickableElementSinceLastCheck = false;

    public UnityRenderer renderer = new UnityRenderer();
    #endregion

    #region Utility Variables
    /// <summary>
    /// This is the time that the last step was called.
    /// </summary>
    public float GameDeltaTime = 0;
    /// <summary>
    /// If the logic assumes that the last step was skipped because the game delta time was too small, it sets this to true.
    /// </summary>
    public bool LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall = false;
    /// <summary>
    /// True because we only want to spam these once, because it was just causing a lot of big spammy emails with everything...
    /// </summary>
    public bool HasLoggedUnhandledException = false;
    /// <summary>
    /// True because we only want to spam these once, because it was just causing a lot of big spammy emails with everything...
    /// </summary>
    public bool HasLoggedServerUnhandledException = false;
    #endregion

    private IGameImage imgFog = null;
    private float FogUVX = 0;
    private float FogUVY = 0;
    private float NextCTLUVX = 0;
    private float NextCTLUVY = 0;

    public float StartingScenicZoom = 0.4f;

    private float targetZoom = 0f;
    private float targetZoomSpeed = 0f;
    private bool isTargetZooming = false;
    private bool isCenterZooming = false;
    private float zoom = 1;
    private float accumulatedCheckZoomTicks = 0f;

    private bool hasFinishedInitializingGUI = false;

    #region Zoom Table
    public float[] zoomTable = null;
    public int lastZoomTableIncrements = -1;
    #endregion

    #region Debug Text Display
    DateTime lastDebugTextTime = DateTime.Now;
    string lastDebugText = "";

    public int relatedPlayer = 0;
    public string NextDebugText = "";
    public bool DebugOutputOn = false;
    public bool DebugShowAllMapTilesOn = false;
    public bool DebugShowCollisionBoxes = false;
    public bool DebugShowBaseTileLayerInfo = false;
    public bool DebugShowCTLTileLayerInfo = false;
    public bool DebugHideGhost = false;
    public bool NetworkOutputOn = false;
    public bool IsRendering = false;
    public bool WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = false;
    public int WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount = 0;
    #endregion

    #region Networking, User Data, and OptOut Tracking
    public ProcessMode ProcessMode = ProcessMode.SinglePlayerOrMultiplayerHost;

    public PlayerProfile CurrentLocalPlayerProfile = null;
    #endregion

    #region Music, Sound, and Ambient Track Data
    public MusicTypeData currentMusicTypeData = null;
    public GameMusic currentMusic = null;
    public GameAmbientTrack currentAmbientTrack = null;
	#endregion
    #region Queued Ability Use handling
    /// <summary>
    /// This is not necessarily incrementing by one; it is just whatever the server says the next sequence number
    /// is.
    /// </summary>
    public long TotalQueuedAbilityUsesThisSession = 0;
    /// <summary>
    /// Uses that are queued locally; GetAreThereAnyPendingAbilityUsesForEntity checks this list and
    /// the awaiting-response list below.
    /// </summary>
    private readonly List<QueuedAbilityUse> queuedAbilityUses = new List<QueuedAbilityUse>();
    /// <summary>
    /// In multiplayer, this holds on to queued use attempts this process has sent to the server and is waiting on
    /// a response back.
    /// </summary>
    private readonly List<QueuedAbilityUse> queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse = new List<QueuedAbilityUse>();

    public float SecondsGameHasBeenWaitingForPlayerCommand = 0;

    public float SecondsSinceLastIronmanAutosave = 0;

    /// <summary>
    /// Returns true as soon as either queue holds a use whose sending account, looked up by its
    /// primary ID, is the same object as Account, and whose ability type is in
    /// AbilityTypesToCheckFor. A null array skips the type filter, so any pending use by that
    /// account counts. Calling with no extra arguments passes an empty array rather than null, so
    /// the type filter still applies.
    /// </summary>
    public bool GetAreThereAnyPendingAbilityUsesForEntity( PlayerAccount Account, params AbilityType[] AbilityTypesToCheckFor ) {
        PlayerAccount sendingAccount;
        QueuedAbilityUse use;
        for ( int i = 0; i < this.queuedAbilityUses.Count; i++ ) {
            use = this.queuedAbilityUses[i];
            sendingAccount = World.Instance.GetPlayerAccountByPrimaryID( use.SendingPlayerAccountID );
            // Compares by reference, so a use whose account ID does not resolve to this exact
            // PlayerAccount instance is skipped.
            if ( sendingAccount != Account ) continue;
            if ( AbilityTypesToCheckFor != null ) {
                if ( !ZenmevelArrayMethods.Contains( AbilityTypesToCheckFor, use.AbilityTypeData.Type ) ) {
                    continue;
                }
            }
            return true;
        }
        // Same test as the loop above, applied to uses already sent and still awaiting a reply, so
        // a use in flight still counts as pending.
        for ( int i = 0; i < this.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count; i++ ) {
            use = this.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse[i];
            sendingAccount = World.Instance.GetPlayerAccountByPrimaryID( use.SendingPlayerAccountID );
            if ( sendingAccount != Account ) continue;
            if ( AbilityTypesToCheckFor != null ) {
                if ( !ZenmevelArrayMethods.Contains( AbilityTypesToCheckFor, use.AbilityTypeData.Type ) ) {
                    continue;
                }
            }
            return true;
        }
        return false;
    }
    #endregion

    #region Expansions
    /// <summary>
    /// Indexed by the int value of Expansion. LoadFirstCriticalData sets an entry to true only when
    /// that expansion's folder and sample file both exist.
    /// </summary>
    private readonly bool[] ExpansionsInstalled = new bool[ 2 ];

    #endregion

    #region Networking Heartbeat to Server
    public float SecondsSinceThisHasSentHeartbeatMessage = 0;
    #endregion

    private PlayerAccount localPlayerAccount = null;
    public int LocalPlayerNumber = 0;

    public PlayerAccount LocalPlayerAccount {
        get {
            return this.localPlayerAccount;
        }
    }

    /// <summary>
    /// Reports an assertion failure if called while RunStatus is still GameStart. Setting the same
    /// account again returns early and leaves things as they are.
    /// </summary>
    public void SetLocalPlayerAccount( PlayerAccount PlayerAccount ) {
        if ( Game.Instance.RunStatus == RunStatus.GameStart )
            ZenmevelDebugging.ProcessAssertionFailure( "Error: attempt to get LocalPlayerAccount when RunStatus == GameStart!" );
        if ( this.localPlayerAccount == PlayerAccount ) return;
        this.localPlayerAccount = PlayerAccount;
    }

    private bool hasLoadedFirstCriticalData = false;
    public bool IsApplicationExiting = false;

    public bool IsSteamVersion = false;

    public bool IsTrialModeBaseGame = false;

    public bool IsDeveloperMode = false;
    /// <summary>
    /// If we are in single-player testing, sometimes we want to see what it would be like
    /// if the server were remote and there was a lag spike.  This sets up that scenario.
    /// </summary>
    public bool IsTestingMultiplayerSerializationEvenInSinglePlayer = false;

    /// <summary>
    /// This IS checked in Production; it's meant to prohibit anything that resets the Read/Write count between Quanta from happening
    /// </summary>
    public bool IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing = true;

    public QueuedAbilityUse IsInAbilityDeserializationOrProcessing = null;

    public int NumberOfQueuedAbilityUsesProcessedThisStep = 0;

    public int NumberOfDebuggingStepsRemaining = -1;

    public float DebuggingStepGameDeltaTime = 0.0167f; //a frame at 60 fps

    public SpriteObjectList spriteObjectList = new SpriteObjectList();

    #region Audio
    //as of this writing, just 48; if you change that, change this
    public GameObject[] soundObjs = new GameObject[ 48 ];

    public Dictionary<string, RefPair<AudioClip, DateTime>> InstantSounds = new Dictionary<string, RefPair<AudioClip, DateTime>>();
    #endregion

    public bool IsMenuShowing = false;

    /// <summary>
    /// When this is true, no matter what, the menu is showing.
    /// </summary>
    public bool ShowMenuRegardlessOfWindowState = false;

    public string DebugText = "";

    public bool TestMode = false;

    private bool platformSupportsInGameResolutionChanges = false;
    private bool haveCalculated_platformSupportsInGameResolutionChanges = false;

    public int inProgressWWWCount = 0;

    #region Input Variables
    public bool CanDoFullInputCheck = true;
    /// <summary>
    /// This array and the next two hold one slot per KeyBind value, sized from KeyBind.Length, so
    /// they can be indexed by casting a KeyBind to int.
    /// </summary>
    public InputSource[] ActiveKeyBinds = new InputSource[ (int)KeyBind.Length ];
    public InputSource[] KeyBindsActiveLastStep = new InputSource[ (int)KeyBind.Length ];
    public InputSource[] DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress = new InputSource[ (int)KeyBind.Length ];
    public List<KeyBind> KeyBindsActivatedByGUIAliasLastFrame = new List<KeyBind>();
    public bool[] ActiveKeyboardKeyCodes = new bool[ 410 ];
    /// <summary>
    /// Starts at -9999,-9999, far off screen, as a marker that no middle-drag point has been
    /// recorded yet.
    /// </summary>
    private ZenmevelPoint lastMiddleDragPoint = ZenmevelPoint.Create( -9999, -9999 );
    
    KeyBind lastButtonDownFirstBind = KeyBind.None;
    DateTime lastButtonDownFirstTime = DateTime.Now;
    KeyBind nextToLastButtonDownFirstBind = KeyBind.None;
    DateTime nextToLastButtonDownFirstTime = DateTime.Now;
    #endregion

    public FourDirection MouseMovementCurrentDirection = FourDirection.North;
    
    public bool HadButtonMouseOver = false;

	public int PlanetPriorityLevel = -1;

	public bool IsFindByShipShipType = false;

    #region Networking and message logging
    public List<string> ServerReceivingDataLog = new List<string>();
    public StringBuilder ClientReceivingDataLog = new StringBuilder();
    public StringBuilder ClientServerReceivingDataLog = new StringBuilder();
    public StringBuilder ClientMessagesSentToServer = new StringBuilder();
    #endregion
    
    public MultiStageProcessType CurrentMultiStageProcess = MultiStageProcessType.None;
    public int CurrentMultiStageProcessStep = -1;
    public string CurrentMultiStageProcessMessage = "";
    public MultiStageProcessType LastGUIMultiStageProcess = MultiStageProcessType.None;
    public int LastGUIMultiStageProcessStep = -1;

    //Constructor
    public Game() {
    }

    /// <summary>
    /// Checks every command-line argument for an exact, case-sensitive match. The runtime includes
    /// the program path among these arguments, so any match that is found sets IS_STEAM_VERSION,
    /// and nothing clears it.
    /// </summary>
    public void DoFirstFixedUpdateInitialization() {
        string[] args = Environment.GetCommandLineArgs();
        if ( args.Length > 0 ) {
            foreach ( string s in args ) {
                switch ( s ) {
                    case "steam":
                        IS_STEAM_VERSION = true;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Guarded by hasLoadedFirstCriticalData, so repeat calls return at once. The flag is set
    /// before any work starts, so even if a step below fails, the method does not run again.
    /// </summary>
    public void LoadFirstCriticalData() {
        if ( this.hasLoadedFirstCriticalData ) return;
        this.hasLoadedFirstCriticalData = true;

        //should be before any ZenmevelDialog calls
        try {
            // Recorded first so that InvokeRequired can compare against it from this point on.
            Game.Instance.MainThread = Thread.CurrentThread;
            Configuration.CurrentDirectory = Application.dataPath;
            // Backslashes become forward slashes so the suffix checks and the LastIndexOf("/")
            // trimming below work the same way on every platform.
            Configuration.CurrentDirectory = Configuration.CurrentDirectory.Replace( "\\", "/" );
            bool SuccessfullyMadeRelativePath = false;
            //Add a trailing slash...
            if ( !Configuration.CurrentDirectory.EndsWith( "/" ) ) Configuration.CurrentDirectory += "/";
            switch ( Configuration.GetApplicationPlatform() ) {
                case RuntimePlatform.OSXEditor: //yes, falls through on purpose
                case RuntimePlatform.WindowsEditor: //yes, falls through on purpose
                    // In the editor the data path ends in the project's Assets folder. For example
                    // "C:/Proj/Assets/" is cut to "C:/Proj/" and becomes "C:/Proj/RuntimeData/".
                    // Since the path ends with the suffix, LastIndexOf finds that trailing
                    // occurrence.
                    if ( Configuration.CurrentDirectory.EndsWith( "Assets/" ) ) {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "Assets/" ) );
                        Configuration.CurrentDirectory += "RuntimeData/";
                        SuccessfullyMadeRelativePath = true;
                    }
                    break;
                case RuntimePlatform.WindowsPlayer:
                    // A built player's data path ends in its AVVW_Data folder. That suffix is cut
                    // off and RuntimeData/ takes its place, giving a sibling folder next to the
                    // executable's data.
                    if ( Configuration.CurrentDirectory.EndsWith( "AVVW_Data/" ) ) {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "AVVW_Data/" ) );
                        Configuration.CurrentDirectory += "RuntimeData/";
                        SuccessfullyMadeRelativePath = true;
                    }
                    break;
                case RuntimePlatform.OSXPlayer:
                    if ( Configuration.CurrentDirectory.EndsWith( "AVVW.app/Contents/" ) ) {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "AVVW.app/Contents/" ) );
                        Configuration.CurrentDirectory += "RuntimeData/";
                        SuccessfullyMadeRelativePath = true;
                    }
                    break;
                case RuntimePlatform.OSXWebPlayer: //yes, falls through on purpose
                case RuntimePlatform.OSXDashboardPlayer: //yes, falls through on purpose
                case RuntimePlatform.WindowsWebPlayer: //yes, falls through on purpose
                case RuntimePlatform.WiiPlayer: //yes, falls through on purpose
                    // Platforms not listed in the switch also leave the flag false, so they use
                    // the fallback below as well.
                    SuccessfullyMadeRelativePath = false;
                    break;
            }

            // If we have not made it one level deep, try a lateral search; only applies for mono targets
            if ( !SuccessfullyMadeRelativePath ) {
                // Path.GetFullPath resolves the relative name against the process's current
                // working directory, not against the data path found above.
                Configuration.CurrentDirectory = Path.GetFullPath("RuntimeData/");
                Configuration.CurrentDirectory = Configuration.CurrentDirectory.Replace("\\", "/");
            }

            // If their RuntimeData folder is not where we expect it to be, travel up three levels and use that
            if ( !Directory.Exists( Configuration.CurrentDirectory ) ) {
                // Each pass cuts at the last "/". From "/a/b/c/d/RuntimeData/" the first pass
                // drops only the trailing slash, then "/RuntimeData", then "/d", leaving "/a/b/c",
                // which becomes "/a/b/c/RuntimeData/". A path with no "/" left would make
                // Substring throw; that is caught and logged by the handler below.
                for ( int i = 0; i < 3; i++ ) Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "/" ) );
                Configuration.CurrentDirectory += "/RuntimeData/";
            }

            //this is the base directory
            Configuration.CurrentBaseDirectory = Configuration.CurrentDirectory.Replace( "/RuntimeData", "" );
        } catch ( Exception e ) {
            // Errors in path resolution are logged and startup continues with whatever
            // CurrentDirectory holds at that point.
            MainCameraLogic.Instance.LogWritten( "Load error: " + e.ToString(), e.StackTrace, LogType.Error, e );
        }
        
        #region Windows File ACL Cleanup
        // Each of these files lives in the local application data folder, not the RuntimeData
        // folder, and is deleted only if present.
        Game.ClearErrorFileIfExists( "LocalizationMissingErrors.txt" );
        Game.ClearErrorFileIfExists( "MysteryErrors.txt" );
        Game.ClearErrorFileIfExists( "DPS.txt" );
        Game.ClearErrorFileIfExists( "AttackInfo.csv" );
        Game.ClearErrorFileIfExists( "MonsterHealth.txt" );
        #endregion
        #region Load Critical Data
        // These must follow path resolution, since they load from the directory settled above.
        NonWindowFadeDisplayTypeData.Initialize();
        Language.Initialize("en");
        SpriteFont.Initialize();
        #endregion

        #region Define sprite meshes
        // Each field gets its own new instance, even where the values match, so changing one
        // definition later does not affect another.
        defPanel                    = new Sprite9PartMeshDefinition( 105, 24, 24, 38 );
        defPanelDark                = new Sprite9PartMeshDefinition( 105, 24, 24, 38 );
        defPanelTrans               = new Sprite9PartMeshDefinition( 105, 49, 49, 65 );

        defPanelTextWhite           = new Sprite9PartMeshDefinition(8, 8, 8, 8);
        defPanelTextWhiteFlatTop    = new Sprite9PartMeshDefinition(8, 8, 8, 8);
        defPanelTextDarker          = new Sprite9PartMeshDefinition(8, 8, 8, 8);
        defPanelTextBlue            = new Sprite9PartMeshDefinition(8, 8, 8, 8);
        defPanelTextRed             = new Sprite9PartMeshDefinition(8, 8, 8, 8);

        defPanelDarkness            = new Sprite9PartMeshDefinition(0, 0, 0, 0);
        defPanelWhiteness           = new Sprite9PartMeshDefinition(0, 0, 0, 0);
        defButton                   = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defButtonLight              = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defButtonExoInUse           = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defButtonBlack              = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defButtonClear              = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defButtonDark               = new Sprite9PartMeshDefinition( 9, 12, 98, 26 ).Offsets(0,-2).Padding(9, 10, 10, 9);
        defButtonHighlighted        = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defMenuTab                  = new Sprite9PartMeshDefinition(7, 12, 90, 16).Padding(4, 8, 8, 8);
        defMenuTabHighlighted       = new Sprite9PartMeshDefinition(7, 12, 90, 16).Padding(4, 8, 8, 8);
        defVerticalScrollbar        = new Sprite9PartMeshDefinition( 5, 5, 23, 19 );
        defVerticalScrollbarThumb   = new Sprite9PartMeshDefinition(4, 4, 10, 8);
        defHorizontalSlider         = new Sprite9PartMeshDefinition(0, 4, 10, 0);
        defTextbox                  = new Sprite9PartMeshDefinition( 8, 8, 19, 19 ); //19 rather than 18 to eliminate seam from the box under a dropdown
        defSingleSelectLabel        = new Sprite9PartMeshDefinition( 8, 11, 28, 36 ).Padding(6, 12, 32, 6);
        defSingleSelectEntry        = new Sprite9PartMeshDefinition( 9, 12, 98, 26 ).Offsets(0, -2).Padding(9, 10, 10, 9);

        defCommon                   = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defCommonHighlighted        = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defUncommon                 = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defUncommonHighlighted      = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defRare                     = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defRareHighlighted          = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defEpic                     = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defEpicHighlighted          = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defLegendary                = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        defLegendaryHighlighted     = new Sprite9PartMeshDefinition( 15, 15, 22, 24 ).Offsets(0, 0).Padding(14, 15, 6, 14);
        #endregion

        #region Validate Expansion Presence
        string BasePath = Configuration.CurrentDirectory + "Expansions/";
        // Walks the Expansion values from ExtracurricularDestruction up to int value 2, the length
        // of ExpansionsInstalled. Each expansion's folder is named by its int value under
        // Expansions/.
        for ( Expansion fn = Expansion.ExtracurricularDestruction; (int)fn < 2; fn++ ) {
            string Path = BasePath + (int)fn + "/";
            if ( !Directory.Exists( Path ) ) continue;

            // Only ExtracurricularDestruction has a sample file to check for, so any other value
            // in the range stays false even if its folder exists.
            string Sample = "";
            switch ( fn ) {
                case Expansion.ExtracurricularDestruction:
                    Sample = "Images/Misc/WarpCoreEmpty.png";
                    break;
            }
            if ( Sample == "" ) continue;
            // A folder alone is not enough; the sample image must also exist for the expansion to
            // count as installed.
            if ( !File.Exists( Path + Sample ) ) continue;
            Game.Instance.ExpansionsInstalled[ (int)fn ] = true;
        }
        #endregion

        #region Loading Settings
        // The VSync setting is applied right after the settings load, and vSyncCount is written
        // only when it differs from the wanted value of 1 or 0.
        this.GameSettings = GameSettings.LoadFromDisk();
        if ( this.GameSettings.UseVSync ) {
            if ( QualitySettings.vSyncCount != 1 ) QualitySettings.vSyncCount = 1;
        } else {
            if ( QualitySettings.vSyncCount != 0 ) QualitySettings.vSyncCount = 0;
        }
        #endregion

        #region Loading Opt-Out Errors
        // Skipped when IsUILess, so in that mode neither SteamworksController nor the audio check
        // is initialized.
        if ( !IsUILess ) {
            SteamworksController.Initialize();
            Game.Instance.CheckAudio( Game.Instance.GameSettings.AudioCheck );
        }
        #endregion
    }

    /// <summary>
    /// Builds the path from the local application data folder and deletes the file if it exists.
    /// Any exception from the delete is swallowed, so a locked or read-only file leaves startup
    /// running.
    /// </summary>
    public static void ClearErrorFileIfExists( string ErrorFilename ) {
        string errorFile = Configuration.GetLocalApplicationDataFolder() + ErrorFilename;
        if ( File.Exists( errorFile ) ) {
            try {
                File.Delete( errorFile );
            } catch {
                //just don't crash
            }
        }
    }

    #region Messages with hardcoded text
    public void ShowPopup( string Caption, string Text ) {
        Popup.Instance.Show( Caption, Text, false, OptOutType.None );
    }
    /// <summary>
    /// The voice track plays only when Popup.Instance.Show returns true; if Show returns false, no
    /// audio starts.
    /// </summary>
    public void ShowPopupWithVoice( string Caption, string Text, string VoiceToPlay ) {
        if ( Popup.Instance.Show( Caption, Text, false, OptOutType.None ) )
            this.PlayNewAmbientTrack( VoiceToPlay );
    }
    public void ShowPopupWithVoice( string Caption, string Text, string VoiceToPlay, OptOutType OptOutType ) {
        if ( Popup.Instance.Show( Caption, Text, false, OptOutType ) )
            this.PlayNewAmbientTrack( VoiceToPlay );
    }
    public void ShowPopupWithVoice( string Caption, string Text, string VoiceToPlay, ZenmevelButtonClickDelegate ButtonDelegate ) {
        if ( Popup.Instance.Show( Caption, Text, false, OptOutType.None, ButtonDelegate ) )
            this.PlayNewAmbientTrack( VoiceToPlay );
    }
    public void ShowModelessPopup( string Caption, string Text ) {
        Popup.Instance.Show( Caption, Text, false, OptOutType.None );
    }
    #endregion

    #region Helper methods
    /// <summary>
    /// The point read from ZenmevelMouseInput is replaced by Unity's Input.mousePosition, which has
    /// its origin at the bottom-left. The bounds are inclusive, so a cursor exactly at ActualWidth
    /// or ActualHeight still counts as inside.
    /// </summary>
    public bool GetIsMouseCursorInsideGameWindow() {
        ZenmevelPoint screenLocation = ZenmevelMouseInput.Instance.ScreenPoint;  //this will come from the OS, so we don't need to send it to the server
        // Updating to get the scaled resolution for the UI
        screenLocation = ZenmevelPoint.Create(Mathf.RoundToInt(Input.mousePosition.x), Mathf.RoundToInt(Input.mousePosition.y));
        if ( screenLocation.X < 0 ) return false;
        else if ( screenLocation.Y < 0 ) return false;
        else if ( screenLocation.X > Game.Instance.ActualWidth ) return false;
        else if ( screenLocation.Y > Game.Instance.ActualHeight ) return false;
        else return true;
    }

    /// <summary>
    /// Converts to a Vector2 and forwards to the float overload, so both overloads give the same
    /// result.
    /// </summary>
    public static ZenmevelPoint TranslateNonIsometricWorldMapCoordinatesToIsometricWorldMapTileCoordinates( ZenmevelPoint NonIsometricCoordinates ) {
        return TranslateNonIsometricWorldMapCoordinatesToIsometricWorldMapTileCoordinates( new Vector2( NonIsometricCoordinates.X, NonIsometricCoordinates.Y ) );
    }
    /// <summary>
    /// Scales pixel coordinates by 128 pixels per tile and rounds to whole tiles. Without isometric
    /// projection, (192, 320) becomes (128, 256) after the half-tile shift, then (1, 2). With
    /// isometric projection, (256, 128) becomes (2, 1), then x = 2 + 1 = 3 and y = 1 − 2 = −1,
    /// giving (3, −1).
    /// </summary>
    public static ZenmevelPoint TranslateNonIsometricWorldMapCoordinatesToIsometricWorldMapTileCoordinates( Vector2 NonIsometricCoordinates ) {
        bool Verbose = false;
        Vector2 firstAdjustmentNonIsometric = NonIsometricCoordinates;
        //subtract half a tile
        if ( !Configuration.USE_ISOMETRIC_PROJECTION ) {
            // The 64-pixel half-tile shift applies only to the non-isometric path; the isometric
            // path works from the raw division.
            firstAdjustmentNonIsometric.x -= 64;
            firstAdjustmentNonIsometric.y -= 64;
        }
        //we now effectively have a full tile head start on everything, but the entire thing is in whole tile multiples

        //reduce to just the floats of isometric tiles
        firstAdjustmentNonIsometric.x /= 128f;
        firstAdjustmentNonIsometric.y /= 128f;

        // Vector2 is a struct, so this is a copy; the updates below read the original x and y from
        // firstAdjustmentNonIsometric, and changing x first does not affect the y line.
        Vector2 secondAdjustmentNonIsometric = firstAdjustmentNonIsometric;

        ZenmevelPoint tileCoordinateResult = new ZenmevelPoint();
        if ( Configuration.USE_ISOMETRIC_PROJECTION ) {
            //yes, this bit is weird and confusing.  Someday it should be moved to something that ENTIRELY uses ISO coordinates
            //instead of the nonisometric translation we have now.  But this will work for the moment.
            secondAdjustmentNonIsometric.x += firstAdjustmentNonIsometric.y; //no clue why this is X + Y rather than X - Y, but it is
            secondAdjustmentNonIsometric.y -= firstAdjustmentNonIsometric.x;  //necessary because the world origin in tile ISO space is a corner rather than the middle
        }

        //We want WHOLE tile values ultimately
        tileCoordinateResult.X = Mathf.RoundToInt(secondAdjustmentNonIsometric.x);
        tileCoordinateResult.Y = Mathf.RoundToInt(secondAdjustmentNonIsometric.y);

        // Verbose is a local constant set to false, so this logging runs only if that line is
        // edited.
        if ( Verbose ) ZenmevelDebugging.ZenmevelDebugLog( "TranslateNonIsometricToIsometric" +
            "\nNonIsometricCoordinates:" + NonIsometricCoordinates.x + "," + NonIsometricCoordinates.y +
            "\nfirstAdjustmentNonIsometric:" + firstAdjustmentNonIsometric.x + "," + firstAdjustmentNonIsometric.y +
            "\nsecondAdjustmentNonIsometric:" + secondAdjustmentNonIsometric.x + "," + secondAdjustmentNonIsometric.y +
            "\ntileCoordinateResult:" + tileCoordinateResult, Verbosity.Silent );
        return tileCoordinateResult;
    }

    /// <summary>
    /// Takes the centre of the tile's map rectangle, divides both axes by 128, and shifts x back by
    /// half a tile. For example, a centre of (320, 256) gives (2.5, 2), then (2, 2).
    /// </summary>
    public static Vector2 TranslateIsometricWorldMapTileCoordinatesToNonIsometricWorldMapCoordinates( ZenmevelPoint IsometricTileCoordinates ) {
        //Flip from tile coordinate to nonisometric child coordinate, by backing out IsometricValue, which includes the .5 advance
        Vector2 nonisometricResult = WorldMapTile.GetMapTileRectangleFromWorldMapTileCoordinates( IsometricTileCoordinates.X, IsometricTileCoordinates.Y )
                                                .CalculateCenterPoint().ToVector2();
        nonisometricResult.x /= 128;
        nonisometricResult.y /= 128;
        nonisometricResult.x -= 0.5f;
        return nonisometricResult;
    }

    /// <summary>
    /// Translated from isometric to nonisometric 38 tiles off (originally negative, hence the confusing + 38 math)
    /// </summary>
    public static ZenmevelPoint TranslateIsometricWorldMapTileCoordinatesToRowCol( ZenmevelPoint IsometricTileCoordinates ) {
        ZenmevelPoint place = IsometricTileCoordinates;
        place.Y += 38;
        place.X /= 128;
        place.Y /= 128;
        return place;
    }
    #endregion

    /// <summary>
    /// Expansion.None always reports Installed. Any other value is looked up in ExpansionsInstalled
    /// by its int value, so it must fall inside that array's length of 2.
    /// </summary>
    public ExpansionsStatus GetExpansionStatus(Expansion expansion) {
        if (expansion == Expansion.None) return ExpansionsStatus.Installed;
        else if (!Game.Instance.ExpansionsInstalled[(int)expansion]) return ExpansionsStatus.Missing;
        else return ExpansionsStatus.Installed;
    }

    /// <summary>
    /// Currently just reflects IsTrialModeBaseGame.
    /// </summary>
    public bool IsTrialModeEffective {
        get {
            if (this.IsTrialModeBaseGame)
                return true;
            else
                return false;
        }
    }

    public static void ProcessSelfChecking() {
    }
    /// <summary>
    /// The number of images still in the GameImage loading queue, read live on each access.
    /// </summary>
    public int RemainingItems {
        get {
            return GameImage.LoadingGameImages.Count;
        }
    }
    /// <summary>
    /// True on any thread other than the one LoadFirstCriticalData recorded as MainThread.
    /// </summary>
    public bool InvokeRequired {
        get {
            return ( this.MainThread != Thread.CurrentThread );
        }
    }

    public void ProcessProducerConsumerQueue() {
    }

    /// <summary>
    /// The body sets the cached value to true whenever
    /// haveCalculated_platformSupportsInGameResolutionChanges is false, so as written the getter
    /// returns true.
    /// </summary>
    public bool PlatformSupportsInGameResolutionChanges {
        get {
            if (!haveCalculated_platformSupportsInGameResolutionChanges) {
                this.platformSupportsInGameResolutionChanges = true;
            }
            return this.platformSupportsInGameResolutionChanges;
        }
    }

    #region Resource Loading
    /// <summary>
    /// Does nothing if the list already has entries or the folder under Images/ is missing.
    /// Otherwise it counts the .png files and loads them by number, not by their actual names. With
    /// three files it requests "Images/Folder/1", "/2" and "/3", so frames must be named 1 to N
    /// with no gaps.
    /// </summary>
    public void FillAnimationList( List<GameImage> ImageList, string FolderName, int DesiredImageSize, bool LoadImmediately, CompressionType Compression, TextureWrapMode WrapMode ) {
        if ( ImageList.Count > 0 ) return; //if we've already filled it, then we don't need to do anything again

        string path = "Images/" + FolderName;
        string physicalFolder = Configuration.CurrentDirectory + path;

        if ( !Directory.Exists( physicalFolder ) ) return;
        string[] files = Directory.GetFiles( physicalFolder, "*.png" );

        GameImage nextImage;
        for ( int i = 1; i <= files.Length; i++ ) {
            nextImage = Game.Instance.LoadImageRaw( path + "/" + i, DesiredImageSize, LoadImmediately, Compression, WrapMode, false );
            ImageList.Add( nextImage );
        }
    }

    /// <summary>
    /// Same as FillAnimationList, except that FolderName is used as given, relative to
    /// CurrentDirectory, without the Images/ prefix.
    /// </summary>
    public void FillAnimationListRaw( List<GameImage> ImageList, string FolderName, int DesiredImageSize, bool LoadImmediately, CompressionType Compression, TextureWrapMode WrapMode ) {
        if ( ImageList.Count > 0 ) return; //if we've already filled it, then we don't need to do anything again

        string physicalFolder = Configuration.CurrentDirectory + FolderName;

        if ( !Directory.Exists( physicalFolder ) ) return;
        string[] files = Directory.GetFiles( physicalFolder, "*.png" );

        GameImage nextImage;
        for ( int i = 1; i <= files.Length; i++ ) {
            nextImage = Game.Instance.LoadImageRaw( FolderName + "/" + i, DesiredImageSize, LoadImmediately, Compression, WrapMode, false );
            ImageList.Add( nextImage );
        }
    }

    /// <summary>
    /// Forwards with ShouldLoadEvenOnServer set to false.
    /// </summary>
    public GameImage LoadImage( string TextureLookupName, int DesiredImageSize, CompressionType Compression, TextureWrapMode WrapMode, bool LoadImmediately ) {
        return LoadImage( TextureLookupName, DesiredImageSize, Compression, WrapMode, LoadImmediately, false );
    }

    /// <summary>
    /// Returns the cached image when one exists under this name for the chosen wrap mode. In that
    /// case DesiredImageSize, Compression and LoadImmediately from this call are ignored, so the
    /// first caller's values win. Clamp uses one cache and every other wrap mode shares the Repeat
    /// cache.
    /// </summary>
    public GameImage LoadImage( string TextureLookupName, int DesiredImageSize, CompressionType Compression, TextureWrapMode WrapMode, bool LoadImmediately, bool ShouldLoadEvenOnServer ) {
        if ( WrapMode == TextureWrapMode.Clamp ) {
            if ( GameImage.GameImagesClamp.ContainsKey( TextureLookupName ) ) return GameImage.GameImagesClamp[TextureLookupName];
        } else {
            if ( GameImage.GameImagesRepeat.ContainsKey( TextureLookupName ) ) return GameImage.GameImagesRepeat[TextureLookupName];
        }
        
        GameImage result = new GameImage( TextureLookupName, false, Compression, WrapMode, ShouldLoadEvenOnServer, LoadImmediately );

        // Marked normal priority after construction, so images loaded on demand do not raise the
        // blocking loading screen.
        result.IsHighPriorityLoad = false; //don't show blocking screen for stuff that loads at a random time
        result.DesiredImageSize = DesiredImageSize;
        if ( WrapMode == TextureWrapMode.Clamp )
            GameImage.GameImagesClamp[TextureLookupName] = result;
        else
            GameImage.GameImagesRepeat[TextureLookupName] = result;
        return result;
    }
    /// <summary>
    /// Lookup only: returns null when the name is not cached and never creates an image.
    /// </summary>
    public GameImage GetGameImage(string TextureLookupName, TextureWrapMode WrapMode) {
        if (WrapMode == TextureWrapMode.Clamp) {
            if (GameImage.GameImagesClamp.ContainsKey(TextureLookupName)) return GameImage.GameImagesClamp[TextureLookupName];
        } else {
            if (GameImage.GameImagesRepeat.ContainsKey(TextureLookupName)) return GameImage.GameImagesRepeat[TextureLookupName];
        }
        return null;
    }

    /// <summary>
    /// Like the two-argument lookup, but when LoadImmediately is true and a cached entry is found,
    /// it calls QueueForLoading on that entry before returning it. It still returns null, and
    /// queues nothing, for names not in the cache.
    /// </summary>
    public GameImage GetGameImage( string TextureLookupName, TextureWrapMode WrapMode, bool LoadImmediately ) {
        GameImage result;
        if ( WrapMode == TextureWrapMode.Clamp ) {
            if ( GameImage.GameImagesClamp.ContainsKey( TextureLookupName ) ) {
                result = GameImage.GameImagesClamp[TextureLookupName];
                if ( LoadImmediately && result != null ) result.QueueForLoading();
                return result;
            }
        }
        else {
            if ( GameImage.GameImagesRepeat.ContainsKey( TextureLookupName ) ) {
                result = GameImage.GameImagesRepeat[TextureLookupName];
                if ( LoadImmediately && result != null ) result.QueueForLoading();
                return result;
            }
        }
        return null;
    }
    #endregion
}
