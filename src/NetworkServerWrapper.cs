using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Lidgren.Network;

/// <summary>
/// The host's end of LAN multiplayer: listens on GameSettings.NetworkPort and exchanges the
/// game's messages (a NetworkMessageType byte and a string) with the connected clients. Each
/// connection gets the next connection index, not used again when hosting is turned off and on (a
/// disconnected account keeps its last one); -1 is the host itself.
/// </summary>
public class NetworkServerWrapper
{
    public static readonly NetworkServerWrapper Instance = new NetworkServerWrapper();

    private NetServer server;
    private NetBuffer buffer;
    /// <summary>Indexed by connection index; null once that connection is gone.</summary>
    private readonly List<NetConnection> connections = new List<NetConnection>();

    public bool IsServerRunning
    {
        get { return this.server != null; }
    }

    /// <summary>Listens and answers discovery; a port already in use is written to the error file.</summary>
    public void StartListening()
    {
        if ( this.IsServerRunning )
            return;
        // The identifier must be the one NetworkClientWrapper uses, or clients neither find nor join this host.
        NetConfiguration config = new NetConfiguration( "bionic" );
        config.Port = Game.Instance.GameSettings.NetworkPort;
        config.SendBufferSize = 128000;
        config.MaximumTransmissionUnit = Game.Instance.GameSettings.MaximumTransmissionUnit;
        NetServer starting = new NetServer( config );
        try
        {
            starting.Start();
        }
        catch ( SocketException e )
        {
            starting.Shutdown( "" );
            Configuration.WriteToErrorFile( "NetworkServerErrors.txt", "Server Start Error", e.ToString() );
            return;
        }
        this.server = starting;
        this.buffer = starting.CreateBuffer();
    }

    /// <summary>
    /// Reads all that arrived: a new connection is asked for its customer ID, data goes to
    /// Game.ServerReceivingData and a drop to Game.ServerHasDisconnectedClient.
    /// </summary>
    public void CheckServer()
    {
        NetMessageType type;
        NetConnection sender;
        while ( this.server != null && this.server.ReadMessage( this.buffer, out type, out sender ) )
        {
            int index = this.connections.IndexOf( sender );
            if ( type == NetMessageType.StatusChanged && sender.Status == NetConnectionStatus.Connected )
            {
                this.connections.Add( sender );
                this.SendPerConnectionIndexMessage( false, NetworkMessageType.C_ReceiveRequestForCustomerID, "", this.connections.Count - 1 );
            }
            else if ( index < 0 )
                continue; // dropped by the host already
            else if ( type == NetMessageType.StatusChanged )
                this.HandleDrop( index );
            else if ( type == NetMessageType.Data )
                Game.Instance.ServerReceivingData( index, (NetworkMessageType)this.buffer.ReadByte(), this.buffer.ReadString() );
        }
    }

    private void HandleDrop( int ConnectionIndex )
    {
        this.connections[ConnectionIndex] = null;
        PlayerAccount Account = World.Instance.GetPlayerAccountByConnectionIndex( ConnectionIndex );
        Game.Instance.ServerHasDisconnectedClient( Account == null ? -1 : Account.SlotOnServer, ConnectionIndex );
    }

    /// <summary>Ends one client's connection; nothing more is read from it.</summary>
    public void DropConnection( int ConnectionIndex, string Reason )
    {
        if ( ConnectionIndex < 0 || ConnectionIndex >= this.connections.Count || this.connections[ConnectionIndex] == null )
            return;
        this.connections[ConnectionIndex].Disconnect( Reason );
        this.connections[ConnectionIndex] = null;
    }

    /// <summary>
    /// Sends to one connection, gzipped where that is shorter, as ClientReceivingData reads it.
    /// AlsoToHost hands the message to the host's own ClientReceivingData as well.
    /// </summary>
    public void SendPerConnectionIndexMessage( bool AlsoToHost, NetworkMessageType Type, string Message, int ConnectionIndex )
    {
        if ( this.IsServerRunning && ConnectionIndex >= 0 && ConnectionIndex < this.connections.Count && this.connections[ConnectionIndex] != null )
            this.server.SendMessage( this.CreateMessage( Type, Message ), this.connections[ConnectionIndex], NetChannel.ReliableInOrder1 );
        if ( AlsoToHost )
            Game.Instance.ClientReceivingData( Type, Message );
    }

    public void SendGlobalMessage( bool AlsoToHost, NetworkMessageType Type, string Message )
    {
        if ( this.IsServerRunning )
            this.server.SendToAll( this.CreateMessage( Type, Message ), NetChannel.ReliableInOrder1 );
        if ( AlsoToHost )
            Game.Instance.ClientReceivingData( Type, Message );
    }

    private NetBuffer CreateMessage( NetworkMessageType Type, string Message )
    {
        NetBuffer Out = this.server.CreateBuffer();
        Out.Write( (byte)Type );
        Out.Write( Compressor.CompressStringGZip( Message, true ) );
        return Out;
    }

    /// <summary>Stops listening and drops every client. Nothing to do while the server is not running.</summary>
    public void ShutDown( bool IsExitingApplication )
    {
        if ( !this.IsServerRunning )
            return;
        this.server.Shutdown( IsExitingApplication ? "Application exiting" : "Host stopped" );
        this.server = null;
        for ( int i = 0; i < this.connections.Count; i++ )
        {
            if ( this.connections[i] != null )
                this.HandleDrop( i );
        }
    }

    public string GetPerformanceString()
    {
        if ( this.server == null )
            return "";
        string toReturn = this.server.Statistics.BytesReceived + "Bytes Rec, " + this.server.Statistics.BytesSent + "Bytes Sent";
        for ( int i = 0; i < this.connections.Count; i++ )
        {
            if ( this.connections[i] != null )
                toReturn += "\n" + i + ": " + this.server.GetStatisticsString( this.connections[i] );
        }
        return toReturn;
    }
}
