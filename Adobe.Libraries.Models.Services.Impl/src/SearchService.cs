/*
 * Runs game searches and title suggestions through web tasks and delivers the results to
 * subscribers on the WPF dispatcher thread. SearchGames cuts the query to MaxSearchStringLength,
 * runs GamesSearchTask, drops results whose title was already seen, and merges each remaining game
 * into the shared GameCollection before raising GameSearchHandler through GameSearched.
 * SuggestGames follows the same path without the merge and passes on the suggestion strings
 * together with the query they answer. An HTTP failure from either task goes to MessageBarService,
 * and no event is raised for it.
 */
using System;
using System.Collections.Generic;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.WebModel;
using Adobe.Libraries.WebAPI;
using Adobe.Libraries.WebAPI.apis;

namespace Adobe.Libraries.Models.Services.Impl
{
    /// <summary>
    /// Handles all game searching related activities
    /// </summary>
    public class SearchService
    {
        /// <summary>
        /// Private backing event. The public GameSearchHandler below only forwards add and remove
        /// to it, so only this class can raise it.
        /// </summary>
        private event DataAvailableEventHandler<Adobe.Libraries.UI.Models.GameItem> GameSearchedAvailable;
        public event DataAvailableEventHandler<Adobe.Libraries.UI.Models.GameItem> GameSearchHandler
        {
            add { GameSearchedAvailable += value; }
            remove { GameSearchedAvailable -= value; }
        }

        private event DataAvailableEventHandler<String> GameSuggestedAvailable;
        public event DataAvailableEventHandler<String> GameSuggestHandler
        {
            add { GameSuggestedAvailable += value; }
            remove { GameSuggestedAvailable -= value; }
        }

        /// <summary>
        /// Copies the handler field to a local before dispatching, so the invocation list is fixed
        /// at that moment. Dispatcher.Invoke is synchronous, so the calling thread waits until
        /// every handler has run on the UI thread.
        /// </summary>
        protected void GameSearched(DataAvailableEventArgs<GameItem> e)
        {
            DataAvailableEventHandler<GameItem> SearchEventHandler = GameSearchedAvailable;
            CallbackDelegate<GameItem> d = new CallbackDelegate<GameItem>(Callback);
            System.Windows.Application.Current.Dispatcher.Invoke(d, new object[] { e, SearchEventHandler });
        }

        public delegate void CallbackDelegate<GameItem> (DataAvailableEventArgs<GameItem> data, DataAvailableEventHandler<GameItem> h);

        void Callback(DataAvailableEventArgs<GameItem> data, DataAvailableEventHandler<GameItem> h)
        {
            // The field is null when nothing has subscribed, so the check keeps a search with no
            // listeners from throwing.
            if (h != null)
            {
                h(data);
            }
        }

        protected void GameSuggested(DataAvailableEventArgs<String> e)
        {
            DataAvailableEventHandler<String> SuggestEventHandler = GameSuggestedAvailable;
            SuggestCallbackDelegate<String> d = new SuggestCallbackDelegate<String>(SuggestCallback);
            System.Windows.Application.Current.Dispatcher.Invoke(d, new object[] { e, SuggestEventHandler });
        }

        /// <summary>
        /// As with CallbackDelegate, String is a type parameter of this delegate.
        /// </summary>
        public delegate void SuggestCallbackDelegate<String>(DataAvailableEventArgs<String> data, DataAvailableEventHandler<String> h);

        void SuggestCallback(DataAvailableEventArgs<String> data, DataAvailableEventHandler<String> h)
        {
            if (h != null)
            {
                h(data);
            }
        }
        /// <summary>
        /// Both query methods cut the search text to this many characters before it is sent.
        /// </summary>
        private const int MaxSearchStringLength = 512;

        /// <summary>
        /// Helper function for game search to isolate duplicate games
        /// </summary>
        /// <param name="gameObjectList"></param>
        /// <returns></returns>
        private List<GameObject> RemoveDuplicateGames(List<GameObject> gameObjectList)
        {
            // Compares titles with the default ordinal, case-sensitive comparer and keeps the
            // first occurrence in the original order. For example, titles A, B, A give A, B. Two
            // games with different Ids but the same title collapse to one.
            HashSet<String> hashSet = new HashSet<String>();
            List<GameObject> notDuplicates = new List<GameObject>();
            foreach (GameObject gameObject in gameObjectList)
            {
                if (!hashSet.Contains(gameObject.Title))
                {
                    hashSet.Add(gameObject.Title);
                    notDuplicates.Add(gameObject);
                }
            }
            return notDuplicates;
        }

        /// <summary>
        /// Sends a game search query to model subsys and expects true/false responses from various game search APIs. Renders the data provided in type of games or communities
        /// </summary>
        /// <param name="searchStr"></param>
        public void SearchGames(String searchStr)
        {
            // Truncates the query: a 600-character string sends its first 512 characters, while a
            // 10-character string is sent whole.
            var searchQueryTask = new Adobe.Libraries.WebAPI.apis.Games.GamesSearchTask(
                searchStr.Substring(0, searchStr.Length > MaxSearchStringLength ? MaxSearchStringLength : searchStr.Length), false,
                120.0f, 5
                );

            searchQueryTask.Execute((itemsList) =>
            {
                var e = new DataAvailableEventArgs<GameObject>(false, 0);
                e.DataItems = itemsList as List<GameObject>;
                List<GameItem> gamesFromModel = new List<GameItem>();
                // Deduplication runs before the merge, so a repeated title never reaches
                // GameCollection.
                List<GameObject> gameObjectList = RemoveDuplicateGames(e.DataItems);
                foreach (GameObject gameObject in gameObjectList)
                {
                    var exists = false;
                    // Games are shared through GameCollection. A game it did not hold yet is
                    // filled from the search result below; one it held keeps its data.
                    var game = GameCollection.Instance.GetOrAddGame(gameObject.Id, out exists, true);
                    // Only a newly added game is filled from the search result. Fields of a game
                    // already held are not overwritten, even when the search returns newer values.
                    if (!exists)
                    {
                        game.Title = gameObject.Title;
                        game.LongTitle = gameObject.LongTitle;
                        game.Url = gameObject.GameURL;
                        game.Description = gameObject.Description;
                        game.IconUrl = gameObject.IconURL;
                        game.PublisherName = gameObject.PublisherName;
                        game.PublisherUrl = gameObject.PublisherURL;
                        game.PublisherDescription = gameObject.PublisherDescription;
                        game.PublisherIconUrl = gameObject.PublisherIconURL;
                        game.ScreenshotUrl = gameObject.ScreenshotURL;
                        game.Genre = gameObject.Genre;
                        game.AverageRating = gameObject.AverageRating;
                        game.NumRatingCount = gameObject.NumRatings;
                    }
                    // The shared instance is added whether it is new or old, so search results and
                    // other views see the same object.
                    gamesFromModel.Add(game);
                }
                DataAvailableEventArgs<GameItem> gameData = new DataAvailableEventArgs<GameItem>(true, 0);
                gameData.DataItems = gamesFromModel;
                // Raised on the dispatcher from inside the task callback.
                GameSearched(gameData);
            }, httpStatusCode =>
            {
                // On failure only the message bar is told, so GameSearchHandler subscribers
                // receive nothing for this query.
                MessageBarService.Instance.HandleHTTPError(httpStatusCode);
            });
        }

        /// <summary>
        /// Handles game suggestion by invoking games suggest task
        /// </summary>
        /// <param name="searchStr"></param>
        public void SuggestGames(String searchStr)
        {
            var searchQueryTask = new Adobe.Libraries.WebAPI.apis.Games.GamesSuggestTask(
                            searchStr.Substring(0, searchStr.Length > MaxSearchStringLength ? MaxSearchStringLength : searchStr.Length), false,
                            120.0f, 5
                );

            searchQueryTask.Execute((itemsList) =>
            {
                var e = new DataAvailableEventArgs<String>(false, 0);
                e.DataItems = itemsList.suggestions as List<String>;
                // metaData carries the query that the response reports, which can differ from the
                // untruncated text the caller passed in.
                e.metaData = itemsList.query;
                GameSuggested(e);
            }, httpStatusCode =>
            {
                MessageBarService.Instance.HandleHTTPError(httpStatusCode);
            });
        }
    }
}
