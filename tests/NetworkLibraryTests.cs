using System;
using System.Diagnostics;
using System.Net;
using Lidgren.Network;
using Xunit;

public class NetworkLibraryTests
{
    private static bool WaitFor( Func<bool> condition )
    {
        Stopwatch watch = Stopwatch.StartNew();
        while ( !condition() )
        {
            if ( watch.Elapsed.TotalSeconds > 10 )
                return false;
            System.Threading.Thread.Sleep( 10 );
        }
        return true;
    }

    [Fact]
    public void ClientFindsConnectsSendsLargeMessagesInOrderAndSeesTheDisconnect()
    {
        NetConfiguration config = new NetConfiguration( "bionic" );
        config.Port = 31717;
        NetServer server = new NetServer( config );
        server.Start();
        NetClient client = new NetClient( new NetConfiguration( "bionic" ) );
        NetBuffer clientBuffer = client.CreateBuffer();
        NetBuffer serverBuffer = server.CreateBuffer();
        NetMessageType type;
        NetConnection sender;
        try
        {
            client.DiscoverLocalServers( config.Port, 1f, 5f );
            Assert.True( WaitFor( () => client.ReadMessage( clientBuffer, out type ) && type == NetMessageType.ServerDiscovered ) );
            IPEndPoint found = clientBuffer.ReadIPEndPoint();
            Assert.Equal( config.Port, found.Port );

            client.Start();
            client.Connect( found );
            Assert.True( WaitFor( () => client.ReadMessage( clientBuffer, out type ) && client.Status == NetConnectionStatus.Connected ) );
            Assert.True( WaitFor( () => server.ReadMessage( serverBuffer, out type, out sender ) && server.Connections.Count == 1 ) );

            string big = new string( 'x', 70000 ) + "end";
            for ( byte i = 0; i < 3; i++ )
            {
                NetBuffer message = new NetBuffer();
                message.Write( i );
                message.Write( i + big );
                client.SendMessage( message, NetChannel.ReliableInOrder1 );
            }
            for ( byte i = 0; i < 3; i++ )
            {
                Assert.True( WaitFor( () => server.ReadMessage( serverBuffer, out type, out sender ) ) );
                Assert.Equal( i, serverBuffer.ReadByte() );
                Assert.Equal( i + big, serverBuffer.ReadString() );
            }

            server.Connections[0].Disconnect( "kicked" );
            Assert.True( WaitFor( () => client.ReadMessage( clientBuffer, out type ) && type == NetMessageType.StatusChanged ) );
            Assert.Equal( "kicked", clientBuffer.ReadString() );
            Assert.Equal( NetConnectionStatus.Disconnected, client.Status );
        }
        finally
        {
            client.Shutdown( "" );
            server.Shutdown( "" );
        }
    }
}
