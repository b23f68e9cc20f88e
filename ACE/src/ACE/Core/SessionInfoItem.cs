using System.Linq;

namespace ACE.Core
{
    /// <summary>
    /// A class to handle JSON deserialization from the
    /// server when requesting a datafeed item dump. This
    /// class structure has to match the JSON results
    /// returned from the server.
    /// </summary>
    class SessionInfoItem
    {
        /// <summary>
        /// Property names match the server JSON keys exactly, so they must not be renamed.
        /// </summary>
        public string fid { get; set; }
        public string ftoken { get; set; }
        public string gid { get; set; }
        public string gtoken { get; set; }
        public string itoken { get; set; }
        public string sessionType { get; set; }
    }
}
