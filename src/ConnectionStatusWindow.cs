/// <summary>
/// Shows how a connection to a host is going, or why the host refused it. Its button gives up and
/// goes back to the main menu; once the host's world is running the game closes it.
/// </summary>
public class ConnectionStatusWindow : AbstractZenmevelWindow
{
    public static ConnectionStatusWindow Instance = new ConnectionStatusWindow();

    private ZenmevelLabel lblStatus;

    private ConnectionStatusWindow()
    {
        IsPopupAndShouldPreventOtherInput = true;
        AllowsKeyboardNavigation = true;
        this.DrawLayer = DrawLayer.GUI_LesserPopups;
    }

    protected override void SubclassInit()
    {
        lblStatus = AddLabel( 400, 80, "", BitmapFontType.MirForParagraphs, 14 );
        ZenmevelButton btnCancel = AddButton( 400, 30, Language.Current.GetValue( "Cancel" ), delegate( bool WasRightClick )
        {
            Close( false );
            Game.QuitGameAndTransitionToMainMenu();
        } );
        SetFromControls();
        KeyboardNavigationMap = WindowKeyNavigationMap.Create();
        KeyboardNavigationMap.AddControl( btnCancel, 0, 0, 1, 1, true );
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>Shows the window with this text.</summary>
    public void SetStatus( string Status )
    {
        Init();
        lblStatus.SetText( Status, BitmapFontType.MirForParagraphs, 14 );
        ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>With ShowMainMenu the main menu comes back, unless a game is running by now.</summary>
    public void Close( bool ShowMainMenu )
    {
        ShouldBeDrawnNextGUIFrame = false;
        if ( ShowMainMenu && Game.Instance.RunStatus == RunStatus.GameStart )
            MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
    }
}
