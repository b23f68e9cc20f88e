using System;

namespace Adobe.Libraries.SocketService
{
    /// <summary>
    /// The state of one connection between receive operations: the message prefix and body read
    /// so far, and the reply still to send.
    /// </summary>
    class DataHoldingUserToken : AsyncUserToken
    {
        public DataHoldingUserToken(Int32 tokenId, Int32 receivePrefixLength)
        {
            TokenId = tokenId;
            byteArrayForPrefix = new byte[receivePrefixLength];
            theDataHolder = new DataHolder();
        }

        public Int32 TokenId { get; private set; }

        internal DataHolder theDataHolder;

        // Message prefix: the announced length of the message that follows.
        internal byte[] byteArrayForPrefix;
        internal Int32 receivedPrefixBytesDoneCount;
        internal Int32 recPrefixBytesDoneThisOp;
        internal Int32 lengthOfCurrentIncomingMessage;

        // Message body.
        internal Int32 receiveMessageOffset;
        internal Int32 receivedMessageBytesDoneCount;

        // Reply.
        internal byte[] dataToSend;
        internal Int32 sendBytesRemainingCount;
        internal Int32 bytesSentAlreadyCount;

        // A Flash policy request read so far, up to its zero byte.
        internal System.Text.StringBuilder policyRequest;

        /// <summary>
        /// Ready for the next message on the same connection.
        /// </summary>
        internal void Reset()
        {
            receivedPrefixBytesDoneCount = 0;
            recPrefixBytesDoneThisOp = 0;
            lengthOfCurrentIncomingMessage = 0;
            receivedMessageBytesDoneCount = 0;
            theDataHolder = new DataHolder();
        }
    }
}
