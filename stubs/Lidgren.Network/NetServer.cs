// Stand-in for Lidgren.Network (a networking library): the server end. It listens on the configured port of this
// machine for connections and answers discovery there.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Lidgren.Network
{
    public class NetServer : NetPeer
    {
        /// <summary>The connected clients, as of the last status change read.</summary>
        public readonly List<NetConnection> Connections = new List<NetConnection>();
        private readonly List<NetConnection> open = new List<NetConnection>();
        private TcpListener listener;
        private UdpClient discovery;

        public NetServer( NetConfiguration config ) : base( config ) { }

        public void Start()
        {
            // This binds a TCP listener to loopback only. Lidgren carries its traffic over UDP, so
            // this stub accepts clients only from the same machine.
            this.listener = new TcpListener( IPAddress.Loopback, this.Configuration.Port );
            this.listener.Start();
            this.discovery = new UdpClient( new IPEndPoint( IPAddress.Loopback, this.Configuration.Port ) );
            TcpListener listening = this.listener;
            UdpClient answering = this.discovery;
            new Thread( () => this.Accept( listening ) ) { IsBackground = true }.Start();
            new Thread( () => this.AnswerDiscovery( answering, (IPEndPoint)listening.LocalEndpoint ) ) { IsBackground = true }.Start();
        }

        /// <summary>Sender is the connection the message came from.</summary>
        public bool ReadMessage( NetBuffer intoBuffer, out NetMessageType type, out NetConnection sender )
        {
            return this.TakeMessage( intoBuffer, out type, out sender );
        }

        /// <summary>
        /// The channel argument is ignored here, as it is in SendToAll. Every message goes down the
        /// same TCP stream, whereas Lidgren uses the channel to choose reliability and ordering.
        /// </summary>
        public void SendMessage( NetBuffer data, NetConnection recipient, NetChannel channel )
        {
            recipient.SendData( data );
        }

        public void SendToAll( NetBuffer data, NetChannel channel )
        {
            foreach ( NetConnection connection in this.Connections )
                connection.SendData( data );
        }

        /// <summary>Stops listening and disconnects every client with reason.</summary>
        public override void Shutdown( string reason )
        {
            if ( this.listener == null )
                return;
            this.listener.Stop();
            if ( this.discovery != null )
                this.discovery.Close();
            this.listener = null;
            this.discovery = null;
            List<NetConnection> closing;
            lock ( this.open )
                closing = new List<NetConnection>( this.open );
            foreach ( NetConnection connection in closing )
                connection.Disconnect( reason );
        }

        internal override void Closed( NetConnection connection )
        {
            lock ( this.open )
                this.open.Remove( connection );
        }

        protected override void StatusRead( NetConnection connection )
        {
            if ( connection.Status == NetConnectionStatus.Connected )
                this.Connections.Add( connection );
            else
                this.Connections.Remove( connection );
        }

        private void Accept( TcpListener listening )
        {
            while ( true )
            {
                TcpClient client;
                try
                {
                    client = listening.AcceptTcpClient();
                }
                catch ( Exception )
                {
                    return; // stopped
                }
                lock ( this.open )
                    this.open.Add( new NetConnection( this, client, (IPEndPoint)client.Client.RemoteEndPoint, false ) );
            }
        }

        /// <summary>Answers each request carrying this server's application identifier with its endpoint.</summary>
        private void AnswerDiscovery( UdpClient answering, IPEndPoint endpoint )
        {
            NetBuffer answer = new NetBuffer();
            answer.Write( endpoint );
            byte[] answerBytes = answer.ToArray();
            while ( true )
            {
                IPEndPoint from = null;
                try
                {
                    NetBuffer request = new NetBuffer();
                    request.Set( answering.Receive( ref from ) );
                    if ( request.ReadString() == this.Configuration.ApplicationIdentifier )
                        answering.Send( answerBytes, answerBytes.Length, from );
                }
                catch ( ObjectDisposedException )
                {
                    return;
                }
                catch ( Exception )
                {
                    if ( answering.Client == null )
                        return;
                }
            }
        }
    }
}
