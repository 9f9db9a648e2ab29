/// <summary>
/// Searches this network for hosts each time it opens and lists those that answer; clicking one
/// joins it. The address and port boxes join any host; the first host found fills in the address.
/// </summary>
public class FindLANGameWindow : AbstractZenmevelWindow
{
    public static FindLANGameWindow Instance = new FindLANGameWindow();

    private ZenmevelLabel lblMessage;
    private ZenmevelButtonTextlineSet lstServers;
    private ZenmevelTextbox txtAddress;
    private ZenmevelTextbox txtPort;
    /// <summary>
    /// Counts hosts found since the last ClearServers; StopDiscovery reports this number.
    /// </summary>
    private int serversFound = 0;
    /// <summary>
    /// Flips on each UpdateMessageColor call, so the message alternates between grey and normal
    /// text.
    /// </summary>
    private bool isMessageDimmed = false;

    private FindLANGameWindow()
    {
        AllowsKeyboardNavigation = true;
    }

    protected override void SubclassInit()
    {
        lblMessage = AddLabel( 400, 24, "" );
        lstServers = AddButtonTextlineSet( 400, 160, null, delegate( TextLine Line, bool IsDoubleClick, bool IsRightClick )
        {
            // A listed host is always joined on the port from the game settings, not the port in
            // the box. The line's Tag carries the address stored by ShowFoundServer.
            this.Join( (string)Line.Tag, Game.Instance.GameSettings.NetworkPort.ToString() );
        } );
        BeginRow();
        txtAddress = AddTextbox( 290, 26, "" );
        txtPort = AddTextbox( 106, 26, "" );
        EndRow();
        BeginRow();
        ZenmevelButton btnJoin = AddButton( 132, 30, Language.Current.GetValue( "FindLANGame_Join" ),
            delegate( bool WasRightClick ) { this.Join( txtAddress.GetText(), txtPort.GetText() ); } );
        ZenmevelButton btnSearch = AddButton( 132, 30, Language.Current.GetValue( "FindLANGame_SearchAgain" ),
            delegate( bool WasRightClick ) { NetworkClientWrapper.Instance.StartServerDiscovery(); } );
        ZenmevelButton btnBack = AddButton( 132, 30, Language.Current.GetValue( "Back" ),
            delegate( bool WasRightClick ) { this.ShouldBeDrawnNextGUIFrame = false; } );
        EndRow();
        SetFromControls();
        KeyboardNavigationMap = WindowKeyNavigationMap.Create();
        KeyboardNavigationMap.AddControl( btnJoin, 0, 0, 1, 1, true );
        KeyboardNavigationMap.AddControl( btnSearch, 1, 0, 1, 1, false );
        KeyboardNavigationMap.AddControl( btnBack, 2, 0, 1, 1, false );
        // Back is the CancelControl, so the cancel key closes the window the same way.
        CancelControl = btnBack;
    }

    protected override void SubclassPreShow()
    {
        // Each opening resets the port box to the configured port and starts a new search.
        txtPort.SetText( Game.Instance.GameSettings.NetworkPort.ToString() );
        NetworkClientWrapper.Instance.StartServerDiscovery();
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return base.SubclassPreRender();
    }


    public void ClearServers()
    {
        // Init runs before lstServers and lblMessage are used, since they are assigned only in
        // SubclassInit.
        Init();
        lstServers.ClearItems();
        serversFound = 0;
        lblMessage.SetText( Language.Current.GetValue( "FindLANGame_Searching" ), BitmapFontType.MirForParagraphs, 14 );
    }

    public void ShowFoundServer( string Address, string Name )
    {
        serversFound++;
        // A named host shows as the name followed by the address in brackets, and an unnamed one
        // as the bare address. Example: Name "Base" and Address "A" show "Base (A)".
        lstServers.AddItem( new TextLine( Name == "" ? Address : Name + " (" + Address + ")", BitmapFontType.MirForParagraphs, 14, ColorMath.White, Address ) );
        // Only an empty address box is filled, so the first host found sets it and later hosts or
        // typed text are left alone.
        if ( txtAddress.GetText() == "" )
            txtAddress.SetText( Address );
    }

    /// <summary>Blinks the message while the search runs.</summary>
    public void UpdateMessageColor()
    {
        isMessageDimmed = !isMessageDimmed;
        lblMessage.SetText( ( isMessageDimmed ? "[#999999]" : "" ) + Language.Current.GetValue( "FindLANGame_Searching" ), BitmapFontType.MirForParagraphs, 14 );
    }

    public void StopDiscovery()
    {
        // Clears the discovery flag, then replaces the blinking message with the number of hosts
        // found.
        NetworkClientWrapper.Instance.IsDiscovering = false;
        lblMessage.SetText( string.Format( Language.Current.GetValue( "FindLANGame_FoundThisMany" ), serversFound ), BitmapFontType.MirForParagraphs, 14 );
    }

    private void Join( string Address, string Port )
    {
        int PortNumber;
        // A port that does not parse as an int keeps the window open with an error message and
        // starts no connection.
        if ( !int.TryParse( Port, out PortNumber ) )
        {
            lblMessage.SetText( Language.Current.GetValue( "FindLANGame_PortIsNotANumber" ), BitmapFontType.MirForParagraphs, 14 );
            return;
        }
        // The window is hidden before the status window and the connection attempt start.
        ShouldBeDrawnNextGUIFrame = false;
        ConnectionStatusWindow.Instance.SetStatus( string.Format( Language.Current.GetValue( "ConnectingTo" ), Address + ":" + PortNumber ) );
        NetworkClientWrapper.Instance.ConnectClient( Address, PortNumber );
    }
}
