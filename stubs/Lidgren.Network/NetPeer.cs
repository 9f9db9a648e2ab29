// Stand-in for Lidgren.Network (a networking library): what client and server share. Socket threads only queue
// what arrives; the game takes it from the queue with ReadMessage on its own thread.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Lidgren.Network
{
    public class NetStatistics
    {
        public long BytesSent;
        public long BytesReceived;

        internal void AddSent( int count ) { Interlocked.Add( ref this.BytesSent, count ); }
        internal void AddReceived( int count ) { Interlocked.Add( ref this.BytesReceived, count ); }
    }

    public abstract class NetPeer : IDisposable
    {
        private struct Incoming
        {
            public NetMessageType Type;
            public byte[] Data;
            public NetConnection Sender;
            public NetConnectionStatus Status;
        }

        public readonly NetConfiguration Configuration;
        public readonly NetStatistics Statistics = new NetStatistics();
        /// <summary>Kept as set: delivery here is never delayed, lost or doubled.</summary>
        public float SimulatedMinimumLatency;
        public float SimulatedLatencyVariance;
        public float SimulatedLoss;
        public float SimulatedDuplicates;
        private readonly ConcurrentQueue<Incoming> received = new ConcurrentQueue<Incoming>();

        protected NetPeer( NetConfiguration config )
        {
            this.Configuration = config;
        }

        public NetBuffer CreateBuffer()
        {
            return new NetBuffer();
        }

        public string GetStatisticsString( NetConnection connection )
        {
            return "Round trip " + (int)( connection.AverageRoundtripTime * 1000 ) + " ms, " + connection.Statistics.BytesSent +
                   " bytes sent, " + connection.Statistics.BytesReceived + " bytes received";
        }

        public abstract void Shutdown( string reason );

        public void Dispose()
        {
            this.Shutdown( "" );
        }

        internal void Enqueue( NetMessageType type, byte[] data, NetConnection sender, NetConnectionStatus status )
        {
            this.received.Enqueue( new Incoming { Type = type, Data = data, Sender = sender, Status = status } );
        }

        /// <summary>Called on a socket thread when a connection has closed.</summary>
        internal virtual void Closed( NetConnection connection ) { }

        /// <summary>Called on the game's thread as a status change is read.</summary>
        protected virtual void StatusRead( NetConnection connection ) { }

        /// <summary>
        /// Takes the oldest waiting message into intoBuffer; false when none waits. Reading a
        /// StatusChanged message is what sets the sender's Status.
        /// </summary>
        protected bool TakeMessage( NetBuffer intoBuffer, out NetMessageType type, out NetConnection sender )
        {
            Incoming message;
            if ( !this.received.TryDequeue( out message ) )
            {
                type = NetMessageType.Data;
                sender = null;
                return false;
            }
            if ( message.Type == NetMessageType.StatusChanged )
            {
                message.Sender.Status = message.Status;
                this.StatusRead( message.Sender );
            }
            intoBuffer.Set( message.Data );
            type = message.Type;
            sender = message.Sender;
            return true;
        }
    }
}
