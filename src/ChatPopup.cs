using UnityEngine;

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

    /// <summary>
    /// The game takes no keys while the chat line is open (Game.ShouldDisableInput), so it watches
    /// the confirm and cancel keys itself.
    /// </summary>
    public override void SubclassUpdateNonSim( bool ShouldBeDrawnNextGUIFrame )
    {
        if ( !ShouldBeDrawnNextGUIFrame )
            return;
        if ( WasPressed( KeyBind.Ingame_ConfirmOrAction2_UKB1 ) )
            Send();
        else if ( WasPressed( KeyBind.OpenMenuSlashCancel ) )
            Close();
    }

    private static bool WasPressed( KeyBind Bind )
    {
        KeyBindData Data = Game.Instance.GameSettings.Bindings.Bindings[Bind];
        return Input.GetKeyDown( Data.Key1 ) || Input.GetKeyDown( Data.Key2 );
    }
}
