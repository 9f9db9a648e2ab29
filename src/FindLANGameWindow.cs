using System;

/// <summary>
/// Lists the games that answered the LAN discovery.
/// </summary>
public class FindLANGameWindow : AbstractZenmevelWindow
{
    public static FindLANGameWindow Instance = new FindLANGameWindow();

    private FindLANGameWindow()
    {
    }

    public void ClearServers()
    {
        throw new NotImplementedException( "[multiplayer]" );
    }

    public void ShowFoundServer( string Address, string Name )
    {
        throw new NotImplementedException( "[multiplayer]" );
    }

    public void UpdateMessageColor()
    {
        throw new NotImplementedException( "[multiplayer]" );
    }

    public void StopDiscovery()
    {
        throw new NotImplementedException( "[multiplayer]" );
    }
}
