using System.Timers;

using ACE.ViewModels;
using ACE.Core.webapis;
using ACE.Core.webapis.apis;
using AppLimit.NetSparkle.Net40;
using System.Collections.Generic;

namespace ACE.Core
{
    /// <summary>
    /// This classs encapsulates population data feed for the 
    /// game items. It is derived
    /// from the abstract <see cref="DataFeed"/> class to
    /// specialise it for the data and source selection. Upon
    /// population the game data items (a list of game/filtering items
    /// <see cref="GameFeedItem"/> are made avilable via the 
    /// data available event.
    /// </summary>

    public class GameFeed : DataFeed<GameFeedItem>
    {
        /// <summary>
        /// The refresh interval for data item retrieval from source.
        /// </summary>

        public GameFeed()
        {
            UpdateIntervalSec = AppEnvironment.GameFeedUpdateInterval;
            RetryOnError = false;
        }

        /// <summary>
        /// initiate on-demand fetch of game item data from source.
        /// </summary>
        /// 
        #pragma warning disable 
        protected override void FetchData()
        {
            // The "f,h" argument is passed to the server as it stands; the 60.0 and 5 values are
            // the task's own arguments.
            var task = new ACE.Core.webapis.apis.User.UserGetGamesTask("", "", "f,h",Genre, true, 60.0, 5);
            task.Execute(
                (itemsList) =>
                {
                    // Clearing both banner and panel errors on success keeps the featured-games
                    // area from showing two error messages.
                    ErrorManager.Instance.UnsetBannerError();//to handle two panel error messages for featured game
                    ErrorManager.Instance.IsPanelErrorVisible = false;
                    var args = new DataAvailableEventArgs<GameFeedItem>();
                    args.DataItems = itemsList as List<GameFeedItem>;
                    OnDataAvailable(args);
                    return;
                },                
                (httpStatusCode) =>
                {
                    // If featured games are already shown, only the panel error is set and the
                    // banner HTTP handling is skipped, so existing content stays visible.
                    if(GameCollection.Instance.FeaturedGamePresent())
                    {
                        ErrorManager.Instance.IsPanelErrorVisible = true;
                        return;
                    }
                    ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                }
            );
        }        
    }

    #pragma warning restore 
}
