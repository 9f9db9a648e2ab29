/// <summary>
/// The multiplayer chat line: what is typed goes out through Game.ComposeAndSendIngameChat when the
/// confirm key or Send is pressed; the cancel key closes it unsent.
/// </summary>
public class ChatPopup : AbstractZenmevelWindow
{
    public static ChatPopup Instance = new ChatPopup();

    private ChatPopup()
    {
        this.DrawLayer = DrawLayer.GUI_ChatPopup;
        this.AllowsKeyboardNavigation = true;
    }

    public ZenmevelTextbox txtInput = null;

    protected override void SubclassInit()
    {
        BeginRow();
        txtInput = AddTextbox( 400, 26, "" );
        AddButton( 100, 26, Language.Current.GetValue( "ChatPopup_Send" ), delegate( bool WasRightClick ) { this.Send(); } );
        EndRow();
        SetFromControls();
    }

    /// <summary>Opens with an empty line that takes the typing.</summary>
    public void Show()
    {
        Init();
        txtInput.SetText( "" );
        ShouldBeDrawnNextGUIFrame = true;
        ZenmevelGUIManager.Instance.ActiveTextbox = txtInput;
    }

    /// <summary>Low on the left, above the message log.</summary>
    protected override bool SubclassPreRender()
    {
        CenterBottomLeftWindow( 10, 200 );
        return base.SubclassPreRender();
    }

    private void Send()
    {
        Game.Instance.ComposeAndSendIngameChat( txtInput.GetText() );
        Close();
    }

    private void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
        if ( ZenmevelGUIManager.Instance.ActiveTextbox == txtInput )
            ZenmevelGUIManager.Instance.ActiveTextbox = null;
    }

    protected override bool CustomHandleKeyboard( KeyBind Bind )
    {
        if ( Bind == KeyBind.Ingame_ConfirmOrAction2_UKB1 )
            Send();
        else if ( Bind == KeyBind.OpenMenuSlashCancel )
            Close();
        else
            return false;
        return true;
    }
}
