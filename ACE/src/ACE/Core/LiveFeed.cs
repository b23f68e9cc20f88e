using System;
using System.Collections.Generic;
using System.Globalization;
using System.Timers;

using ACE.Core.webapis;
using ACE.Core.webapis.apis;
using ACE.ViewModels;

namespace ACE.Core
{
    /// <summary>
    /// This classs encapsulates population data feed for the 
    /// live game activity feeds. It is derived
    /// from the abstract <see cref="DataFeed"/> class to
    /// specialise it for the data and source selection. Upon
    /// population the live data items (a list of live items
    /// <see cref="LiveFeedItem"/> are made avilable via the 
    /// data available event.
    /// </summary>

    class LiveFeed : DataFeed<LiveFeedItem>
    {
        /// <summary>
        /// The refresh interval for data item retrieval from source.
        /// </summary>
        /// 
        public LiveFeed()
        {
            // This shares the live interval with the trending feed.
            UpdateIntervalSec = AppEnvironment.LiveFeedUpdateInterval;
            RetryOnError = false;

            // The epoch timestamp makes the first fetch request all activity.
            Timestamp = new DateTime(1970, 1, 1, 0, 0, 0);
            SessionManager.Instance.StatusChanged += SessionStatusChanged;
        }

        /// <summary>
        /// Hold the user context for the live feed.
        /// </summary>
        
        public UserItem UserContext { get; set; }

        /// <summary>
        /// Hold the timestamp for the latest available url-change date.
        /// </summary>
        /// 
        public DateTime Timestamp { get; set; }
        /// <summary>
        /// Never read or written in the code here.
        /// </summary>
        private bool firstTimeInSession;
        
        /// <summary>
        /// Respond to session start events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SessionStatusChanged(object sender, StatusChangedEventArgs e)
        {
            // Only Started resets the timestamp; other status codes leave it alone.
            if (e.Code == SessionManager.StatusCode.Started)
            {
                Timestamp = new DateTime(1970, 1, 1, 0, 0, 0);
            }
        }

        /// <summary>
        /// initiate on-demand fetch of live item data from source.
        /// </summary>
        /// 
        protected override void FetchData()
        {
            // Unlike the trending feed, this one needs a user context and skips the fetch without
            // one.
            if (UserContext != null)
            {
                // An invariant "yyyy-MM-dd HH:mm:ss" form keeps the server's date parsing
                // independent of the user's locale.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
                var task = new ACE.Core.webapis.apis.User.UserGetLiveFeedTask(SessionManager.Instance.Token, UserContext.Id, Timestamp.ToString("yyyy-MM-dd HH:mm:ss", culture), Genre, false, 120.0);
                task.Execute(
                    (itemsList) =>
                    {
                        ErrorManager.Instance.UnsetBannerError();
                        var args = new DataAvailableEventArgs<LiveFeedItem>();
                        // A result of the wrong type reaches subscribers as null DataItems.
                        args.DataItems = itemsList as List<LiveFeedItem>;
                        OnDataAvailable(args);
                        return;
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
    /// A custom class to model a live feed item. 
    /// </summary>
    public class LiveFeedItem
    {
        public GameObject Game { get; set; }
        public String Comment { get; set; }
        public DateTime Timestamp { get; set; }
        public String Type { get; set; }
        public UserFeedItem User { get; set; }
        public Int32 Count { get; set; }
    }
}
