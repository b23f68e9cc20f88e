using System.Net;

namespace Adobe.Libraries.SocketService
{
    // This class is used for transferring received data 
    // to a thread where the data can be processed.
    public class DataHolder
    {
        // Holds the main info for what was received by the socket.
        internal byte[] dataMessageReceived;
        internal int receivedTransMissionId;
        internal int sessionId;
        /// <summary>
        /// None of these fields is initialized here. remoteEndpoint stays null until it is
        /// assigned.
        /// </summary>
        internal EndPoint remoteEndpoint;
    }
}
