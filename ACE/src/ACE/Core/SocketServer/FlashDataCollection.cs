/*
 * Rate-limits incoming game reports and forwards the accepted ones to web APIs. AddGame copies
 * each report into a timestamped FlashDataCollectionItem and, while holding a spin flag, checks it
 * against an hourly cap of 20 and a rolling cap of 100. Accepted reports are stored newest-first
 * in AddedGames. A manual-add report then runs add game, then bookmark, then record play; an
 * auto-add report runs add game, then record play. Each chain ends by raising DataAvailable with
 * one GameFeedItem, and accepted reports also log and save a changed user agent. All callers share
 * one instance, from Instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using ACE.Core.webapis.apis;
using ACE.Core.webapis.apis.Games;

namespace ACE.Core.SocketServer
{
    class FlashDataCollectionItem : FlashData
    {
        /// <summary>
        /// Copies the eight report properties one by one so the item can carry its own Timestamp
        /// next to the report data.
        /// </summary>
        public FlashDataCollectionItem(FlashData item)
        {
            type = item.type;
            this.secret = item.secret;
            topLocation = item.topLocation;
            documentReferrer = item.documentReferrer;
            windowLocation = item.windowLocation;
            movie = item.movie;
            userAgent = item.userAgent;
            version = item.version;
        }

        /// <summary>
        /// Set by AddGame from the local clock when the report arrives, and compared in minutes
        /// against older entries by the rate limits.
        /// </summary>
        public DateTime Timestamp { get; set; }
    }

    class FlashDataCollection
    {
        /// <summary>
        /// Types are matched with case-sensitive string Equals. A type that matches neither value
        /// still passes through the limits and is recorded, but starts no game request.
        /// </summary>
        private const string ManualAdd = "manual-add";
        private const string AutoAdd = "auto-add";

        /// <summary>
        /// A report is accepted only if fewer than 20 accepted reports fall in the preceding 60
        /// minutes and fewer than 100 fall in the preceding 1440 minutes. TotalMinutes is compared,
        /// so fractions of a minute count.
        /// </summary>
        private const int MaxGamesPerHour = 20;
        private const int MaxGamesPerDay = 100;
        private const int MinutesInAnHour = 60;
        private const int MinutesInADay = 24 * 60;

        #region Singleton

        /// <summary>
        /// Volatile, so a thread reading _instance outside the lock sees either null or a fully
        /// constructed object.
        /// </summary>
        private static volatile FlashDataCollection _instance;
        private static object _syncRoot = new Object();
        public static FlashDataCollection Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // The second null test inside the lock stops two threads that both passed
                        // the first test from creating two instances.
                        if (_instance == null)
                            _instance = new FlashDataCollection();
                    }
                }

                return _instance;
            }
        }

        #endregion // Singleton

        /// <summary>
        /// Accepted reports, newest at index 0, touched only inside AddGame's flagged section. The
        /// count grows by one per acceptance and, once it reaches 100, each acceptance first
        /// removes the oldest, so it never exceeds 100.
        /// </summary>
        private List<FlashDataCollectionItem> AddedGames;

        public event DataAvailableEventHandler<GameFeedItem> DataAvailable;
        public event DataErrorEventHandler DataError;

        /// <summary>
        /// 0 means free and 1 means taken. Interlocked.Exchange returns the previous value, so
        /// getting 0 back means this caller took it.
        /// </summary>
        private int modifyingResource;

        public void AddGame(FlashData item)
        {
            bool valid = true;
            FlashDataCollectionItem dataItem = new FlashDataCollectionItem(item);
            dataItem.Timestamp = DateTime.Now;

            // Auto-add reports are dropped before the limits when the user's AutoAdd setting is
            // off, so they take no slot in AddedGames.
            if (item.type.Equals(AutoAdd) && !ViewModels.User.Instance.Setting.AutoAdd)
            {
                return;
            }

            // if we've already added max_per_hour games within the last hour, cancel
            // if we've already added max_per_day games, wait until the last added game is 24 hours old before adding another
            // While another report holds the flag, this one waits for it, so every report is
            // checked against the limits and recorded.
            SpinWait.SpinUntil(() => Interlocked.Exchange(ref modifyingResource, 1) == 0);
            {
                // Index 19 is the 20th newest entry. Example: 20 games accepted from 10:00 to
                // 10:30 and a new one at 10:45 give 45 minutes, which is under 60, so the new one
                // is rejected.
                if (AddedGames.Count >= MaxGamesPerHour)
                {
                    TimeSpan hourDifference = dataItem.Timestamp - AddedGames[MaxGamesPerHour - 1].Timestamp;
                    if (hourDifference.TotalMinutes < MinutesInAnHour)
                    {
                        valid = false;
                    }
                }

                // Runs only if the hour check passed, and only at exactly 100 entries. Example:
                // the oldest entry is at 09:00 and a new report comes at 10:00 the next day,
                // giving 1500 minutes. That is at least 1440, so the oldest is removed and the new
                // one inserted, keeping 100.
                if (valid && AddedGames.Count == MaxGamesPerDay)
                {
                    // Index Count - 1 is the oldest entry, because new entries are inserted at
                    // index 0.
                    TimeSpan dayDifference = dataItem.Timestamp - AddedGames[AddedGames.Count - 1].Timestamp;
                    if (dayDifference.TotalMinutes < MinutesInADay)
                    {
                        valid = false;
                    }
                    else
                    {
                        AddedGames.RemoveAt(AddedGames.Count - 1);
                    }
                }

                if (valid)
                {
                    AddedGames.Insert(0, dataItem);
                }
                
                // Writing 0 frees the flag, so one waiting caller's Exchange returns 0 and that
                // caller proceeds.
                Interlocked.Exchange(ref modifyingResource, 0);
            }
            // if there are too many adds during this time period, do nothing


            // manual-add tell server to post url, and retrieve the game data, once that is gotten tell the server to log a play for that game id for the current user, 
            //
            // auto-add just tell the builder to make a game with these parameters, once that is gotten log a play for that game id
            if (valid)
            {
                string topLocation = PreprocessURL(item.topLocation);
                string documentReferrer = PreprocessURL(item.documentReferrer);
                string windowLocation = PreprocessURL(item.windowLocation);

                if (item.type.Equals(ManualAdd))
                {                    
                    // Differs from the auto-add request only in its seventh argument: false here,
                    // true below.
                    GamesAddTask addGameTask = new GamesAddTask(
                        SessionManager.Instance.Token,
                        ViewModels.User.Instance.Info.Id,
                        topLocation,
                        documentReferrer,
                        windowLocation,
                        PreprocessURL(item.movie),
                        false,
                        false
                    );

                    // Each later request is built inside the previous request's success callback,
                    // so the requests run one after another. Every error callback hands its status
                    // code to HandleHTTPError.
                    addGameTask.Execute((gameItem) =>
                    {
                        ViewModels.ErrorManager.Instance.UnsetBannerError();
                        // A null game or a null or empty Id ends the chain with no event and no
                        // error report.
                        if (gameItem != null && gameItem.Id != null && !gameItem.Id.Equals(""))
                        {
                            // for manual games might as well set bookmark
                            //  - make sure bookmark and play requests are sent in that order
                            var userBookmarkTask = new User.UserSetBookmarkedGameTask(
                                SessionManager.Instance.Token,
                                ViewModels.User.Instance.Info.Id,
                                gameItem.Id, false);
                            // The play request is nested in the bookmark's success callback, which
                            // keeps the bookmark sent before the play.
                            userBookmarkTask.Execute((bookmarkParam) =>
                            {
                                ViewModels.ErrorManager.Instance.UnsetBannerError();

                                BookmarkInfo bookmarkInfo = bookmarkParam;
                                // A null bookmark result ends the chain without raising
                                // DataAvailable.
                                if (bookmarkInfo != null)
                                {
                                    GameFeedItem feedItem = new GameFeedItem();
                                    feedItem.Game = gameItem;
                                    feedItem.Bookmark = bookmarkInfo;

                                    var userTask = new User.UserSetPlayedFromBrowserTask(
                                        SessionManager.Instance.Token,
                                        ViewModels.User.Instance.Info.Id,
                                        gameItem.Id, false);
                                    userTask.Execute((playParam) =>
                                    {
                                        ViewModels.ErrorManager.Instance.UnsetBannerError();

                                        PlayInfo playInfo = playParam;
                                        if (playInfo != null)
                                        {
                                            feedItem.Plays = playInfo;

                                            DataAvailableEventArgs<GameFeedItem> eventArgs = new DataAvailableEventArgs<GameFeedItem>();
                                            // Manual reports are tagged Browser and auto reports
                                            // Automatic, so subscribers can tell the two paths
                                            // apart by Source.
                                            eventArgs.Source = (int)GameFeedItem.GameSource.Browser;
                                            eventArgs.DataItems = new List<GameFeedItem>(1);
                                            eventArgs.DataItems.Add(feedItem);
                                            OnDataAvailable(eventArgs);
                                        }
                                    },
                                    (httpStatusCode) =>
                                    {
                                        // Unlike a failed bookmark, a failed play still delivers
                                        // feedItem, with Game and Bookmark set and Plays unset.
                                        ViewModels.ErrorManager.Instance.HandleHTTPError(httpStatusCode);

                                        // even if there's an error, let's load the game into the browser feed
                                        // in this case it won't have any plays
                                        DataAvailableEventArgs<GameFeedItem> eventArgs = new DataAvailableEventArgs<GameFeedItem>();
                                        eventArgs.Source = (int)GameFeedItem.GameSource.Browser;
                                        eventArgs.DataItems = new List<GameFeedItem>(1);
                                        eventArgs.DataItems.Add(feedItem);
                                        OnDataAvailable(eventArgs);
                                    });
                                }

                            },
                            (httpStatusCode) =>
                            {
                                // A failed bookmark request stops the chain: no play is recorded
                                // and no event is raised.
                                ViewModels.ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                            });
                        }
                    },
                    (httpStatusCode) =>
                    {
                        ViewModels.ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                    });
                }
                else if (item.type.Equals(AutoAdd))
                {
                    GamesAddTask addGameTask = new GamesAddTask(
                        SessionManager.Instance.Token,
                        ViewModels.User.Instance.Info.Id,
                        topLocation,
                        documentReferrer,
                        windowLocation,
                        PreprocessURL(item.movie),
                        true,
                        false
                    );

                    addGameTask.Execute((gameItem) =>
                    {
                        ViewModels.ErrorManager.Instance.UnsetBannerError();
                        if (gameItem != null && gameItem.Id != null && !gameItem.Id.Equals(""))
                        {
                            var userTask = new User.UserSetPlayedFromBrowserTask(
                                SessionManager.Instance.Token,
                                ViewModels.User.Instance.Info.Id,
                                gameItem.Id, false);
                            userTask.Execute((playParam) =>
                            {
                                ViewModels.ErrorManager.Instance.UnsetBannerError();

                                PlayInfo playInfo = playParam;
                                // Unlike the manual path, this path raises no event when the play
                                // result is null or the play request fails.
                                if (playInfo != null)
                                {
                                    GameFeedItem feedItem = new GameFeedItem();
                                    feedItem.Game = gameItem;
                                    feedItem.Plays = playInfo;

                                    DataAvailableEventArgs<GameFeedItem> eventArgs = new DataAvailableEventArgs<GameFeedItem>();
                                    eventArgs.Source = (int)GameFeedItem.GameSource.Automatic;
                                    eventArgs.DataItems = new List<GameFeedItem>(1);
                                    eventArgs.DataItems.Add(feedItem);
                                    OnDataAvailable(eventArgs);

                                }
                            },
                            (httpStatusCode) =>
                            {
                                ViewModels.ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                            });
                        }

                    },
                    (httpStatusCode) =>
                    {
                        ViewModels.ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                    });
                }   
                // if the new user agent isn't the same as the current one, update it and report it
                if (item.userAgent != (string)Properties.Settings.Default["agent"])
                {
                    // Reached only for accepted reports, so a rejected report never changes the
                    // stored agent.
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("agent", item.userAgent);

                    // log change in app log
                    App.AppLogTask appLogTask = new App.AppLogTask(parameters, ViewModels.User.Instance.Info.Id, false);
                    appLogTask.Execute((param) =>
                    {
                        ViewModels.ErrorManager.Instance.UnsetBannerError();
                    },
                    (httpStatusCode) =>
                    {
                        ViewModels.ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                    });


                    // put the updated agent in the app settings
                    Properties.Settings.Default["agent"] = item.userAgent;
                    // The setting is updated and saved whether or not the log request succeeds, so
                    // the same agent is not logged again by later reports.
                    Properties.Settings.Default.Save();
                }
            }
        }

        private void OnDataAvailable(DataAvailableEventArgs<GameFeedItem> e)
        {
            // The delegate is copied to a local first, so a subscriber removing itself between the
            // null test and the call cannot leave a null to invoke.
            DataAvailableEventHandler<GameFeedItem> handler = DataAvailable;
            if (handler != null)
            {
                handler(e);
            }
        }

        private void OnDataError(DataErrorEventArgs e)
        {
            DataErrorEventHandler handler = DataError;
            if (handler != null)
            {
                handler(e);
            }
        }

        /// <summary>
        /// Maps null and the literal "[object]" to an empty string and returns any other value
        /// unchanged, so the request tasks never get null for these fields.
        /// </summary>
        private string PreprocessURL(string urlToProcess)
        {
            string newURL = "";
            if (urlToProcess == null || urlToProcess == "[object]")
            {
                newURL = "";
            }
            else
            {
                newURL = urlToProcess;
            }
            return newURL;
        }

        /// <summary>
        /// Private, so Instance is the only way to get an object. The list starts empty.
        /// </summary>
        private FlashDataCollection()
        {
            AddedGames = new List<FlashDataCollectionItem>();
        }
    }
}
