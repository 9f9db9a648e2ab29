// Stand-in for Lidgren.Network (a networking library): the kinds of received messages, connection states and
// delivery channels.
namespace Lidgren.Network
{
    public enum NetMessageType
    {
        Data,
        /// <summary>The buffer holds a reason; the sender's Status is the new state once this is read.</summary>
        StatusChanged,
        /// <summary>The buffer holds the server's reason.</summary>
        ConnectionRejected,
        /// <summary>The buffer holds the server's endpoint (ReadIPEndPoint).</summary>
        ServerDiscovered,
        /// <summary>Never sent by this replacement.</summary>
        DebugMessage,
        /// <summary>Never sent by this replacement.</summary>
        VerboseDebugMessage
    }

    public enum NetConnectionStatus
    {
        Disconnected,
        Connecting,
        Connected
    }

    public enum NetChannel
    {
        /// <summary>Each message arrives once, whole, and in the order sent.</summary>
        ReliableInOrder1
    }
}
