using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The title screen's menu: it opens the windows that start or load a game, join one on the LAN,
/// change the settings or the profile, show the achievements, or quit. It stays open under them.
/// </summary>
public class MainMenu : AbstractZenmevelWindow
{
    public static MainMenu Instance = new MainMenu();

    private MainMenu()
    {
        this.AllowsDragging = false;
    }

    /// <summary>
    /// One column of buttons; the order of the Add calls is the on-screen and keyboard order.
    /// </summary>
    protected override void SubclassInit()
    {
        this.KeyboardNavigationMap = WindowKeyNavigationMap.Create();
        this.AddMenuButton( "MainMen_btnNewGame", delegate( bool WasRightClick ) { StartNewWorldPopup.Instance.Show(); } );
        this.AddMenuButton( "MainMen_btnLoadSavegame", delegate( bool WasRightClick ) { LoadGameMenu.Instance.ShouldBeDrawnNextGUIFrame = true; } );
        this.AddMenuButton( "MainMen_btnJoinLANGame", delegate( bool WasRightClick ) { FindLANGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true; } );
        this.AddMenuButton( "MainMen_btnSetting", delegate( bool WasRightClick ) { SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true; } );
        this.AddMenuButton( "MainMen_btnAchievements", delegate( bool WasRightClick )
        {
            AchievementsWindow.Instance.Show( AchievementsWindow.AchievementsWindowTab.Achievements );
        } );
        this.AddMenuButton( "MainMen_btnChangeProfile", delegate( bool WasRightClick )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            LoadProfileWindow.Instance.Show( false );
        } );
        this.AddMenuButton( "MainMen_btnExit", delegate( bool WasRightClick ) { Game.Instance.ForceClose(); } );
        this.SetFromControls();
    }

    private void AddMenuButton( string TextKey, ZenmevelButtonClickDelegate Clicked )
    {
        int row = this.Controls.Count;
        this.KeyboardNavigationMap.AddControl( this.AddButton( 240, 40, Language.Current.GetValue( TextKey ), Clicked ), 0, row, 1, 1, row == 0 );
    }

    /// <summary>
    /// At the left edge, centred vertically, so the windows it opens in the middle do not cover it.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        this.SetX( 30 );
        this.SetY( Mathf.RoundToInt( ( Game.Instance.ActualHeight - this.windowBoxBounds.height ) / 2f ) );
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Starts a new campaign with the chosen map, difficulty, commander, four exo types (None for an
    /// empty slot), conducts, multiplayer (hosting) and ironman save name.
    /// </summary>
    public void StartGameButton_HandleClick( CityMapType MapType, GeneralDifficulty Difficulty, CommanderType Commander,
                                             GameEntityType ExoType1, GameEntityType ExoType2, GameEntityType ExoType3, GameEntityType ExoType4,
                                             List<ConductType> Conducts, bool IsMultiplayer, bool IsIronman, string IronmanSaveName )
    {
        World.Instance.StartNewCampaign( MapType, Difficulty, Commander, new GameEntityType[] { ExoType1, ExoType2, ExoType3, ExoType4 },
                                         Conducts, IsMultiplayer, IsIronman, IronmanSaveName );
    }
}
