/*
 * Runs a TCP listener that keeps MaxAcceptOps accept operations pending, each reusing its own
 * SocketAsyncEventArgs by going from StartAccept to ProcessAccept and back. Every accepted socket
 * is added to _connections, up to MaxConnections, and gets its own receive buffer and token.
 * ReceiveLoop and ProcessReceive then read that socket's bytes as one of two things: a Flash
 * policy request, which is answered at once before the socket is closed, or a series of
 * length-prefixed messages that are handed to MessageHandler. Each complete message is parsed by
 * ProcessMessage. Stop clears _listenSocket before it closes anything, so completions that arrive
 * afterwards see null and stop re-arming. _connections is only touched under its own lock, because
 * completions run on pool threads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Adobe.Libraries.Models.Services.Impl;
using Newtonsoft.Json;

namespace Adobe.Libraries.SocketService
{
    /// <summary>
    /// The local server that web games talk to. A connection either asks for the Flash socket
    /// policy ("&lt;policy-file-request/&gt;" and a zero byte), gets it and is closed, or sends game
    /// reports: each one a prefix of ReceivePrefixLength ASCII digits giving the length in bytes
    /// of the UTF-8 JSON FlashData that follows.
    /// </summary>
    class Server
    {
        /// <summary>
        /// This must match the text before the zero byte exactly; any other text closes the
        /// connection without a reply.
        /// </summary>
        private const string PolicyFileRequest = "<policy-file-request/>";
        private const string ManualAdd = "manual-add";
        private const string AutoAdd = "auto-add";

        private readonly SocketServerSettings _settings;
        private readonly MessageHandler _messageHandler = new MessageHandler();
        /// <summary>
        /// Holds every accepted socket that is still open, and is used as its own lock.
        /// CloseConnection removes a socket from it and Stop empties it.
        /// </summary>
        private readonly List<Socket> _connections = new List<Socket>();
        private Socket _listenSocket;
        /// <summary>
        /// Incremented with Interlocked because receives start on several pool threads, so the
        /// first token id is 1.
        /// </summary>
        private Int32 _nextTokenId;

        public Server(SocketServerSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// False when the end point cannot be bound, for example when another program holds the port.
        /// </summary>
        public bool Start()
        {
            // Calling Start a second time does nothing and reports success.
            if (_listenSocket != null)
            {
                return true;
            }
            Socket listenSocket = new Socket(_settings.LocalEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                listenSocket.Bind(_settings.LocalEndPoint);
                listenSocket.Listen(_settings.Backlog);
            }
            catch (SocketException)
            {
                // _listenSocket stays null here, so Start can be tried again later.
                listenSocket.Close();
                return false;
            }
            _listenSocket = listenSocket;
            // Each loop opens one accept chain that keeps itself going, so up to MaxAcceptOps
            // accepts wait at once; zero means no connection is ever accepted.
            for (int i = 0; i < _settings.MaxAcceptOps; i++)
            {
                SocketAsyncEventArgs acceptEventArgs = new SocketAsyncEventArgs();
                acceptEventArgs.UserToken = new AcceptOpUserToken(i);
                // Completed fires only when AcceptAsync reports that it will finish later;
                // StartAccept handles the cases that finish at once.
                acceptEventArgs.Completed += (sender, e) => ProcessAccept(e);
                StartAccept(acceptEventArgs);
            }
            return true;
        }

        public void Stop()
        {
            // The field is cleared first so that ProcessAccept and StartAccept see null and do not
            // start a new accept on a socket that is being closed.
            Socket listenSocket = _listenSocket;
            _listenSocket = null;
            if (listenSocket != null)
            {
                listenSocket.Close();
            }
            lock (_connections)
            {
                foreach (Socket socket in _connections)
                {
                    socket.Close();
                }
                _connections.Clear();
            }
        }

        private void StartAccept(SocketAsyncEventArgs acceptEventArgs)
        {
            Socket listenSocket = _listenSocket;
            // Clearing this makes AcceptAsync create a new socket instead of reusing the one
            // passed to the connection last time.
            acceptEventArgs.AcceptSocket = null;
            try
            {
                // False means the accept finished at once and Completed will not be raised, so the
                // result is handled here.
                if (listenSocket != null && !listenSocket.AcceptAsync(acceptEventArgs))
                {
                    ProcessAccept(acceptEventArgs);
                }
            }
            catch (ObjectDisposedException)
            {
                // Stopped.
            }
        }

        private void ProcessAccept(SocketAsyncEventArgs acceptEventArgs)
        {
            if (acceptEventArgs.SocketError != SocketError.Success)
            {
                // OperationAborted comes from Stop closing the listener; any other error starts a
                // new accept.
                if (_listenSocket != null && acceptEventArgs.SocketError != SocketError.OperationAborted)
                {
                    StartAccept(acceptEventArgs);
                }
                return;
            }
            Socket socket = acceptEventArgs.AcceptSocket;
            bool accepted;
            lock (_connections)
            {
                // The null test is made under the same lock Stop uses, so a socket accepted during
                // Stop is either closed here or added in time for Stop to close it. For example,
                // with MaxConnections 10 and 10 open, the eleventh socket is closed at once.
                accepted = _listenSocket != null && _connections.Count < _settings.MaxConnections;
                if (accepted)
                {
                    _connections.Add(socket);
                }
            }
            if (accepted)
            {
                StartReceive(socket);
            }
            else
            {
                socket.Close();
            }
            // A new accept is started whether the socket was kept or refused.
            StartAccept(acceptEventArgs);
        }

        private void StartReceive(Socket socket)
        {
            SocketAsyncEventArgs receiveSendEventArgs = new SocketAsyncEventArgs();
            receiveSendEventArgs.SetBuffer(new byte[_settings.BufferSize], 0, _settings.BufferSize);
            DataHoldingUserToken token = new DataHoldingUserToken(Interlocked.Increment(ref _nextTokenId), _settings.ReceivePrefixLength);
            token.Socket = socket;
            receiveSendEventArgs.UserToken = token;
            receiveSendEventArgs.Completed += (sender, e) =>
            {
                if (ProcessReceive(e))
                {
                    ReceiveLoop(e);
                }
            };
            ReceiveLoop(receiveSendEventArgs);
        }

        private void ReceiveLoop(SocketAsyncEventArgs e)
        {
            DataHoldingUserToken token = (DataHoldingUserToken)e.UserToken;
            try
            {
                // False means the receive finished at once, so it is handled inline and the loop
                // asks again. True leaves the work to the Completed handler, which continues the
                // loop the same way. The loop ends when ProcessReceive reports that the connection
                // is closed.
                while (!token.Socket.ReceiveAsync(e))
                {
                    if (!ProcessReceive(e))
                    {
                        return;
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // Thrown when Stop has closed the socket between two receives.
                CloseConnection(e);
            }
        }

        /// <summary>
        /// Takes what one receive brought: a policy request, or prefixes and messages, which may
        /// be split across receives or several to a receive. False once the connection is closed.
        /// </summary>
        private bool ProcessReceive(SocketAsyncEventArgs e)
        {
            DataHoldingUserToken token = (DataHoldingUserToken)e.UserToken;
            // Zero bytes means the peer closed its side.
            if (e.SocketError != SocketError.Success || e.BytesTransferred == 0)
            {
                CloseConnection(e);
                return false;
            }
            int position = e.Offset;
            int end = e.Offset + e.BytesTransferred;
            while (position < end)
            {
                // Policy mode is chosen only when '<' is the first byte of a frame, before any
                // prefix digit. Once chosen it holds for the rest of the connection.
                if (token.policyRequest != null || (token.receivedPrefixBytesDoneCount == 0 && e.Buffer[position] == '<'))
                {
                    return ProcessPolicyRequest(e, token, position, end);
                }
                if (token.receivedPrefixBytesDoneCount < _settings.ReceivePrefixLength)
                {
                    // Example with a prefix length of 4: if a receive ends after 2 prefix digits,
                    // 2 are copied and the method returns, and the next receive supplies the other
                    // 2.
                    int count = Math.Min(_settings.ReceivePrefixLength - token.receivedPrefixBytesDoneCount, end - position);
                    Buffer.BlockCopy(e.Buffer, position, token.byteArrayForPrefix, token.receivedPrefixBytesDoneCount, count);
                    token.receivedPrefixBytesDoneCount += count;
                    position += count;
                    if (token.receivedPrefixBytesDoneCount < _settings.ReceivePrefixLength)
                    {
                        return true;
                    }
                    // NumberStyles.None accepts digits only, so "0012" gives 12, while " 12",
                    // "+12" or a value too large for int closes the connection.
                    if (!int.TryParse(Encoding.ASCII.GetString(token.byteArrayForPrefix), NumberStyles.None, CultureInfo.InvariantCulture, out token.lengthOfCurrentIncomingMessage))
                    {
                        // Not a framed message: nothing after it can be read either.
                        CloseConnection(e);
                        return false;
                    }
                    // An empty message has nothing to hand on, so the next prefix is read from the
                    // same buffer.
                    if (token.lengthOfCurrentIncomingMessage == 0)
                    {
                        token.Reset();
                        continue;
                    }
                }
                // Only the bytes the current message still lacks are taken, so a following prefix
                // stays for the next pass. Example: length 10 with 4 bytes done and 20 bytes left
                // in the buffer takes 6 and leaves 14.
                int remaining = Math.Min(end - position, token.lengthOfCurrentIncomingMessage - token.receivedMessageBytesDoneCount);
                token.receiveMessageOffset = position;
                token.recPrefixBytesDoneThisOp = position - e.Offset;
                // True is taken to mean that the message is complete; it is then processed and the
                // token is reset for the next prefix.
                if (_messageHandler.HandleMessage(e, token, remaining))
                {
                    ProcessMessage(token);
                    token.Reset();
                }
                position += remaining;
            }
            return true;
        }

        private bool ProcessPolicyRequest(SocketAsyncEventArgs e, DataHoldingUserToken token, int position, int end)
        {
            if (token.policyRequest == null)
            {
                token.policyRequest = new StringBuilder();
            }
            // Only this receive's bytes are searched; the zero byte ends the request.
            int zero = Array.IndexOf(e.Buffer, (byte)0, position, end - position);
            token.policyRequest.Append(Encoding.UTF8.GetString(e.Buffer, position, (zero < 0 ? end : zero) - position));
            // With no zero byte yet, the text is kept on the token and the next receive adds to
            // it.
            if (zero < 0)
            {
                return true;
            }
            if (token.policyRequest.ToString() == PolicyFileRequest)
            {
                // The loop below sends from the token's dataToSend and its two counters, which
                // this call is relied on to fill.
                new OutgoingDataPreparer().PreparePolicyFileResponse(e, token.theDataHolder, _settings.LocalEndPoint.Port);
                try
                {
                    // The send is blocking and is repeated because Send may write fewer bytes than
                    // asked. A send error is ignored, since the connection is closed either way.
                    while (token.sendBytesRemainingCount > 0)
                    {
                        int sent = token.Socket.Send(token.dataToSend, token.bytesSentAlreadyCount, token.sendBytesRemainingCount, SocketFlags.None);
                        token.bytesSentAlreadyCount += sent;
                        token.sendBytesRemainingCount -= sent;
                    }
                }
                catch (SocketException)
                {
                }
            }
            CloseConnection(e);
            // False ends the receive loop; a policy connection never carries game reports.
            return false;
        }

        /// <summary>
        /// A game report is acted on only when it carries the secret of this run of the server.
        /// </summary>
        private void ProcessMessage(DataHoldingUserToken token)
        {
            DataHolder dataHolder = token.theDataHolder;
            dataHolder.receivedTransMissionId = Interlocked.Increment(ref AsyncSocketServer.startingTid);
            dataHolder.sessionId = AsyncSocketServer.mainSessionId + token.TokenId;
            dataHolder.remoteEndpoint = token.Socket.RemoteEndPoint;
            // When watchData is set, each holder is also kept in the shared list, under that
            // list's lock, and logged.
            if (AsyncSocketServer.watchData)
            {
                lock (AsyncSocketServer.listOfDataHolders)
                {
                    AsyncSocketServer.listOfDataHolders.Add(dataHolder);
                }
                AsyncSocketServer.testWriter.WriteLine("Server, message " + dataHolder.receivedTransMissionId + " from " + dataHolder.remoteEndpoint);
            }
            FlashData report;
            try
            {
                // Malformed JSON drops only this report; the connection stays open for the next
                // one.
                report = JsonConvert.DeserializeObject<FlashData>(Encoding.UTF8.GetString(dataHolder.dataMessageReceived));
            }
            catch (JsonException)
            {
                return;
            }
            if (report == null || report.secret == null || report.secret != AsyncSocketServer.FlashSecret)
            {
                return;
            }
            // Reports of any other type are ignored; the last argument is true only for auto-add.
            if (report.type == ManualAdd || report.type == AutoAdd)
            {
                UserGamesManager.Instance.AddFlashGame(report.topLocation, report.documentReferrer, report.windowLocation, report.movie, report.type == AutoAdd);
            }
        }

        private void CloseConnection(SocketAsyncEventArgs e)
        {
            Socket socket = ((DataHoldingUserToken)e.UserToken).Socket;
            lock (_connections)
            {
                _connections.Remove(socket);
            }
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
                // Already closed by the other side or by Stop.
            }
            socket.Close();
            // The receive args belong to this connection alone and are disposed with it, so
            // callers must not start another receive afterwards.
            e.Dispose();
        }
    }
}
