/*
 * Sets up a socket server on the loopback address at port 62323 with fixed limits, and publishes
 * its port and a generated secret through a config file. The constructor fills static fields
 * shared across the library: the data holder list, the config file, the settings and a test
 * writer. It then builds the Server from those settings. Start writes the port and secret only
 * after the server starts. Stop stops the server and clears the file, and the finalizer calls
 * Stop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Adobe.Libraries.SocketService
{
    /// <summary>
    /// Implements the connection logic for the socket server.  
    /// </summary>
    public class AsyncSocketServer
    {
        private Server serverObj;

        #region program constants
        public const Int32 maxNumberOfConnections = 100;
        public const Int32 defaultPort = 62323;
        public const Int32 dynamicPortsMin = 49152;//start of short running app ports
        public const Int32 dynamicPortsMax = 65535;

        /// <summary>
        /// Message size used before receiving a message prefix of length based on the maxMessageSize setting.
        /// </summary>
        public const Int32 bufferSize = 14000;
        public const Int32 maxSimultaneousAcceptOps = 10;
        public const Int32 backlog = 30;

        public const Int32 opsToPreAlloc = 2;
        // read, write (don't alloc buffer space for accepts, minus ping pong and accept
        public const Int32 excessSaeaObjectsInPool = 1;

        public const Int32 receivePrefixLength = 5;
        public const Int32 sendPrefixLength = 0;
        #endregion

        public static string FlashSecret
        {
            get;
            set;
        }

        /// <summary>
        /// Each new instance overwrites the static fields, so the last one constructed owns the
        /// shared settings, list and writers.
        /// </summary>
        public AsyncSocketServer()
        {
            // IPAddress.Loopback accepts connections only from the same machine.
            IPEndPoint theLocalEndPoint = new IPEndPoint(IPAddress.Loopback, defaultPort);
            // Captures the value mainTransMissionId holds at construction time.
            startingTid = mainTransMissionId;
           
            listOfDataHolders = new List<DataHolder>();

            flashConfigFile = new FlashConfigFile();

            theSocketServerSettings
                = new SocketServerSettings(maxNumberOfConnections,
                                                excessSaeaObjectsInPool,
                                                backlog,
                                                maxSimultaneousAcceptOps,
                                                receivePrefixLength,
                                                bufferSize,
                                                sendPrefixLength,
                                                opsToPreAlloc,
                                                theLocalEndPoint);
            serverObj = new Server(theSocketServerSettings);

            // FlashSecret stays null until a successful Start sets it.
            FlashSecret = null;

            testWriter = new TestFileWriter();
        }

        #region program variables
        public static bool watchProgramFlow = false;
        public static readonly bool watchConnectAndDisconnect = false;
        public static readonly bool watchData = false;
        public static readonly bool runLongTest = false;
        public static readonly bool watchThreads = false;
        public static readonly bool consoleWatch = false;
        public static Int32 mainTransMissionId = 10000;
        public static Int32 mainSessionId = 1000000000;
        public static Int32 startingTid;
        public static List<DataHolder> listOfDataHolders;
        public static TestFileWriter testWriter;
        public static FlashConfigFile flashConfigFile;
        public static SocketServerSettings theSocketServerSettings;
        #endregion

        public void Start()
        {
            // When Server.Start returns false, nothing is written to the config file and
            // FlashSecret is left as it was.
            if (serverObj.Start())
            {
                flashConfigFile.WriteProperty(ConfigProperty.PORT, theSocketServerSettings.LocalEndPoint.Port);

                // generate secret
                FlashSecret = SharedSecret.GenerateSecret();

                // write secret to file
                flashConfigFile.WriteProperty(ConfigProperty.SECRET, FlashSecret);
            }
        }

        /// <summary>
        /// The config file is cleared even when serverObj is null.
        /// </summary>
        public void Stop()
        {
            if (serverObj != null)
            {
                serverObj.Stop();
            }

            // remove secret and port from file
            flashConfigFile.Clear();
        }

        /// <summary>
        /// Any exception from Stop or from closing the writer is swallowed, because a finalizer has
        /// no caller to report to.
        /// </summary>
        ~AsyncSocketServer()
        {
            try
            {
                Stop();
                testWriter.Close();
            }
            catch
            {
                
            }
        }
    }
}
