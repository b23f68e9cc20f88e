/*
 * Holds API, update, sign-in and feed-refresh settings for three environments (test, staging and
 * production) as constant sets, and copies one set into private static fields when
 * ConfigureEnvironment runs. The read-only static properties only return those fields, so
 * ConfigureEnvironment must run before any property is read; until then strings read as null and
 * numbers as zero. The set is chosen by the name in _environment, with production used when the
 * name is null or empty.
 */
using System;

namespace ACE.Core
{
    /// <summary>
    /// This class will hold end point info
    /// </summary>
    class AppEnvironment
    {
        /// <summary>
        /// Default Environment of Playpanel.
        /// </summary>
        public const string DefaultEnvironment = "production";

        /// <summary>
        /// Production Api end point.
        /// </summary>

        public const string ProductionApiEndPoint = "https://games-api.example/";

        /// <summary>
        /// Each environment has its own version-info address for app updates, exposed through
        /// AppUpdateEndPoint.
        /// </summary>
        public const string ProductionAppUpdateEndPoint = "https://downloads.example/pub/playpanel/win/versioninfo.xml";
        /// <summary>
        /// Interval values are environment-specific and are read through the properties below only
        /// after ConfigureEnvironment has run.
        /// </summary>
        public const int ProductionUpdateCheckInterval = 60 * 24;
        /// <summary>
        /// 60000 * 10 gives 600000, which is ten minutes if read as milliseconds.
        /// </summary>
        public const int ProductionUpdateDeployInterval = 60000 * 10;
        public const string ProductionIMSEnvEndpoint = "https://ims-na1.adobelogin.com/";
        /// <summary>
        /// Client ids and Facebook app ids differ per environment and are copied as they stand into
        /// IMSClientId and FBAppId.
        /// </summary>
        public const string ProductionIMSClientId = "PRODUCTION_IMS_CLIENT_ID";
        public const string ProductionFBAppId = "PRODUCTION_FB_APP_ID";
        /// <summary>
        /// All three environments share this QQ id.
        /// </summary>
        public const string ProductionQQAppId = "QQ_APP_ID";

        /// <summary>
        /// Staging Api end point IP/Host.
        /// </summary>

        public const string StagingApiEndPoint =  "https://dev.games-api.example/";

        public const string StagingAppUpdateEndPoint =  "http://build-server.example/PBU/projects/playpanel/pub/playpanel/win/versioninfo.xml";
        /// <summary>
        /// Production checks for updates at 60 * 24 = 1440, staging at 1 and test at 10, all in
        /// whatever unit the reader of AppUpdateCheckInterval applies.
        /// </summary>
        public const int StagingUpdateCheckInterval = 1;
        /// <summary>
        /// The deploy interval is 30000 for staging against 600000 for production, 20 times
        /// shorter; test's 10000 is 60 times shorter.
        /// </summary>
        public const int StagingUpdateDeployInterval = 30000;
        /// <summary>
        /// Staging and test share both the API endpoint and the IMS endpoint. They differ in update
        /// endpoint, update intervals, live, game and friend feed intervals, and client and app
        /// ids.
        /// </summary>
        public const string StagingIMSEnvEndpoint = "https://ims-na1-stg1.adobelogin.com/";
        public const string StagingIMSClientId = "STAGING_IMS_CLIENT_ID";
        public const string StagingFBAppId = "STAGING_FB_APP_ID";
        public const string StagingQQAppId = "QQ_APP_ID";

        /// <summary>
        /// Test Api end point.
        /// </summary>

        public const string TestApiEndPoint = "https://dev.games-api.example/";

        /// <summary>
        /// The test version-info file sits under the same host as the test API endpoint.
        /// </summary>
        public const string TestAppUpdateEndPoint = "https://dev.games-api.example/static/installer/versioninfo.xml";
        public const int TestUpdateCheckInterval = 10;
        public const int TestUpdateDeployInterval = 10000;
        public const string TestIMSEnvEndpoint = "https://ims-na1-stg1.adobelogin.com/";
        public const string TestIMSClientId = "TEST_IMS_CLIENT_ID";
        public const string TestFBAppId = "TEST_FB_APP_ID";
        public const string TestQQAppId = "QQ_APP_ID";

        /// <summary>
        /// Get current end point.        
        /// </summary>

        public static string ApiEndPoint
        {
            // Returns null until ConfigureEnvironment has run with a known environment name.
            get
            {
                return _apiEndPoint; 
            }
        }

        /// <summary>
        /// Like every property below, this returns only what the last ConfigureEnvironment run
        /// stored, because nothing else writes the backing field.
        /// </summary>
        public static string AppUpdateEndPoint
        {
            get
            {
                return _appUpdateEndPoint;
            }
        }

        /// <summary>
        /// With production selected this reads 1440, with staging 1 and with test 10.
        /// </summary>
        public static int AppUpdateCheckInterval
        {
            get
            {
                return _appUpdateCheckInterval;
            }
        }

        public static int AppUpdateDeployInterval
        {
            get
            {
                return _appUpdateDeployInterval;
            }
        }

        /// <summary>
        /// Game feed refresh in seconds: 18000 in production and test, 600 in staging.
        /// </summary>
        public static int GameFeedUpdateInterval
        {
            get
            {
                return _gameFeedUpdateInterval;
            }
        }

        /// <summary>
        /// The live, trending and friend feeds pass these values as seconds to UpdateIntervalSec.
        /// </summary>
        public static int LiveFeedUpdateInterval
        {
            get
            {
                return _liveFeedUpdateInterval;
            }
        }

        /// <summary>
        /// FriendFeed reads this once in its constructor, so a feed keeps the value it saw when it
        /// was built even if the field changes later.
        /// </summary>
        public static int FriendFeedUpdateInterval
        {
            get
            {
                return _friendFeedUpdateInterval;
            }
        }

        /// <summary>
        /// The comments feed interval is 60 * 300 = 18000 seconds in all three environments.
        /// </summary>
        public static int CommentsFeedUpdateInterval
        {
            get
            {
                return _commentsFeedUpdateInterval;
            }
        }

        public static string IMSEnvEndpoint
        {
            get
            {
                return _imsEnvEndpoint;
            }
        }

        public static string IMSClientId
        {
            get
            {
                return _imsClientId;
            }
        }

        public static string FBAppId
        {
            get
            {
                return _fbAppId;
            }
        }

        public static string QQAppId
        {
            get
            {
                return _qqAppId;
            }
        }

        /// <summary>
        /// Returns null before the first ConfigureEnvironment call and the chosen name afterwards.
        /// </summary>
        public static string Environment
        {
            get
            {
                return _environment;
            }
        }

        /// <summary>
        /// Feed intervals are in seconds; for example, 60 * 30 is 1800 s, or 30 minutes, and 60 *
        /// 300 is 18000 s, or 5 hours.
        /// </summary>
        public const int ProductionLiveFeedUpdateCheckInterval = 60 * 30;
        /// <summary>
        /// Comments, game and friend feeds in production all refresh every 18000 seconds, ten times
        /// slower than the live feed's 1800.
        /// </summary>
        public const int ProductionCommentsFeedUpdateCheckInterval = 60 * 300;
        public const int ProductionGameFeedUpdateCheckInterval = 60 * 300;
        public const int ProductionFriendFeedUpdateCheckInterval = 60 * 300;
        /// <summary>
        /// Staging refreshes live activity every two minutes and games and friends every ten.
        /// </summary>
        public const int StagingLiveFeedUpdateCheckInterval = 60 * 2;
        /// <summary>
        /// Staging keeps the comments feed at the production value, so only live, game and friend
        /// feeds refresh faster there.
        /// </summary>
        public const int StagingCommentsFeedUpdateCheckInterval = 60 * 300;
        public const int StagingGameFeedUpdateCheckInterval = 60 * 10;
        public const int StagingFriendFeedUpdateCheckInterval = 60 * 10;
        /// <summary>
        /// Test feed intervals equal the production ones exactly. Test differs from production only
        /// in endpoints, update intervals and ids.
        /// </summary>
        public const int TestLiveFeedUpdateCheckInterval = 60 * 30;
        public const int TestCommentsFeedUpdateCheckInterval = 60 * 300;
        public const int TestGameFeedUpdateCheckInterval = 60 * 300;
        public const int TestFriendFeedUpdateCheckInterval = 60 * 300;

        /// <summary>
        /// Sets the environment name
        /// </summary>

        public static void ConfigureEnvironment()
        {
            // A null or empty name falls back to production.
            if (_environment == null || _environment == "")
            {
                // After this line _environment is never null again, so a repeated call takes the
                // same branch and stores the same values.
                _environment = DefaultEnvironment;
            }

            // The comparison is case-sensitive. An unknown name hits default and leaves every
            // endpoint null and every interval zero; a zero interval then makes feed construction
            // throw.
            switch (_environment)
            {
                // Matching is on exact literals, so "Test" or "test " falls to the default branch.
                case "test":
                    {
                        // Every branch assigns the same twelve fields. A new setting must be added
                        // to all three branches, or that environment leaves it at null or zero.
                        _apiEndPoint = AppEnvironment.TestApiEndPoint;
                        _appUpdateEndPoint = AppEnvironment.TestAppUpdateEndPoint;
                        _appUpdateCheckInterval = AppEnvironment.TestUpdateCheckInterval;
                        _appUpdateDeployInterval = AppEnvironment.TestUpdateDeployInterval; 
                        _imsEnvEndpoint = AppEnvironment.TestIMSEnvEndpoint;
                        _imsClientId = AppEnvironment.TestIMSClientId;
                        _fbAppId = AppEnvironment.TestFBAppId; 
                        _qqAppId = AppEnvironment.TestQQAppId;
                        _liveFeedUpdateInterval = AppEnvironment.TestLiveFeedUpdateCheckInterval;
                        _gameFeedUpdateInterval = AppEnvironment.TestGameFeedUpdateCheckInterval;
                        _commentsFeedUpdateInterval = AppEnvironment.TestCommentsFeedUpdateCheckInterval;
                        _friendFeedUpdateInterval = AppEnvironment.TestFriendFeedUpdateCheckInterval;
                    }
                    break;
                case "staging":
                    {
                        _apiEndPoint = AppEnvironment.StagingApiEndPoint;
                        _appUpdateEndPoint = AppEnvironment.StagingAppUpdateEndPoint;
                        _appUpdateCheckInterval = AppEnvironment.StagingUpdateCheckInterval;
                        _appUpdateDeployInterval = AppEnvironment.StagingUpdateDeployInterval; 
                        _imsEnvEndpoint = AppEnvironment.StagingIMSEnvEndpoint;
                        _imsClientId = AppEnvironment.StagingIMSClientId;
                        _fbAppId = AppEnvironment.StagingFBAppId;
                        _qqAppId = AppEnvironment.StagingQQAppId;
                        _liveFeedUpdateInterval = AppEnvironment.StagingLiveFeedUpdateCheckInterval;
                        _gameFeedUpdateInterval = AppEnvironment.StagingGameFeedUpdateCheckInterval;
                        _commentsFeedUpdateInterval = AppEnvironment.StagingCommentsFeedUpdateCheckInterval;
                        _friendFeedUpdateInterval = AppEnvironment.StagingFriendFeedUpdateCheckInterval;
                    }
                    break;
                // The label reuses DefaultEnvironment, so changing that constant changes both the
                // fallback name and the name that selects production values.
                case AppEnvironment.DefaultEnvironment:
                    {
                        _apiEndPoint = AppEnvironment.ProductionApiEndPoint;
                        _appUpdateEndPoint = AppEnvironment.ProductionAppUpdateEndPoint;
                        _appUpdateCheckInterval = AppEnvironment.ProductionUpdateCheckInterval;
                        _appUpdateDeployInterval = AppEnvironment.ProductionUpdateDeployInterval;
                        _imsEnvEndpoint = AppEnvironment.ProductionIMSEnvEndpoint;
                        _imsClientId = AppEnvironment.ProductionIMSClientId;
                        _fbAppId = AppEnvironment.ProductionFBAppId;
                        _qqAppId = AppEnvironment.ProductionQQAppId;
                        _liveFeedUpdateInterval = AppEnvironment.ProductionLiveFeedUpdateCheckInterval;
                        _gameFeedUpdateInterval = AppEnvironment.ProductionGameFeedUpdateCheckInterval;
                        _commentsFeedUpdateInterval = AppEnvironment.ProductionCommentsFeedUpdateCheckInterval;
                        _friendFeedUpdateInterval = AppEnvironment.ProductionFriendFeedUpdateCheckInterval;
                    }
                    break;
                // The default branch writes nothing, so any fields set by an earlier successful
                // call keep their values.
                default:
                    break;
            }
        }

        #region Private variables

        /// <summary>
        /// There is never a setter for _environment in this class, so as it stands it is always the
        /// production default here.
        /// </summary>
        private static string _environment;
        /// <summary>
        /// These backing fields are static and shared by the whole process. They are written only
        /// by ConfigureEnvironment and read only through the properties above.
        /// </summary>
        private static string _apiEndPoint;
        private static int _appUpdateCheckInterval;
        private static int _appUpdateDeployInterval;
        private static int _liveFeedUpdateInterval; 
        private static int _friendFeedUpdateInterval;
        private static int _commentsFeedUpdateInterval;
        private static int _gameFeedUpdateInterval; 
        private static string _appUpdateEndPoint; 
        private static string _imsEnvEndpoint;
        private static string _imsClientId;
        private static string _fbAppId;
        private static string _qqAppId;

        #endregion
    }
}
