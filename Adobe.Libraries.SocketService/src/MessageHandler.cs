using System;


using System.Net.Sockets;

namespace Adobe.Libraries.SocketService
{
    /// <summary>
    /// Assembles a message that may arrive over several receive operations into one array of the
    /// announced length.
    /// </summary>
    class MessageHandler
    {
        /// <summary>
        /// This method is called by ProcessReceive in the middle of receiving a message.
        /// It reports whether this reception ends the message.
        /// </summary>
        /// <param name="receiveSendEventArgs"></param>
        /// <param name="receiveSendToken"></param>
        /// <param name="remainingBytesToProcess"></param>
        /// <returns></returns>
        public bool HandleMessage(
            SocketAsyncEventArgs receiveSendEventArgs,
            DataHoldingUserToken receiveSendToken,
            int remainingBytesToProcess)
        {
            // The array is allocated only on a message's first chunk, while no bytes have been
            // counted yet. Later chunks append to it.
            bool haveReceivedCompleteMessage = false;
            // The array for message "dataMessageReceived" will be kept       
            // in memory after being handled in separate thread.
            if (receiveSendToken.receivedMessageBytesDoneCount == 0)
            {
                if (AsyncSocketServer.watchProgramFlow)
                {
                    AsyncSocketServer.testWriter.WriteLine("MessageHandler, creating receive array " + receiveSendToken.TokenId);
                }
                receiveSendToken.theDataHolder.dataMessageReceived
                    = new byte[receiveSendToken.lengthOfCurrentIncomingMessage];
            }

            // Save the data received to the message byte array.
            // There is the same number of bytes in the message prefix as the value
            // of the prefix.  
            if (remainingBytesToProcess + receiveSendToken.receivedMessageBytesDoneCount
                == receiveSendToken.lengthOfCurrentIncomingMessage)
            {
                // Done plus remaining equals the length, so this chunk completes the message.
                // Example: length 100, 60 done and 40 remaining gives 100, and the 40 bytes are
                // copied at index 60.
                if (AsyncSocketServer.watchProgramFlow)
                {
                    AsyncSocketServer.testWriter.WriteLine("MessageHandler, length is right for " + receiveSendToken.TokenId);
                }

                System.Buffer.BlockCopy(receiveSendEventArgs.Buffer,
                    receiveSendToken.receiveMessageOffset,
                    receiveSendToken.theDataHolder.dataMessageReceived,
                    receiveSendToken.receivedMessageBytesDoneCount,
                    remainingBytesToProcess);

                // We need to do this because the received info will be
                // processed in another thread and meanwhile the contents
                // of e.Buffer will be altered before the processing thread
                // has a chance to do anything.

                haveReceivedCompleteMessage = true;
            }
            else if (remainingBytesToProcess + receiveSendToken.receivedMessageBytesDoneCount
                < receiveSendToken.lengthOfCurrentIncomingMessage)
            {
                // A complete message has not been received yet.
                // May end up here multiple times for a single buffer passed to the
                // messageHandler because we will have stopped and passed
                // a portion of the overall message to this method.
                if (AsyncSocketServer.watchProgramFlow) 
                {
                    // When done plus remaining exceeds the length, neither branch runs: nothing is
                    // copied and false is returned.
                    AsyncSocketServer.testWriter.WriteLine(" MessageHandler, length is short for " + receiveSendToken.TokenId);
                }

                System.Buffer.BlockCopy(receiveSendEventArgs.Buffer,
                                        receiveSendToken.receiveMessageOffset,
                                        receiveSendToken.theDataHolder.dataMessageReceived,
                                        receiveSendToken.receivedMessageBytesDoneCount,
                                        remainingBytesToProcess);

                // sets it to the start of the buffer
                receiveSendToken.receiveMessageOffset
                    = receiveSendToken.receiveMessageOffset - receiveSendToken.recPrefixBytesDoneThisOp;                

                // The count advances only on a partial chunk, and it becomes the destination index
                // for the next chunk. Example: length 100 and a first chunk of 60 leave 60 done.
                receiveSendToken.receivedMessageBytesDoneCount += remainingBytesToProcess;
            }

            return haveReceivedCompleteMessage;
        }
    } 
}
