/*
 * A small HTTP server for tests: the constructor starts an HttpListener on a free loopback port
 * and a background thread that logs each request as method, raw URL and body, then answers with
 * Reply. Tests read that log through WaitFor, which waits on the Requests monitor that Serve
 * pulses. The assembly attribute runs tests one at a time, so servers and static settings never
 * overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ACE.Tests
{
    /// <summary>An HttpListener on 127.0.0.1 and a free port that records each request and answers with the reply given.</summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly List<string> Requests = new List<string>();
        public readonly string BaseAddress;
        public string Reply = "{}";

        public LocalServer()
        {
            BaseAddress = "http://127.0.0.1:" + FreePort() + "/";
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped at once so the
            // caller can bind to that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext c;
                // GetContext throws once Dispose closes the listener, and the thread ends there.
                try { c = _listener.GetContext(); } catch (Exception) { return; }
                string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                // An entry reads like "POST /path body"; PulseAll wakes every WaitFor that is
                // waiting for the list to grow.
                lock (Requests) { Requests.Add(c.Request.HttpMethod + " " + c.Request.RawUrl + (body.Length > 0 ? " " + body : "")); Monitor.PulseAll(Requests); }
                // Reply is read anew for each request, so a test can change the answer between
                // requests.
                byte[] data = Encoding.UTF8.GetBytes(Reply);
                c.Response.OutputStream.Write(data, 0, data.Length);
                c.Response.Close();
            }
        }

        /// <summary>Waits for the n-th request (1-based) and returns it, or null after the timeout.</summary>
        public string WaitFor(int n = 1, int ms = 10000)
        {
            lock (Requests)
            {
                DateTime end = DateTime.Now.AddMilliseconds(ms);
                while (Requests.Count < n && DateTime.Now < end) Monitor.Wait(Requests, 200);
                return Requests.Count >= n ? Requests[n - 1] : null;
            }
        }

        public void Dispose() { _listener.Close(); }
    }
}
