/*
 * Holds the shared static state of the partial Game class: two comparers that order entity-type
 * data for sorting, vendor, debug and version flags, frame-rate and focus counters, the single
 * Game instance, and a large set of GUI images with matching nine-part mesh definitions. Static
 * field initializers here run in textual order, so values computed from other fields (the version
 * string, the Game instance) depend on their position. Scratch lists and a serialization buffer
 * are shared statics that are reused instead of reallocated, so they hold no data that outlasts
 * one use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Ionic.Zip;

/// <summary>
/// This class represents the main high-level game entry point.  The global Game instance is accessed via Game.Instance.whatever_method()
/// </summary>
public partial class Game
{
    /// <summary>
    /// Orders entity types by category, then by PITA rating, then by type.
    /// </summary>
    private static int CompareEntityTypes(GameEntityTypeData Left, GameEntityTypeData Right)
    {
        // Each key is consulted only when all earlier keys tie: two types in the same category
        // with PITA ratings 3 and 5 return a negative result, so the 3 sorts first, and only equal
        // category and rating fall through to Type.
        int c = Left.Category.CompareTo(Right.Category);
        if ( c != 0 ) return c;
        c = Left.PITARating.CompareTo(Right.PITARating);
        if ( c != 0 ) return c;
        return Left.Type.CompareTo(Right.Type);
    }
    /// <summary>
    /// Orders entity types by PITA rating, highest first, for the bot distribution export.
    /// </summary>
    private static int Helper_SortExportBotDistributionCountByPITARatingDesc(GameEntityTypeData Left, GameEntityTypeData Right)
    {
        // Comparing Right against Left reverses the natural order, so ratings 2 and 7 put the 7
        // first; equal ratings return 0, and List.Sort is not stable, so ties keep no guaranteed
        // order.
        return Right.PITARating.CompareTo(Left.PITARating);
    }
	

	/// <summary>
	/// Starts null, so any reader must handle the case where no vendor lines have been assigned.
	/// </summary>
	public static string[] VendorLines = null;
	public static string VendorURL = "http://www.vendor-store.example/bionic-buy";

    #region Debug Flags
    /// <summary>
    /// Initialized to true, so debug behaviour is on unless something clears this flag.
    /// </summary>
    public static bool DEBUG_MODE = true;
    public static string StartingDirectory = "";
    public static bool HasHadPThreadError = false;
    #endregion


    #region Version
    public static bool IS_STEAM_VERSION = false;
    public static bool IsUILess = false;
	public static string VendorCode = "";

    /// <summary>
    /// This must stay above GameVersionString: field initializers run top to bottom, and moving the
    /// string first would make it read the default enum value instead of the current version.
    /// </summary>
    public static GameVersion _GameVersion = Configuration.GetCurrentGameVersion();
    public static string GameVersionString = Configuration.GetStringForGameVersion( _GameVersion );
    #endregion

    public static bool COMMAND_LOG = false;

    #region Codex configuration
    public static bool ForceImmediateLoadOfAllImages = false;
    #endregion


    #region frame-rate
    /// <summary>
    /// Frames counted in each of the recent seconds; averaged to estimate the displayed FPS.
    /// </summary>
    public static int numberOfFrames = 0;
    /// <summary>
    /// FramesPerSecond has four slots, so at most four per-second counts are available when the
    /// average is formed.
    /// </summary>
    public static float AverageFramesPerSecond = 0;
    public static int[] FramesPerSecond = new int[4];
    public static int lastUpdateSecond = 0;
    #endregion

    /// <summary>
    /// The readonly modifier fixes only the list reference; its contents can still be added to and
    /// cleared.
    /// </summary>
    public static readonly List<float> perfLog_RecentAITimes = new List<float>();
    public static bool ApplicationHasFocus = true;
    public static int NumberUpdateCallsSinceLastPostRender = 0;
    /// <summary>
    /// These counters are long rather than int so they can keep growing over a long session without
    /// wrapping.
    /// </summary>
    public static long NumberSkippedCallsWhileApplicationDoesNotHaveFocus = 0;
    public static long NumberEntityUpdatesInMultiplayer = 0;
    public static long NumberAbilityUsesInMultiplayer = 0;
    public static int OnGUICallsSinceApplicationLastGotFocus = 0;
    /// <summary>
    /// Both start at -1, a value no real working-set size can take, so readers can tell no
    /// measurement has been stored yet.
    /// </summary>
    public static long MaxWorkingSetOfProcess = -1;
    public static long WorkingSetSize = -1;
    /// <summary>
    /// Starting 100 seconds in the past means an elapsed-time test against this field already sees
    /// 100 seconds on its first use.
    /// </summary>
    private static DateTime lastProcessSelfCheck = DateTime.Now.AddSeconds(-100);

    /// <summary>
    /// Game's constructor runs while this initializer executes, so fields declared below this line,
    /// such as wasBlockedLastCheck and the serialization buffer, still hold their default values at
    /// that moment.
    /// </summary>
    public static readonly Game Instance = new Game();
    private static bool wasBlockedLastCheck = false;
    public static bool HasGivenOrderThisFrame = false;
    /// <summary>
    /// One buffer is shared by every call that uses it, so a caller must finish with its contents
    /// before the next use overwrites them.
    /// </summary>
    private static ZenmevelSerializationBuffer tempBuffer_IfServerThenSendStringAsChatMessageToPlayer = new ZenmevelSerializationBuffer();


	/// <summary>
	/// Every GameImage field here starts null; nothing in these declarations loads an image.
	/// </summary>
	public static GameImage imgPercentageBarSmallBackground = null;
    public static GameImage imgPercentageBarSmallForeground = null;

    public static GameImage imgPercentageBarBackground = null;
    public static GameImage imgPercentageBarForeground = null;

    public static GameImage imgMainMenu = null;
    public static GameImage imgInventoryScreen = null;
    public static GameImage imgNextToInventory = null;
    public static GameImage imgCreditsDrop = null;
    /// <summary>
    /// Alpha, offset and direction together hold the main menu image's animation state between
    /// frames.
    /// </summary>
    public static float MainMenuImageAlpha = 0f;
    public static float MainMenuImageOffset = 0f;
    public static bool MainMenuImageIsMovingLeft = false;

    public static GameImage imgDirectionArrow = null;
    public static GameImage imgNewText = null;

    public static GameImage imgEmptyTileOverlay = null;
    public static GameImage imgAttackableTileOverlay = null;
    public static GameImage imgEnemyAttackOverlay = null;
    public static GameImage imgEnemyDetectionOverlay = null;
    public static GameImage imgAreaOfEffectSplashOverlay = null;
    public static GameImage imgWouldBeShootableIfInRangeOverlay = null;

    public static GameImage imgHomeBase = null;
    public static GameImage imgRobotCommandCenter = null;
    public static GameImage imgStore = null;
    public static GameImage imgMenu = null;
    public static GameImage imgMissionComplete_Cratered = null;
    public static GameImage imgMissionComplete_Failed = null;
    public static GameImage imgMissionComplete_Success = null;
    public static GameImage imgCustomizeArrow = null;

    public static GameImage imgTag = null;

    #region GUI elements
    /// <summary>
    /// Most GUI images below have a Sprite9PartMeshDefinition with a similar name further down; the
    /// code does not tie them together, so adding one does not create the other.
    /// </summary>
    public static GameImage guiButton = null;
    public static GameImage guiButtonLight = null;
    public static GameImage guiButtonExoInUse = null;
    public static GameImage guiButtonBlack = null;
    public static GameImage guiButtonClear = null;
    public static GameImage guiButtonDark = null;

    public static GameImage guiHighlighedMenuTab = null;
    public static GameImage guiHighlightedButton = null;
    public static GameImage guiHorizontalScrollbar = null;
    public static GameImage guiHorizontalScrollbarThumb = null;
    public static GameImage guiHorizontalSlider = null;
    public static GameImage guiHorizontalSliderThumb = null;
    public static GameImage guiHorizontalSliderThumbActive = null;
    public static GameImage guiMenuTab = null;
    public static GameImage guiPanel = null;
    public static GameImage guiPanelDark = null;
    public static GameImage guiPanelDarkness = null;
    public static GameImage guiPanelWhiteness = null;
    public static GameImage guiPanelTextWhite = null;
    public static GameImage guiPanelTextWhiteFlatTop = null;
    public static GameImage guiPanelTextDarker = null;
    public static GameImage guiPanelTextBlue = null;
    public static GameImage guiPanelTextRed = null;
    public static GameImage guiSingleSelectEntry = null;
    public static GameImage guiSingleSelectLabel = null;
    public static GameImage guiTextBox = null;
    public static GameImage guiTextboxActive = null;
    public static GameImage guiToggle = null;
    public static GameImage guiToggleOn = null;
    public static GameImage guiVerticalScrollbar = null;
    public static GameImage guiVerticalScrollbarThumb = null;

    /// <summary>
    /// Five rarity tiers (common, uncommon, rare, epic, legendary), each with a normal and a
    /// highlighted image, giving ten fields.
    /// </summary>
    public static GameImage guiCommon = null;
    public static GameImage guiCommonHighlighted = null;
    public static GameImage guiUncommon = null;
    public static GameImage guiUncommonHighlighted = null;
    public static GameImage guiRare = null;
    public static GameImage guiRareHighlighted = null;
    public static GameImage guiEpic = null;
    public static GameImage guiEpicHighlighted = null;
    public static GameImage guiLegendary = null;
    public static GameImage guiLegendaryHighlighted = null;

    public static Sprite9PartMeshDefinition defPanel = null;
    public static Sprite9PartMeshDefinition defPanelDark = null;
    public static Sprite9PartMeshDefinition defPanelTrans = null;
    public static Sprite9PartMeshDefinition defPanelTextWhite = null;
    public static Sprite9PartMeshDefinition defPanelTextWhiteFlatTop = null;
    public static Sprite9PartMeshDefinition defPanelTextDarker = null;
    public static Sprite9PartMeshDefinition defPanelTextBlue = null;
    public static Sprite9PartMeshDefinition defPanelTextRed = null;
    public static Sprite9PartMeshDefinition defPanelDarkness = null;
    public static Sprite9PartMeshDefinition defPanelWhiteness = null;
    public static Sprite9PartMeshDefinition defButton = null;
    public static Sprite9PartMeshDefinition defButtonLight = null;
    public static Sprite9PartMeshDefinition defButtonExoInUse = null;
    public static Sprite9PartMeshDefinition defButtonBlack = null;
    public static Sprite9PartMeshDefinition defButtonClear = null;
    public static Sprite9PartMeshDefinition defButtonDark = null;
    public static Sprite9PartMeshDefinition defButtonHighlighted = null;
    public static Sprite9PartMeshDefinition defMenuTab = null;
    public static Sprite9PartMeshDefinition defMenuTabHighlighted = null;
    public static Sprite9PartMeshDefinition defVerticalScrollbar = null;
    public static Sprite9PartMeshDefinition defVerticalScrollbarThumb = null;
    public static Sprite9PartMeshDefinition defHorizontalSlider = null;
    public static Sprite9PartMeshDefinition defTextbox = null;
    public static Sprite9PartMeshDefinition defSingleSelectLabel = null;
    public static Sprite9PartMeshDefinition defSingleSelectEntry = null;

    /// <summary>
    /// The same five tiers as the images above, each with normal and highlighted definitions.
    /// </summary>
    public static Sprite9PartMeshDefinition defCommon = null;
    public static Sprite9PartMeshDefinition defCommonHighlighted = null;
    public static Sprite9PartMeshDefinition defUncommon = null;
    public static Sprite9PartMeshDefinition defUncommonHighlighted = null;
    public static Sprite9PartMeshDefinition defRare = null;
    public static Sprite9PartMeshDefinition defRareHighlighted = null;
    public static Sprite9PartMeshDefinition defEpic = null;
    public static Sprite9PartMeshDefinition defEpicHighlighted = null;
    public static Sprite9PartMeshDefinition defLegendary = null;
    public static Sprite9PartMeshDefinition defLegendaryHighlighted = null;
    #endregion
    public static GameImage mainMenuSketch = null;
    public static GameImage gameLogo = null;
    public static GameImage zenmevelLogo = null;
    public static GameImage vendorLogo = null;
    /// <summary>
    /// Private counter of draw cycles, shared by every caller in this class.
    /// </summary>
    static int drawCycleNonSim = 0;

    public static FloorTypeData CurrentFloorData = null;
	public static FloorEdgeTypeData CurrentFloorEdgeData = null;

    public static GameImage imgUnexploredBoundary = null;
    public static GameImage imgWallBoundary = null;

    /// <summary>
    /// Three lists shared statically so tile gathering can reuse them every frame instead of
    /// allocating new lists; their contents are only meaningful during a single use.
    /// </summary>
    static List<WorldMapTile> tilesToDraw = new List<WorldMapTile>();
    static List<WorldMapTile> workingTilesA = new List<WorldMapTile>();
    static List<WorldMapTile> workingTilesB = new List<WorldMapTile>();

    #region Click Handling
    /// <summary>
    /// Both start false; they flag where the current OnGUI call sits within a GUI frame.
    /// </summary>
    public static bool IsFirstOnGUICallOfGUIFrame = false;
    public static bool IsLastOnGUICallBeforeActualRepaint = false;
    #endregion

    /// <summary>
    /// Starting a minute in the past means an elapsed-time test already sees the cursor as unmoved
    /// for a minute at startup.
    /// </summary>
    public static DateTime lastCursorMovedTime = DateTime.Now.AddMinutes(-1);
    public static ZenmevelPoint lastCursorPoint = ZenmevelPoint.ZeroZeroPoint;
};
