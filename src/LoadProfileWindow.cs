using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Chooses or creates the local player profile: one button per profile saved in the per-user
/// Profiles/ folder, and a button that asks for the name of a new one. The choice becomes the current
/// profile and the one loaded at the next start, and the main menu opens.
/// </summary>
public class LoadProfileWindow : AbstractZenmevelWindow
{
    public static LoadProfileWindow Instance = new LoadProfileWindow();

    private LoadProfileWindow()
    {
        this.AllowsDragging = false;
        this.AllowsKeyboardNavigation = true;
    }

    /// <summary>
    /// At the game's start there is no profile yet, so the window offers no way back to the main menu.
    /// </summary>
    public void Show( bool IsAtGameStart )
    {
        this.Init();
        this.ClearAndResetWindowContent();
        this.ToolbarText = Language.Current.GetValue( "LoadProfile_Header" );
        this.KeyboardNavigationMap = WindowKeyNavigationMap.Create();
        List<string> names = new List<string>();
        string folder = Configuration.GetLocalApplicationDataFolder() + "Profiles/";
        if ( Directory.Exists( folder ) )
            foreach ( string file in Directory.GetFiles( folder, "*.txt" ) )
                names.Add( Path.GetFileNameWithoutExtension( file ) );
        names.Sort( StringComparer.OrdinalIgnoreCase );
        foreach ( string name in names )
        {
            string profileName = name;
            this.AddRowButton( profileName, delegate( bool WasRightClick ) { this.Choose( PlayerProfile.LoadFromDisk( profileName ) ); } );
        }
        this.AddRowButton( Language.Current.GetValue( "LoadProfile_btnNewProfile" ), delegate( bool WasRightClick )
        {
            TextboxInputPopup.Instance.Show( Language.Current.GetValue( "LoadProfile_NewProfileName" ), "", this.HandleNewProfileName, null, false );
        } );
        if ( !IsAtGameStart )
            this.AddRowButton( Language.Current.GetValue( "Cancel" ), delegate( bool WasRightClick )
            {
                this.ShouldBeDrawnNextGUIFrame = false;
                MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            } );
        this.SetFromControls();
        this.ShouldBeDrawnNextGUIFrame = true;
        this.SetFocus();
    }

    private void AddRowButton( string Text, ZenmevelButtonClickDelegate Clicked )
    {
        int row = this.Controls.Count;
        this.KeyboardNavigationMap.AddControl( this.AddButton( 300, 36, Text, Clicked ), 0, row, 1, 1, row == 0 );
    }

    /// <summary>
    /// A new name is refused (the popup stays open) when it is blank or cannot be a file name; the
    /// name of an existing profile chooses that profile.
    /// </summary>
    private bool HandleNewProfileName( string Name )
    {
        Name = Name.Trim();
        if ( Name == "" || Name.IndexOfAny( Path.GetInvalidFileNameChars() ) >= 0 )
            return false;
        PlayerProfile profile = PlayerProfile.LoadFromDisk( Name );
        if ( profile == null )
        {
            profile = new PlayerProfile( Name );
            profile.SaveToDisk();
        }
        this.Choose( profile );
        return true;
    }

    private void Choose( PlayerProfile Profile )
    {
        Game.Instance.CurrentLocalPlayerProfile = Profile;
        Game.Instance.GameSettings.LastProfileNameSelected = Profile.ProfileName;
        Game.Instance.GameSettings.SaveToDisk();
        this.ShouldBeDrawnNextGUIFrame = false;
        MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }
}
