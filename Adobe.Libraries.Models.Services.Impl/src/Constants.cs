using System;
using Adobe.Libraries.WebAPI.apis;

namespace Adobe.Libraries.Models.Services.Impl
{
    public static class Constants
    {
        public const string NonFBCountryCode = "CN";

        /// <summary>
        /// Same starting time the feeds use for their first request.
        /// </summary>
        public static DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0);

        public const string AGENT = "agent";

        public const string DefaultGenre = "all";
        public const string RedirectURIForGames = "http://www.gamepublisher.example";
        public const string PlaypanelProductPageLink = "http://www.gamepublisher.example/products/playpanel.html";
    }

    /// <summary>
    /// How the user signed in: Adobe ID or trial mode ("FB" sessions are compared as strings).
    /// </summary>
    public enum SessionType
    {
        AI,
        TM
    }

    public enum AppAvailableUpdateState
    {
        Pending,
        Downloaded,
        Deployed
    }

    public enum AppUpdateReasonEnum
    {
        Minimized,
        Startup
    }
}
