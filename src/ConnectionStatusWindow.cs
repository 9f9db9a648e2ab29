using System;

/// <summary>
/// Shows how a connection to a host is going.
/// </summary>
public class ConnectionStatusWindow : AbstractZenmevelWindow
{
    public static ConnectionStatusWindow Instance = new ConnectionStatusWindow();

    private ConnectionStatusWindow()
    {
    }

    public void SetStatus( string Status )
    {
        throw new NotImplementedException( "[multiplayer]" );
    }

    public void Close( bool ShowMainMenu )
    {
        throw new NotImplementedException( "[multiplayer]" );
    }
}
