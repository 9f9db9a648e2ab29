using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenusTests : IDisposable
{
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
        Frame();
        Screen.SetResolution( 1280, 800, false );
        Game.Instance.RunStatus = RunStatus.GameStart;
        Game.Instance.CurrentLocalPlayerProfile = null;
    }

    private static void Frame()
    {
        ZenmevelMouseInput.Instance.UpdateMouseLocationFromUpdate();
        ZenmevelGUIManager.Instance.Render( Game.Instance.renderer );
    }

    private static void ClickAt( Rect Bounds )
    {
        Input.mousePosition = new Vector3( Bounds.x + Bounds.width / 2, Screen.height - ( Bounds.y + Bounds.height / 2 ), 0 );
        foreach ( EventType type in new[] { EventType.MouseDown, EventType.MouseUp } )
        {
            Event.current = new Event { type = type, button = 0 };
            Game.Instance.CheckMouseInputFromGUIBeforeDrawGUI();
        }
        Frame();
    }

    /// <summary>
    /// Clicks the shown button of the window that reads Text (the language key, in these tests),
    /// once the window has been drawn.
    /// </summary>
    private static void ClickButton( AbstractZenmevelWindow Window, string Text )
    {
        Frame();
        BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        List<AbstractZenmevelControl> controls = (List<AbstractZenmevelControl>)typeof( AbstractZenmevelWindow ).GetField( "Controls", hidden ).GetValue( Window );
        FieldInfo text = typeof( ZenmevelButton ).GetField( "text", hidden );
        ClickAt( controls.Find( c => c.IsVisible && c is ZenmevelButton && (string)text.GetValue( c ) == Text ).lastAdjustedScreenBounds );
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
        Frame();
        ClickAt( menu.chkFullscreen.lastAdjustedScreenBounds );
        Assert.True( Screen.fullScreen );
        Rect face = menu.cboSoundVolume.lastAdjustedScreenBounds;
        ClickAt( face );
        ClickAt( new Rect( face.x, face.yMax + 3 * 20, face.width, 20 ) ); //the fourth choice, 30%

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
}
