/*
 * Drives game start-up as a numbered sequence of steps, sets the screen size, caches loaded
 * images, and plays, filters and queues short sounds. InitializeGame starts the GameInit process,
 * and ContinueInitializeGame then runs one step per call until step 10 returns false. Step 4 calls
 * GameForm_Load, which checks Steam and fills the data tables, and then applies the saved
 * resolution through SetScreenResolution. Images are loaded once and kept in GameImage's two
 * dictionaries, split by wrap mode. Each sound clip is loaded once into InstantSounds, where a
 * missing clip is stored as null so it is not looked up again.
 */
using System;

using System.IO;
using System.Threading;

using UnityEngine;

using Ionic.Zip;
using Lidgren.Network;
using Steamworks;
using ZenmevelTypes;


public partial class Game {

    #region Static constants
    public const int MAX_XY_VIEWPORT = 999999999; //don't let them get REALLY large
    
    public const float FullMaxZoom = 0.2f;

    /// <summary>
    /// Bounds used by SetScreenResolution to clamp the saved window or fullscreen size before it is
    /// applied.
    /// </summary>
    public const int MIN_HEIGHT = 600;
    public const int MAX_HEIGHT = 10000;
    public const int MIN_WIDTH = 800;
    public const int MAX_WIDTH = 10000;

    /// <summary>
    /// Unity layer indices; Unity allows layers 0 through 31, so LAYER_HIDDEN sits on the last one.
    /// </summary>
    public const int LAYER_NORMAL = 20;
    public const int LAYER_CLIPPED_TO_GAMEPLAY = 21;
    public const int LAYER_SECONDARY = 26;
    public const int LAYER_HIDDEN = 31;

    public const int MAX_INPROGRESS_WWW = 140;//this is way more than it should need, but just in case...

    public const KeyCode KeyCode_MAX_VALUE = KeyCode.Joystick3Button19;

    /// <summary>
    /// Button indices in the order Unity's mouse input uses: 0 left, 1 right, 2 middle.
    /// </summary>
    public const int MOUSE_BUTTON_LEFT = 0;
    public const int MOUSE_BUTTON_RIGHT = 1;
    public const int MOUSE_BUTTON_MIDDLE = 2;
    #endregion

    #region Member variables
    /// <summary>
    /// DateTime.MinValue is earlier than any real time, so music starts out unpaused until
    /// PauseMusicForDuration moves this forward.
    /// </summary>
    public DateTime MusicPausedUntil = DateTime.MinValue;

    #region viewport (X, Y & Zoom)
    //
    //the non-clip-assuming viewport center of the main menu
    //
    public int MainMenuViewportCenterX = 0;
    public int MainMenuViewportCenterY = 0;

    public ZenmevelRectangle ViewportRectangle = new ZenmevelRectangle();

    public ZenmevelPoint nonCenterZoomScreenPoint = new ZenmevelPoint();
    #endregion
    
    /// <summary>
    /// Read for screen size, the audio check string, the last selected profile and DisableSound,
    /// which turns off every sound method below.
    /// </summary>
    public GameSettings GameSettings;

    //shaders
    public Shader ssNormal;
    public Shader ssAdditive;
    public Shader ssPartialBlend;
    public Shader ssMultiplicative;
    public Shader ssInverseAdditive;
    public Shader ssInverseAdditiveWithAlpha;
    public Shader ssInverseSubtractive;
    public Shader ssExperimental;
    public Shader ssExperimentalCutoff;
    public Shader ssHSV;
    public Shader ssHSVAdditive;

    //music/sound
    public GameObject musicObj;


    public Camera MainCameraCamera;

    public Thread MainThread;
    #endregion

    #region Game-wrapper code
    /// <summary>
    /// ContinueInitializeGame does nothing unless the current process is GameInit, so this call has
    /// to come before any step can run.
    /// </summary>
    public void InitializeGame() {
        StartMultiStageProcess(MultiStageProcessType.GameInit);

        HasStartedInit = true;
    }

    /// <summary>
    /// Forces a collection, allocates about MegabytesToAllocate megabytes in 1 KB pieces, drops
    /// them and collects again, so the managed heap has grown before start-up work begins.
    /// </summary>
    public void StretchTheGC(int MegabytesToAllocate) {
        //make the GC go crazy by forcing it to find some extra space
        System.GC.Collect();
        // Each slot holds a 1024-byte array, so 1024 slots make one megabyte; step 0 passes 100,
        // giving 102,400 arrays of about 100 MB in total.
        object[] bigArray = new object[1024 * MegabytesToAllocate];
        for (int i = 0; i < bigArray.Length; i++)
            bigArray[i] = new Byte[1024];
        // Clearing the only reference lets the second Collect reclaim every block allocated above.
        bigArray = null;
        System.GC.Collect();
    }

    /// <summary>
    /// Returns True if there are more steps to do.  Returns False if this is the end.
    /// </summary>
    private bool ContinueInitializeGame() {
        // A call made while another multi-stage process is active reports no more steps and
        // changes nothing.
        if (CurrentMultiStageProcess != MultiStageProcessType.GameInit)
            return false;

        // Each call runs only the work for the current step number. Steps 5, 6 and 8 do nothing,
        // and any number not listed also falls through to return true.
        switch (CurrentMultiStageProcessStep) {

            case 0: //beginning of initialization
                StretchTheGC(100);
                break;

            case 1: //initialize basic stuff
                try {
                    // Read and parse errors are swallowed, so a missing or unreadable vendor.dat
                    // leaves VendorURL and IS_STEAM_VERSION untouched.
                    string FileToLoadLocation = Configuration.GetLocalApplicationDataFolder() + "vendor.dat";
                    if (File.Exists(FileToLoadLocation))
                        VendorLines = File.ReadAllLines(FileToLoadLocation);
                } catch { }
                try {
                    if ( VendorLines != null ) {
                        foreach ( string Line in VendorLines ) {
                            // Lines are checked in file order, so with several lines starting with
                            // "http" the last one becomes VendorURL.
                            if (Line.StartsWith("http"))
                                VendorURL = Line;
                            else if ( Line.StartsWith("Steamworks") )
                                IS_STEAM_VERSION = true;
                        }
                    }
                } catch { }


                // Trial mode is chosen only by this image file being absent from the install
                // folder.
                if (!File.Exists(Configuration.CurrentDirectory + @"/Images/ExoParts/SecondarySubmunitionAmmo.png"))
                    IsTrialModeBaseGame = true;

                

                break;

            case 2: //initialize basic stuff
                // Both lines go out at Silent verbosity; the count is the number of AudioClips
                // found under Resources/InstantSounds.
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("Version: " + GameVersionString, Verbosity.Silent);
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("audio load: " + 
                    Resources.LoadAll(@"InstantSounds", typeof(AudioClip)).Length, Verbosity.Silent);
                break;

            case 3: //make the first draw
                #region load all the ui-type things we are going to be displaying for the first time upon load (this is everything but ssNormal on the first draw)
                // One try covers every load and every style assignment, so the first exception
                // skips all the remaining textures and leaves those styles without an image.
                try {
                    gameLogo = Instance.LoadImage("Logo", 512, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    
                    // Picks one main menu sketch at random from the PNGs in the folder; if there
                    // are none, mainMenuSketch is not set.
                    string[] fileTemp = Directory.GetFiles(Configuration.CurrentDirectory + @"Images/MainMenuSketches", "*png");
                    if (fileTemp.Length > 0) {
                        string fileName = Path.GetFileNameWithoutExtension(fileTemp[Configuration.PermanentRandom.Next(0, fileTemp.Length)]);
                        mainMenuSketch = Instance.LoadImage(@"MainMenuSketches/" + fileName, 512, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    }

                    guiButton = Instance.LoadImage("GUI/Button", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
 				
					guiButtonLight = Instance.LoadImage("GUI/ButtonLight", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                	guiButtonExoInUse = Instance.LoadImage("GUI/ButtonExoInUse", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                	guiButtonBlack = Instance.LoadImage("GUI/ButtonBlack", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                	guiButtonClear = Instance.LoadImage("GUI/ButtonClear", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                	guiButtonDark = Instance.LoadImage("GUI/ButtonDark", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    
                    guiHighlighedMenuTab = Instance.LoadImage("GUI/HighlighedMenuTab", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiHighlightedButton = Instance.LoadImage("GUI/HighlightedButton", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);

                    guiHorizontalScrollbar = Instance.LoadImage("GUI/HorizontalScrollbar", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiHorizontalScrollbarThumb = Instance.LoadImage("GUI/HorizontalScrollbarThumb", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiHorizontalSlider = Instance.LoadImage("GUI/HorizontalSlider", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiHorizontalSliderThumb = Instance.LoadImage("GUI/HorizontalSliderThumb", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiHorizontalSliderThumbActive = Instance.LoadImage("GUI/HorizontalSliderThumbActive", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    
                    guiMenuTab = Instance.LoadImage("GUI/MenuTab", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    
                    guiPanel = Instance.LoadImage("GUI/Panel", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiPanelDark = Instance.LoadImage("GUI/PanelDark", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
				
					guiPanelDarkness = Instance.LoadImage("GUI/PanelDarkness", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
					guiPanelWhiteness = Instance.LoadImage("GUI/PanelWhiteness", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
					
                    guiPanelTextWhite = Instance.LoadImage("GUI/PanelTextWhite", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiPanelTextWhiteFlatTop = Instance.LoadImage("GUI/PanelTextWhiteFlatTop", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiPanelTextDarker = Instance.LoadImage("GUI/PanelTextDarker", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiPanelTextBlue = Instance.LoadImage("GUI/PanelTextBlue", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiPanelTextRed = Instance.LoadImage("GUI/PanelTextRed", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    
                    guiSingleSelectEntry = Instance.LoadImage("GUI/SingleSelectEntry", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiSingleSelectLabel = Instance.LoadImage("GUI/SingleSelectLabel", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);

                    guiTextBox = Instance.LoadImage("GUI/TextBox", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiTextboxActive = Instance.LoadImage("GUI/TextboxActive", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);

                    guiToggle = Instance.LoadImage("GUI/Toggle", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiToggleOn = Instance.LoadImage("GUI/ToggleOn", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);

                    guiVerticalScrollbar = Instance.LoadImage("GUI/VerticalScrollbar", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiVerticalScrollbarThumb = Instance.LoadImage("GUI/VerticalScrollbarThumb", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);

                    guiCommon = Instance.LoadImage("GUI/ItemRarities/Common", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiCommonHighlighted = Instance.LoadImage("GUI/ItemRarities/CommonHighlighted", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiUncommon = Instance.LoadImage("GUI/ItemRarities/Uncommon", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiUncommonHighlighted = Instance.LoadImage("GUI/ItemRarities/UncommonHighlighted", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiRare = Instance.LoadImage("GUI/ItemRarities/Rare", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiRareHighlighted = Instance.LoadImage("GUI/ItemRarities/RareHighlighted", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiEpic = Instance.LoadImage("GUI/ItemRarities/Epic", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiEpicHighlighted = Instance.LoadImage("GUI/ItemRarities/EpicHighlighted", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiLegendary = Instance.LoadImage("GUI/ItemRarities/Legendary", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);
                    guiLegendaryHighlighted = Instance.LoadImage("GUI/ItemRarities/LegendaryHighlighted", 32, CompressionType.None, TextureWrapMode.Clamp, true, true);

                    // Binds each GUI style to the texture just loaded, so these assignments must
                    // follow the loads above.
                    defPanel.Image = guiPanel;
                    defPanelDark.Image = guiPanelDark;
                    // The translucent panel style reuses the plain panel texture; no separate
                    // image is loaded for it.
                    defPanelTrans.Image = guiPanel;
                    defPanelTextWhite.Image = guiPanelTextWhite;
                    defPanelTextWhiteFlatTop.Image = guiPanelTextWhiteFlatTop;
                    defPanelTextDarker.Image = guiPanelTextDarker;
                    defPanelTextBlue.Image = guiPanelTextBlue;
                    defPanelTextRed.Image = guiPanelTextRed;
                    defPanelDarkness.Image = guiPanelDarkness;
                    defPanelWhiteness.Image = guiPanelWhiteness;
                    defButton.Image = guiButton;
                    defButtonLight.Image = guiButtonLight;
                    defButtonExoInUse.Image = guiButtonExoInUse;
                    defButtonBlack.Image = guiButtonBlack;
                    defButtonClear.Image = guiButtonClear;
                    defButtonDark.Image = guiButtonDark;
                    defButtonHighlighted.Image = guiHighlightedButton;
                    defMenuTab.Image = guiMenuTab;
                    defMenuTabHighlighted.Image = guiHighlighedMenuTab;
                    defVerticalScrollbar.Image = guiVerticalScrollbar;
                    defVerticalScrollbarThumb.Image = guiVerticalScrollbarThumb;
                    defHorizontalSlider.Image = guiHorizontalSlider;
                    defTextbox.Image = guiTextBox;
                    defSingleSelectLabel.Image = guiSingleSelectLabel;
                    defSingleSelectEntry.Image = guiSingleSelectEntry;
                    defCommon.Image = guiCommon;
                    defCommonHighlighted.Image = guiCommonHighlighted;
                    defUncommon.Image = guiUncommon;
                    defUncommonHighlighted.Image = guiUncommonHighlighted;
                    defRare.Image = guiRare;
                    defRareHighlighted.Image = guiRareHighlighted;
                    defEpic.Image = guiEpic;
                    defEpicHighlighted.Image = guiEpicHighlighted;
                    defLegendary.Image = guiLegendary;
                    defLegendaryHighlighted.Image = guiLegendaryHighlighted;
                }
                catch (Exception e) {
                    // The error goes to the debug log at Displayed verbosity and also to
                    // MainCameraLogic's log; the init sequence keeps going.
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine(e.Message + "\n-------------\n" + e.StackTrace, Verbosity.Displayed);
                    MainCameraLogic.Instance.LogWritten("Load error: " + e.ToString(), e.StackTrace, LogType.Error, e);
                }
                #endregion
                break;

            case 4: //second draw
                #region load textures and misc
               
                try {
                    // Resolution data is set up first and SetScreenResolution runs only after
                    // GameForm_Load. GameForm_Load may quit the application when the Steam check
                    // fails, but control still returns here and the remaining calls run.
                    ScreenResolutionData.Initialize();
                    Instance.GameForm_Load();
                    SetScreenResolution();

                    // The audio check runs here even though GameForm_Load runs it too when not
                    // UI-less, so UI-less runs still get it.
                    Instance.CheckAudio(Instance.GameSettings.AudioCheck);
                }
                catch (Exception e) {
                    MainCameraLogic.Instance.LogWritten("Load error: " + e.ToString(), e.StackTrace, LogType.Error, e);
                }
                #endregion
                break;

            // Steps 5 and 6 do nothing, so the sequence simply passes through two more calls
            // before image loading.
            case 5: //wait one more frame?
            case 6: 
                break;

            case 7: //load images
                // Any failure is swallowed by the catch below and skips only the loads after it in
                // this block.
                try {
                    imgMainMenu = Instance.LoadImage("MainMenu", 1024, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, true);
                    
                    imgInventoryScreen = Instance.LoadImage("InventoryScreen", 1024, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, true);
                    imgNextToInventory = Instance.LoadImage("NextToInventory", 1024, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, true);

                    imgCreditsDrop = Instance.LoadImage("Misc/CreditsDrop", 32, CompressionType.None, TextureWrapMode.Clamp, true);
                    
                    imgDirectionArrow = Instance.LoadImage("Misc/DirectionArrow", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgNewText = Instance.LoadImage("Misc/NewText", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgPercentageBarBackground = Instance.LoadImage("Misc/PercentageBarBackground", 128, CompressionType.None, TextureWrapMode.Clamp, false);
                    imgPercentageBarForeground = Instance.LoadImage("Misc/PercentageBarForeground", 128, CompressionType.None, TextureWrapMode.Clamp, false);
                    imgPercentageBarSmallBackground = Instance.LoadImage("Misc/PercentageBarSmallBackground", 64, CompressionType.None, TextureWrapMode.Clamp, false);
                    imgPercentageBarSmallForeground = Instance.LoadImage("Misc/PercentageBarSmallForeground", 64, CompressionType.None, TextureWrapMode.Clamp, false);
                    imgEmptyTileOverlay = Instance.LoadImage("Misc/EmptyTileOverlay", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgAttackableTileOverlay = Instance.LoadImage("Misc/AttackableTileOverlay", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgEnemyAttackOverlay = Instance.LoadImage("Misc/EnemyAttackOverlay", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgEnemyDetectionOverlay = Instance.LoadImage("Misc/EnemyDetectionOverlay", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgAreaOfEffectSplashOverlay = Instance.LoadImage("Misc/AreaOfEffectSplashOverlay", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgWouldBeShootableIfInRangeOverlay = Instance.LoadImage("Misc/WouldBeShootableIfInRangeOverlay", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgHomeBase = Instance.LoadImage("Misc/HomeBase", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgRobotCommandCenter = Instance.LoadImage("Misc/RobotCommandCenter", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgStore = Instance.LoadImage("Misc/Store", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgMenu = Instance.LoadImage("Misc/Menu", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgMissionComplete_Cratered = Instance.LoadImage("CityMap/MissionComplete_Cratered", 48, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgMissionComplete_Failed = Instance.LoadImage("CityMap/MissionComplete_Failed", 48, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgMissionComplete_Success = Instance.LoadImage("CityMap/MissionComplete_Success", 48, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgTag = Instance.LoadImage("CityMap/Tag", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    imgUnexploredBoundary = Instance.LoadImage("Misc/UnexploredBoundary", 128, CompressionType.OptionalCompressed, TextureWrapMode.Repeat, true);
                    imgWallBoundary = Instance.LoadImage("Misc/WallBoundary", 128, CompressionType.OptionalCompressed, TextureWrapMode.Repeat, true);
                    imgCustomizeArrow = Instance.LoadImage("Misc/CustomizeArrow", 128, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, true);
                    Instance.imgFog = Instance.LoadImage("Floors/Fog/DarkClouds", 1024, CompressionType.AlwaysCompressed, TextureWrapMode.Repeat);
                    // "Line" was already loaded with Repeat at size 2 inside GameForm_Load, and
                    // LoadImage keys its cache by name and wrap mode, so this call returns that
                    // cached image.
                    UnityRenderer.imgLine = Instance.LoadImage("Line", 8, CompressionType.None, TextureWrapMode.Repeat, true);
                    UnityRenderer.imgLineDashed = Instance.LoadImage("LineDashed", 8, CompressionType.None, TextureWrapMode.Clamp, true);
                    UnityRenderer.imgBasicLine = Instance.LoadImage("BasicLine", 2, CompressionType.None, TextureWrapMode.Repeat, true);

                    // Half the amount by which a 2048-pixel-wide menu image exceeds the screen
                    // width. At a width of 1920, diff is 64 and the offset is drawn from -64 to
                    // 63; at a width of 2048, diff is 0 and Next(0, 0) gives 0.
                    int diff = (2048 - Game.GetScreenWidth()) >> 1;
                    MainMenuImageOffset = Configuration.PermanentRandom.Next(-diff, diff);
                }
                //with LangSupport, it is normal for some of these to not exist
                #region catch exception
                catch { }
                #endregion
                break;

            case 8:
                break;
            case 9:
                // A profile is loaded only when a last-used name was saved. With no name, or when
                // loading returns null, the profile window is shown instead of the main menu.
                if ( Instance.GameSettings.LastProfileNameSelected != null && Instance.GameSettings.LastProfileNameSelected != "" )
                    Instance.CurrentLocalPlayerProfile = PlayerProfile.LoadFromDisk(Instance.GameSettings.LastProfileNameSelected);

                if ( Instance.CurrentLocalPlayerProfile == null )
                    LoadProfileWindow.Instance.Show(true);
                else
                    MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;

                break;
            // The only step that returns false, so it ends the sequence after setting the run
            // status and the init-finished flag.
            case 10: //we're done
                Instance.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = true;
                SetRunStatus(RunStatus.GameStart);
                Instance.HasFinishedInit = true;
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns at once on platforms that do not allow resolution changes in game. Otherwise it
    /// chooses the fullscreen or window size from the settings, clamps it, and applies it only when
    /// something differs from the current screen.
    /// </summary>
    public static void SetScreenResolution() {
        if ( ! Instance.PlatformSupportsInGameResolutionChanges ) return;

        bool suggestedFullscreen = Instance.GameSettings.IsFullscreen;
        int suggestedWidth = Instance.GameSettings.FullscreenWidth;
        int suggestedHeight = Instance.GameSettings.FullscreenHeight;
        int suggestedFullscreenFreq = Instance.GameSettings.FullscreenPreferredRefreshRate;

        // Windowed mode ignores the fullscreen size and refresh rate and uses the saved window
        // size.
        if (!suggestedFullscreen) {
            suggestedWidth = Instance.GameSettings.WindowWidth;
            suggestedHeight = Instance.GameSettings.WindowHeight;
        }

        // Clamps each dimension separately; a saved 700x500 window becomes 800x600, and 12000x700
        // becomes 10000x700.
        if (suggestedWidth < Game.MIN_WIDTH)
            suggestedWidth = Game.MIN_WIDTH;
        if (suggestedHeight < Game.MIN_HEIGHT)
            suggestedHeight = Game.MIN_HEIGHT;
        if (suggestedWidth > Game.MAX_WIDTH)
            suggestedWidth = Game.MAX_WIDTH;
        if (suggestedHeight > Game.MAX_HEIGHT)
            suggestedHeight = Game.MAX_HEIGHT;

        // The refresh rate is compared only in fullscreen, so a windowed screen at a different
        // rate does not trigger a change.
        if (suggestedWidth != Game.GetScreenWidth() ||
            suggestedHeight != Game.GetScreenHeight() ||
             suggestedFullscreen != Screen.fullScreen ||
            (suggestedFullscreen && suggestedFullscreenFreq != Screen.currentResolution.refreshRate)) {

            if (suggestedFullscreen)
                Screen.SetResolution(suggestedWidth, suggestedHeight, suggestedFullscreen, suggestedFullscreenFreq);
            else
                Screen.SetResolution(suggestedWidth, suggestedHeight, suggestedFullscreen);

            // Reads the size back from the screen instead of reusing the requested values, and
            // stores it for later layout.
            Instance.ActualWidth = Game.GetScreenWidth();
            Instance.ActualHeight = Game.GetScreenHeight();

            // Offsets that center a 1024x768 area on the screen. At 1920x1080 they are 448 and
            // 156; at the 800x600 minimum they are -112 and -84.
            Instance.GameUnitsOffsetX = (Instance.ActualWidth - 1024) / 2;
            Instance.GameUnitsOffsetY = (Instance.ActualHeight - 768) / 2;

            Instance.SetOrthographicPerfect();
        }
    }

    /// <summary>
    /// Loads start-up data in a fixed order and skips everything except the "Line" texture when
    /// IsUILess is set. A non-empty reason string from the Steam check quits the application before
    /// anything else loads.
    /// </summary>
    private void GameForm_Load() {

        #region Check Steam State
        if ( ! IsUILess ) {
            string ReasonsStillNotRunning = SteamworksController.RunningCheck();
            // RunningCheck returns the reasons Steam is not running; an empty string means it is
            // running and loading continues.
            if ( ReasonsStillNotRunning != "" ) {
                Application.Quit();
                return;
            }
        }
        #endregion

        if (!IsUILess) {
            //load any data that needs reading from the hard disk (rather than being hardcoded) up first, like the keybinds
            #region Load keybinds
            KeyBindData.Initialize();
            #endregion
        }

        if (!IsUILess) {
            MusicTypeData.Initialize();
        }
        
        #region kick off loading some first-initialized textures
        // Cached under "Line" for the Repeat wrap mode, so later Repeat requests for "Line" get
        // this size-2 image.
        LoadImage("Line", 2, CompressionType.None, TextureWrapMode.Repeat);
        #endregion

        if (!IsUILess) {
            #region Other initialization stuff
            CustomAxisInternalData.Initialize();
            CustomAxisData.Initialize();

            NonSimEffectTypeData.Initialize();

            ParticlePatternData.Initialize();

            ConductTypeData.Initialize();
            MissionMapTypeData.Initialize();
            WorldMapTileTypeData.Initialize();
            AbilityTypeData.Initialize();
            ModuleEffectTypeData.Initialize();
            SystemModuleComparison.Initialize();
            GameEntityTypeData.Initialize();
            GeneralDifficultyData.Initialize();
            Achievement.Initialize();
            EntitySystemTypeData.Initialize();
            SystemModuleRarityData.Initialize();
            ModulePrefixOrSuffixTypeData.Initialize();
            SystemModuleTypeData.Initialize();
            CityMapNodeTypeData.Initialize();
            CityMapTypeData.Initialize();
            CommanderTypeData.Initialize();
            PotionConsequenceTypeData.Initialize();
            FloorTypeData.Initialize();
            FloorEdgeTypeData.Initialize();

            //inventory initialization
            AbilityTypeData.PostInitializeAll();
            Instance.CheckAudio(Instance.GameSettings.AudioCheck);
            #endregion

            // The run status is set here and again at init step 10.
            SetRunStatus(RunStatus.GameStart);

            // Runs after every type table above is initialized, including GameEntityTypeData.
            GameEntityTypeData.DoBalanceExport_BotStats();
        }
    }

    /// <summary>
    /// A null or empty check string returns at once; only the single matching value below changes
    /// anything, by turning on developer mode.
    /// </summary>
    public void CheckAudio(string AudioCheck) {
        if ( AudioCheck == null || AudioCheck == "" ) return;
        switch (AudioCheck) {
            case "grabtagyambottle":
                Instance.IsDeveloperMode = true;
                break;
        }
    }

    public bool IsValidExpansionKey(string LicenseKey, int ExpansionNumber, bool IsFirstCall) {
            return true;
    }
        
    /// <summary>
    /// Shorter overloads: no expansion means the base Images folder, and server loading is off.
    /// </summary>
    public GameImage LoadImage(string ImageName, int SizeWidthHeight, CompressionType Compression, TextureWrapMode WrapMode) {
        return LoadImage(ImageName, SizeWidthHeight, Compression, WrapMode, 0, false);
    }
    public GameImage LoadImage(string ImageName, int SizeWidthHeight, CompressionType Compression, TextureWrapMode WrapMode, int ExpansionNumber) {
        return LoadImage(ImageName, SizeWidthHeight, Compression, WrapMode, ExpansionNumber, false);
    }
    public GameImage LoadImage(string ImageName, int SizeWidthHeight, CompressionType Compression, TextureWrapMode WrapMode, int ExpansionNumber, bool ShouldLoadEvenOnServer) {
        // The cache is keyed only by ImageName within each wrap mode, so a hit returns the stored
        // image whatever size, compression or expansion is asked for now.
        if (WrapMode == TextureWrapMode.Clamp) {
            if (GameImage.GameImagesClamp.ContainsKey(ImageName))
                return GameImage.GameImagesClamp[ImageName];
        }
        else {
            if (GameImage.GameImagesRepeat.ContainsKey(ImageName))
                return GameImage.GameImagesRepeat[ImageName];
        }

        GameImage Result;
        string ImagesFolderToUse = "Images/";
        // A positive ExpansionNumber moves the lookup under that expansion's folder; for example,
        // 2 gives "Expansions/2/Images/" and "Logo" becomes "Expansions/2/Images/Logo". Zero or a
        // negative number keeps "Images/".
        if (ExpansionNumber > 0)
            ImagesFolderToUse = "Expansions/" + ExpansionNumber + "/" + ImagesFolderToUse;

        Result = LoadImageRaw(ImagesFolderToUse + ImageName, SizeWidthHeight, false, Compression, WrapMode, ShouldLoadEvenOnServer);
        // The requested size is stored on the result after the raw load.
        Result.DesiredImageSize = SizeWidthHeight;

        // Every wrap mode other than Clamp shares the Repeat cache.
        if (WrapMode == TextureWrapMode.Clamp)
            GameImage.GameImagesClamp[ImageName] = Result;
        else
            GameImage.GameImagesRepeat[ImageName] = Result;

        return Result;
    }
    #endregion
    
    /// <summary>
    /// Returns at once if there is no Game instance. Otherwise it resets world state, network mode,
    /// per-game counters and both GUI managers, so a new game or a return to the menu starts from a
    /// clean slate.
    /// </summary>
    public void ClearAllTraceOfExistingGame() {
        if ( Instance == null ) return;

        //kill any possibility of waiting to reconnect
        DisconnectedFromServer = false;

        //clears out usernames, among other things
        World.Instance.ClearAllState();

        // A client is switched back to single-player/host mode before the server-listening check,
        // so that check sees the new mode.
        if ( this.ProcessMode == ProcessMode.MultiplayerClient )
            SetProcessMode( ProcessMode.SinglePlayerOrMultiplayerHost );
        World.Instance.CheckForStartOrStopServerListening();

        // These flags and counters belong to the game just left and are zeroed so the next game
        // does not inherit them.
        LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall = false;
        TextInterjectionCharactersToShow = 0;
        TextInterjectionHaveReachedEndOfCurrentPage = false;
        SecondsGameHasBeenWaitingForPlayerCommand = 0;
        SecondsSinceLastIronmanAutosave = 0f;


        ZenmevelGUIManager.Instance.ReinitializeForNewGame();
        ZenmevelRawGUIManager.Instance.ReinitializeForNewGame();

        // The threshold is 512 MB plus 38 MB, which is 576,716,800 bytes. A full collection is
        // forced only when the managed heap estimate is above that.
        if ( GC.GetTotalMemory( false ) > 536870912 + (1024 * 1024 * 38) )
            GC.Collect();
    }

    #region Sound-related
    /// <summary>
    /// Only records the end time as now plus the given milliseconds; nothing in this file reads it.
    /// </summary>
    public void PauseMusicForDuration(int Milliseconds) {
        MusicPausedUntil = DateTime.Now.AddMilliseconds(Milliseconds);
    }

    /// <summary>
    /// Note that this plays sound even if it might already be playing it.
    /// This is correct in general.
    /// </summary>
    public void PlayRandomSound(SoundType Type, params string[] Filenames) {
        // An empty array loops zero times, so it plays nothing without error.
        if ( GameSettings.DisableSound || Filenames == null )
            return;
        
        // Filenames are shuffled first, then tried in turn; the first PlaySound that returns true
        // stops the loop.
        Configuration.Randomize(Filenames, Configuration.PermanentRandom);
        foreach ( string Filename in Filenames )
            if (PlaySound(Filename, Type))
                return;
    }

    /// <summary>
    /// This assumes you are giving it mere seconds, not days or anything like that
    /// </summary>
    public void QueueRandomSoundBlocking(float MinDelay, float MaxDelay, SoundType Type, float SecondsToBlockFor, params string[] Filenames) {
        // Returns without queueing when sound is off, the list is null or empty, or an earlier
        // blocking call's window has not ended yet.
        if ( GameSettings.DisableSound || Filenames == null || Filenames.Length <= 0 ) return;

        // MoreSoundsBlockedUntil is set only by this method, so plain QueueRandomSound calls
        // neither set nor respect the block.
        if ( DateTime.Now < MoreSoundsBlockedUntil )
            return;

        Configuration.Randomize(Filenames, Configuration.PermanentRandom);
        string Filename = Filenames[0];

        InitializeSound(Filename);
        RefPair<AudioClip, DateTime> RelevantPair;
        // The sound is loaded first. When the clip is missing, nothing is queued and no block is
        // set.
        if (!InstantSounds.TryGetValue(Filename, out RelevantPair) || RelevantPair == null || RelevantPair.LeftItem == null) return;

        // The block lasts SecondsToBlockFor; the delay is drawn once, between MinDelay and MaxDelay.
        MoreSoundsBlockedUntil = DateTime.Now.AddSeconds(SecondsToBlockFor);

        QueuedSounds.Add(RefPair<RefPair<string, SoundType>, float>.Create(RefPair<string, SoundType>.Create(Filename, Type), 
            Configuration.PermanentRandom.NextFloat(MinDelay, MaxDelay)));
    }


    /// <summary>
    /// This assumes you are giving it mere seconds, not days or anything like that
    /// </summary>
    public void QueueRandomSound(float MinDelay, float MaxDelay, SoundType Type, params string[] Filenames) {
        // Unlike the blocking version, this neither loads the clip nor checks that it exists
        // before queueing it.
        if ( GameSettings.DisableSound || Filenames == null || Filenames.Length <= 0 ) return;

        Configuration.Randomize(Filenames, Configuration.PermanentRandom);
        string Filename = Filenames[0];

        // Each queued entry pairs the file and sound type with one delay drawn between MinDelay
        // and MaxDelay.
        QueuedSounds.Add( RefPair<RefPair<string,SoundType>, float>.Create(RefPair<string, SoundType>.Create(Filename, Type), 
            Configuration.PermanentRandom.NextFloat(MinDelay, MaxDelay) ));
    }

    /// <summary>
    /// Same shuffle-and-try loop as PlayRandomSound, but always as a GeneralSound and skipping
    /// files that may still be playing.
    /// </summary>
    public void PlayRandomSoundNotPlaying(params string[] Filenames) {
        if ( GameSettings.DisableSound || Filenames == null )
            return;
        
        Configuration.Randomize(Filenames, Configuration.PermanentRandom);
        foreach ( string Filename in Filenames )
            if (PlaySoundIfNotPlaying(Filename))
                return;
    }

    /// <summary>
    /// Plays nothing if any listed file may still be playing. Otherwise it picks one uniformly at
    /// random, without shuffling, and plays it only if it is not itself playing.
    /// </summary>
    public void PlayRandomSoundIfNoneInListArePlaying(params string[] Filenames) {
        if ( GameSettings.DisableSound || Filenames == null )
            return;

        // Checked before the random pick, so one busy file in the list blocks all of the others.
        foreach ( string Filename in Filenames )
            if (IsSoundPotentiallyPlaying(Filename))
                return;

        int index = Configuration.PermanentRandom.Next(0, Filenames.Length);

        PlaySoundIfNotPlaying(Filenames[index]);
    }

    /// <summary>
    /// Uses GeneralSound and passes false, so a clip that may still be playing is refused and
    /// returns false.
    /// </summary>
    public bool PlaySoundIfNotPlaying(string Filename) {
        return PlaySound(Filename, SoundType.GeneralSound, false, 10);
    }

    /// <summary>
    /// Both short overloads allow replaying a clip that may already be playing; the name-only form
    /// also uses GeneralSound.
    /// </summary>
    public bool PlaySound(string Filename, SoundType Type) {
        return PlaySound(Filename, Type, true, 200);
    }

    public bool PlaySound(string Filename) {
        return PlaySound(Filename, SoundType.GeneralSound, true, 200);
    }
    /// <summary>
    /// This returns true for an empty name or disabled sound, and false for a missing sound, one
    /// that may still be playing when that is not wanted, or when no sound object is free; the loops
    /// above then try their next file. MaxMsPerSound is not read here.
    /// </summary>
    public bool PlaySound(string Filename, SoundType Type, bool PlayEvenIfMightAlreadyBePlaying, int MaxMsPerSound) {
        // An empty name counts as success, so the random-sound loops stop on it without playing
        // anything.
        if ( Filename == "" || GameSettings.DisableSound )
            return true;

        InitializeSound(Filename);
        RefPair<AudioClip, DateTime> RelevantPair;
        if (!InstantSounds.TryGetValue(Filename, out RelevantPair) || RelevantPair == null || RelevantPair.LeftItem == null) return false;
        // The missing-clip test comes before the already-playing test, and both return false so
        // callers move on to their next file.
        if (!PlayEvenIfMightAlreadyBePlaying && IsSoundPotentiallyPlaying(Filename)) return false;

        // No free sound object means nothing plays and the method returns false.
        GameObject SoundObject = GetFirstAvailableSoundObject();

        if (SoundObject != null) {
            // Stamps the clip's last play time before starting it, on the shared cache entry.
            RelevantPair.RightItem = DateTime.Now;
            SoundObject.audio.volume = GetVolume(Type, Filename);
            SoundObject.audio.clip = RelevantPair.LeftItem;
            SoundObject.audio.Play();
        }
        return SoundObject != null;
    }

    /// <summary>
    /// Loads a clip once per name. Later calls for the same name do nothing, even when the first
    /// lookup failed and stored null.
    /// </summary>
    public void InitializeSound(string Filename) {
        if (!InstantSounds.ContainsKey(Filename)) {
            AudioClip resourceData = (AudioClip)Resources.Load(@"InstantSounds/" + Filename);
            // Falls back to the NonMovement subfolder only when the top-level InstantSounds lookup
            // finds nothing.
            if ( resourceData == null )
                resourceData = (AudioClip)Resources.Load(@"InstantSounds/NonMovement/" + Filename);

            // A missing clip is logged and shown to the player once, since its null entry stops
            // later calls from reaching this point again.
            if (resourceData == null) {
                ZenmevelDebugging.ZenmevelDebugLogSingleLine(Language.Current.GetValue("CouldNotFindSound") + " '" + Filename + "'", Verbosity.Silent);
                ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("CouldNotFindSound") + " '" + Filename + "'", global::ColorMath.LightRed);
                // Stored as null rather than left out, so ContainsKey stays true and the failed
                // lookup is not repeated on each play.
                InstantSounds[Filename] = null;
            }
            else
                InstantSounds[Filename] = RefPair<AudioClip, DateTime>.Create(resourceData, DateTime.Now.AddMinutes(-1));
        }
    }
    #endregion
}
