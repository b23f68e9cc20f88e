using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Timers;

using ACE.Core;
using ACE.Core.webapis;
using ACE.Core.webapis.apis;
using ACE.ViewModels;
using ACE.ViewModels.Utils;
using Facebook;
using AppLimit.NetSparkle.Net40;


namespace ACE.Core
{
    /// <summary>
    /// This class encapsulates population data feed for the 
    /// friend item feeds. It is derived
    /// from the abstract <see cref="DataFeed"/> class to
    /// specialise it for the data and source selection. Upon
    /// population the live data items (a list of friend items
    /// <see cref="FriendFeedItem"/> are made avilable via the 
    /// data available event.
    /// </summary>

    class FriendFeed : DataFeed<FriendFeedItem>
    {
        /// <summary>
        /// The refresh interval for data item retrieval from source.
        /// </summary>
        
        public FriendFeed()
        {
            // Retries are turned off for this feed.
            UpdateIntervalSec = AppEnvironment.FriendFeedUpdateInterval;
            RetryOnError = false;
        }

        /// <summary>
        /// Hold the user context for the friend feed.
        /// </summary>
        
        public UserItem UserContext { get; set; }


        /// <summary>
        /// Hold the timestamp for the latest available gift- date.
        /// </summary>
        /// 
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// initiate on-demand fetch of live item data from source.
        /// </summary>
        /// 
        protected override void FetchData()
        {
            // With no user context nothing is fetched and no event is raised.
            if (UserContext != null)
            {
                // This uses the global User instance rather than UserContext to identify the user.
                var task = new ACE.Core.webapis.apis.User.UserGetSessionInfoTask(SessionManager.Instance.Token, User.Instance.Info.Id, false, 120.0);
                task.Execute(
                    (sessionInfoItem) =>
                    {
                        ErrorManager.Instance.UnsetBannerError();

                        // Only Facebook sessions that carry a token load friends. Other session
                        // types end silently, with no data or error event.
                        if (sessionInfoItem.sessionType == "FB" && sessionInfoItem.ftoken != null)
                        {
                            FacebookClient fbClient = new FacebookClient(sessionInfoItem.ftoken);
                            fbClient.GetCompleted += (object obj, FacebookApiEventArgs args) =>
                            {
                                try
                                {
                                    // The Facebook result is turned back into text and parsed
                                    // again so that ResponseParser can map it to FriendFeedItem
                                    // objects.
                                    var fixedResult = args.GetResultData();
                                    System.IO.StringReader reader = new System.IO.StringReader(fixedResult.ToString());

                                    ResponseParser parser = new ResponseParser();
                                    var results = parser.Parse(reader, null);

                                    // If "data" is missing or of a different type, this yields
                                    // null or throws into the catch, which raises DataError.
                                    var itemsList = results["data"] as List<FriendFeedItem>;
                                    var evargs = new DataAvailableEventArgs<FriendFeedItem>();
                                    evargs.DataItems = itemsList;
                                    OnDataAvailable(evargs); //Raise the event, triggers FriendFeedViewModel::DataAvailableHandler()
                                }
                                catch (Exception)
                                {
                                    OnDataError(new DataErrorEventArgs());
                                }
                            };
                            // Friends who also use the app are listed first because of the DESC
                            // sort on is_app_user.
                            string fql = "SELECT uid, name,first_name, username,pic,current_location.city, current_location.country, is_app_user " +
                                        "FROM user where  uid IN " +
                                        "(SELECT uid2 FROM friend WHERE uid1  =  me() )order by is_app_user DESC ";
                            
                            // The call returns at once; results arrive in GetCompleted.
                            fbClient.GetAsync("fql", new { q = fql });                            
                        }                            
                    },
                    (httpStatusCode) =>
                    {
                        ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                    }
                    );
            }
        }    
    }

    /// <summary>
    /// A custom class to model FriendFeedItem. 
    /// </summary>
    public class FriendFeedItem
    {
        public string Name;
        public string FirstName;
        public string FbId;
        public string FbUserName;
        public string ImageUrl;
        /// <summary>
        /// Set from the query's is_app_user column.
        /// </summary>
        public bool IsPlayPanelUser;
        public FriendLocationFeedItem CurrentLocation;
    }
}
