// Stand-in for Lidgren.Network (a networking library): the client end. It connects to one server and finds servers
// listening on this machine.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Lidgren.Network
{
    public class NetClient : NetPeer
    {
        private UdpClient discovery;
        private readonly HashSet<string> serversFound = new HashSet<string>();

        public NetClient( NetConfiguration config ) : base( config ) { }

        /// <summary>Set by Connect, and kept after the connection ends.</summary>
        public NetConnection ServerConnection { get; private set; }

        public NetConnectionStatus Status
        {
            get { return this.ServerConnection == null ? NetConnectionStatus.Disconnected : this.ServerConnection.Status; }
        }

        /// <summary>Nothing to open ahead: Connect and DiscoverLocalServers open their own sockets.</summary>
        public void Start() { }

        /// <summary>Connects in the background: StatusChanged tells when it is Connected, or Disconnected on failure.</summary>
        public void Connect( IPEndPoint remoteEndpoint )
        {
            this.Disconnect( "" );
            this.ServerConnection = new NetConnection( this, new TcpClient( AddressFamily.InterNetwork ), remoteEndpoint, true );
        }

        public void Disconnect( string reason )
        {
            if ( this.ServerConnection != null )
                this.ServerConnection.Disconnect( reason );
        }

        public bool ReadMessage( NetBuffer intoBuffer, out NetMessageType type )
        {
            NetConnection sender;
            return this.TakeMessage( intoBuffer, out type, out sender );
        }

        public void SendMessage( NetBuffer data, NetChannel channel )
        {
            if ( this.ServerConnection != null )
                this.ServerConnection.SendData( data );
        }

        /// <summary>The server connection when it goes to remoteEndpoint, else null.</summary>
        public NetConnection GetConnection( IPEndPoint remoteEndpoint )
        {
            return this.ServerConnection != null && this.ServerConnection.RemoteEndpoint.Equals( remoteEndpoint ) ? this.ServerConnection : null;
        }

        /// <summary>
        /// Asks servers on this machine listening on serverPort every interval seconds, for duration
        /// seconds. Each server that answers is reported once per call, as a ServerDiscovered message.
        /// </summary>
        public void DiscoverLocalServers( int serverPort, float interval, float duration )
        {
            if ( this.discovery == null )
            {
                this.discovery = new UdpClient( new IPEndPoint( IPAddress.Loopback, 0 ) );
                UdpClient socket = this.discovery;
                new Thread( () => this.ReceiveAnswers( socket ) ) { IsBackground = true }.Start();
            }
            lock ( this.serversFound )
                this.serversFound.Clear();
            UdpClient sender = this.discovery;
            byte[] request = NetBuffer.FromString( this.Configuration.ApplicationIdentifier );
            IPEndPoint target = new IPEndPoint( IPAddress.Loopback, serverPort );
            int requests = Math.Max( 1, (int)( duration / interval ) );
            new Thread( () =>
            {
                for ( int i = 0; i < requests; i++ )
                {
                    try
                    {
                        sender.Send( request, request.Length, target );
                    }
                    catch ( Exception )
                    {
                        return; // shut down meanwhile
                    }
                    Thread.Sleep( (int)( interval * 1000 ) );
                }
            } ) { IsBackground = true }.Start();
        }

        public override void Shutdown( string reason )
        {
            this.Disconnect( reason );
            if ( this.discovery != null )
                this.discovery.Close();
            this.discovery = null;
        }

        private void ReceiveAnswers( UdpClient socket )
        {
            while ( true )
            {
                IPEndPoint from = null;
                byte[] answer;
                try
                {
                    answer = socket.Receive( ref from );
                }
                catch ( SocketException )
                {
                    if ( socket.Client == null )
                        return;
                    continue;
                }
                catch ( Exception )
                {
                    return; // closed meanwhile, as Shutdown does
                }
                lock ( this.serversFound )
                    if ( !this.serversFound.Add( from.ToString() ) )
                        continue;
                this.Enqueue( NetMessageType.ServerDiscovered, answer, null, NetConnectionStatus.Disconnected );
            }
        }
    }
}
