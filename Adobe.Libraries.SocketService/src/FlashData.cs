/*
 * A plain holder for the eight string properties of one incoming report, with no logic of its own.
 */
namespace Adobe.Libraries.SocketService
{
    class FlashData
    {
        public string type { get; set; }
        public string secret { get; set; }
        public string topLocation { get; set; }
        public string documentReferrer { get; set; }
        public string windowLocation { get; set; }
        public string movie { get; set; }
        public string userAgent { get; set; }
        public string version { get; set; }
    }
}
