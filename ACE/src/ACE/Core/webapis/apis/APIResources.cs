/*
 * Holds the relative web API endpoint paths as string constants, grouped by their first segment
 * (app, auth, comments, games, user). Each value is a resource segment and an action name joined
 * by a slash, with no leading slash or host part, and nothing here builds a full address or sends
 * a request.
 */
namespace ACE.Core.webapis.apis
{
    /// <summary>
    /// Because the members are const and the class is internal, every value is fixed at compile
    /// time and visible only inside this assembly, so editing a string changes each request path
    /// that uses it once the code is rebuilt.
    /// </summary>
    internal class APIResources
    {
        public const string AppSetClient          = "app/setClient//";
        public const string AppLog                = "app/log//";
        public const string AppUninstall          = "app/uninstall/";
        public const string AppGetCountry         = "app/getCountry//";

        public const string AuthLogout            = "auth/logoutIMS//";
        public const string AuthRefreshToken      = "auth/refreshTokenIMS//";

        public const string CommentsAdd           = "comments/add//";
        public const string CommentsEdit          = "comments/edit//";
        public const string CommentsDelete        = "comments/delete//";
        public const string CommentsReportAbuse   = "comments/reportAbuse//";
        public const string CommentsGetForGame    = "comments/getForGame//";

        public const string GamesAdd              = "games/add//";
        public const string GamesGetStats         = "games/getStats//";
        public const string GamesSetAnonymouslyPlayed = "games/setAnonymouslyPlayed//";

        public const string UserGetGames          = "user/getGames//";
        public const string UserGetLiveFeed       = "user/getLiveFeed//";
        /// <summary>
        /// The constant's name says TrendFeed but its value is user/getTrendingGames, so search for
        /// the path text, not the name, when matching calls to server actions.
        /// </summary>
        public const string UserGetTrendFeed      = "user/getTrendingGames//";
        public const string UserGetInfo           = "user/getInfo//";
        public const string UserGetStats          = "user/getStats//";
        public const string UserGetGameComment    = "user/getGameComment//";
        public const string UserSetFeedback       = "user/setFeedback//";
        public const string UserGetGameRating     = "user/getGameRating//";
        /// <summary>
        /// Paired get and set actions, such as getGameRating and setGameRating, share the user
        /// segment and differ only in the action name.
        /// </summary>
        public const string UserSetGameRating     = "user/setGameRating//";
        public const string UserGetSettings       = "user/getSettings//";
        public const string UserSetSettings       = "user/setSettings//";
        public const string UserSetBookmarkedGame = "user/setBookmarkedGame//";
        public const string UserDeleteBookmarkedGame = "user/deleteBookmarkedGame//";
        public const string UserSetPlayedFromConnexions = "user/setPlayedFromConnexions//";
        public const string UserSetPlayedFromBrowser = "user/setPlayedFromBrowser//";
        public const string UserDeletePlayedGame  = "user/deletePlayedGame//";
        public const string UserGetSessionInfo    = "user/getSessionInfo//";
        public const string UserGetProfile        = "user/getProfile//";
        public const string UserSendInvite        = "user/sendInvite//";
    }
}
