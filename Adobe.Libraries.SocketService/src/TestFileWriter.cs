using System;
using System.IO;

namespace Adobe.Libraries.SocketService
{
    /// <summary>
    /// Trace log of the socket server. Callers write only when one of AsyncSocketServer's watch
    /// flags is on; the file is opened on the first line written.
    /// </summary>
    public class TestFileWriter
    {
        private readonly object _lock = new object();
        private StreamWriter _writer;

        public void WriteLine(string line)
        {
            lock (_lock)
            {
                if (_writer == null)
                {
                    _writer = new StreamWriter(Path.Combine(Path.GetTempPath(), "SocketServerLog.txt"), true);
                }
                _writer.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
                _writer.Flush();
            }
        }

        public void Close()
        {
            lock (_lock)
            {
                if (_writer != null)
                {
                    _writer.Close();
                    _writer = null;
                }
            }
        }
    }
}
