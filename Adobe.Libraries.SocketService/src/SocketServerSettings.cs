using System;
using System.Net;

namespace Adobe.Libraries.SocketService
{
    /// <summary>
    /// The values the socket server is built with; AsyncSocketServer passes them in this order.
    /// The pool sizes (excessSaeaObjectsInPool, opsToPreAlloc) and sendPrefixLength have no use
    /// here: Server gives each connection its own buffer and sends the policy reply unprefixed.
    /// </summary>
    public class SocketServerSettings
    {
        public SocketServerSettings(Int32 maxConnections, Int32 excessSaeaObjectsInPool, Int32 backlog, Int32 maxSimultaneousAcceptOps,
            Int32 receivePrefixLength, Int32 bufferSize, Int32 sendPrefixLength, Int32 opsToPreAlloc, IPEndPoint localEndPoint)
        {
            MaxConnections = maxConnections;
            Backlog = backlog;
            MaxAcceptOps = maxSimultaneousAcceptOps;
            ReceivePrefixLength = receivePrefixLength;
            BufferSize = bufferSize;
            LocalEndPoint = localEndPoint;
        }

        public Int32 MaxConnections { get; private set; }
        public Int32 Backlog { get; private set; }
        public Int32 MaxAcceptOps { get; private set; }
        public Int32 ReceivePrefixLength { get; private set; }
        public Int32 BufferSize { get; private set; }
        public IPEndPoint LocalEndPoint { get; private set; }
    }
}
