/*
 * Top-level view model for the signed-in area. It builds the friends, home, settings, game detail
 * and badge child view models, registers them in the shared view model map, and wires commands for
 * game detail, search suggestions and event tracking. Typed search text goes to the search
 * service, whose answers come back through GameSuggestHandler and fill SuggestData. A friend feed
 * sets FriendDataAvailable, and StartServices and StopServices start and stop the child feeds
 * around a login. App property changes for window state, first login and session type are relayed
 * as this class's own notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using Adobe.Libraries.UI.Framework;
using Adobe.Libraries.Models.Services.Impl;
using System.Windows;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.UI.Shared;

namespace Adobe.Libraries.UI.ViewModels
{
	public class LoggedInPageVM : BaseViewModel
    {
        public DelegateCommand<object> AppTrackCmd;
        public DelegateCommand<object> DetailCmd;
        public DelegateCommand<string> SuggestionCmd;
        public DelegateCommand<object> ActivityDetailCmd;
        public DelegateCommand MouseLeaveLoggedInPageCmd;
        private AppPropertyService _appPropertyService;
        private bool _suggestPanelVisible = false;
        private bool _appUpdateAvailable = false;
        private bool _friendDataAvailable = false;
        private const int MaxSuggestions = 5;
        public GameDetailPageVM GameDetailPanel { get; private set; }
        public FriendsPageVM FriendPanel { get; private set; }
        public HomePageVM HomePanel { get; private set; }
        public SettingsPageVM SettingsPanel { get; private set; }
        public NewBadgePageVM NewBadgePageVM { get; private set; }
        public FriendFeed friendFeed { get; private set; }

        public LoggedInPageVM(AppUtilityServices appUtilityService, CommentsService commentsManager, UserGamesManager userGamesManager, UserService userService,
            AppPropertyService appPropertyService, MessageBarService messageBarService, NewBadgesService newBadgesService, SearchService searchService,
            Dictionary<string, object> viewModelMap)
        {
            // The SuggestPanelVisible getter and the mouse-leave command both read this service
            // later.
            _appPropertyService = appPropertyService;
            
            searchService.GameSuggestHandler += (DataAvailableEventArgs<string> feed) => { GameSuggestHandler(feed); };
            
            friendFeed = new FriendFeed();
            FriendPanel = new FriendsPageVM(userGamesManager, friendFeed, appUtilityService, appPropertyService, userService);
            HomePanel = new HomePageVM(userGamesManager, appUtilityService, appPropertyService, messageBarService, userService, searchService, viewModelMap);
            SettingsPanel = new SettingsPageVM(userService, appUtilityService, appPropertyService, viewModelMap);
            GameDetailPanel = new GameDetailPageVM(userGamesManager, commentsManager, userService, appUtilityService, appPropertyService, viewModelMap);
            NewBadgePageVM = new NewBadgePageVM(newBadgesService, appPropertyService);
            
            // Dictionary.Add throws on an existing key, so the map must not already hold these
            // names; MainWindowVM adds its own two entries after this constructor returns.
            viewModelMap.Add("FriendsPageVM", FriendPanel);
            viewModelMap.Add("HomePageVM", HomePanel);
            viewModelMap.Add("SettingsPageVM", SettingsPanel);
            viewModelMap.Add("GameDetailPageVM", GameDetailPanel);
            viewModelMap.Add("NewBadgePageVM", NewBadgePageVM);

            friendFeed.DataAvailable += (DataAvailableEventArgs<FriendItem> feed) => { FeedHandler(feed); };
            DetailCmd = new DelegateCommand<object>(o =>
            {
                GameItem game = o as GameItem;
                GameDetailPanel.SetGame(game);
                commentsManager.LoadReviews(game.Id);
                appUtilityService.TrackUIEvent("GameDetailPage",game.Title.ToString());
            });
            // Empty text hides the panel and clears the remembered query. Text equal to the last
            // query is not sent again, so repeated input with the same value issues only one
            // request.
            SuggestionCmd = new DelegateCommand<string>(o =>
            {
                if (o == "")
                {
                    SuggestPanelVisible = false;
                    _suggestStr = "";
                }
                else if(_suggestStr != o)
                {
                    _suggestStr = o;
                    searchService.SuggestGames(o);
                }
            });
            // Leaving the page clears the selected-game display flag in the shared property
            // service.
            MouseLeaveLoggedInPageCmd = new DelegateCommand(() => { _appPropertyService.ShowSelectedGame = false; });
            ActivityDetailCmd = new DelegateCommand<object>(o =>
            {
                ActivityItem item = o as ActivityItem;
                // Marks the activity as seen, then runs the same detail path as DetailCmd for the
                // activity's game.
                item.IsNew = false;
                GameDetailPanel.SetGame(item.GameItem);
                commentsManager.LoadReviews(item.GameItem.Id);
                appUtilityService.TrackUIEvent("GameDetailPage",item.GameItem.Title.ToString());
            });

            // Expects a CommandInfo carrying the page type in Input1 and the text in Input2. Any
            // other parameter is ignored, and non-string inputs reach the tracker as null.
            AppTrackCmd = new DelegateCommand<object>(o =>
            {
                CommandInfo<object, object> info = o as CommandInfo<object, object>;
                if (info != null)
                {
                    string pageType = info.Input1 as string;
                    string checkText = info.Input2 as string;
                    appUtilityService.TrackUIEvent(pageType, checkText);
                }

            });
            _appPropertyService.PropertyChanged += PropertyUpdated;
        }

        public ICollectionView SuggestData { get; set; }

        /// <summary>
        /// The getter also requires the window to be in the Normal state, so minimizing or
        /// maximizing hides the panel without changing the stored flag; PropertyUpdated re-notifies
        /// this property when WindowState changes.
        /// </summary>
        public bool SuggestPanelVisible
        {
            get
            {
                return (_suggestPanelVisible && (_appPropertyService.WindowState == WindowState.Normal));
            }
            set
            {
                _suggestPanelVisible = value;
                Notify("SuggestPanelVisible");
            }
        }

        /// <summary>
        /// Holds the last query sent to the search service; GameSuggestHandler uses it to discard
        /// answers to older queries.
        /// </summary>
        private string _suggestStr = "";

        protected virtual void GameSuggestHandler(DataAvailableEventArgs<string> e)
        {
            // Answers whose metaData differs from the current query, ignoring case, are dropped,
            // so a slow reply for "rac" cannot replace the results for "racing".
            if (_suggestStr.Equals(e.metaData, StringComparison.InvariantCultureIgnoreCase))
            {
                List<string> feed = e.DataItems;
                if (feed.Count > 0)
                {
                    Collection<string> suggestions = new Collection<string>();
                    // Caps the list at MaxSuggestions: a feed of 8 items yields the first 5, and a
                    // feed of 3 yields all 3.
                    for(int i=0;i<feed.Count && i<MaxSuggestions;i++)
                    {
                        suggestions.Add(feed[i]);
                    }
                    
                    SuggestPanelVisible = true;
                    // A new default view is created for each result set and announced with Notify,
                    // because the auto-property setter raises nothing.
                    SuggestData = CollectionViewSource.GetDefaultView(suggestions);

                    Notify("SuggestData");
                }
                else
                {
                    // An empty answer for the current query hides the panel but keeps the previous
                    // SuggestData.
                    SuggestPanelVisible = false;
                }
            }
        }

        public void StartServices()
        {
            FriendPanel.StartFeed();
            HomePanel.DiscoverPanel.StartFeed();
        }

        public void StopServices()
        {
            FriendPanel.StopFeed();
            HomePanel.DiscoverPanel.StopFeed();
            HomePanel.UserPanel.Cleanup();
            HomePanel.PinnedPanel.Cleanup();
            // Cleared on logout so the new-feed indicator does not carry into the next session.
            FriendDataAvailable = false;
        }

        public bool AppUpdateAvailable
        {
            get
            {
                return _appUpdateAvailable;
            }
            set
            {
                _appUpdateAvailable = value;
                Notify("AppUpdateAvailable");
            }
        }

        //this checks if there is any new feed data to show the user that
        //there is some new feed data available

        protected virtual void FeedHandler(DataAvailableEventArgs<FriendItem> e)
        {
            List<FriendItem> feed = e.DataItems;
            // Each delivery replaces the flag, so an empty feed that follows a non-empty one turns
            // the indicator off.
            if (feed.Count > 0)
            {
                FriendDataAvailable = true;
            }
            else
            {
                FriendDataAvailable = false;
            }
        }

        public bool FriendDataAvailable
        {
            get
            {
                return _friendDataAvailable;
            }
            set
            {
                _friendDataAvailable = value;
                Notify("FriendDataAvailable");
            }
        }

        public bool IsFirstLogin
        {
            get { return _appPropertyService.IsFirstLogin; }
        }

        public string SessionType 
        {
            get { return _appPropertyService.SessionType; }
        }
        private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            // WindowState only changes the computed SuggestPanelVisible; the other two names are
            // forwarded unchanged because this class exposes properties with the same names.
            switch (e.PropertyName)
            {
                case "WindowState":
                    Notify("SuggestPanelVisible");
                    break;
                case "IsFirstLogin":
                case "SessionType": Notify(e.PropertyName); break;
            }
        }
    }
}
