using System.Linq;
using System.Text;
using System.Net.Sockets;



namespace Adobe.Libraries.SocketService
{
    class OutgoingDataPreparer
    {
        /// <summary>
        /// Contains required info for the response to whoever made a request.
        /// </summary>
        private DataHolder theDataHolder;

        /// <summary>
        /// Builds a cross-domain policy that lets any domain connect, but only to portNumber.
        /// </summary>
        internal void PreparePolicyFileResponse(SocketAsyncEventArgs e, DataHolder handledDataHolder, int portNumber)
        {            
            DataHoldingUserToken receiveSendToken = (DataHoldingUserToken)e.UserToken;
            theDataHolder = handledDataHolder;

            // Send a response to the file request.

            StringBuilder responseString = new StringBuilder();

            responseString.Append("<?xml version=\"1.0\"?>");
            responseString.Append("<cross-domain-policy>");
            responseString.Append("<site-control permitted-cross-domain-policies=\"master-only\"/>");
            responseString.Append("<allow-access-from domain=\"*\" to-ports=\"" + portNumber + "\"/>");
            responseString.Append("</cross-domain-policy>");
            // A Flash socket policy response ends with a zero byte. Without it the player keeps
            // waiting for the rest.
            responseString.Append((char)0);

            // Change the response string to a byte array.
            byte[] policyFileResponse = System.Text.Encoding.UTF8.GetBytes(responseString.ToString());

            // Assign back to its DataHoldingUserToken so it can be sent after this.           
            receiveSendToken.dataToSend = policyFileResponse;
            // The length is counted in UTF-8 bytes, not characters. The sent counter is reset so
            // sending starts at byte 0.
            receiveSendToken.sendBytesRemainingCount = policyFileResponse.Length;
            receiveSendToken.bytesSentAlreadyCount = 0;
        }
    }
}
