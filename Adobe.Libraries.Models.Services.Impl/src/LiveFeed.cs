/*
 * Two polling feeds that turn web results into ActivityItem cards. Each FetchData starts a web
 * task. On success, the callback passes the items to FeedHandler, which merges game data into the
 * shared GameCollection cache, raises OnDataAvailable and sets an availability flag on
 * AppPropertyService. On an HTTP error, the flag is still set and MessageBarService handles the
 * status code. Each feed keeps a Timestamp that starts at Constants.EPOCH, is sent with every
 * request and moves to the first returned item's time. The trending feed fetches once, then waits
 * until the app window returns to the Normal state before fetching again.
 */
using System;
using System.Net;
using System.Collections.Generic;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.WebAPI.apis;
using Adobe.Libraries.WebAPI.apis.User;
using Adobe.Libraries.WebModel;
using System.Globalization;

namespace Adobe.Libraries.Models.Services.Impl
{
    /// <summary>
    /// Friends' activity feed, polled at AppEnvironment.LiveFeedUpdateInterval, with RetryOnError
    /// off.
    /// </summary>
    public class LiveFeed : DataFeed<ActivityItem>
    {
        #region Constructors

        public LiveFeed() : base()
        {
            UpdateIntervalSec = AppEnvironment.LiveFeedUpdateInterval;
            RetryOnError = false;
            // The first request sends Constants.EPOCH, formatted as "1970-01-01 00:00:00"; later
            // requests send the newest item's time.
            Timestamp = Constants.EPOCH;
        }

        #endregion

        #region Properties

        public UserItem UserContext { get; set; }
        public DateTime Timestamp { get; set; }

        #endregion

        #region Methods

        protected override void FetchData()
        {
            // For AI and TM sessions the web call is skipped and only the availability flag is
            // raised, so this method produces no items for them.
            if ((AppPropertyService.Instance.SessionType == SessionType.AI.ToString()) ||
               (AppPropertyService.Instance.SessionType == SessionType.TM.ToString()))
            {
                AppPropertyService.Instance.ActivityGamesAvailable = true;
                return;
            }

            // A fixed en-US culture keeps the "yyyy-MM-dd HH:mm:ss" text the same whatever the
            // user's locale; HH gives 24-hour time.
            CultureInfo enUS = new CultureInfo("en-US");

            UserGetLiveFeedTask task = new UserGetLiveFeedTask(AuthInfo.Instance.Token,
                                                                     AuthInfo.Instance.UserID,
                                                                     Timestamp.ToString("yyyy-MM-dd HH:mm:ss", enUS),
                                                                     AppPropertyService.Instance.Genre, false, 120);

            // Both the success and the error callback set ActivityGamesAvailable, so anything
            // waiting on that flag is released even when the request fails.
            task.Execute(itemsList => {
                FeedHandler(itemsList);
                AppPropertyService.Instance.ActivityGamesAvailable = true;
            },
            (HttpStatusCode httpStatusCode) => {
                AppPropertyService.Instance.ActivityGamesAvailable = true;
                MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                
            });
        }

        /// <summary>
        /// Maps each LiveFeedItem, in the order received, to an ActivityItem.
        /// </summary>
        protected virtual void FeedHandler (IList<LiveFeedItem> itemList)
        {
            IList<LiveFeedItem> feedList = itemList;

            List<ActivityItem> activityItemDataList = new List<ActivityItem>();
            
            foreach (LiveFeedItem item in feedList)
            {
                ActivityItem activityItem = new ActivityItem();

                activityItem.Type = item.Type;
                activityItem.Timestamp = item.Timestamp;
                // IsNew depends only on _feedCount, so every card in one batch gets the same
                // value.
                activityItem.IsNew = _feedCount != 0;

                bool alreadyInCache = false;
                // GetOrAddGame returns the GameItem for this id, and alreadyInCache decides below
                // whether the descriptive fields are filled in; a null id is looked up as an empty
                // string.
                GameItem gameItem = GameCollection.Instance.GetOrAddGame(item.Game.Id == null ? "" : item.Game.Id, out alreadyInCache, true);

                // Screenshot and rating are refreshed for cached games too, assigned only when
                // they differ.
                if (gameItem.ScreenshotUrl != item.Game.ScreenshotURL)
                {
                    gameItem.ScreenshotUrl = item.Game.ScreenshotURL;
                }
                if (gameItem.AverageRating != item.Game.AverageRating)
                {
                    gameItem.AverageRating = item.Game.AverageRating;
                }

                // Descriptive fields are set only for games new to the cache, with null strings
                // turned into empty ones; cached games keep their earlier values.
                if (!alreadyInCache)
                {
                    gameItem.Title = item.Game.Title == null ? "" : item.Game.Title;
                    gameItem.LongTitle = item.Game.LongTitle == null ? "" : item.Game.LongTitle;
                    gameItem.Url = item.Game.GameURL == null ? "" : item.Game.GameURL;
                    gameItem.Description = item.Game.Description == null ? "": item.Game.Description;
                    gameItem.IconUrl = item.Game.IconURL == null ? "" : item.Game.IconURL;
                    gameItem.PublisherName = item.Game.PublisherName == null ? "" : item.Game.PublisherName;
                    gameItem.PublisherUrl = item.Game.PublisherURL == null ? "" : item.Game.PublisherURL;
                    gameItem.PublisherDescription = item.Game.PublisherDescription == null ? "" : item.Game.PublisherDescription;
                    gameItem.PublisherIconUrl = item.Game.PublisherIconURL == null ? "" : item.Game.PublisherIconURL;
                    gameItem.Genre = item.Game.Genre;
                    gameItem.NumRatingCount = item.Game.NumRatings;
                }

                activityItem.GameItem = gameItem;

                // set user item from web item if non null
                if (item.User != null)
                {
                    activityItem.FriendName = item.User.Name;
                    activityItem.FriendIcon = item.User.AvatarURL == null ? "" : item.User.AvatarURL;
                }
                else
                {
                    activityItem.FriendName = "";
                    activityItem.FriendIcon = "";
                }

                // Only the exact type "played" gets the played label and icon; any other value,
                // unknown ones included, is shown as a recommendation, and the raw type from the
                // server is replaced by the localized keyword.
                if (item.Type == "played")
                {
                    activityItem.Type = Strings.PlayedKeyword;
                    activityItem.TypeIcon = "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Card_Played.png";
                }
                else
                {
                    activityItem.Type = Strings.RecommendsKeyword;
                    activityItem.TypeIcon = "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Card_Recommend.png";
                }
                
                // add new item to the collection
                activityItemDataList.Add(activityItem);
            }

            // All cards go out in one event; an empty response still raises it with an empty list.
            DataAvailableEventArgs<ActivityItem> data = new DataAvailableEventArgs<ActivityItem>(false, 0)
            {
                DataItems = activityItemDataList
            };
            OnDataAvailable(data);

            // update timestamp to the latest feed item for the next refresh
            if (feedList.Count > 0)
            {
                // The first item's time becomes the cutoff for the next request; an empty batch
                // keeps the old one.
                Timestamp = feedList[0].Timestamp;
            }
        }

        #endregion
    }

    /// <summary>
    /// Trending-games feed; unlike LiveFeed it sends no token or user id and has no session-type
    /// check.
    /// </summary>
    public class TrendingGamesFeed : DataFeed<ActivityItem>
    {
        #region Constructors
        public TrendingGamesFeed() : base()
        {
            UpdateIntervalSec = AppEnvironment.LiveFeedUpdateInterval;
            RetryOnError = false;
            Timestamp = Constants.EPOCH;

            // Listens for window-state changes so that a paused feed can fetch again.
            AppPropertyService.Instance.PropertyChanged += PropertyUpdated;
        }
        private void PropertyUpdated(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "WindowState":
                    // Only a return to Normal re-enables fetching; Minimized or Maximized states
                    // leave the feed paused.
                    if(AppPropertyService.Instance.WindowState == System.Windows.WindowState.Normal)
                    {
                        feedDisable = false;
                    }
                    break;
            }
        }

        #endregion

        #region Properties
         public DateTime Timestamp { get; set; }

        #endregion

        #region Methods


        protected override void FetchData()
        {
            // After one fetch, every later tick returns here until PropertyUpdated clears
            // feedDisable.
            if (feedDisable)
            {
                return;
            }

            CultureInfo enUS = new CultureInfo("en-US");

            UserGetTrendingTask task = new UserGetTrendingTask(Timestamp.ToString("yyyy-MM-dd HH:mm:ss", enUS),
                                                                     AppPropertyService.Instance.Genre, false, 120);

            task.Execute(itemsList =>
            {
                FeedHandler(itemsList);
                AppPropertyService.Instance.TrendingGamesAvailable = true;
            },
            (HttpStatusCode httpStatusCode) =>
            {
                AppPropertyService.Instance.TrendingGamesAvailable = true;
                MessageBarService.Instance.HandleHTTPError(httpStatusCode);

            });
            // Set once Execute has been called, whatever its outcome, so even a failed request is
            // not repeated until the window is back to Normal.
            feedDisable = true;
        }

        protected virtual void FeedHandler(IList<TrendingFeedItem> trendingFeedList)
        {
            List<ActivityItem> activityItemDataList = new List<ActivityItem>();

            foreach (TrendingFeedItem item in trendingFeedList)
            {
                ActivityItem activityItem = new ActivityItem();

                activityItem.Type = Strings.TrendingKeyword;
                activityItem.Timestamp = item.Trending.Timestamp;
                activityItem.IsNew = _feedCount != 0;

                bool alreadyInCache = false;
                GameItem gameItem = GameCollection.Instance.GetOrAddGame(item.Game.Id == null ? "" : item.Game.Id, out alreadyInCache, true);

                if (gameItem.ScreenshotUrl != item.Game.ScreenshotURL)
                {
                    gameItem.ScreenshotUrl = item.Game.ScreenshotURL;
                }
                if (gameItem.AverageRating != item.Game.AverageRating)
                {
                    gameItem.AverageRating = item.Game.AverageRating;
                }

                if (!alreadyInCache)
                {
                    gameItem.Title = item.Game.Title == null ? "" : item.Game.Title;
                    gameItem.LongTitle = item.Game.LongTitle == null ? "" : item.Game.LongTitle;
                    gameItem.Url = item.Game.GameURL == null ? "" : item.Game.GameURL;
                    gameItem.Description = item.Game.Description == null ? "" : item.Game.Description;
                    gameItem.IconUrl = item.Game.IconURL == null ? "" : item.Game.IconURL;
                    gameItem.PublisherName = item.Game.PublisherName == null ? "" : item.Game.PublisherName;
                    gameItem.PublisherUrl = item.Game.PublisherURL == null ? "" : item.Game.PublisherURL;
                    gameItem.PublisherDescription = item.Game.PublisherDescription == null ? "" : item.Game.PublisherDescription;
                    gameItem.PublisherIconUrl = item.Game.PublisherIconURL == null ? "" : item.Game.PublisherIconURL;
                    gameItem.Genre = item.Game.Genre;
                    gameItem.NumRatingCount = item.Game.NumRatings;
                }

                activityItem.GameItem = gameItem;

                activityItem.FriendName = "";
                activityItem.FriendIcon = "";

                activityItem.Type = Strings.TrendingKeyword;
                // FriendIcon, cleared above, ends up as the trending-people icon, while FriendName
                // stays empty because trending cards have no friend.
                activityItem.FriendIcon = "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Card_TrendingPeople.png";
                activityItem.TypeIcon = "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Card_Trending.png";
                
                // add new item to the collection
                activityItemDataList.Add(activityItem);
            }

            DataAvailableEventArgs<ActivityItem> data = new DataAvailableEventArgs<ActivityItem>(false, 0)
            {
                DataItems = activityItemDataList
            };
            OnDataAvailable(data);

            // The cutoff comes from the first item's Trending.Timestamp, the same value used for
            // the card times; an empty list keeps the previous cutoff.
            if (trendingFeedList.Count > 0)
            {
                // update timestamp to the latest feed item for the next refresh
                Timestamp = trendingFeedList[0].Trending.Timestamp;
                
            }
        }

        #endregion
    }
}
