/*
 * Keeps the client's record of which games the signed-in user has played and bookmarked in step
 * with a web service, as a lazily created singleton. Each public operation builds a service task
 * from the AuthInfo token and user id and runs it with a success callback and an error callback;
 * every error callback sends the HTTP status to MessageBarService. Success callbacks update the
 * shared GameItem objects held by GameCollection, then raise GamePlayedHandler or
 * GameBookmarkedHandler on the WPF application dispatcher. Sharing opens a browser window, reads
 * its redirects to learn whether the post was made, and reports the share to the service only on
 * success.
 */
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.WebAPI.apis;
using Adobe.Libraries.WebAPI.apis.Games;
using Adobe.Libraries.WebAPI.apis.User;
using Adobe.Libraries.WebModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using AdobeLibrariesResources = Adobe.Libraries.UI.Localization;

namespace Adobe.Libraries.Models.Services.Impl
{
    public class UserGamesManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Lock object used only by Instance, so that two threads racing on first access create a
        /// single manager.
        /// </summary>
        private static object _syncRoot = new Object();
        private const string URLFacebook = @"https://www.facebook.com/";
        /// <summary>
        /// A property rather than a constant, so the feed dialog address is rebuilt from
        /// AppEnvironment.FacebookEndPoint on every read.
        /// </summary>
        private static string URLFacebookPost { get { return AppEnvironment.FacebookEndPoint + "dialog/feed"; } }
        /// <summary>
        /// Appended to AppEnvironment.IMSEnvEndpoint and matched as a prefix in
        /// WebBrowser_Navigated, because the success redirect carries a post id after it.
        /// </summary>
        private const string URLIMSGameSharedPath = @"?post_id";
        /// <summary>
        /// Appended to AppEnvironment.IMSEnvEndpoint and matched exactly in WebBrowser_Navigated to
        /// detect a cancelled share.
        /// </summary>
        private const string URLIMSGameNotSharedPath = @"#_=_";
        /// <summary>
        /// Set only for the duration of ShareGameOnFBWall and cleared at its end; the navigation
        /// handlers dereference it, so they depend on it being assigned while the share window is
        /// open.
        /// </summary>
        private WindowService _windowService;
        /// <summary>
        /// Volatile so that the unlocked first check in Instance does not see a reference to a
        /// partly constructed object.
        /// </summary>
        private static volatile UserGamesManager _instance;
        /// <summary>
        /// Subscribers receive a list of GameItem objects; the flag passed to
        /// DataAvailableEventArgs is true when a play is recorded or loaded and false when
        /// UnsetPlay removes one.
        /// </summary>
        public event DataAvailableEventHandler<GameItem> GamePlayedHandler;
        /// <summary>
        /// Same contract as GamePlayedHandler: true for new or loaded bookmarks, false from
        /// Unbookmark.
        /// </summary>
        public event DataAvailableEventHandler<GameItem> GameBookmarkedHandler;

        
        /// <summary>
        /// Private so that Instance is the only way to obtain the manager; game data counts as
        /// unavailable until PopulateUserGames succeeds.
        /// </summary>
        private UserGamesManager()
        {
            this.GameDataAvailable = false;
        }

        /// <summary>
        /// Double-checked locking: the lock is taken only while _instance is still null, and the
        /// second check stops a thread that waited on the lock from building a second manager.
        /// </summary>
        public static UserGamesManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new UserGamesManager();
                    }
                }

                return _instance;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));

        }
        
        private bool _gameDataAvailable;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool GameDataAvailable
        {
            get
            {
                return _gameDataAvailable;
            }
            set
            {
                _gameDataAvailable = value;
                OnPropertyChanged("GameDataAvailable");
            }
        }

        /// <summary>
        /// The type parameter is only a name here; the call sites close it over the GameItem model
        /// type. The delegate lets Dispatcher.Invoke take Callback together with its two arguments.
        /// </summary>
        public delegate void CallbackDelegate<GameItem>(DataAvailableEventArgs<GameItem> data, DataAvailableEventHandler<GameItem> h);

        private void Callback(DataAvailableEventArgs<GameItem> data, DataAvailableEventHandler<GameItem> h)
        {
            // A null handler means nobody subscribed, and the event is skipped.
            if (h != null)
                h(data);
        }
        
        protected void GamePlayed(DataAvailableEventArgs<GameItem> e)
        {
            // The handler is read on the calling thread before marshalling. Dispatcher.Invoke is
            // synchronous, so the calling thread waits until every subscriber has run on the UI
            // thread.
            DataAvailableEventHandler<GameItem> h = GamePlayedHandler;
            CallbackDelegate<GameItem> d = new CallbackDelegate<GameItem>(Callback);
            System.Windows.Application.Current.Dispatcher.Invoke(d, e, h);
        }

        protected void GameBookmarked(DataAvailableEventArgs<GameItem> e)
        {
            DataAvailableEventHandler<GameItem> h = GameBookmarkedHandler;
            CallbackDelegate<GameItem> d = new CallbackDelegate<GameItem>(Callback);
            System.Windows.Application.Current.Dispatcher.Invoke(d, e, h);
        }

        public void AddFlashGame(string urlTopLocation, string urlDocReferrer, string urlWindowLocation, string PreprocessURL, bool AutoAdd)
        {
            // Automatic adds are dropped when the user's AutoAdd setting is off; manual adds
            // (AutoAdd false) always reach the service.
            if (AutoAdd && !AppPropertyService.Instance.AutoAdd)
                return;
            GamesAddTask gameAddTask = new GamesAddTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, urlTopLocation, urlDocReferrer, urlWindowLocation, PreprocessURL, AutoAdd);
            gameAddTask.Execute(gameItem => { AddGameToApp(gameItem, AutoAdd); },
                            httpStatusCode => { MessageBarService.Instance.HandleHTTPError(httpStatusCode); });
        }


        /// <summary>
        /// Handles the game returned by GamesAddTask: marks it played on the server, fills in
        /// metadata for games the client did not know yet, raises GamePlayed, shows a notification
        /// and records tracking events. For manual adds it then bookmarks the game too, so one
        /// request both plays and bookmarks.
        /// </summary>
        private void AddGameToApp(GameObject gameItem, bool AutoAdd)
        {
            if (gameItem != null && gameItem.Id != null)
            {
                // Decided inside the play callback from the item's state before the new play is
                // recorded, so a game that was already played or bookmarked shows the "already
                // added" message instead of "added".
                bool gameAlreadyAddedToUserGames = false;
                bool gameExists = false;
                // Unlike SetPlay, which passes false and stops for unknown ids, this passes true
                // and keeps using the returned item whether or not it existed before.
                var item = GameCollection.Instance.GetOrAddGame(gameItem.Id, out gameExists, true);
                
                // Id is known to be non-null here; an empty id gets an item lookup but no server
                // call.
                if (!gameItem.Id.Equals(""))
                {
                    UserSetPlayedFromBrowserTask task = new UserSetPlayedFromBrowserTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, gameItem.Id);
                    task.Execute(param =>
                    {
                        PlayInfo p = param as PlayInfo;
                        if (p != null)
                        {
                            if (gameExists && (item.IsBookmarked || item.IsPlayed))
                                gameAlreadyAddedToUserGames = true;
                            // Only entries that were new before this call take the server
                            // metadata; existing entries keep their current fields.
                            if (!gameExists)
                            {
                                item.Title = gameItem.Title;
                                item.LongTitle = gameItem.LongTitle;
                                item.Url = gameItem.GameURL;
                                item.Description = gameItem.Description;
                                item.IconUrl = gameItem.IconURL;
                                item.PublisherName = gameItem.PublisherName;
                                item.PublisherUrl = gameItem.PublisherURL;
                                item.PublisherDescription = gameItem.PublisherDescription;
                                item.PublisherIconUrl = gameItem.PublisherIconURL;
                                item.ScreenshotUrl = gameItem.ScreenshotURL;
                                item.Genre = gameItem.Genre;
                                item.AverageRating = gameItem.AverageRating;
                                item.NumRatingCount = gameItem.NumRatings;
                            }
                            // SetPlayClient takes the server's timestamp and play count, not a
                            // local count.
                            item.SetPlayClient(p.Timestamp, p.Count);
                            item.IsNew = false;
                            GamePlayed(new DataAvailableEventArgs<GameItem>(true) { DataItems = new List<GameItem>() { item } });

                           // Shown only for games that were not already played or bookmarked; the
                           // title goes through compressTitle, so a long title is cut to 15
                           // characters plus an ellipsis.
                           if(gameAlreadyAddedToUserGames == false) NotificationService.Instance.showNotificationMessage(AdobeLibrariesResources.Strings.NotificationMessageGameAdded, compressTitle(item.Title) + AdobeLibrariesResources.Strings.MainWindowGameAdded,
                                                              item.IconUrl);
                            AppUtilityServices.Instance.TrackUIEvent("setPlayedFromBrowser", item.Title.ToString());

                            // Runs for manual adds whether or not the game was already in the
                            // user's list, so a manual add of an existing game shows the "already
                            // added" message and still sends the bookmark request.
                            if (AutoAdd == false)
                            {//called only when game is manually added
                                AppUtilityServices.Instance.TrackUIEvent("manualBookmarkedFromFP", item.Title.ToString());
                                if (gameAlreadyAddedToUserGames == true) NotificationService.Instance.showNotificationMessage(AdobeLibrariesResources.Strings.GameExistsKeyword, compressTitle(item.Title) + AdobeLibrariesResources.Strings.MainWindowGameAlreadyAdded,
                                                                                                                              item.IconUrl);
                                UserSetBookmarkedGameTask bookmarktask = new UserSetBookmarkedGameTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, gameItem.Id);
                                bookmarktask.Execute(bookmarkParam =>
                        {
                            BookmarkInfo b = bookmarkParam.Bookmark;
                            if (b != null)
                            {
                                item.SetBookmarkClient(b.Timestamp);
                                item.IsNew = false;
                                GameBookmarked(new DataAvailableEventArgs<GameItem>(true) { DataItems = new List<GameItem>() { item } });
                            }

                            // Badges take priority: the credits banner appears only when the
                            // response has no new badges and a positive score.
                            if (bookmarkParam.Badges.Count > 0)
                            {
                                NewBadgesService.Instance.SetNewBadges(bookmarkParam.Badges);
                            }
                            else
                            {
                                if (bookmarkParam.Score > 0)
                                { MessageBarService.Instance.SetBannerNotificationMessage(AdobeLibrariesResources.Strings.CreditsEarnString + " " + bookmarkParam.Score.ToString(), true); }
                            }
                        },
                        httpStatusCode => { MessageBarService.Instance.HandleHTTPError(httpStatusCode); });
                            }
                        }                   
                    },
                    httpStatusCode => { MessageBarService.Instance.HandleHTTPError(httpStatusCode); });
                }
            }
        }

        /// <summary>
        /// Loads the user's games in one request, filtered by the genre in AppPropertyService. Each
        /// feed item may carry a bookmark, a play record or both, and a game with both ends up in
        /// both lists. Both events fire with the whole lists before the availability flags are set.
        /// </summary>
        public void PopulateUserGames()
        {
            UserGetGamesTask userGetGamesTask = new UserGetGamesTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, "p,b", AppPropertyService.Instance.Genre, true);
            List<GameItem> playedGameList = new List<GameItem>();
            List<GameItem> pinnedGameList = new List<GameItem>();
            userGetGamesTask.Execute(itemsList =>
                {
                    DataAvailableEventArgs<GameFeedItem> data = new DataAvailableEventArgs<GameFeedItem>(false);
                    data.DataItems = (itemsList as List<GameFeedItem>);

                    foreach (GameFeedItem item in data.DataItems)
                    {
                        
                        bool gameExists = false;
                        // Passing true keeps every returned game, including ones the client has
                        // not seen before; metadata is copied only into entries that are new.
                        GameItem game = GameCollection.Instance.GetOrAddGame(item.Game.Id, out gameExists, true);
                          
                        if (!gameExists)
                        {
                            game.Title = item.Game.Title;
                            game.LongTitle = item.Game.LongTitle;
                            game.Url = item.Game.GameURL;
                            game.Description = item.Game.Description;
                            game.IconUrl = item.Game.IconURL;
                            game.PublisherName = item.Game.PublisherName;
                            game.PublisherUrl = item.Game.PublisherURL;
                            game.PublisherDescription = item.Game.PublisherDescription;
                            game.PublisherIconUrl = item.Game.PublisherIconURL;
                            game.ScreenshotUrl = item.Game.ScreenshotURL;
                            game.Genre = item.Game.Genre;
                            game.AverageRating = item.Game.AverageRating;
                            game.NumRatingCount = item.Game.NumRatings;
                        }

                        if (item.Bookmark != null)
                        {
                            pinnedGameList.Add(game);
                            game.SetBookmarkClient(item.Bookmark.Timestamp);
                        }
                        if (item.Plays != null)
                        {
                            playedGameList.Add(game);
                            game.SetPlayClient(item.Plays.Timestamp, item.Plays.Count);
                        }
                    }
                    
                    //Play
                    playedGameList.Sort((gameItem1, gameItem2) => gameItem1.LastPlay.CompareTo(gameItem2.LastPlay));
                    // The list was sorted ascending by LastPlay, so the oldest play comes first;
                    // plays at times 10, 30 and 20 arrive as 10, 20, 30.
                    GamePlayed(new DataAvailableEventArgs<GameItem>(true){ DataItems = playedGameList});
                    
                    //Bookamrk
                    pinnedGameList.Sort((gameItem1, gameItem2) => gameItem1.bookmarkedOn.CompareTo(gameItem2.bookmarkedOn));
                    // Sorted ascending by bookmarkedOn before dispatch, with the oldest bookmark
                    // first.
                    GameBookmarked(new DataAvailableEventArgs<GameItem>(true) { DataItems = pinnedGameList });
                    
                    // Dispatcher.Invoke is synchronous, so subscribers have already taken both
                    // lists when these flags turn true. On a failed request only
                    // UserGamesAvailable is set and GameDataAvailable stays false.
                    GameDataAvailable = true;
                    AppPropertyService.Instance.UserGamesAvailable = true;
                },
            httpStatusCode => { AppPropertyService.Instance.UserGamesAvailable = true; MessageBarService.Instance.HandleHTTPError(httpStatusCode); });
        }

        /// <summary>
        /// Works only for games already in GameCollection; unknown ids return without a request.
        /// Whether the play is recorded depends on the response holding a Play; badges or a score
        /// banner follow as in the other set operations.
        /// </summary>
        public void SetPlay(string gameId)
        {
            bool gameExists = false;
            GameItem gameItem = GameCollection.Instance.GetOrAddGame(gameId, out gameExists, false);
            if (!gameExists)
                return;
            UserSetPlayedFromConnexionsTask gameSetPlayTask = new UserSetPlayedFromConnexionsTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, gameItem.Id);

            gameSetPlayTask.Execute(SetPlayResponse =>
            {
                if (SetPlayResponse.Play != null)
                {
                    gameItem.SetPlayClient(SetPlayResponse.Play.Timestamp, SetPlayResponse.Play.Count);
                    gameItem.IsNew = false;
                    GamePlayed(new DataAvailableEventArgs<GameItem>(true) { DataItems = new List<GameItem>() { gameItem } });
                }
                if (SetPlayResponse.Badges.Count > 0)
                {
                    NewBadgesService.Instance.SetNewBadges(SetPlayResponse.Badges);
                }
                else
                {
                    if (SetPlayResponse.Score > 0)
                    { MessageBarService.Instance.SetBannerNotificationMessage(AdobeLibrariesResources.Strings.CreditsEarnString + " " + SetPlayResponse.Score.ToString(), true); }
                }
            },
                httpStatusCode => { MessageBarService.Instance.HandleHTTPError(httpStatusCode); });
        }

        /// <summary>
        /// Sends the delete only when the game is currently played. On success the play time is
        /// reset to Constants.EPOCH with a count of 0, and GamePlayed fires with a false flag so
        /// subscribers can drop the game.
        /// </summary>
        public void UnsetPlay(string gameId)
        {
            bool gameExists = false;
            GameItem gameItem = GameCollection.Instance.GetOrAddGame(gameId, out gameExists, false);
            if (!gameExists)
                return;
            if (gameItem.IsPlayed)
            {
                UserDeletePlayedGameTask deletePlayedGameTask = new UserDeletePlayedGameTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, gameItem.Id);
                deletePlayedGameTask.Execute(param =>
                {
                    gameItem.SetPlayClient(Constants.EPOCH, 0);
                    gameItem.IsNew = false;
                    GamePlayed(new DataAvailableEventArgs<GameItem>(false) { DataItems = new List<GameItem>() { gameItem } });
                },
                httpStatusCode => { MessageBarService.Instance.HandleHTTPError(httpStatusCode); });
            }
        }

        /// <summary>
        /// Toggles the bookmark: a bookmarked game is unbookmarked and any other is bookmarked,
        /// based on client state at the time of the call. Unknown ids are ignored.
        /// </summary>
        public void SetBookmark(string gameId)
        {
            bool gameExists = false;
            GameItem gameItem = GameCollection.Instance.GetOrAddGame(gameId, out gameExists, false);
            if (!gameExists)
                return;
            if (gameItem.IsBookmarked)
                Unbookmark(gameItem);
            else
                Bookmark(gameItem);
        }

        private void Bookmark(GameItem gameItem)
        {
            UserSetBookmarkedGameTask gameSetBookmarkTask = new UserSetBookmarkedGameTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, gameItem.Id);

            gameSetBookmarkTask.Execute(bookmark =>
                        {
                            // The local bookmark state changes only when the response holds a
                            // Bookmark record.
                            if (bookmark != null && bookmark.Bookmark != null)
                            {
                                gameItem.SetBookmarkClient(bookmark.Bookmark.Timestamp);
                                gameItem.IsNew = false;
                                GameBookmarked(new DataAvailableEventArgs<GameItem>(true) { DataItems = new List<GameItem>() { gameItem } });
                            }

                            // As in the other set operations, new badges take priority over the
                            // credits banner.
                            if (bookmark.Badges.Count > 0)
                            {
                                NewBadgesService.Instance.SetNewBadges(bookmark.Badges);
                            }
                            else
                            {
                                if (bookmark.Score > 0)
                                { MessageBarService.Instance.SetBannerNotificationMessage(AdobeLibrariesResources.Strings.CreditsEarnString + " " + bookmark.Score.ToString(), true); }
                            }
                        },
                        httpStatusCode => { MessageBarService.Instance.HandleHTTPError(httpStatusCode); });
        }
        
        private void Unbookmark(GameItem gameItem)
        {
            UserDeleteBookmarkedGameTask gameDeleteBookmark = new UserDeleteBookmarkedGameTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, gameItem.Id);

            gameDeleteBookmark.Execute(param =>
                    {
                        // Constants.EPOCH serves as the cleared bookmark time, and the event
                        // carries a false flag.
                        gameItem.SetBookmarkClient(Constants.EPOCH);
                        gameItem.IsNew = false;
                        GameBookmarked(new DataAvailableEventArgs<GameItem>(false) { DataItems = new List<GameItem>() { gameItem } });
                    },
                    httpStatusCode => { MessageBarService.Instance.HandleHTTPError(httpStatusCode); });
        }

        /// <summary>
        /// Cuts titles for notifications. A null title gives "..."; a title of 15 characters or
        /// fewer comes back unchanged, because the length check comes before the limit check; a
        /// longer one keeps its first 15 characters plus "...", so "Castle Defenders Arena" becomes
        /// "Castle Defender...".
        /// </summary>
        private string compressTitle(string i_title)
        {
            string Title = "";
            int ctr = 0;

            while (i_title != null)
            {
                if (ctr == i_title.Length)
                    return Title;
                if (ctr == 15)
                    break;
                Title += i_title[ctr];
                ctr++;
            }
            Title += @"...";
            return Title;
        }

        public void ShareGameOnFBWall(GameItem game)
        {
            // The window is created with this manager's navigation handlers, which set the share
            // result and close the window.
            _windowService = new WindowService(WebBrowser_Navigating, WebBrowser_Navigated);
            _windowService.SetWindowTitle(AdobeLibrariesResources.Strings.FacebookShareWindowTitle);

            // Builds the feed dialog request with the app id, redirect address and escaped game
            // link. The redirect address, AppEnvironment.IMSEnvEndpoint, is also the prefix
            // WebBrowser_Navigated matches, so it must stay the same in both places.
            Uri currentUrl = new Uri(URLFacebookPost + "?display=popup&app_id=" + AppEnvironment.FBAppId + "&redirect_uri=" + AppEnvironment.IMSEnvEndpoint + "&link=" + Uri.EscapeDataString(game.Url));
            _windowService.Navigate(currentUrl);
            _windowService.ShowWindow();

            // Read after ShowWindow returns; the status is true only when WebBrowser_Navigated saw
            // the success redirect, and only then is the share reported.
            if (_windowService.GetStatus())
            {

                GameShareTask gameShareTask = new GameShareTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, game.Id);
                gameShareTask.Execute(shareResponse =>
                {
                    // New badges take priority; otherwise a positive score is shown through the
                    // CreditsSharingString format.
                    if (shareResponse.Badges.Count > 0)
                    {
                        NewBadgesService.Instance.SetNewBadges(shareResponse.Badges);
                    }
                    else
                    {
                        if (shareResponse.Score > 0)
                        { MessageBarService.Instance.SetBannerNotificationMessage(String.Format(AdobeLibrariesResources.Strings.CreditsSharingString ,shareResponse.Score.ToString()),true); }
                    }
                },
                httpStatusCode => { MessageBarService.Instance.HandleHTTPError(httpStatusCode); });
            }
            // Cleared after each share, so the next call starts a new window.
            _windowService = null;
        }

        void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
        }

        /// <summary>
        /// Sorts the dialog's redirects into three outcomes: a URL that starts with the endpoint
        /// plus "?post_id" is a success, the endpoint plus "#_=_" exactly is a cancel, and the bare
        /// endpoint just closes the window. Any other URL, such as the dialog pages themselves,
        /// leaves the window open.
        /// </summary>
        void WebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            if (e.Url.ToString().StartsWith(AppEnvironment.IMSEnvEndpoint + URLIMSGameSharedPath))
            {
                AppUtilityServices.Instance.TrackUIEvent("gameShare", "success");
                _windowService.SetStatus(true);
                _windowService.CloseWindow();
            }
            else if (e.Url.ToString().Equals(AppEnvironment.IMSEnvEndpoint + URLIMSGameNotSharedPath))
            {
                AppUtilityServices.Instance.TrackUIEvent("gameShare", "cancel");
                _windowService.SetStatus(false);
                _windowService.CloseWindow();
            }
            else if (e.Url.ToString().Equals(AppEnvironment.IMSEnvEndpoint))
            {
                // No status is set here, so the window closes and ShareGameOnFBWall reads whatever
                // status WindowService already holds.
                _windowService.CloseWindow();
            }
        }
    }
}
