/*
 * Fetches featured and popular games from the web service and turns them into activity items for
 * the UI. FetchData sends one request and then blocks further fetches through the inherited
 * feedDisable flag. PropertyUpdated clears that flag only when the application's WindowState
 * changes to Normal, so each new request needs a restore. On success FeedHandler merges each game
 * into the shared GameCollection and raises DataAvailable once with the built list. On failure the
 * HTTP status goes to MessageBarService. Either way FeaturedGamesAvailable is set to true.
 */
using System;
using System.ComponentModel;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.WebAPI.apis.User;
using Adobe.Libraries.WebModel;
using System.Windows;
using System.Collections.Generic;

namespace Adobe.Libraries.Models.Services.Impl
{
    /// <summary>
    /// description: deals with getting game info from the Web
    /// When data is available, an DataAvailable event is raised
    /// </summary>
    public class GameFeed : DataFeed<Adobe.Libraries.UI.Models.ActivityItem>
    {
        public GameFeed()
            : base()
        {
            this.UpdateIntervalSec = AppEnvironment.GameFeedUpdateInterval;
            this.RetryOnError = false;

            // Listens to the shared property service so that a return to the Normal window state
            // can re-enable fetching.
            AppPropertyService.Instance.PropertyChanged += new PropertyChangedEventHandler(PropertyUpdated);            
        }

        /// <summary>
        /// Only the WindowState property is handled. Other states, such as Minimized, leave
        /// feedDisable as it is, so only a restore to Normal re-arms the next fetch.
        /// </summary>
        private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "WindowState":
                    if (AppPropertyService.Instance.WindowState == WindowState.Normal)
                        feedDisable = false;
                    break;
            }
        }

        protected override void FetchData()
        {
            if (feedDisable)
                return;
            // Requests types "f,h" in the user's current genre, at most 5 items from the last 60
            // minutes, with the WebGL restriction on. The category and order filters are left
            // empty.
            UserGetGamesTask ugt = new UserGetGamesTask(
                                        categoryIDList: "", 
                                        orderBy: "",
                                        types:"f,h",
                                        Genre: AppPropertyService.Instance.Genre,
                                        WebGLRestriction: true,
                                        numMinutesBack: 60,
                                        numItems: 5
                                        );
            // Both callbacks set FeaturedGamesAvailable to true, so listeners learn that the
            // request finished whether or not games arrived. feedDisable is set as soon as Execute
            // has been called, whatever the outcome.
            ugt.Execute(
                itemsList =>
                {
                    FeedHandler(itemsList);
                    AppPropertyService.Instance.FeaturedGamesAvailable = true;
                },
                httpStatusCode =>
                {
                    MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                    AppPropertyService.Instance.FeaturedGamesAvailable = true;
                }
            );

            //Disable, this is to prevent F5 
            this.feedDisable = true;
        }

        /// <summary>
        /// Builds one ActivityItem for each non-null Featured part and one for each non-null
        /// Popular part, so a game can appear twice, with its featured entry first. Example: of
        /// three feed items, the first has both parts, the second only Popular and the third
        /// neither; together they give three activity items. The event is raised once per call,
        /// even when the list is empty.
        /// </summary>
        protected void FeedHandler(IList<GameFeedItem> itemList)
        {
            List<ActivityItem> items = new List<ActivityItem>();
            foreach (GameFeedItem item in itemList)
            {
                if(item.Featured != null)
                {
                    ActivityItem activityItem = new ActivityItem();
                    activityItem.FriendName = "";
                    activityItem.FriendIcon = "";
                    activityItem.Timestamp = DateTime.Now;
                    activityItem.TypeIcon = "";
                    activityItem.Type = Strings.FeaturedKeyword;
                    activityItem.TypeIcon = "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/featured.png";
                    activityItem.ShuffleFlag = false;

                    bool gameAlreadyExists = false;
                    // GetOrAddGame returns the shared entry for this game id, and
                    // gameAlreadyExists tells whether that entry was already in the collection.
                    GameItem gameItem = GameCollection.Instance.GetOrAddGame(item.Game.Id, out gameAlreadyExists);

                    // Screenshot and rating are refreshed on every pass, even for known games, and
                    // are assigned only when the value differs.
                    if (gameItem.ScreenshotUrl != item.Game.ScreenshotURL)
                        gameItem.ScreenshotUrl = item.Game.ScreenshotURL;

                    if (gameItem.AverageRating != item.Game.AverageRating)
                        gameItem.AverageRating = item.Game.AverageRating;
                

                    // Descriptive fields are copied only into newly added entries. An existing
                    // entry keeps the title, publisher and other details it already had.
                    if (!gameAlreadyExists)
                    {
                        // the returned item may not be fully initialized 
                        // when the hot games request gets more items from the server than have been
                        // updated in the client game collection.
                        gameItem.Title = item.Game.Title;
                        gameItem.LongTitle = item.Game.LongTitle;
                        gameItem.Url = item.Game.GameURL;
                        gameItem.Description = item.Game.Description;
                        gameItem.IconUrl = item.Game.IconURL;
                        gameItem.PublisherName = item.Game.PublisherName;
                        gameItem.PublisherUrl = item.Game.PublisherURL;
                        gameItem.PublisherDescription = item.Game.PublisherDescription;
                        gameItem.PublisherIconUrl = item.Game.PublisherIconURL;
                        gameItem.Genre = item.Game.Genre;
                        gameItem.NumRatingCount = item.Game.NumRatings;
                    }

                    activityItem.GameItem = gameItem;

                    // A rank of zero or below leaves the game's featured state unchanged.
                    if (item.Featured.Rank > 0)
                        activityItem.GameItem.SetFeatured(item.Featured.Rank, item.Featured.LandingURL);

                    items.Add(activityItem);
                }
                // Handled independently of the featured branch above, so an item with both parts
                // produces a second entry that reuses the same GameItem.
                if(item.Popular != null)
                {
                    ActivityItem activityItem = new ActivityItem();
                    activityItem.FriendName = "";
                    activityItem.FriendIcon = "";
                    activityItem.Timestamp = DateTime.Now;
                    activityItem.TypeIcon = "";
                    activityItem.Type = Strings.PopularKeyword;
                    activityItem.TypeIcon = "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/popular.png";
                    activityItem.ShuffleFlag = false;
                    bool gameAlreadyExists = false;
                    GameItem gameItem = GameCollection.Instance.GetOrAddGame(item.Game.Id, out gameAlreadyExists);

                    if (gameItem.ScreenshotUrl != item.Game.ScreenshotURL)
                        gameItem.ScreenshotUrl = item.Game.ScreenshotURL;

                    if (gameItem.AverageRating != item.Game.AverageRating)
                        gameItem.AverageRating = item.Game.AverageRating;


                    if (!gameAlreadyExists)
                    {
                        // the returned item may not be fully initialized 
                        gameItem.Title = item.Game.Title;
                        gameItem.LongTitle = item.Game.LongTitle;
                        gameItem.Url = item.Game.GameURL;
                        gameItem.Description = item.Game.Description;
                        gameItem.IconUrl = item.Game.IconURL;
                        gameItem.PublisherName = item.Game.PublisherName;
                        gameItem.PublisherUrl = item.Game.PublisherURL;
                        gameItem.PublisherDescription = item.Game.PublisherDescription;
                        gameItem.PublisherIconUrl = item.Game.PublisherIconURL;
                        gameItem.ScreenshotUrl = item.Game.ScreenshotURL;
                        gameItem.Genre = item.Game.Genre;
                        gameItem.NumRatingCount = item.Game.NumRatings;
                    }

                    activityItem.GameItem = gameItem;

                    // Unlike the featured rank, the popular count is passed on without any check.
                    activityItem.GameItem.SetPopular(item.Popular.Count);

                    items.Add(activityItem);
                }
                
            }

            // All activity items built in this call go out together in one event, each stamped
            // with the time it was created.
            var args = new DataAvailableEventArgs<ActivityItem>(false);
            args.DataItems = items;
            OnDataAvailable(args);
        }
    }
}
