/*
 * Lists the save files in the save folder, newest first, as a keyboard-navigable column of buttons
 * rebuilt each time the window opens, with Cancel beneath them. Clicking a name hides the window,
 * reads that file into a temporary deserialization buffer and hands it to
 * World.Instance.LoadCampaign.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Lists the saved games to load, newest first, and loads the one clicked in place of whatever runs.
/// </summary>
public class LoadGameMenu : AbstractZenmevelWindow
{
    public static LoadGameMenu Instance = new LoadGameMenu();

    private LoadGameMenu()
    {
        this.IsPopupAndShouldPreventOtherInput = true;
        this.AllowsKeyboardNavigation = true;
    }

    public static List<string> GetSaveNames()
    {
        List<FileInfo> Files = new List<FileInfo>( new DirectoryInfo( SaveGameWindow.GetSaveFolder() ).GetFiles( "*" + SaveGameWindow.FileExtension ) );
        // Comparing B to A sorts in descending order, so a file written later comes before one
        // written earlier.
        Files.Sort( ( A, B ) => B.LastWriteTimeUtc.CompareTo( A.LastWriteTimeUtc ) );
        return Files.ConvertAll( File => Path.GetFileNameWithoutExtension( File.Name ) );
    }

    /// <summary>The list is built anew each time the menu opens; the keys move down it from the newest.</summary>
    protected override void SubclassPreShow()
    {
        this.ClearAndResetWindowContent();
        this.AddLabel( 400, 30, Language.Current.GetValue( "MainMen_btnLoadSavegame" ) );
        this.KeyboardNavigationMap = WindowKeyNavigationMap.Create();
        List<string> SaveNames = GetSaveNames();
        for ( int i = 0; i < SaveNames.Count; i++ )
        {
            // Copied on each iteration so each button's delegate loads its own save, not whatever
            // i last held.
            string SaveName = SaveNames[i];
            this.KeyboardNavigationMap.AddControl( this.AddButton( 400, 30, SaveName, delegate( bool WasRightClick ) { this.Load( SaveName ); } ), 0, i, 1, 1, i == 0 );
        }
        // Cancel sits on the row after the last save and takes the final flag only when there are
        // no saves, so exactly one control gets it.
        this.KeyboardNavigationMap.AddControl( this.CancelControl = this.AddButton( 400, 30, Language.Current.GetValue( "Cancel" ), delegate( bool WasRightClick ) { this.ShouldBeDrawnNextGUIFrame = false; } ),
                                               0, SaveNames.Count, 1, 1, SaveNames.Count == 0 );
        this.SetFromControls();
        this.SetFocus();
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }


    public void Load( string SaveName )
    {
        this.ShouldBeDrawnNextGUIFrame = false;
        // The using block disposes the buffer even if reading or loading throws.
        using ( ZenmevelDeserializationBuffer Buffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer() )
        {
            Buffer.ClearAndSwitchTo( File.ReadAllText( SaveGameWindow.GetSaveFolder() + SaveName + SaveGameWindow.FileExtension ) );
            World.Instance.LoadCampaign( Buffer );
        }
    }
}
