/*
 * The view model for the home page. Its constructor builds the discover, played, pinned,
 * error-banner and search panel view models and registers each of them in the shared viewModelMap
 * under a fixed string key. A single AppPropertyService is shared by all of them. Genre selection
 * goes through that service, and some of its property changes are passed on to bindings on this
 * page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Adobe.Libraries.Models.Services.Impl;
using Adobe.Libraries.UI.Framework;
using System.Windows.Threading;


namespace Adobe.Libraries.UI.ViewModels
{
    public class HomePageVM : BaseViewModel
    {
        public DelegateCommand<String> SetGenreCmd;
        private AppPropertyService _appPropertyService;

        public DiscoverGamesPanelVM DiscoverPanel { get; private set; }
        public PlayedGamesPanelVM UserPanel { get; private set; }
        public UserPinnedGamesVM PinnedPanel { get; private set; }
        public ErrorBannerPanelVM ErrorBannerPanel { get; private set; }
        public SearchGamesPanelVM SearchGamesPanel { get; private set; }

        private bool _showUserPinnedGames = true;

        public HomePageVM(UserGamesManager userGamesManager, AppUtilityServices appUtilityServices, AppPropertyService appPropertyService, MessageBarService messageBarService, UserService userService, SearchService searchService, Dictionary<String, Object> viewModelMap)
            
        {
            _appPropertyService = appPropertyService;
            
            DiscoverPanel = new DiscoverGamesPanelVM(userGamesManager, appUtilityServices, appPropertyService, messageBarService);

            UserPanel = new PlayedGamesPanelVM(userGamesManager, appUtilityServices, appPropertyService);

            PinnedPanel = new UserPinnedGamesVM(userGamesManager, appUtilityServices, userService, appPropertyService);

            ErrorBannerPanel = new ErrorBannerPanelVM(appPropertyService, messageBarService, userService, appUtilityServices);

            SearchGamesPanel = new SearchGamesPanelVM(userGamesManager, appUtilityServices, searchService, appPropertyService);

            // Dictionary.Add throws on a duplicate key, so any given map can be used to build only
            // one HomePageVM.
            viewModelMap.Add("DiscoverGamesPanelVM", DiscoverPanel);
            viewModelMap.Add("PlayedGamesPanelVM", UserPanel);
            viewModelMap.Add("UserPinnedGamesVM", PinnedPanel);
            viewModelMap.Add("ErrorBannerPanelVM", ErrorBannerPanel);
            viewModelMap.Add("SearchGamesPanelVM", SearchGamesPanel);

            SetGenreCmd = new DelegateCommand<String>(
                   (o) =>
                   {
                       // Logs the event only when the genre really changes, but stores the value
                       // every time.
                       if (_appPropertyService.Genre.ToString() != o)
                       {
                           AppUtilityServices.Instance.TrackUIEvent("genreSelected", o);
                       }

                       _appPropertyService.Genre = o;
                   }
                    );

            _appPropertyService.PropertyChanged += PropertyUpdated;
            
        }

        private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {

                case "FBEnabled": 
                case "IsFirstLogin":
                    Notify(e.PropertyName);
                    break;

                // The user's info is set just before the session starts.
                case "InSession":
                    Notify("FirstName");
                    break;

                default:
                    break;
            }
        }

        public bool IsFirstLogin
        {
            get { return _appPropertyService.IsFirstLogin; }
            set { _appPropertyService.IsFirstLogin = value; }
        }

        public bool FBEnabled
        {
            get { return _appPropertyService.FBEnabled; }
        }

        public String FirstName
        {
            // Reads from the AuthInfo singleton, so FirstName depends on the user info being set
            // before InSession is raised.
            get { return AuthInfo.Instance.UserInfo.FirstName; }
        }
        
        public bool ShowUserPinnedGames { 
            
            get{ return _showUserPinnedGames; }
            // Raises the change notification on every set. The "PinnedTab" event is logged each
            // time the value is set to true, even if it was already true.
            set
            {
                _showUserPinnedGames = value;
                Notify("ShowUserPinnedGames");
                 
                if (_showUserPinnedGames)
                {
                   AppUtilityServices.Instance.TrackUIEvent("PinnedTab", null);
                } 
                
            } 
        }
       
        /// <summary>
        /// The position of the current genre key in the order in which GenreList enumerates its
        /// keys. For example, with keys A, B, C and genre B, the result is 1. If no key matches,
        /// the result equals the number of keys.
        /// </summary>
        public int Genre
        {
            get
            {
                int index = 0;
                foreach (String key in Constants.GenreList.Keys)
                {
                    if (key == _appPropertyService.Genre)
                        break;

                    ++index;
                }
                return index;    
            }          
        }

        public Dictionary<String, Constants.Genre> GenreList
        {
            get { return Constants.GenreList; }
        }
    }
}
