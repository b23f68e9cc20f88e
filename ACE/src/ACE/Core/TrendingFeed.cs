using System;
using System.Collections.Generic;
using System.Timers;

using ACE.Core.webapis;
using ACE.Core.webapis.apis;
using ACE.ViewModels;

namespace ACE.Core
{
    /// <summary>
    /// This classs encapsulates population data feed for the 
    /// trending games (or live acitivities). It is derived
    /// from the abstract <see cref="DataFeed"/> class to
    /// specialise it for the data and source selection. Upon
    /// population the live data items (a list of trending items
    /// <see cref="TrendingFeedItem"/> are made avilable via the 
    /// data available event.
    /// </summary>

    class TrendingFeed : DataFeed<TrendingFeedItem>
    {
        /// <summary>
        /// The refresh interval for data item retrieval from source.
        /// </summary>

        public TrendingFeed() 
        {
            // The trending feed uses the live feed interval rather than an interval of its own.
            UpdateIntervalSec = AppEnvironment.LiveFeedUpdateInterval;
            RetryOnError = false;

            // A Unix-epoch timestamp asks the server for everything, not just items changed since
            // a later time.
            Timestamp = new DateTime(1970, 1, 1, 0, 0, 0);
            SessionManager.Instance.StatusChanged += SessionStatusChanged;
        }

        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Respond to session start events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void SessionStatusChanged(object sender, StatusChangedEventArgs e)
        {
            // A new session resets the timestamp so the next fetch returns the full set again.
            if (e.Code == SessionManager.StatusCode.Started)
            {
                Timestamp = new DateTime(1970, 1, 1, 0, 0, 0);
            }
        }

        /// <summary>
        /// initiate on-demand fetch of trending item data from source.
        /// </summary>
        /// 
        protected override void FetchData()
        {
            // A fixed culture keeps the timestamp digits and separators the same whatever the
            // user's regional settings.
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
            var task = new ACE.Core.webapis.apis.User.UserGetTrendingTask(Timestamp.ToString("yyyy-MM-dd HH:mm:ss", culture), Genre, false, 120.0);
            task.Execute(
                (itemsList) =>
                {
                    ErrorManager.Instance.UnsetBannerError();
                    var args = new DataAvailableEventArgs<TrendingFeedItem>();
                    // If the result is not a List of TrendingFeedItem, the "as" cast yields null
                    // and subscribers receive null DataItems.
                    args.DataItems = itemsList as List<TrendingFeedItem>;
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

    public class TrendingInfo
    {
        public DateTime Timestamp { get; set; }
        public Int32 Count { get; set; }
    }

    public class TrendingFeedItem
    {
        public GameObject Game { get; set; }
        public TrendingInfo Trending { get; set; }
    }
}
