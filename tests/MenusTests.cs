/*
 * Drives the game's menus as a player would, by drawing GUI frames and clicking at the screen
 * bounds the last frame gave each control. Each test instance points the per-user data folder at a
 * fresh temporary directory and loads settings from it, so saved settings start empty, and Dispose
 * hides every window and resets the run state for the next test. Simple menu tests click through
 * GuiTests, while tests that need a campaign go through FreshGame and the MainCameraLogic it
 * returns, which StartMission stores in the logic field for HostClick. Buttons are found by
 * reading the window's private controls and each button's private text by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenusTests : IDisposable
{
    public MenusTests()
    {
        // On Unix, .NET takes the local application data folder from XDG_DATA_HOME, so every test
        // instance gets its own empty one.
        Environment.SetEnvironmentVariable( "XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName );
        // The game's size and the screen size are set alike so that the bounds the GUI computes
        // match the points the tests click.
        Game.Instance.ActualWidth = Screen.width = 1280;
        Game.Instance.ActualHeight = Screen.height = 800;
        Game.Instance.GameSettings = GameSettings.LoadFromDisk();
    }

    public void Dispose()
    {
        ZenmevelGUIManager.Instance.HideAllWindows();
        // A frame is drawn so the hide takes effect before the resolution and run status are
        // reset.
        GuiTests.Frame();
        // Undoes the fullscreen switch the settings test makes.
        Screen.SetResolution( 1280, 800, false );
        Game.Instance.RunStatus = RunStatus.GameStart;
        Game.Instance.CurrentLocalPlayerProfile = null;
    }

    /// <summary>
    /// The shown button of the window that reads Text (the language key, in these tests).
    /// </summary>
    private static Rect ButtonBounds( AbstractZenmevelWindow Window, string Text )
    {
        BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        List<AbstractZenmevelControl> controls = (List<AbstractZenmevelControl>)typeof( AbstractZenmevelWindow ).GetField( "Controls", hidden ).GetValue( Window );
        FieldInfo text = typeof( ZenmevelButton ).GetField( "text", hidden );
        // FindLast picks the last such button added, so when a window holds several visible
        // buttons with the same text the latest one is clicked.
        AbstractZenmevelControl button = controls.FindLast( c => c.IsVisible && c is ZenmevelButton && (string)text.GetValue( c ) == Text );
        Assert.True( button != null, Window + " shows no " + Text );
        // These bounds are only set once the button has been drawn, so callers draw a frame first.
        return button.lastAdjustedScreenBounds;
    }

    /// <summary>
    /// Clicks the button of the window that reads Text, once the window has been drawn.
    /// </summary>
    private static void ClickButton( AbstractZenmevelWindow Window, string Text )
    {
        GuiTests.Frame();
        GuiTests.ClickAt( ButtonBounds( Window, Text ) );
    }

    private MainCameraLogic logic;

    /// <summary>
    /// Clicks the button of the window that reads Text through the host's frames, once the window has
    /// been drawn.
    /// </summary>
    private void HostClick( AbstractZenmevelWindow Window, string Text )
    {
        // The first frame draws the window so its buttons have bounds; the last one lets the
        // click's effects run after the mouse is released.
        FreshGame.Frame( this.logic );
        GuiTests.MoveTo( ButtonBounds( Window, Text ) );
        FreshGame.Frame( this.logic, EventType.MouseDown );
        FreshGame.Frame( this.logic, EventType.MouseUp );
        FreshGame.Frame( this.logic );
    }

    /// <summary>
    /// A campaign under way on the city map, as far as the escape menu and the city bar look.
    /// </summary>
    private static void InGame()
    {
        // The lookup tables are filled before they are indexed just below.
        NonWindowFadeDisplayTypeData.Initialize();
        GeneralDifficultyData.Initialize();
        CommanderTypeData.Initialize();
        World.Instance.Difficulty = GeneralDifficultyData.Lookup[(int)GeneralDifficulty.Easy];
        World.Instance.CommanderData = CommanderTypeData.Lookup[(int)CommanderType.Axis];
        Game.Instance.CurrentLocalPlayerProfile = new PlayerProfile( "Ann" );
        Game.Instance.RunStatus = RunStatus.Running;
    }

    [Fact]
    public void ASettingChangedInTheSettingsMenuIsInForceAndOnDiskAfterARestart()
    {
        SettingsMenu menu = SettingsMenu.Instance;
        menu.ShouldBeDrawnNextGUIFrame = true;
        GuiTests.Frame();
        // The checkbox applies its change at once, which is why fullscreen can be checked straight
        // after the click.
        GuiTests.ClickAt( menu.chkFullscreen.lastAdjustedScreenBounds );
        Assert.True( Screen.fullScreen );
        Rect face = menu.cboSoundVolume.lastAdjustedScreenBounds;
        // The first click opens the drop-down; its choices are taken to be 20 pixels tall,
        // starting just below the box.
        GuiTests.ClickAt( face );
        GuiTests.ClickAt( new Rect( face.x, face.yMax + 3 * 20, face.width, 20 ) ); //the fourth choice, 30%

        // Reloading from disk proves both changes were saved, not only applied.
        Game.Instance.GameSettings = GameSettings.LoadFromDisk();
        Assert.True( Game.Instance.GameSettings.IsFullscreen );
        Assert.Equal( 0.3f, Game.Instance.GameSettings.EffectiveSoundVolume );
    }

    [Fact]
    public void TheEscapeMenuOpensTheAchievementsWithTheEarnedOnesLitAndTheirCloseComesBack()
    {
        GeneralDifficultyData.Initialize();
        // Initialize runs only when the list is empty, so a second test in the same process does
        // not fill it twice.
        if ( Achievement.Achievements.Count == 0 )
            Achievement.Initialize();
        // Only the easy campaign win is marked earned, so it should be drawn in gold and the hard
        // one in dark grey.
        Game.Instance.GameSettings.AllTimeStatistics.Achievements[AchievementType.WinCampaign_Easy] = true;
        InGame();
        EscapeMenu.Instance.Show();
        ClickButton( EscapeMenu.Instance, "MainMen_btnAchievements" );

        // Opening the achievements hides the escape menu; Close below must bring it back.
        Assert.False( EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame );
        List<TextLine> lines = AchievementsWindow.Instance.lstAchievements.GetItems();
        Assert.Equal( ColorMath.Gold, lines.Find( l => l.DrawnText == Achievement.Achievements[AchievementType.WinCampaign_Easy].Name ).TextColor );
        Assert.Equal( ColorMath.LessDarkGray, lines.Find( l => l.DrawnText == Achievement.Achievements[AchievementType.WinCampaign_Hard].Name ).TextColor );
        ClickButton( AchievementsWindow.Instance, "Close" );
        Assert.True( EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame );
    }

    [Fact]
    public void TheEscapeMenuTurnsHostingOnAndOff()
    {
        InGame();
        // A fixed port, so the listener below can occupy the very port the game will try.
        Game.Instance.GameSettings.NetworkPort = 28971;
        EscapeMenu.Instance.Show();
        // The button's key names the current state, so the one reading Off turns hosting on.
        ClickButton( EscapeMenu.Instance, "btnToggleMultiplayer_Off" );
        Assert.True( World.Instance.IsMultiplayer && NetworkServerWrapper.Instance.IsServerRunning );

        ClickButton( EscapeMenu.Instance, "btnToggleMultiplayer_On" );
        Assert.False( World.Instance.IsMultiplayer || NetworkServerWrapper.Instance.IsServerRunning );

        // Another game listens on the port: the error file is written and this game goes on.
        TcpListener other = new TcpListener( IPAddress.Loopback, 28971 );
        // The loopback listener holds the port while the game tries to open its server there, and
        // is stopped only after the click.
        other.Start();
        ClickButton( EscapeMenu.Instance, "btnToggleMultiplayer_Off" );
        other.Stop();
        Assert.False( NetworkServerWrapper.Instance.IsServerRunning );
        Assert.True( File.Exists( Configuration.GetLocalApplicationDataFolder() + "NetworkServerErrors.txt" ) );
        // ButtonBounds asserts the button is shown, so this also checks that a failed start leaves
        // the menu offering the On button.
        ClickButton( EscapeMenu.Instance, "btnToggleMultiplayer_On" );
    }

    /// <summary>
    /// A new campaign, and the mission of a node in reach started as its click starts it; returns the node.
    /// </summary>
    private CityMapNode StartMission()
    {
        this.logic = FreshGame.StartCampaign();
        // The node must be untried, carry a mission map and lie within the commander's deployment
        // range, or clicking it would start nothing.
        CityMapNode node = World.Instance.AllCityMapNodes.Find( n => n.State == CityMapNodeState.NotAttempted && n.TypeData.MissionMapType != MissionMapType.None &&
            n.GetFogOfWarDistance() <= World.Instance.CommanderData.GetEffectiveCityMapDeploymentRange() );
        // Hovering the node and then asking for a click action stands in for the player's click on
        // it.
        WorldMapTile.CityMapNodeBeingHoveredOver = node;
        Assert.True( Game.Instance.CheckForClickAction( true ) );
        FreshGame.WaitForFades( this.logic );
        Assert.True( World.Instance.GetIsInMission() );
        return node;
    }

    [Fact]
    public void InACampaignReturnPressesTheEscapeMenusFocusedButtonAndEscapeClosesTheSaveWindow()
    {
        // The test body only runs when FreshGame.Ran returns false.
        if ( FreshGame.Ran( this ) )
            return;
        this.logic = FreshGame.StartCampaign();
        FreshGame.Press( this.logic, KeyCode.Escape );
        // Return presses the escape menu's focused button, which is expected to open the save
        // window.
        FreshGame.Press( this.logic, KeyCode.Return );
        Assert.True( SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame );
        // Escape is expected to close only the top window, leaving the escape menu open.
        FreshGame.Press( this.logic, KeyCode.Escape );
        Assert.False( SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame );
        Assert.True( EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame );
    }

    [Fact]
    public void TheEscapeMenuAbandonsAMissionThenQuitsToTheMainMenu()
    {
        if ( FreshGame.Ran( this ) )
            return;
        CityMapNode node = this.StartMission();
        FreshGame.Press( this.logic, KeyCode.Escape );
        this.HostClick( EscapeMenu.Instance, "btnAbandonMission" );
        // Abandoning asks for confirmation, and the mission result window only appears once the
        // fades have played.
        this.HostClick( ConfirmPopup.Instance, "OK" );
        FreshGame.WaitForFades( this.logic );
        this.HostClick( MissionResultWindow.Instance, "ReturnToCityMap" );
        Assert.False( World.Instance.GetIsInMission() );
        // Abandoning must still record the node as attempted.
        Assert.NotEqual( CityMapNodeState.NotAttempted, node.State );

        FreshGame.Press( this.logic, KeyCode.Escape );
        this.HostClick( EscapeMenu.Instance, "EscapeMen_btnExit" );
        // Exit opens a submenu, whose Quit asks whether the game was saved before it leaves.
        this.HostClick( EscapeMenu.Instance, "EscapeMen_System_Quit" );
        this.HostClick( ConfirmPopup.Instance, "ExitDidYouSave_Yes" );
        FreshGame.WaitForFades( this.logic );
        Assert.Equal( RunStatus.GameStart, Game.Instance.RunStatus );
        Assert.True( MainMenu.Instance.ShouldBeDrawnNextGUIFrame );
        // Quitting to the main menu is expected to clear the campaign's exo pods.
        Assert.Equal( 0, World.Instance.AllExoPods.Count );
    }

    [Fact]
    public void ARightClickOnAnEmptyTileWithTheGroundFireKeyHeldFiresAtTheGround()
    {
        if ( FreshGame.Ran( this ) )
            return;
        this.StartMission();
        GameEntity exo = World.Instance.GetLocalExoEntity();
        WorldMapTile from = exo.GetMutable( false ).CurrentMapTile;
        // An adjacent open, empty tile, so firing at it hits only the ground.
        WorldMapTile tile = World.Instance.AllMapTilesInPlay.Find( t => t.GetManhattanTo( from ) == 1 && t.MutableOfficial.TypeData.IsOpenTerrain && t.MutableOfficial.EntityOnThisTile == null );
        ZenmevelPoint at = Game.Instance.PointToCursor( tile.CalculateCenterPoint() );
        // Unity counts mouse y from the bottom of the screen, while the game's cursor point counts
        // it from the top.
        Input.mousePosition = new Vector3( at.X, Screen.height - at.Y, 0 );
        foreach ( EventType type in new[] { EventType.MouseDown, EventType.MouseUp, EventType.Repaint } )
        {
            // Control is added before each of the down, up and repaint frames; in Unity's
            // numbering, the button 1 passed with each frame is the right button.
            Input.KeysHeld.Add( KeyCode.LeftControl );
            FreshGame.Frame( this.logic, type, 1 );
        }
        for ( int i = 0; i < 30; i++ ) //the shot's replay
            FreshGame.Frame( this.logic );
        Assert.Equal( 1, exo.GetMutable( false ).NumberOfAttacksMade );
    }
}
