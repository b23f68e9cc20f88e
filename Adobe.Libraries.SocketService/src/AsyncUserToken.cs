using System.Net.Sockets;

namespace Adobe.Libraries.SocketService
{
    // This class is used for the user token that the server
    // will set on a SocketAsyncEventArgs object.   
    class AsyncUserToken
    {
        /// <summary>
        /// Socket object that we can do BeginSend and BeginReceive on.
        /// </summary>
        private Socket m_socket;

        /// <summary>
        /// Constructor method for AsyncUserToken.
        /// </summary>
        public AsyncUserToken() : this(null)
        {
        }

        /// <summary>
        /// Constructor method for AsyncUserToken setting the Socket object.
        /// </summary>
        public AsyncUserToken(Socket socket)
        {   
            m_socket = socket;                  
        }

        /// <summary>
        /// Null when built with the parameterless constructor, until assigned through this
        /// property.
        /// </summary>
        public Socket Socket
        {
            get {return m_socket;  }
            set {m_socket = value; }
        }       
    }
}
