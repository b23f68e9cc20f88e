using System;
using System.Net;

namespace Adobe.Libraries.SocketService
{
    /// <summary>
    /// The values the socket server is built with; AsyncSocketServer passes them in this order.
    /// </summary>
    public class SocketServerSettings
    {
        public SocketServerSettings(Int32 maxConnections, Int32 excessSaeaObjectsInPool, Int32 backlog, Int32 maxSimultaneousAcceptOps,
            Int32 receivePrefixLength, Int32 bufferSize, Int32 sendPrefixLength, Int32 opsToPreAlloc, IPEndPoint localEndPoint)
        {
            MaxConnections = maxConnections;
            NumberOfSaeaForRecSend = maxConnections + excessSaeaObjectsInPool;
            Backlog = backlog;
            MaxAcceptOps = maxSimultaneousAcceptOps;
            ReceivePrefixLength = receivePrefixLength;
            BufferSize = bufferSize;
            SendPrefixLength = sendPrefixLength;
            OpsToPreAllocate = opsToPreAlloc;
            LocalEndPoint = localEndPoint;
        }

        public Int32 MaxConnections { get; private set; }
        public Int32 NumberOfSaeaForRecSend { get; private set; }
        public Int32 Backlog { get; private set; }
        public Int32 MaxAcceptOps { get; private set; }
        public Int32 ReceivePrefixLength { get; private set; }
        public Int32 BufferSize { get; private set; }
        public Int32 SendPrefixLength { get; private set; }
        public Int32 OpsToPreAllocate { get; private set; }
        public IPEndPoint LocalEndPoint { get; private set; }
    }
}
