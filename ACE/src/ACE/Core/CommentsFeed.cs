/*
 * Polls the server for the comments on one game and passes them to DataFeed subscribers. The
 * constructor stores the game id and sets the refresh interval. The base timer, or Start(true),
 * calls FetchData, which runs a comments request. On success it clears the banner error and raises
 * DataAvailable. On failure it hands the HTTP status to ErrorManager.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using ACE.Core;
using ACE.Core.webapis;
using ACE.Core.webapis.apis;
using ACE.ViewModels;

namespace ACE.Core
{
    /// <summary>
    /// This classs encapsulates population data feed for the 
    /// comments item feeds. 
    /// </summary>

    class CommentsFeed : DataFeed<CommentFeedItem>
    {
        /// <summary>
        /// Set once in the constructor, so every fetch asks for this one game's comments.
        /// </summary>
        private string _gameId;
        #pragma warning disable 

        public CommentsFeed(string gameId)
        {
            _gameId = gameId;
            // The base setter multiplies by 1000 for the timer, so a setting of 30 gives a 30000
            // ms interval.
            UpdateIntervalSec = AppEnvironment.CommentsFeedUpdateInterval;
        }

        protected override void FetchData()
        {
            var task = new ACE.Core.webapis.apis.Comments.CommentsGetForGameTask(SessionManager.Instance.Token, User.Instance.Info.Id, _gameId, false, 120.0);
            task.Execute(
                (itemsList) =>
                {
                    ErrorManager.Instance.UnsetBannerError();
                    var args = new DataAvailableEventArgs<CommentFeedItem>();
                    // The as cast yields null if the result is not a List<CommentFeedItem>, so
                    // subscribers may receive null DataItems.
                    args.DataItems = itemsList as List<CommentFeedItem>;
                    OnDataAvailable(args);
                    return;
                },
                (httpStatusCode) =>
                {
                    // Failure raises no DataError event; only ErrorManager sees the status code.
                    ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                }
            );
        }
    }

    /// <summary>
    /// A custom class to model comments feed item. 
    /// </summary>
    class CommentFeedItem
    {
        public String Id { get; set; }
        public UserFeedItem User { get; set; }
        public int Rating { get; set; }
        public String Text { get; set; }
        public DateTime Timestamp { get; set; }
    }
    #pragma warning restore 
}
