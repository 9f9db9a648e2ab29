using System;

/// <summary>
/// The host's end of LAN multiplayer: listens on GameSettings.NetworkPort and exchanges the
/// game's messages (a NetworkMessageType byte and a string) with the connected clients.
/// </summary>
public class NetworkServerWrapper
{
    public static readonly NetworkServerWrapper Instance = new NetworkServerWrapper();

    public bool IsServerRunning { get; private set; }

    public void SendPerConnectionIndexMessage( bool AlsoToHost, NetworkMessageType Type, string Message, int ConnectionIndex )
    {
        throw new NotImplementedException( "[multiplayer]" );
    }

    public void SendGlobalMessage( bool AlsoToHost, NetworkMessageType Type, string Message )
    {
        throw new NotImplementedException( "[multiplayer]" );
    }

    /// <summary>Nothing to do while the server is not running.</summary>
    public void ShutDown( bool IsExitingApplication )
    {
        if ( !this.IsServerRunning )
            return;
        throw new NotImplementedException( "[multiplayer]" );
    }

    public string GetPerformanceString()
    {
        throw new NotImplementedException( "[multiplayer]" );
    }
}
