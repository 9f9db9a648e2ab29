// Stand-in for Lidgren.Network (a networking library): one connection, over a loopback TCP stream. Each message is
// a frame of its length, its kind and its bytes, so any size arrives whole and in order.
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Lidgren.Network
{
    public sealed class NetConnection
    {
        private enum Frame : byte { Hello, Welcome, Reject, Data, Bye, Ping, Pong }

        public readonly IPEndPoint RemoteEndpoint;
        public readonly NetStatistics Statistics = new NetStatistics();
        private readonly NetPeer peer;
        private readonly TcpClient socket;
        private readonly object sendLock = new object();
        private readonly object stateLock = new object();
        private NetworkStream stream;
        private Timer pinger;
        private bool announced;
        private volatile bool closed;

        /// <summary>Changes when the game reads the StatusChanged message that tells of it.</summary>
        public NetConnectionStatus Status { get; internal set; }

        /// <summary>Seconds, averaged over the pings each end sends every second.</summary>
        public float AverageRoundtripTime { get; private set; }

        /// <summary>A client's connection announces its end always; a server's once it was announced connected.</summary>
        internal NetConnection( NetPeer peer, TcpClient socket, IPEndPoint remoteEndpoint, bool isClient )
        {
            this.peer = peer;
            this.socket = socket;
            this.RemoteEndpoint = remoteEndpoint;
            this.Status = NetConnectionStatus.Connecting;
            this.announced = isClient;
            socket.SendBufferSize = peer.Configuration.SendBufferSize;
            socket.NoDelay = true;
            new Thread( () => this.Receive( isClient ) ) { IsBackground = true }.Start();
        }

        /// <summary>Tells the other end why, then closes.</summary>
        public void Disconnect( string reason )
        {
            this.Send( Frame.Bye, NetBuffer.FromString( reason ) );
            this.Close( reason );
        }

        internal void SendData( NetBuffer data )
        {
            this.Send( Frame.Data, data.ToArray() );
        }

        private void Receive( bool isClient )
        {
            string reason = null;
            try
            {
                if ( isClient )
                    this.socket.Connect( this.RemoteEndpoint );
                lock ( this.sendLock )
                    this.stream = this.socket.GetStream();
                if ( isClient )
                    this.Send( Frame.Hello, NetBuffer.FromString( this.peer.Configuration.ApplicationIdentifier ) );
                byte[] header = new byte[5];
                while ( reason == null )
                {
                    this.stream.ReadExactly( header, 0, 5 );
                    byte[] payload = new byte[BitConverter.ToInt32( header, 0 )];
                    this.stream.ReadExactly( payload, 0, payload.Length );
                    this.Statistics.AddReceived( 5 + payload.Length );
                    this.peer.Statistics.AddReceived( 5 + payload.Length );
                    reason = this.Handle( (Frame)header[4], payload );
                }
            }
            catch ( Exception e )
            {
                reason = ( this.stream == null ? "Could not connect: " : "Connection lost: " ) + e.Message;
            }
            this.Close( reason );
            this.socket.Close();
        }

        /// <summary>Returns null to go on reading, or why the connection ends.</summary>
        private string Handle( Frame kind, byte[] payload )
        {
            NetBuffer buffer = new NetBuffer();
            buffer.Set( payload );
            switch ( kind )
            {
                case Frame.Hello:
                    if ( buffer.ReadString() != this.peer.Configuration.ApplicationIdentifier )
                    {
                        this.Send( Frame.Reject, NetBuffer.FromString( "Wrong application identifier" ) );
                        return "Rejected";
                    }
                    this.Send( Frame.Welcome, new byte[0] );
                    this.Connected();
                    return null;
                case Frame.Welcome:
                    this.Connected();
                    return null;
                case Frame.Reject:
                    string rejection = buffer.ReadString();
                    this.peer.Enqueue( NetMessageType.ConnectionRejected, payload, this, this.Status );
                    return rejection;
                case Frame.Data:
                    lock ( this.stateLock )
                        if ( !this.closed )
                            this.peer.Enqueue( NetMessageType.Data, payload, this, this.Status );
                    return null;
                case Frame.Bye:
                    return buffer.ReadString();
                case Frame.Ping:
                    // Answered off this thread, which must never wait on a send.
                    ThreadPool.QueueUserWorkItem( state => this.Send( Frame.Pong, payload ) );
                    return null;
                default:
                    float sample = ( Stopwatch.GetTimestamp() - BitConverter.ToInt64( payload, 0 ) ) / (float)Stopwatch.Frequency;
                    this.AverageRoundtripTime = this.AverageRoundtripTime == 0 ? sample : this.AverageRoundtripTime * 0.7f + sample * 0.3f;
                    return null;
            }
        }

        private void Connected()
        {
            lock ( this.stateLock )
            {
                if ( this.closed )
                    return;
                this.announced = true;
                this.peer.Enqueue( NetMessageType.StatusChanged, NetBuffer.FromString( "Connected" ), this, NetConnectionStatus.Connected );
                this.pinger = new Timer( state => this.Send( Frame.Ping, BitConverter.GetBytes( Stopwatch.GetTimestamp() ) ), null, 0, 1000 );
            }
        }

        /// <summary>
        /// Stops sending and announces the end. The socket stays open for reading until the other
        /// end has closed too, so that nothing sent before is lost.
        /// </summary>
        internal void Close( string reason )
        {
            lock ( this.stateLock )
            {
                if ( this.closed )
                    return;
                this.closed = true;
                if ( this.announced )
                    this.peer.Enqueue( NetMessageType.StatusChanged, NetBuffer.FromString( reason ), this, NetConnectionStatus.Disconnected );
            }
            if ( this.pinger != null )
                this.pinger.Dispose();
            try
            {
                this.socket.Client.Shutdown( SocketShutdown.Send );
            }
            catch ( Exception )
            {
                // not connected yet: nothing to end
            }
            this.peer.Closed( this );
        }

        /// <summary>
        /// Each message is written to one TCP stream here, so the stream alone keeps messages whole
        /// and in order. Lidgren itself sends UDP datagrams and handles acknowledgement and
        /// resending on its own channels.
        /// </summary>
        private void Send( Frame kind, byte[] payload )
        {
            byte[] header = new byte[5];
            BitConverter.TryWriteBytes( header, payload.Length );
            header[4] = (byte)kind;
            lock ( this.sendLock )
            {
                if ( this.closed || this.stream == null )
                    return;
                try
                {
                    this.stream.Write( header, 0, 5 );
                    this.stream.Write( payload, 0, payload.Length );
                }
                catch ( Exception )
                {
                    return; // the receiving thread reports the lost connection
                }
            }
            this.Statistics.AddSent( 5 + payload.Length );
            this.peer.Statistics.AddSent( 5 + payload.Length );
        }
    }
}
