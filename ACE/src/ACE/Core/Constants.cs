/*
 * Holds shared string constants. The auth endpoint URLs are built once from
 * ServerInfo.VersionedAddress. It also holds IMS resource paths, platform and country codes, and
 * game genre names.
 */
using System;
using ACE.Core.webapis;

namespace ACE.Core
{
    /// <summary>
    /// Constants for platform, gameurl's for various trackers, etc.
    /// </summary>
    public static class Constants
    {
        public const string AGENT = "agent";
        /// <summary>
        /// Static initializers run in textual order, so UrlAuth must stay above the URLs built from
        /// it. If it moved below them, they would be built from null, and UrlAuthLoginFB would
        /// become just "loginFB/".
        /// </summary>
        private static string UrlAuth = ServerInfo.VersionedAddress + "auth/";
        public static string UrlAuthLoginFB = UrlAuth + "loginFB/";
        public static string UrlAuthLoginCompleteFB = UrlAuth + "loginCompleteFB";
        public static string UrlAuthLoginAI = UrlAuth + "loginAI/";
        public static string UrlAuthLoginCompleteAI = UrlAuth + "loginCompleteAI";
        public static string UrlAuthLogoutFB = UrlAuth + "logoutFB/";
        public static string UrlAuthLogoutCompleteFB = UrlAuth + "logoutCompleteFB";
        public static string UrlAuthLogoutComplete = UrlAuth + "logoutComplete/";

        public static string ResourceIMSAuthorize = "ims/authorize/v1/";
        public static string ResourceIMSLogout = "ims/logout/v1/";
        /// <summary>
        /// Nothing here assigns EPOCH, so it starts as default(DateTime).
        /// </summary>
        public static DateTime EPOCH;

        public const string Platform = "default";
        public const string NonFBCountryCode = "CN";

        public const string GameGenreAction = "action";
        public const string GameGenreAdventure = "adventure";
        public const string GameGenreStrategy = "strategy";
        public const string GameGenreRacing = "racing";
        public const string GameGenrePuzzle = "puzzle";
        public const string GameGenreWord = "word";
        public const string GameGenreCasino = "casino";
        public const string GameGenreSports = "sports";
        public const string GameGenreFun = "fun";
        public const string GameGenreAll = "all";
    }
}
