/*
 * Keeps one shared, static API base address that callers choose by environment name or set
 * directly. VersionedAddress appends the version segment to whatever address is current when it is
 * read.
 */
namespace Adobe.Libraries.WebAPI
{
    public class ServerInfo
    {
        public static string ClientID { get; set;}
		private const string AppVersion = "1.5/";
		public const string ProductionApiEndPoint = "https://gameservice.example/";
		public const string StagingApiEndPoint = "https://dev.gameservice.example/";
		public const string TestApiEndPoint = "https://dev.gameservice.example/";
        public const string DefaultEnvironment = "production";

        /// <summary>
        /// Starts at the production address, so reads before any configuration get production.
        /// </summary>
        private static string _apiEndPoint = ProductionApiEndPoint;

		public static string VersionedAddress
		{
            get
            {
                // Built on each read, so a later ConfigureEnvironment call changes the result.
                return ApiEndPoint + AppVersion;
            }
		}

        public static string ApiEndPoint
        {
            get
            {
                return _apiEndPoint; 
            }
            set { _apiEndPoint = value; }
        }

        public static void ConfigureEnvironment(string _environment)
        {
            // A null or empty name falls back to production.
            if(_environment == null || _environment == "")
            {
                _environment = DefaultEnvironment;
            }

            switch (_environment)
            {
            case "test":
                _apiEndPoint = TestApiEndPoint;
                break;

            case "staging":
                _apiEndPoint = StagingApiEndPoint;
                break;

            case DefaultEnvironment:
                _apiEndPoint = ProductionApiEndPoint;
                break;

            // Unknown names leave the current address unchanged, including one set through
            // ApiEndPoint.
            default:
                break;
            }
        }
    }
}
