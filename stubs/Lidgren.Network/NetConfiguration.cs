// Stand-in for Lidgren.Network (a networking library): the settings a peer is made with.
namespace Lidgren.Network
{
    public class NetConfiguration
    {
        /// <summary>Only peers made with the same identifier find and connect to each other.</summary>
        public readonly string ApplicationIdentifier;
        /// <summary>The port a server listens on, for connections and for discovery.</summary>
        public int Port;
        public int SendBufferSize = 131071;
        /// <summary>Kept as set: messages travel over a stream, so none is split by it.</summary>
        public int MaximumTransmissionUnit = 1400;

        public NetConfiguration( string applicationIdentifier )
        {
            this.ApplicationIdentifier = applicationIdentifier;
        }
    }
}
