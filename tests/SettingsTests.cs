/*
 * Checks that settings and profiles persist to disk, and that input and popups follow them. Every
 * test first points XDG_DATA_HOME at a new empty temporary folder through UseEmptyUserFolder, so
 * Configuration.GetLocalApplicationDataFolder resolves there and no file from another test is
 * seen. Tests that simulate a restart reload GameSettings from disk into the shared Game.Instance
 * and rebuild tables such as KeyBindData, so only what was saved survives. The input tests fill
 * Input.KeysHeld and Input.KeysDown and call the per-frame methods in order.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// The environment variable is process-wide, so every later call in the process resolves its
    /// data folder here; callers append file names directly to the returned path, as in folder +
    /// "Settings.txt".
    /// </summary>
    private static string UseEmptyUserFolder()
    {
        Environment.SetEnvironmentVariable( "XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName );
        return Configuration.GetLocalApplicationDataFolder();
    }

    [Fact]
    public void MissingFilesGiveUsableDefaultsAndNoProfile()
    {
        UseEmptyUserFolder();
        // With no Settings.txt in the fresh folder, this load must fall back to defaults.
        GameSettings settings = GameSettings.LoadFromDisk();
        Assert.True( settings.WindowWidth >= Game.MIN_WIDTH && settings.WindowHeight >= Game.MIN_HEIGHT );
        Assert.True( settings.ZoomIncrements >= 6 && settings.NetworkPort > 0 && settings.EffectiveSoundVolume > 0 );
        // There is one opt-out flag per OptOutType value, indexed by the enum's int value.
        Assert.Equal( (int)OptOutType.Length, settings.OptOutStatuses.Length );
        // A profile that was never saved loads as null rather than as a blank profile.
        Assert.Null( PlayerProfile.LoadFromDisk( "Nobody" ) );
    }

    [Fact]
    public void SettingsAndAProfileSurviveASaveAndALoad()
    {
        string folder = UseEmptyUserFolder();
        // Starts from a new GameSettings and changes one field of each kind: bool, float, string,
        // enum, list, array flag and two achievement dictionaries.
        GameSettings settings = new GameSettings();
        settings.IsFullscreen = true;
        settings.EffectiveSoundVolume = 0.25f;
        settings.LastProfileNameSelected = "Ann";
        settings.LastCommanderType = CommanderType.Emma;
        settings.LastConducts.Add( ConductType.AutoWait );
        settings.LastConducts.Add( ConductType.RandomExos );
        settings.OptOutStatuses[(int)OptOutType.StartNewWorldHotTips] = true;
        settings.CompletedAchievementsSteam[AchievementType.WinCampaign_Easy] = true;
        settings.AllTimeStatistics.Achievements[AchievementType.WinCampaign_Medium] = true;
        settings.SaveToDisk();
        // The first save's text is kept so the re-save after loading can be compared with it in
        // full, catching any field the explicit checks below miss.
        string saved = File.ReadAllText( folder + "Settings.txt" );

        GameSettings loaded = GameSettings.LoadFromDisk();
        Assert.True( loaded.IsFullscreen && loaded.OptOutStatuses[(int)OptOutType.StartNewWorldHotTips] );
        Assert.Equal( 0.25f, loaded.EffectiveSoundVolume );
        Assert.Equal( "Ann", loaded.LastProfileNameSelected );
        Assert.Equal( CommanderType.Emma, loaded.LastCommanderType );
        // The arrays are compared in order, so the load must keep the conducts in the order they
        // were added.
        Assert.Equal( new[] { ConductType.AutoWait, ConductType.RandomExos }, loaded.LastConducts );
        // The two dictionaries are checked by key only.
        Assert.True( loaded.CompletedAchievementsSteam.ContainsKey( AchievementType.WinCampaign_Easy ) );
        Assert.True( loaded.AllTimeStatistics.Achievements.ContainsKey( AchievementType.WinCampaign_Medium ) );
        loaded.SaveToDisk();
        Assert.Equal( saved, File.ReadAllText( folder + "Settings.txt" ) ); //every field came back

        PlayerProfile profile = new PlayerProfile( "Ann" );
        // Two different stat groups are set so a mix-up between them would show.
        profile.RedStats.TotalKills = 3;
        profile.YellowStats.TotalDeaths = 2;
        profile.SaveToDisk();
        PlayerProfile loadedProfile = PlayerProfile.LoadFromDisk( "Ann" );
        Assert.Equal( "Ann", loadedProfile.ProfileName );
        Assert.Equal( 3, loadedProfile.RedStats.TotalKills );
        Assert.Equal( 2, loadedProfile.YellowStats.TotalDeaths );
    }

    [Fact]
    public void AHotTipsPopupDismissedForGoodStaysAwayAfterARestart()
    {
        UseEmptyUserFolder();
        // Game.Instance.GameSettings must hold the loaded settings before Show is called.
        Game.Instance.GameSettings = GameSettings.LoadFromDisk();
        // The first Show must go through, as nothing is opted out yet.
        Assert.True( Popup.Instance.Show( "Tips", "Text", false, OptOutType.StartNewWorldHotTips ) );
        Popup.Instance.HandleOKAndOptOutClick( false );

        //a restart: the settings come from disk and the session's own opt-outs are gone
        Game.Instance.GameSettings = GameSettings.LoadFromDisk();
        // Clearing the session flag means only the opt-out saved to disk can stop the second Show.
        World.Instance.ThisSessionOptOutStatuses[(int)OptOutType.StartNewWorldHotTips] = false;
        Assert.False( Popup.Instance.Show( "Tips", "Text", false, OptOutType.StartNewWorldHotTips ) );
    }

    [Fact]
    public void InThisTrialInstallAnAchievementConditionMarksNothingAndTellsSteamNothing()
    {
        string folder = UseEmptyUserFolder();
        // A fresh empty folder becomes the current directory, with a trailing slash because paths
        // are built by appending to it.
        Configuration.CurrentDirectory = Directory.CreateTempSubdirectory().FullName + "/"; //no full-version part image
        Game game = Game.Instance;
        game.GameSettings = GameSettings.LoadFromDisk();
        // Stops any process that an earlier test left on the shared Game.Instance before GameInit
        // starts.
        game.StopMultiStageProcess();
        // Only step 1 of GameInit runs: the process is started, moved to step 1, continued once
        // and stopped.
        game.StartMultiStageProcess( MultiStageProcessType.GameInit );
        game.CurrentMultiStageProcessStep = 1; //the step that checks for the trial
        game.SetLastGUIMultiStageProcess();
        game.ContinueMultiStageProcess();
        game.StopMultiStageProcess();
        // The difficulty and achievement tables are initialized only after the trial check has
        // run.
        GeneralDifficultyData.Initialize();
        Achievement.Initialize();

        // Marks a campaign win at Expert, which the checks below expect to leave no trace.
        Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinCampaign, GeneralDifficulty.Expert );

        Assert.True( game.IsTrialModeEffective );
        Assert.False( Achievement.GetIsAlreadyComplete( AchievementType.WinCampaign_Easy ) );
        // Both achievement stores stay empty, and with no Settings.txt written nothing was saved
        // either.
        Assert.Empty( game.GameSettings.AllTimeStatistics.Achievements );
        Assert.Empty( game.GameSettings.CompletedAchievementsSteam );
        Assert.False( File.Exists( folder + "Settings.txt" ) );
    }

    [Fact]
    public void AKeyReachesGameOnceWhenPressedAndEachFrameWhileHeldOnlyInItsContext()
    {
        UseEmptyUserFolder();
        Game game = Game.Instance;
        // The settings loaded into the shared game, plus the three Initialize calls, give
        // CheckInput the binds and axis tables it reads.
        game.GameSettings = GameSettings.LoadFromDisk();
        KeyBindData.Initialize();
        CustomAxisInternalData.Initialize();
        CustomAxisData.Initialize();
        game.StopMultiStageProcess();
        // RunStatus.GameStart means no game is running, so in-game binds must not react.
        game.RunStatus = RunStatus.GameStart; //the main menu: no game is running
        // DebugOutputOn starts false so that one toggle shows as true.
        game.DebugText = "";
        game.DebugOutputOn = false;

        Input.KeysHeld.Add( KeyCode.F1 ); //Debug, which works anywhere
        Input.KeysDown.Add( KeyCode.F1 );
        Input.KeysHeld.Add( KeyCode.W ); //moves the exo, only in a running game
        // Each simulated frame clears the previous key-downs before CheckInput runs.
        game.ClearKeyDownsForBeginningOfNewStep();
        game.CheckInput();
        Assert.True( game.DebugOutputOn );
        Assert.Equal( InputSource.Keyboard, game.ActiveKeyBinds[(int)KeyBind.Debug] );
        // W is held too but its bind stays inactive, because that bind only works in a running
        // game.
        Assert.Equal( InputSource.None, game.ActiveKeyBinds[(int)KeyBind.Ingame_MoveExoUp] );

        // Dropping the down flag while keeping the held flag models the second frame of a hold.
        Input.KeysDown.Clear(); //still held in the next frame
        game.ClearKeyDownsForBeginningOfNewStep();
        game.CheckInput();
        // A held key keeps its bind active but toggles only on its down frame.
        Assert.True( game.DebugOutputOn ); //not toggled again
        Assert.Equal( InputSource.Keyboard, game.ActiveKeyBinds[(int)KeyBind.Debug] );

        // The release frame: with nothing held, the bind goes back to None.
        Input.KeysHeld.Clear();
        game.ClearKeyDownsForBeginningOfNewStep();
        game.CheckInput();
        Assert.Equal( InputSource.None, game.ActiveKeyBinds[(int)KeyBind.Debug] );
    }

    [Fact]
    public void AKeyRebindOnThePanelIsSavedAndInForceAgainAfterARestart()
    {
        UseEmptyUserFolder();
        Game.Instance.GameSettings = GameSettings.LoadFromDisk();
        KeyBindData.Initialize();
        // Each press reopens the edit window for the first keyboard key of WaitOneTurn, puts the
        // key down for one GUI update and then lifts it.
        Action<KeyCode> press = key => //the next key while the edit window for the wait's first key is open
        {
            EditInputBindingWindow.Instance.Show( Game.Instance.GameSettings.Bindings.Bindings[KeyBind.WaitOneTurn], KeyBindMappingType.Keyboard1 );
            Input.KeysDown.Add( key );
            ZenmevelGUIManager.Instance.UpdateNonSim();
            Input.KeysDown.Clear();
        };
        // Escape is pressed first and must leave the binding on its Space default.
        press( KeyCode.Escape );
        Assert.Equal( KeyCode.Space, Game.Instance.GameSettings.Bindings.Bindings[KeyBind.WaitOneTurn].Key1 );
        // P is then taken as the new key.
        press( KeyCode.P );

        //a restart: the settings come from disk and the binds are made anew
        Game.Instance.GameSettings = GameSettings.LoadFromDisk();
        // The bind tables are rebuilt after the reload, so the P checked below can only come from
        // the saved settings.
        KeyBindData.Initialize();
        Assert.Equal( KeyCode.P, Game.Instance.GameSettings.Bindings.Bindings[KeyBind.WaitOneTurn].Key1 );
    }

    [Fact]
    public void InARunningCampaignAHeldArrowKeyPansTheViewAndTheWheelZoomsOut()
    {
        // When FreshGame.Ran(this) is true the test returns at once without any checks.
        if ( FreshGame.Ran( this ) )
            return;
        MainCameraLogic logic = FreshGame.StartCampaign();
        Game game = Game.Instance;
        // deltaTime is fixed at 1/60 s, so every frame advances by the same amount.
        Action<EventType> frame = type => //as the host runs one: Update, then OnGUI for the frame's event
        {
            Time.deltaTime = 1f / 60f;
            logic.Update();
            // Delta y is 1 only on a ScrollWheel event; every other frame gets a zero delta.
            Event.current = new Event { type = type, delta = new Vector2( 0, type == EventType.ScrollWheel ? 1 : 0 ) }; //the wheel turned down
            logic.OnGUI();
        };

        int x = game.ViewportCenterX;
        Input.KeysHeld.Add( KeyCode.RightArrow );
        // Ten frames with the right arrow held, which is about a sixth of a second at 1/60 s each.
        for ( int i = 0; i < 10; i++ )
            frame( EventType.Repaint );
        Input.KeysHeld.Clear();
        Assert.True( game.ViewportCenterX > x );

        float zoom = game.Zoom;
        // One wheel frame, then 30 plain frames (half a second at 1/60 s each) before the zoom is
        // read.
        frame( EventType.ScrollWheel );
        for ( int i = 0; i < 30; i++ )
            frame( EventType.Repaint );
        Assert.True( game.Zoom < zoom );
    }
}
