/// <summary>
/// A modal popup asking for a line of text. OK hands the text to the delegate, and the popup closes
/// only if the delegate accepts it; Cancel or the cancel key closes it and runs the cancel delegate.
/// </summary>
public class TextboxInputPopup : AbstractZenmevelWindow
{
    /// <summary>
    /// A single shared popup. Each Show replaces the delegates set by the previous Show.
    /// </summary>
    public static TextboxInputPopup Instance = new TextboxInputPopup();

    private ZenmevelLabel label;
    private ZenmevelTextbox txtInput;
    private ZenmevelButton btnOK;
    private ZenmevelButton btnCancel;
    private ZenmevelProcessStringInputDelegate okDelegate = null;
    private ZenmevelButtonClickDelegate cancelDelegate = null;

    private TextboxInputPopup()
    {
        IsPopupAndShouldPreventOtherInput = true;
        IsPaletteStyleWindow = true;
        this.DrawLayer = DrawLayer.GUI_LesserPopups2;
        AllowsKeyboardNavigation = true;
    }

    protected override void SubclassInit()
    {
        // Controls are laid out in the order they are added: the label, the textbox under it, then
        // OK and Cancel side by side in one row.
        label = AddLabel( 400, 40, "", BitmapFontType.MirForParagraphs, 14 );
        txtInput = AddTextbox( 400, 26, "" );
        BeginRow();
        btnOK = AddButton( 198, 30, Language.Current.GetValue( "OK" ), this.HandleOKClick );
        // Setting CancelControl is what routes the cancel key to HandleCancelClick, the same path
        // as clicking Cancel.
        CancelControl = btnCancel = AddButton( 198, 30, Language.Current.GetValue( "Cancel" ), this.HandleCancelClick );
        EndRow();
        SetFromControls();
        KeyboardNavigationMap = WindowKeyNavigationMap.Create();
        // OK sits at column 0 and Cancel at column 1, both in row 0 of the keyboard grid.
        KeyboardNavigationMap.AddControl( btnOK, 0, 0, 1, 1, true );
        KeyboardNavigationMap.AddControl( btnCancel, 1, 0, 1, 1, false );
    }

    /// <summary>
    /// With OmitMouseSupport the buttons answer only the keyboard.
    /// </summary>
    public void Show( string Instructions, string InitialText, ZenmevelProcessStringInputDelegate OkClicked, ZenmevelButtonClickDelegate CancelClicked,
                      bool OmitMouseSupport )
    {
        Init();
        label.SetText( Instructions, BitmapFontType.MirForParagraphs, 14 );
        txtInput.SetText( InitialText );
        okDelegate = OkClicked;
        cancelDelegate = CancelClicked;
        btnOK.OmitMouseSupport = btnCancel.OmitMouseSupport = OmitMouseSupport;
        // Keyboard focus goes back to OK (column 0, row 0) on every showing, wherever it was left
        // last time.
        KeyboardNavigationMap.SetColumnManually( 0 );
        KeyboardNavigationMap.SetRowManually( 0 );
        ShouldBeDrawnNextGUIFrame = true;
        // Gives the textbox text focus at once, so typing goes into it without a click first.
        ZenmevelGUIManager.Instance.ActiveTextbox = txtInput;
    }

    protected override bool SubclassPreRender()
    {
        // The window is recentred before every draw, so it stays centred whatever size it has.
        CenterWindow();
        return base.SubclassPreRender();
    }

    private void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
        // Only clears the active textbox if it is still this one, so focus another window has
        // taken is left alone.
        if ( ZenmevelGUIManager.Instance.ActiveTextbox == txtInput )
            ZenmevelGUIManager.Instance.ActiveTextbox = null;
    }

    private void HandleOKClick( bool WasRightClick )
    {
        // A null delegate closes at once. A delegate that returns false keeps the popup open with
        // the typed text intact.
        if ( okDelegate == null || okDelegate( txtInput.GetText() ) )
            Close();
    }

    private void HandleCancelClick( bool WasRightClick )
    {
        // Closing comes before the cancel delegate runs, so a delegate that calls Show again
        // leaves the popup visible rather than having it hidden straight afterwards.
        Close();
        if ( cancelDelegate != null )
            cancelDelegate( WasRightClick );
    }
}
