/*
 * Starts the socket server on its default port, sends a Flash socket policy request over loopback,
 * and checks the policy XML that comes back. The Exchange helper sends everything, half-closes,
 * then reads until the server closes or the read times out.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Adobe.Libraries.SocketService;
using Xunit;

namespace ACE.Tests
{
    public class SocketServiceTests
    {
        /// <summary>
        /// Sends data to the server on loopback and returns every byte received until the
        /// connection ends or five seconds pass without data.
        /// </summary>
        private static byte[] Exchange(byte[] data)
        {
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, AsyncSocketServer.defaultPort);
                client.GetStream().Write(data, 0, data.Length);
                // Half-closing the send side tells the server the request is complete while the
                // reply can still be read.
                client.Client.Shutdown(SocketShutdown.Send);
                client.ReceiveTimeout = 5000;
                var reply = new System.IO.MemoryStream();
                // A read timeout surfaces as an IOException; it ends the read, and whatever
                // arrived so far is kept.
                try { client.GetStream().CopyTo(reply); } catch (System.IO.IOException) { }
                return reply.ToArray();
            }
        }

        [Fact]
        public void PolicyRequestIsAnswered()
        {
            var socketServer = new AsyncSocketServer();
            socketServer.Start();
            try
            {
                // The request is NUL-terminated, and the reply is expected to end with a NUL after
                // the closing tag.
                string policy = Encoding.UTF8.GetString(Exchange(Encoding.ASCII.GetBytes("<policy-file-request/>\0")));
                Assert.Contains("<allow-access-from domain=\"*\" to-ports=\"62323\"/>", policy);
                Assert.EndsWith("</cross-domain-policy>\0", policy);
            }
            finally
            {
                // Stopping in finally frees the default port even when an assertion fails.
                socketServer.Stop();
            }
        }
    }
}
