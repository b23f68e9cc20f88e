/*
 * Holds each environment's settings as constants in three sets (production, staging and test) and
 * exposes the active set through static read-only properties. The backing fields start at
 * production values, except the Facebook app id and the analytics account, which stay null until
 * ConfigureEnvironment gets a known name. ConfigureEnvironment copies one set into the fields and
 * passes the name on to ServerInfo. It can then move every service address under one base address.
 * It must run before these properties are read, because AppUtilityServices reads the analytics
 * values once, when it first builds its tracker.
 */
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.WebAPI;

namespace Adobe.Libraries.Models.Services.Impl
{
	public class AppEnvironment
	{
		
		/// <summary>
		/// These four analytics values are the same in every environment, and ConfigureEnvironment
		/// never changes them.
		/// </summary>
		public const string SiteCatalystVisitorNamespace = "vendorcorp";
		public const string SiteCatalystTrackingServer = "stats.vendor.example";
		public const string SiteCatalystTrackingServerSecure = "sstats.vendor.example";
		public const string SiteCatalystDC = "d1";

        //Production Settings

        public const int ProductionLiveFeedUpdateCheckInterval = 1800;
        /// <summary>
        /// Comments, game and friend feeds share one interval in production and test. Staging uses
        /// 600 for the game and friend feeds, a thirtieth of 18000.
        /// </summary>
        public const int ProductionCommentsFeedUpdateCheckInterval = 18000;
        public const int ProductionGameFeedUpdateCheckInterval = 18000;
        public const int ProductionFriendFeedUpdateCheckInterval = 18000;
        public const string ProductionIMSEnvEndpoint = "https://ims-na1.login.example/";
        public const string ProductionIMSClientId = "YOUR_PRODUCTION_IMS_CLIENT_ID";
        public const string ProductionFBAppId = "YOUR_PRODUCTION_FB_APP_ID";

        public const int ProductionUpdateCheckInterval = 60; // seconds;
        public const int ProductionShowNotificationForLoggedOutUserTimerCheckInterval = 3600000;
        public const int ProductionShowNotificationForLoggedOutUserInterval = 72;

        public const string ProductionAppUpdateEndPoint = "https://download.vendor.example/pub/playpanel/win/versioninfo.xml";
        /// <summary>
        /// 10*60*1000 is 600000 milliseconds, or ten minutes. Staging and test use 30*1000, which
        /// is 30000, or thirty seconds.
        /// </summary>
        public const int ProductionUpdateDeployInterval = 10*60*1000; // milliseconds

        public const string ProductionSiteCatalystAccount = "YOUR_PRODUCTION_REPORT_SUITE";
        
		//Staging Settings

		public const int StagingLiveFeedUpdateCheckInterval = 120;
		/// <summary>
		/// Staging polls far more often than production: 120 against 1800 for the live feed, and 5
		/// against 60 for the update check.
		/// </summary>
		public const int StagingCommentsFeedUpdateCheckInterval = 18000;
		public const int StagingGameFeedUpdateCheckInterval = 600;
		public const int StagingFriendFeedUpdateCheckInterval = 600;
		public const string StagingIMSEnvEndpoint = "https://ims-na1-stg1.login.example/";
		public const string StagingIMSClientId = "YOUR_STAGING_IMS_CLIENT_ID";
		public const string StagingFBAppId = "YOUR_STAGING_FB_APP_ID";

        public const int StagingUpdateCheckInterval = 5;
        public const int StagingShowNotificationForLoggedOutUserTimerCheckInterval = 45000;
        public const int StagingShowNotificationForLoggedOutUserInterval = 2;

		public const string StagingAppUpdateEndPoint = "http://staging.example/projects/playpanel/pub/playpanel/win/versioninfo.xml";
		public const int StagingUpdateDeployInterval = 30*1000; // milliseconds

        public const string StagingSiteCatalystAccount = "YOUR_QA_REPORT_SUITE";
		
		//Test Settings

		public const int TestLiveFeedUpdateCheckInterval = 1800;
		public const int TestCommentsFeedUpdateCheckInterval = 18000;
		public const int TestGameFeedUpdateCheckInterval = 18000;
		public const int TestFriendFeedUpdateCheckInterval = 18000;
		/// <summary>
		/// Test uses the same IMS sign-in endpoint as staging, but has its own client id, Facebook
		/// app id and update feed. Its analytics account equals staging's.
		/// </summary>
		public const string TestIMSEnvEndpoint = "https://ims-na1-stg1.login.example/";
		public const string TestIMSClientId = "YOUR_TEST_IMS_CLIENT_ID";
		public const string TestFBAppId = "YOUR_TEST_FB_APP_ID";

        public const int TestUpdateCheckInterval = 10;
        public const int TestShowNotificationForLoggedOutUserTimerCheckInterval = 360000;
        public const int TestShowNotificationForLoggedOutUserInterval = 3;

        public const string TestAppUpdateEndPoint = "https://dev.contractor.example/static/installer/versioninfo.xml";
		public const int TestUpdateDeployInterval = 30 * 1000; // milliseconds

        public const string TestSiteCatalystAccount = "YOUR_QA_REPORT_SUITE";



        // Getters for settings
        static int _liveFeedUpdateInterval = ProductionLiveFeedUpdateCheckInterval;
        /// <summary>
        /// ConfigureEnvironment overwrites these fields. Their initializers make production the
        /// default if it is never called or gets an unknown name.
        /// </summary>
        static int _friendFeedUpdateInterval = ProductionFriendFeedUpdateCheckInterval;
        static int _commentsFeedUpdateInterval = ProductionCommentsFeedUpdateCheckInterval;
        static int _gameFeedUpdateInterval = ProductionGameFeedUpdateCheckInterval;

        public static int GameFeedUpdateInterval { get { return _gameFeedUpdateInterval; } }
        public static int LiveFeedUpdateInterval { get { return _liveFeedUpdateInterval; } }
        public static int FriendFeedUpdateInterval { get { return _friendFeedUpdateInterval; } }
        public static int CommentsFeedUpdateInterval { get { return _commentsFeedUpdateInterval; } }

        static string _imsEnvEndpoint = ProductionIMSEnvEndpoint;
        static string _imsClientId = ProductionIMSClientId;
        /// <summary>
        /// This field has no initializer, so FBAppId stays null until a known environment name is
        /// configured.
        /// </summary>
        static string _fbAppId;
        
        public static string IMSEnvEndpoint { get { return _imsEnvEndpoint; } }
        public static string IMSClientId { get { return _imsClientId; } }
        public static string FBAppId { get { return _fbAppId; } }

        static int _appUpdateDeployInterval = ProductionUpdateDeployInterval;
        public static int AppUpdateDeployInterval { get { return _appUpdateDeployInterval; } }

        static string _appUpdateEndPoint = ProductionAppUpdateEndPoint;
        public static string AppUpdateEndPoint { get { return _appUpdateEndPoint; } }

        static int _appUpdateCheckInterval = ProductionUpdateCheckInterval;
        public static int AppUpdateCheckInterval { get { return _appUpdateCheckInterval; } }

        static int _showNotificationForLoggedOutUserTimerCheckInterval = ProductionShowNotificationForLoggedOutUserTimerCheckInterval;
        public static int ShowNotificationForLoggedOutUserTimerCheckInterval { get { return _showNotificationForLoggedOutUserTimerCheckInterval; } }

        static int _showNotificationForLoggedOutUserInterval = ProductionShowNotificationForLoggedOutUserInterval;
        public static int ShowNotificationForLoggedOutUserInterval { get { return _showNotificationForLoggedOutUserInterval; } }

        /// <summary>
        /// The analytics account is also null until a known name is configured.
        /// AppUtilityServices.getSiteCatalyst reads it, so configuration has to come before the
        /// first tracking call.
        /// </summary>
        static string _sitecatalystAccount;
        public static string SitecatalystAccount { get { return _sitecatalystAccount; } }

        /// <summary>
        /// Where Facebook's share and invite dialogs are opened, and the host of the redirect that
        /// games are played through.
        /// </summary>
        static string _facebookEndPoint = "https://www.facebook.com/";
        public static string FacebookEndPoint { get { return _facebookEndPoint; } }
        /// <summary>
        /// OpenBrowser puts this prefix before its redirect path. No environment case resets it or
        /// the Facebook endpoint, so only a base address replaces them, and a later call without a
        /// base keeps the replaced values.
        /// </summary>
        static string _playRedirectEndPoint = "http://www.vendor.example/";
        public static string PlayRedirectEndPoint { get { return _playRedirectEndPoint; } }

        /// <summary>
        /// Matching is exact and case-sensitive. An unknown or null name changes none of these
        /// fields, but it is still passed on to ServerInfo. A service base address, where given,
        /// takes the web API, the sign-in pages, the update feed, the friends' graph, Facebook's
        /// dialogs and the play redirect under it.
        /// </summary>
        public static void ConfigureEnvironment(string _environment, string serviceBaseAddress = "")
		{
			// Each case assigns the same thirteen fields. A new setting needs a constant per
			// environment and an assignment in all three cases.
			switch (_environment)
			{
                case "test":
                    _liveFeedUpdateInterval = TestLiveFeedUpdateCheckInterval;
                    _gameFeedUpdateInterval = TestGameFeedUpdateCheckInterval;
                    _commentsFeedUpdateInterval = TestCommentsFeedUpdateCheckInterval;
                    _friendFeedUpdateInterval = TestFriendFeedUpdateCheckInterval;
                    _imsEnvEndpoint= TestIMSEnvEndpoint;
                    _imsClientId = TestIMSClientId;
                    _fbAppId = TestFBAppId;
                    _appUpdateCheckInterval = TestUpdateCheckInterval;
                    _appUpdateEndPoint = TestAppUpdateEndPoint;
                    _appUpdateDeployInterval = TestUpdateDeployInterval;
                    _sitecatalystAccount = TestSiteCatalystAccount;
                    _showNotificationForLoggedOutUserTimerCheckInterval = TestShowNotificationForLoggedOutUserTimerCheckInterval;
                    _showNotificationForLoggedOutUserInterval = TestShowNotificationForLoggedOutUserInterval;
					break;
				case "staging":
					_liveFeedUpdateInterval = StagingLiveFeedUpdateCheckInterval;
					_gameFeedUpdateInterval = StagingGameFeedUpdateCheckInterval;
					_commentsFeedUpdateInterval = StagingCommentsFeedUpdateCheckInterval;
					_friendFeedUpdateInterval = StagingFriendFeedUpdateCheckInterval;
					_imsEnvEndpoint= StagingIMSEnvEndpoint;
					_imsClientId = StagingIMSClientId;
					_fbAppId = StagingFBAppId;
					_appUpdateCheckInterval = StagingUpdateCheckInterval;
					_appUpdateEndPoint = StagingAppUpdateEndPoint;
					_appUpdateDeployInterval = StagingUpdateDeployInterval;
                    _sitecatalystAccount = StagingSiteCatalystAccount;
                    _showNotificationForLoggedOutUserTimerCheckInterval = StagingShowNotificationForLoggedOutUserTimerCheckInterval;
                    _showNotificationForLoggedOutUserInterval = StagingShowNotificationForLoggedOutUserInterval;
					break;
				case "production":
					_liveFeedUpdateInterval = ProductionLiveFeedUpdateCheckInterval;
					_gameFeedUpdateInterval = ProductionGameFeedUpdateCheckInterval;

					_commentsFeedUpdateInterval = ProductionCommentsFeedUpdateCheckInterval;
					_friendFeedUpdateInterval = ProductionFriendFeedUpdateCheckInterval;
					_imsEnvEndpoint= ProductionIMSEnvEndpoint;
					_imsClientId = ProductionIMSClientId;
					_fbAppId = ProductionFBAppId;
					_appUpdateCheckInterval = ProductionUpdateCheckInterval;
					_appUpdateEndPoint = ProductionAppUpdateEndPoint;
					_appUpdateDeployInterval = ProductionUpdateDeployInterval;
                    _sitecatalystAccount = ProductionSiteCatalystAccount;
                    _showNotificationForLoggedOutUserTimerCheckInterval = ProductionShowNotificationForLoggedOutUserTimerCheckInterval;
                    _showNotificationForLoggedOutUserInterval = ProductionShowNotificationForLoggedOutUserInterval;
					break;
			}
			// This runs for every name, unknown ones included, and before the base-address
			// override. That order means ServerInfo.ApiEndPoint, set below, is applied after
			// whatever ServerInfo does with the name.
			ServerInfo.ConfigureEnvironment(_environment);
			// A null or empty base leaves the per-environment addresses in place.
			if (!string.IsNullOrEmpty(serviceBaseAddress))
			{
				ServerInfo.ApiEndPoint = serviceBaseAddress;
				// Sign-in and play redirect use the base unchanged, while the other addresses
				// append a path straight onto it, so it needs a trailing slash. With base B, the
				// update feed becomes B + update/versioninfo.xml and the graph address becomes B +
				// graph/.
				_imsEnvEndpoint = serviceBaseAddress;
				_appUpdateEndPoint = serviceBaseAddress + "update/versioninfo.xml";
				// This is assigned through the type, so it changes the graph address for every use
				// of FacebookClient in the process.
				Facebook.FacebookClient.GraphBaseAddress = serviceBaseAddress + "graph/";
				_facebookEndPoint = serviceBaseAddress + "facebook/";
				_playRedirectEndPoint = serviceBaseAddress;
			}
		}
	}
}
