namespace ACE.Core.webapis
{
    /// <summary>
    /// Class providing the versioned address of the web API.
    /// </summary>
    internal class ServerInfo
    {
        /// <summary>
        /// Trailing slash lets the version join the endpoint and later path segments, e.g. endpoint
        /// plus "1.3/".
        /// </summary>
        private const string AppVersion = "1.3/";

        /// <summary>
        /// Gets the API end point with the version appended.
        /// </summary>
        public static string VersionedAddress
        {
            get
            {
                return AppEnvironment.ApiEndPoint + AppVersion;
            }
        }
    }
}
