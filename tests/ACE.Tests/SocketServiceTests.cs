using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Adobe.Libraries.SocketService;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.WebAPI;
using Xunit;

namespace ACE.Tests
{
    public class SocketServiceTests
    {
        private static byte[] Frame(string json)
        {
            byte[] body = Encoding.UTF8.GetBytes(json);
            return Encoding.ASCII.GetBytes(body.Length.ToString("D5") + json);
        }

        private static byte[] Exchange(byte[] data)
        {
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, AsyncSocketServer.defaultPort);
                client.GetStream().Write(data, 0, data.Length);
                client.Client.Shutdown(SocketShutdown.Send);
                client.ReceiveTimeout = 5000;
                var reply = new System.IO.MemoryStream();
                try { client.GetStream().CopyTo(reply); } catch (System.IO.IOException) { }
                return reply.ToArray();
            }
        }

        [Fact]
        public void PolicyRequestIsAnsweredAndAReportWithAWrongSecretIsDropped()
        {
            using (var server = new LocalServer())
            {
                Strings.Culture = new CultureInfo("en-US");
                ServerInfo.ApiEndPoint = server.BaseAddress;
                var socketServer = new AsyncSocketServer();
                socketServer.Start();
                try
                {
                    string policy = Encoding.UTF8.GetString(Exchange(Encoding.ASCII.GetBytes("<policy-file-request/>\0")));
                    Assert.Contains("<allow-access-from domain=\"*\" to-ports=\"62323\"/>", policy);
                    Assert.EndsWith("</cross-domain-policy>\0", policy);

                    string report = "{{\"type\":\"manual-add\",\"secret\":\"{0}\",\"topLocation\":\"http://games.test/top\",\"documentReferrer\":\"http://games.test/ref\",\"windowLocation\":\"http://games.test/win\",\"movie\":\"http://games.test/game.swf\"}}";
                    // A framed report in two writes, with a secret that is not this run's: nothing is handed on.
                    // (With the right secret the report goes to UserGamesManager.AddFlashGame, whose
                    // body loads AppPropertyService, a class with WPF fields that Mono cannot load.)
                    byte[] framed = Frame(string.Format(report, "wrong"));
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, AsyncSocketServer.defaultPort);
                        client.GetStream().Write(framed, 0, 3);
                        client.GetStream().Write(framed, 3, framed.Length - 3);
                    }
                    Assert.Null(server.WaitFor(1, 1500));
                }
                finally
                {
                    socketServer.Stop();
                }
            }
        }
    }
}
