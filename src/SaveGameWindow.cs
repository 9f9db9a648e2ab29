using System;
using System.IO;

/// <summary>
/// Names and writes a save: a file per save in the per-user Saves folder, holding the world in its
/// serialized form (World.SerializeWorldMetadataTo).
/// </summary>
public class SaveGameWindow : AbstractZenmevelWindow
{
    public static SaveGameWindow Instance = new SaveGameWindow();
    public const string FileExtension = ".save";

    private ZenmevelTextbox txtSaveName;

    private SaveGameWindow()
    {
        this.IsPopupAndShouldPreventOtherInput = true;
        this.AllowsKeyboardNavigation = true;
    }

    public static string GetSaveFolder()
    {
        string Folder = Configuration.GetLocalApplicationDataFolder() + "Saves/";
        Directory.CreateDirectory( Folder );
        return Folder;
    }

    protected override void SubclassInit()
    {
        this.AddLabel( 400, 30, Language.Current.GetValue( "EscapeMen_SaveGame" ) );
        this.txtSaveName = this.AddTextbox( 400, 26, "" );
        this.BeginRow();
        ZenmevelButton btnSave = this.AddButton( 198, 30, Language.Current.GetValue( "EscapeMen_SaveGame" ), delegate( bool WasRightClick )
        {
            if ( this.txtSaveName.GetText() != "" )
                this.DoSave( this.txtSaveName.GetText(), false, false );
        } );
        ZenmevelButton btnCancel = this.AddButton( 198, 30, Language.Current.GetValue( "Cancel" ), delegate( bool WasRightClick ) { this.ShouldBeDrawnNextGUIFrame = false; } );
        this.EndRow();
        this.SetFromControls();
        this.KeyboardNavigationMap = WindowKeyNavigationMap.Create();
        this.KeyboardNavigationMap.AddControl( btnSave, 0, 0, 1, 1, true );
        this.KeyboardNavigationMap.AddControl( btnCancel, 1, 0, 1, 1, false );
        this.CancelControl = btnCancel;
    }

    /// <summary>Offers a name from the date and time, ready to be typed over.</summary>
    protected override void SubclassPreShow()
    {
        this.txtSaveName.SetText( Configuration.GetFormattedDateTimeStamp( DateTime.Now ) );
        ZenmevelGUIManager.Instance.ActiveTextbox = this.txtSaveName;
        this.SetFocus();
        this.KeyboardNavigationMap.SetColumnManually( 0 );
        this.KeyboardNavigationMap.SetRowManually( 0 );
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }


    /// <summary>
    /// Writes the world to the save of that name; an autosave does so without a message. Quitting
    /// afterwards goes back to the main menu.
    /// </summary>
    public void DoSave( string SaveName, bool IsAutosave, bool QuitAfterSaving )
    {
        using ( ZenmevelSerializationBuffer Buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer() )
        {
            World.Instance.SerializeWorldMetadataTo( Buffer, false );
            File.WriteAllText( GetSaveFolder() + SaveName + FileExtension, Buffer.ToString() );
        }
        if ( IsAutosave )
            Game.Instance.SecondsSinceLastIronmanAutosave = 0;
        else
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            ZenmevelGUIManager.Instance.AddLocalMessage( string.Format( Language.Current.GetValue( "GameSaved" ), SaveName ), ColorMath.White );
        }
        if ( QuitAfterSaving )
            EscapeMenu.HandleQuit( false );
    }
}
