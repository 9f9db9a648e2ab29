using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

public class MenusTests : IDisposable
{
    /// <summary>
    /// The game as the host runs it, started in a copy of its own (its own Game, World, windows and
    /// engine stand-in), so that starting it leaves the game of the other tests as it is.
    /// </summary>
    private sealed class Machine : AssemblyLoadContext
    {
        private readonly Assembly game, stubs;
        private readonly dynamic logic;

        public Machine()
        {
            string root = AppContext.BaseDirectory; //the install folder, beside the data folder
            while ( !Directory.Exists( Path.Combine( root, "RuntimeData" ) ) )
                root = Path.GetDirectoryName( root.TrimEnd( '/' ) );
            Directory.SetCurrentDirectory( root );
            this.game = this.LoadFromAssemblyName( new AssemblyName( "Game" ) );
            this.stubs = this.LoadFromAssemblyName( new AssemblyName( "Stubs" ) );
            this.Type( "Application" ).GetField( "dataPath" ).SetValue( null, Path.Combine( root, "Data" ) );
            dynamic camera = Activator.CreateInstance( this.Type( "GameObject" ), "Main Camera" );
            this.logic = camera.GetType().GetMethod( "AddComponent" ).MakeGenericMethod( this.Type( "MainCameraLogic" ) ).Invoke( camera, null );
            this.logic.Awake();
            this.logic.Start();
            this.Game.GameSettings.LastProfileNameSelected = "Ann"; //a player who has played before
            ( (dynamic)Activator.CreateInstance( this.Type( "PlayerProfile" ), "Ann" ) ).SaveToDisk();
            while ( !this.Game.HasFinishedInit )
                this.Frame( null );
        }

        protected override Assembly Load( AssemblyName Name )
        {
            return Name.Name == "Game" || Name.Name == "Stubs" ? this.LoadFromAssemblyPath( Path.Combine( AppContext.BaseDirectory, Name.Name + ".dll" ) ) : null;
        }

        private Type Type( string Name )
        {
            return this.game.GetType( Name ) ?? this.stubs.GetType( "UnityEngine." + Name );
        }

        public dynamic Static( string Type, string Field )
        {
            return this.Type( Type ).GetField( Field ).GetValue( null );
        }

        public dynamic Game { get { return this.Static( "Game", "Instance" ); } }
        public dynamic World { get { return this.Static( "World", "Instance" ); } }

        public dynamic Window( string Name )
        {
            return this.Static( Name, "Instance" );
        }

        private object Enum( string Type, string Name )
        {
            return System.Enum.Parse( this.Type( Type ), Name );
        }

        /// <summary>
        /// As the host does: Update, then OnGUI for the event of the frame (if any) and the Repaint; a
        /// key pressed lasts one frame.
        /// </summary>
        private void Frame( string EventType )
        {
            this.Type( "Time" ).GetField( "deltaTime" ).SetValue( null, 1f / 60f );
            this.logic.Update();
            foreach ( string type in EventType == null ? new[] { "Repaint" } : new[] { EventType, "Repaint" } )
            {
                dynamic e = Activator.CreateInstance( this.Type( "Event" ) );
                e.type = (dynamic)this.Enum( "EventType", type );
                this.Type( "Event" ).GetField( "current" ).SetValue( null, e );
                this.logic.OnGUI();
            }
            this.Static( "Input", "KeysDown" ).Clear();
            this.Static( "Input", "KeysHeld" ).Clear();
        }

        /// <summary>
        /// Lets the orders given and the screen fades (which hold the keys back) run out, as a
        /// player waits for them.
        /// </summary>
        public void WaitForFades()
        {
            Stopwatch watch = Stopwatch.StartNew();
            while ( ( this.Game.GetHasQueuedAbilityUses() || this.Game.QueuedCrossChunkEffects.Count > 0 ) && watch.Elapsed.TotalSeconds < 15 )
            {
                this.Frame( null );
                System.Threading.Thread.Sleep( 1 ); //images load in the background
            }
        }

        public void Press( string Key )
        {
            this.Static( "Input", "KeysDown" ).Add( (dynamic)this.Enum( "KeyCode", Key ) );
            this.Static( "Input", "KeysHeld" ).Add( (dynamic)this.Enum( "KeyCode", Key ) );
            this.Frame( null );
            this.Frame( null );
        }

        /// <summary>
        /// Clicks the shown button of the window that reads Text (the language key here), once the
        /// window has been drawn.
        /// </summary>
        public void Click( string Window, string Text )
        {
            this.Frame( null );
            BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo text = this.Type( "ZenmevelButton" ).GetField( "text", hidden );
            dynamic button = null;
            foreach ( dynamic control in (IEnumerable)this.Type( "AbstractZenmevelWindow" ).GetField( "Controls", hidden ).GetValue( this.Window( Window ) ) )
                if ( control.IsVisible && text.DeclaringType.IsInstanceOfType( control ) && (string)text.GetValue( control ) == Text )
                    button = control;
            Assert.True( button != null, Window + " shows no " + Text );
            dynamic bounds = button.lastAdjustedScreenBounds;
            this.Type( "Input" ).GetField( "mousePosition" ).SetValue( null, Activator.CreateInstance( this.Type( "Vector3" ),
                (float)( bounds.x + bounds.width / 2 ), (float)( this.Static( "Screen", "height" ) - bounds.y - bounds.height / 2 ), 0f ) );
            this.Frame( "MouseDown" );
            this.Frame( "MouseUp" );
            this.Frame( null );
        }

        /// <summary>
        /// A new campaign begun from the main menu, played once its city map has faded in.
        /// </summary>
        public void StartCampaign()
        {
            dynamic exos = this.Static( "GameEntityTypeData", "ExoList_Basic" );
            this.Window( "MainMenu" ).StartGameButton_HandleClick( (dynamic)this.Enum( "CityMapType", "PortCity" ), (dynamic)this.Enum( "GeneralDifficulty", "Easy" ),
                (dynamic)this.Enum( "CommanderType", "Axis" ), exos[0].Type, exos[1].Type, exos[2].Type, exos[3].Type,
                (dynamic)Activator.CreateInstance( typeof( List<> ).MakeGenericType( this.Type( "ConductType" ) ) ), false, false, "" );
            this.WaitForFades();
        }

        /// <summary>
        /// Clicks the first city-map node within deployment range that holds a mission, and plays it
        /// once it has faded in.
        /// </summary>
        public dynamic StartMission()
        {
            dynamic node = null;
            foreach ( dynamic n in this.World.AllCityMapNodes )
                if ( node == null && n.State.ToString() == "NotAttempted" && n.TypeData.MissionMapType.ToString() != "None" &&
                     n.GetFogOfWarDistance() <= this.World.CommanderData.GetEffectiveCityMapDeploymentRange() )
                    node = n;
            this.Type( "WorldMapTile" ).GetField( "CityMapNodeBeingHoveredOver" ).SetValue( null, node );
            Assert.True( this.Game.CheckForClickAction( true ) );
            this.WaitForFades();
            return node;
        }
    }

    public MenusTests()
    {
        Environment.SetEnvironmentVariable( "XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName );
        SpriteFont.Initialize();
        Game.Instance.ActualWidth = Screen.width = 1280;
        Game.Instance.ActualHeight = Screen.height = 800;
        Game.Instance.GameSettings = GameSettings.LoadFromDisk();
    }

    public void Dispose()
    {
        ZenmevelGUIManager.Instance.HideAllWindows();
        GuiTests.Frame();
        Screen.SetResolution( 1280, 800, false );
        Game.Instance.RunStatus = RunStatus.GameStart;
        Game.Instance.CurrentLocalPlayerProfile = null;
    }

    /// <summary>
    /// Clicks the shown button of the window that reads Text (the language key, in these tests),
    /// once the window has been drawn.
    /// </summary>
    private static void ClickButton( AbstractZenmevelWindow Window, string Text )
    {
        GuiTests.Frame();
        BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        List<AbstractZenmevelControl> controls = (List<AbstractZenmevelControl>)typeof( AbstractZenmevelWindow ).GetField( "Controls", hidden ).GetValue( Window );
        FieldInfo text = typeof( ZenmevelButton ).GetField( "text", hidden );
        GuiTests.ClickAt( controls.Find( c => c.IsVisible && c is ZenmevelButton && (string)text.GetValue( c ) == Text ).lastAdjustedScreenBounds );
    }

    /// <summary>
    /// A campaign under way on the city map, as far as the escape menu and the city bar look.
    /// </summary>
    private static void InGame()
    {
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
        GuiTests.ClickAt( menu.chkFullscreen.lastAdjustedScreenBounds );
        Assert.True( Screen.fullScreen );
        Rect face = menu.cboSoundVolume.lastAdjustedScreenBounds;
        GuiTests.ClickAt( face );
        GuiTests.ClickAt( new Rect( face.x, face.yMax + 3 * 20, face.width, 20 ) ); //the fourth choice, 30%

        Game.Instance.GameSettings = GameSettings.LoadFromDisk();
        Assert.True( Game.Instance.GameSettings.IsFullscreen );
        Assert.Equal( 0.3f, Game.Instance.GameSettings.EffectiveSoundVolume );
    }

    [Fact]
    public void TheEscapeMenuOpensTheAchievementsWithTheEarnedOnesLitAndTheirCloseComesBack()
    {
        GeneralDifficultyData.Initialize();
        if ( Achievement.Achievements.Count == 0 )
            Achievement.Initialize();
        Game.Instance.GameSettings.AllTimeStatistics.Achievements[AchievementType.WinCampaign_Easy] = true;
        InGame();
        EscapeMenu.Instance.Show();
        ClickButton( EscapeMenu.Instance, "MainMen_btnAchievements" );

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
        Game.Instance.GameSettings.NetworkPort = 28971;
        EscapeMenu.Instance.Show();
        ClickButton( EscapeMenu.Instance, "btnToggleMultiplayer_Off" );
        Assert.True( World.Instance.IsMultiplayer && NetworkServerWrapper.Instance.IsServerRunning );

        ClickButton( EscapeMenu.Instance, "btnToggleMultiplayer_On" );
        Assert.False( World.Instance.IsMultiplayer || NetworkServerWrapper.Instance.IsServerRunning );
    }

    [Fact]
    public void InACampaignReturnPressesTheEscapeMenusFocusedButtonAndEscapeClosesTheSaveWindow()
    {
        Machine game = new Machine();
        game.StartCampaign();
        game.Press( "Escape" );
        game.Press( "Return" );
        Assert.True( game.Window( "SaveGameWindow" ).ShouldBeDrawnNextGUIFrame );
        game.Press( "Escape" );
        Assert.False( game.Window( "SaveGameWindow" ).ShouldBeDrawnNextGUIFrame );
        Assert.True( game.Window( "EscapeMenu" ).ShouldBeDrawnNextGUIFrame );
    }

    [Fact]
    public void TheEscapeMenuAbandonsAMissionThenQuitsToTheMainMenu()
    {
        Machine game = new Machine();
        game.StartCampaign();
        dynamic node = game.StartMission();
        Assert.True( game.World.GetIsInMission() );
        game.Press( "Escape" );
        game.Click( "EscapeMenu", "btnAbandonMission" );
        game.Click( "ConfirmPopup", "OK" );
        game.WaitForFades();
        game.Click( "MissionResultWindow", "ReturnToCityMap" );
        Assert.False( game.World.GetIsInMission() );
        Assert.NotEqual( "NotAttempted", node.State.ToString() );

        game.Press( "Escape" );
        game.Click( "EscapeMenu", "EscapeMen_btnExit" );
        game.Click( "EscapeMenu", "EscapeMen_System_Quit" );
        game.Click( "ConfirmPopup", "ExitDidYouSave_Yes" );
        game.WaitForFades();
        Assert.Equal( "GameStart", game.Game.RunStatus.ToString() );
        Assert.True( game.Window( "MainMenu" ).ShouldBeDrawnNextGUIFrame );
        Assert.Equal( 0, game.World.AllExoPods.Count );
    }
}
