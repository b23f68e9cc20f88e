/*
 * Root view model for the main window. It builds the login and signed-in view models, registers
 * them in the shared map, runs the start-up update check, and then reacts to app property, user
 * and message bar events. A user arriving starts the socket server, the user's games and the child
 * feeds; a null user stops them and resets login state. App property changes fan out either as
 * ordinary notifications or, for window and tray settings, through the separate
 * WindowPropertyChanged event, and most properties pass straight through to the app property
 * service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Adobe.Libraries.UI.Framework;
using Adobe.Libraries.Models.Services.Impl;
using System.Windows;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.SocketService;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.UI.Shared;

namespace Adobe.Libraries.UI.ViewModels
{
    public class MainWindowVM : BaseViewModel
    {
        public DelegateCommand<object> AppTrackCmd;

        private UserGamesManager _userGamesManager;
        private AppPropertyService _appPropertyService = null;
        private AsyncSocketServer _socketServer = null;
        public AppUtilityServices _appUtilityService;
        private MessageBarService _messageBarService;
        /// <summary>
        /// Raised by OnPropertyChanged and kept apart from Notify, so a listener here sees only the
        /// names that PropertyUpdated routes to it.
        /// </summary>
        public event PropertyChangedEventHandler WindowPropertyChanged;

        public LogInPageVM LogInPanel { get; private set; }
        //LoggedInPageVM - contains all child pages, it sets its values when the user logs in successfully
        public UpdateManager UpdateManager { get; private set; }
        public LoggedInPageVM LoggedInPanel { get; private set; }
        private bool _gameDataAvailable = false;
        /// <summary>
        /// Only the IsPanelErrorVisible setter updates the tray icon and notifies; writing this
        /// field directly skips both.
        /// </summary>
        public bool _isPanelErrorVisible = false;

        public MainWindowVM(UserService userService,
                            UserGamesManager userGamesManager,
                            AppUtilityServices AppUtilityService,
                            CommentsService commentsManager,
                            AppPropertyService appPropertyService,
                            AsyncSocketServer socketServer,
                            MessageBarService messageBarService,
                            NewBadgesService newBadgesService,
                            SearchService searchService,
                            Dictionary<string, object> viewModelMap)
        {
            _appPropertyService = appPropertyService;
            _userGamesManager = userGamesManager;
            _socketServer = socketServer;
            _appUtilityService = AppUtilityService;
            _messageBarService = messageBarService;
            

            LogInPanel = new LogInPageVM(userService, appPropertyService, AppUtilityService);
            // LoggedInPageVM adds its five children to viewModelMap while it is being constructed,
            // so those entries exist before the two added below.
            LoggedInPanel = new LoggedInPageVM(AppUtilityService,
                                                commentsManager,
                                                userGamesManager,
                                                userService,
                                                appPropertyService,
                                                messageBarService,
                                                newBadgesService,
                                                searchService,
                                                viewModelMap
                                                );
            
            viewModelMap.Add("LogInPageVM", LogInPanel);
            viewModelMap.Add("LoggedInPageVM", LoggedInPanel);

            UpdateManager = new UpdateManager(appPropertyService, _messageBarService, _appUtilityService);
            // Runs before this view model subscribes to PropertyChanged, so property changes
            // raised during the check are not relayed by PropertyUpdated.
            UpdateManager.checkUpdateAndApplyIfRequiredOnAppStart();
            _appPropertyService.PropertyChanged += PropertyUpdated;
            // Subscribed after LoggedInPanel exists, since UserData calls into it.
            userService.UserHandler += (UserEventArgs<User> feed) => { UserData(feed); };
            messageBarService.DataAvailable += (MessageAvailableEventArgs<ErrorItem> feed) => { ErrorHandler(feed); };
            // Same contract as the tracking command in LoggedInPageVM: Input1 is the page type,
            // Input2 is the text, and other parameters are ignored.
            AppTrackCmd = new DelegateCommand<object>(o =>
            {

                CommandInfo<object, object> info = o as CommandInfo<object, object>;
                if (info != null)
                {
                    string pageType = info.Input1 as string;
                    string checkText = info.Input2 as string;
                    _appUtilityService.TrackUIEvent(pageType, checkText);
                }
                
            });
        }

        protected void OnPropertyChanged(string name)
        {
            // Copies the delegate to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = WindowPropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Relays app property changes through two paths: session flags through Notify, window and
        /// tray properties through WindowPropertyChanged.
        /// </summary>
        private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "InSession": Notify(e.PropertyName); break;
                case "IsFirstLaunch": Notify(e.PropertyName); break;
                case "MinimizeToSystemTrey":
                case "WindowState":
                case "TopMost":
                case "SystemTreyIconPath":
                case "appUpdateReason":
                case "HideSystemTreyIcon":
                case "AvailableUpdateState":
                    OnPropertyChanged(e.PropertyName);
                    break;
                case "ActivityGamesAvailable":
                case "UserGamesAvailable":
                case "FeaturedGamesAvailable":
                case "TrendingGamesAvailable":
                case "GameDataLoadedToUI":
                        // Assigning any value makes the setter recompute the flag from five
                        // service flags, so each of these events re-checks readiness; Notify is
                        // called here because the setter raises nothing.
                        GameDataAvailable = true;
                        Notify("GameDataAvailable");
                    break;
                
            }
        }
        public bool MinimizeToSystemTrey
        {
            get
            {
                return _appPropertyService.MinimizeToSystemTrey;
            }
            set
            {
                _appPropertyService.MinimizeToSystemTrey = value;
            }
        }
        public string AppUpdateReason
        {
            get
            {
                return _appPropertyService.AppUpdateReason;
            }
        }
        public string AvailableUpdateState
        {
            get
            {
                return _appPropertyService.AvailableUpdateState;
            }
            set
            {
                _appPropertyService.AvailableUpdateState = value;
            }
        }
        public bool GameDataAvailable
        {
            get
            {
                return _gameDataAvailable;
            }
            set
            {
                // The assigned value is not stored. The flag becomes true only when activity,
                // featured, user and trending games are all available and the data has been loaded
                // to the UI; for example, four true flags and one false give false.
                _gameDataAvailable = _appPropertyService.ActivityGamesAvailable && _appPropertyService.FeaturedGamesAvailable && _appPropertyService.UserGamesAvailable && _appPropertyService.TrendingGamesAvailable && _appPropertyService.GameDataLoadedToUI;
            }
        }
        //this facilitates the minimization to the tray if the minimize button is hit
        public WindowState WindowState
        {
            get
            {
                return _appPropertyService.WindowState;
            }
            set
            {
                _appPropertyService.WindowState = value;
            }
        }

        public Window AppWindow
        {
            get
            {
                return _appPropertyService.AppWindow;
            }
            set
            {
                _appPropertyService.AppWindow = value;
            }
        }

        public bool IsFirstLaunch
        {
            get
            {
                return _appPropertyService.IsFirstLaunch;
            }
        }

        public bool TopMost
        {
            get
            {
                return _appPropertyService.TopMost;
            }
            set
            {
                _appPropertyService.TopMost = value;
            }
        }
        public string SystemTreyIconPath
        {
            get
            {
                return _appPropertyService.SystemTreyIconPath;
            }
        }

        public bool HideSystemTreyIcon
        {
            get { return _appPropertyService.HideSystemTreyIcon; }
        }

        //catches a panel error
        // if true, then keeps the panel up, goes to error mode
        // if false, then closes the panel
        protected virtual void ErrorHandler(MessageAvailableEventArgs<ErrorItem> e)
        {
            ErrorItem feed = e.DataItems;
            // NoPanelError is checked before the item, so when it is set the current
            // IsPanelErrorVisible and tray icon stay as they are.
            if (e.NoPanelError)
            {
                return; //do nothing just continue operation as expected
            }
            else if (feed.IsPanelErrorVisible == true)
            {
                IsPanelErrorVisible = true;
                return;
            }
            else
            {
                IsPanelErrorVisible = false;
            }
        }
        public bool IsPanelErrorVisible
        {
            get
            {
                return _isPanelErrorVisible;
            }
            set
            {
                _isPanelErrorVisible = value;
                // The tray icon path is built from the application base directory: the
                // notification icon while an error panel is visible, and the standard tray icon
                // otherwise.
                if(value)
                    _appPropertyService.SystemTreyIconPath = AppDomain.CurrentDomain.BaseDirectory + "\\Assets\\Icons\\notification.ico";
                else
                    _appPropertyService.SystemTreyIconPath = AppDomain.CurrentDomain.BaseDirectory + "\\Assets\\Icons\\icon_16x16_sys_tray.ico";
                Notify("IsPanelErrorVisible");
            }
        }
        
        protected virtual void UserData(UserEventArgs<User> e)
        {
            if (e.DataItems != null)
            {
                // Login order: the socket server starts, the user's games load, the child feeds
                // start, and only then is login state reset in the property service.
                _socketServer.Start();
                _userGamesManager.PopulateUserGames();
                LoggedInPanel.StartServices();
                _appPropertyService.LoginReset();
            }
            else
            {
                // Logout stops the socket server before the feeds and panels are cleared, and
                // resets logout state last.
                _socketServer.Stop();
                LoggedInPanel.StopServices();
                _appPropertyService.LogoutReset();
            }
        }

        public bool InSession
        {
            get
            {
                return _appPropertyService.InSession;
            }
        }

        public void AppClose()
        {
            // Closes the shared notification service instance; this call releases nothing else.
            NotificationService.Instance.Close();
        }
    }
}
