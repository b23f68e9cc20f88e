using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using IWshRuntimeLibrary;

namespace Adobe.Libraries.Models.Services.Impl
{
    /// <summary>
    /// This class is used to define global properties available throughout the app
    /// </summary>
    public class AppPropertyService
    {
        /// <summary>
        /// When false, OnPropertyChanged drops every event. Only AppSetPropertyFromApp clears it,
        /// and only for the span of its bulk assignment.
        /// </summary>
        private bool updateApp = true;

        public AppPropertyService()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private Boolean _startUpLaunch;
        private Boolean _appSound;
        private Boolean _showNotification;
        private String _genre;
        private String _clientID;
        private String _trialModeUserId;
        private String _trialModeClientToken;
        private String _downloadedUpdateAppliedOn;
        private String _downloadedReleaseNotesLink;
        private Boolean _userLoggedInBeforeUpdate;
        private String _availableUpdateState;
        private Boolean _showUpdateBanner;
        private String _downloadedUpdateVersion;
        private String _downloadedUpdateVersionSize;
        private String _availableUpdateDownloadLink;
        private Int32 _showNotificationForLoggedOutUserInterval;
        private Boolean _autoLogin;
        private Boolean _showSelectedGame;
        private String _sessionType;
        private Boolean _inSession;
        private Boolean _userGamesAvailable;
        private Boolean _featuredGamesAvailable;
        private Boolean _trendingGamesAvailable;
        private Boolean _activityGamesAvailable;
        private Boolean _gameDataLoadedToUI;
        private Boolean _multipleLogin;
        private Boolean _fbEnabled;
        private Boolean _showItalicFont;
        private Boolean _isFirstLogin;
        private Boolean _isFirstLaunch;
        private Boolean _topMost;
        private String _systemTreyIconPath;
        private String _appUpdateReason;
        public Boolean _hideSystemTreyIcon;
        private System.Windows.WindowState _windowState;

        /// <summary>
        /// Marked volatile so that the unlocked null check in Instance never sees a reference to an
        /// object that is only partly built.
        /// </summary>
        private static volatile AppPropertyService _instance;

        private static object _syncRoot = new Object();

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both saw null from creating two instances.
        /// </summary>
        public static AppPropertyService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new AppPropertyService();
                    }
                }

                return _instance;
            }
        }


        /// <summary>
        /// Property used to check if the app should launch when the user restarts the system
        /// </summary>
        public Boolean StartUpLaunch
        {
            get
            {
                return _startUpLaunch;
            }
            set
            {
                // The shortcut is touched only when the value actually changes. The change event
                // is raised even when it does not, so listeners may receive equal old and new
                // values.
                Boolean oldVal = _startUpLaunch;
                _startUpLaunch = value;
                if (oldVal != value)
                {
                    SetStartUpPref(value);
                }
                // Event names are exact strings and their casing differs from property to
                // property, for example "startUpLaunch" here and "ShowUpdateBanner" elsewhere.
                // Handlers must match the string passed, not the property name.
                NotifyPropertyChanged("startUpLaunch", oldVal, value);
            }
        }

        /// <summary>
        /// Property used to check if the user has chosen to hear an audio clip when he opens the app
        /// </summary>
        public Boolean AppSound
        {
            get
            {
                return _appSound;
            }
            set
            {
                Boolean oldVal = _appSound;
                _appSound = value; 
                NotifyPropertyChanged("appSound", oldVal, value);
            }
        }

        /// <summary>
        /// Property used to check if the user has chosen to show the system tray messages
        /// </summary>
        public Boolean ShowNotificationMessage
        {
            get
            {
                return _showNotification;
            }
            set
            {
                Boolean oldVal = _showNotification;
                _showNotification = value;
                NotifyPropertyChanged("showNotificationMessage", oldVal, value);
            }
        }

        /// <summary>
        /// Property to set the features/communities for direct play to select games
        /// </summary>
        public String Genre
        {
            get
            {
                return _genre;
            }
            set
            {
                // Unlike most setters here, this one raises an event only on a real change.
                // Assigning the same genre is silent.
                if (_genre != value)
                {
                    String oldVal = _genre;
                    _genre = value; 
                    NotifyPropertyChanged("genre", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Client id used for session handling with the server
        /// </summary>
        public String clientID
        {
            get
            {
                return _clientID;
            }
            // Raises no PropertyChanged event. The value is pushed to ServerInfo.ClientID before
            // the local copy is stored, so both always hold the same value.
            set
            {
                Adobe.Libraries.WebAPI.ServerInfo.ClientID = value;
                _clientID = value;
            }
        }

        /// <summary>
        /// Informs the AppPropertyService of the value of userId key in the OnAirRegistry
        /// </summary>
        public String TrialModeUserId
        {
            get
            {
                return _trialModeUserId;
            }
            set
            {
                if (_trialModeUserId != value)
                {
                    String oldVal = _trialModeUserId;
                    _trialModeUserId = value;
                    NotifyPropertyChanged("trialModeUserId", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Informs the AppPropertyService of the value of clientToken key in the OnAirRegistry
        /// </summary>
        public String TrialModeClientToken
        {
            get
            {
                return _trialModeClientToken;
            }
            set
            {
                if (_trialModeClientToken != value)
                {
                    String oldVal = _trialModeClientToken;
                    _trialModeClientToken = value;
                    NotifyPropertyChanged("trialModeClientToken", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Date on which an auto-update was applied
        /// </summary>
        public String DownloadedUpdateAppliedOn
        {
            get
            {
                // The stored marker "NotApplied" is read back as an empty string, so callers never
                // see the marker. The setter stores and reports the raw value, marker included.
                if (_downloadedUpdateAppliedOn != "NotApplied")
                    return _downloadedUpdateAppliedOn;
                else
                    return "";
            }
            set
            {
                String oldVal = _downloadedUpdateAppliedOn;
                _downloadedUpdateAppliedOn = value;
                NotifyPropertyChanged("downloadedUpdateAppliedOn", oldVal, value);
            }
        }

        /// <summary>
        /// Link to the auto-update release notes
        /// </summary>
        public String DownloadedReleaseNotesLink
        {
            get
            {
                return _downloadedReleaseNotesLink;
            }
            set
            {
                String oldVal = _downloadedReleaseNotesLink;
                _downloadedReleaseNotesLink = value;
                NotifyPropertyChanged("downloadedReleaseNotesLink", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean check if the user was logged in in the pre update version of the app
        /// </summary>
        public Boolean UserLoggedInBeforeUpdate
        {
            get
            {
                return _userLoggedInBeforeUpdate;
            }
            set
            {
                Boolean oldVal = _userLoggedInBeforeUpdate;
                _userLoggedInBeforeUpdate = value;
                NotifyPropertyChanged("userLoggedInBeforeUpdate", oldVal, value);
            }
        }

        /// <summary>
        /// SignedIn, UpdateAvailable, UpdateNotAvailable
        /// </summary>
        public String AvailableUpdateState
        {
            get
            {
                return _availableUpdateState;
            }
            set
            {
                String oldVal = _availableUpdateState;
                _availableUpdateState = value;
                NotifyPropertyChanged("availableUpdateState", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean to show update banner in case of auto-update
        /// </summary>
        public Boolean ShowUpdateBanner
        {
            get
            {
                return _showUpdateBanner;
            }
            set
            {
                Boolean oldVal = _showUpdateBanner;
                _showUpdateBanner = value;
                NotifyPropertyChanged("ShowUpdateBanner", oldVal, value);
            }
        }

        /// <summary>
        /// Version to which the app has been/will be updated to
        /// </summary>
        public String DownloadedUpdateVersion
        {
            get
            {
                return _downloadedUpdateVersion;
            }
            set
            {
                String oldVal = _downloadedUpdateVersion;
                _downloadedUpdateVersion = value;
                NotifyPropertyChanged("downloadedUpdateVersion", oldVal, value);
            }
        }

        /// <summary>
        /// Size of the available update
        /// </summary>
        public String DownloadedUpdateVersionSize
        {
            get
            {
                return _downloadedUpdateVersionSize;
            }
            set
            {
                String oldVal = _downloadedUpdateVersionSize;
                _downloadedUpdateVersionSize = value;
                NotifyPropertyChanged("downloadedUpdateVersionSize", oldVal, value);
            }
        }

        /// <summary>
        /// Link to the location from where the app should get updated
        /// </summary>
        public String AvailableUpdateDownloadLink
        {
            get
            {
                return _availableUpdateDownloadLink;
            }
            set
            {
                String oldVal = _availableUpdateDownloadLink;
                _availableUpdateDownloadLink = value;
                NotifyPropertyChanged("availableUpdateDownloadLink", oldVal, value);
            }
        }

        /// <summary>
        /// Time interval between consecutive 'user not logged in' message showing
        /// </summary>
        public Int32 ShowNotificationForLoggedOutUserInterval
        {
            get
            {
                return _showNotificationForLoggedOutUserInterval;
            }
            set
            {
                Int32 oldVal = _showNotificationForLoggedOutUserInterval;
                _showNotificationForLoggedOutUserInterval = value;
                NotifyPropertyChanged("showNotificationForLoggedOutUserInterval", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean check if the user needs to be logged in automatically because he was logged in prior to the update
        /// </summary>
        public Boolean AutoLogin
        {
            get
            {
                return _autoLogin;
            }
            set
            {
                Boolean oldVal = _autoLogin;
                _autoLogin = value;
                NotifyPropertyChanged("AutoLogin", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean to check if the show selected game window should be displayed
        /// </summary>
        public Boolean ShowSelectedGame
        {
            get
            {
                return _showSelectedGame;
            }
            set
            {
                Boolean oldVal = _showSelectedGame;
                _showSelectedGame = value;
                NotifyPropertyChanged("ShowSelectedGame", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean to check if the bottom bar is docked or not
        /// </summary>
        public Boolean IsBottomTracked { get; set; }

        /// <summary>
        /// Boolean to check if the user has chosen 'Keep me logged in option'
        /// </summary>
        public bool KeepLoggedIn { get; set; }

        /// <summary>
        /// Boolean to check if AutoAdd has been checked for the current game
        /// </summary>
        public Boolean AutoAdd { get; set; }

        /// <summary>
        /// Model bundle to access either PROD or STAGING server
        /// </summary>
        public string ApplicationEnvironment { get; set; }

        /// <summary>
        /// Boolean to check if the user has been logged in automatically
        /// </summary>
        public Boolean AutoLoggedIn { get; set; }

        /// <summary>
        /// String to check if current session is GDB or full session
        /// </summary>
        public String SessionType
        {
            get
            {
                return _sessionType;
            }
            set
            {
                String oldVal = _sessionType;
                _sessionType = value;
                NotifyPropertyChanged("SessionType", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean to check if GDB should be displayed or full session
        /// </summary>
        public Boolean InSession
        {
            get
            {
                return _inSession;
            }
            set
            {
                Boolean oldVal = _inSession;
                _inSession = value;
                NotifyPropertyChanged("InSession", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean used to check if user games are available to be displayed in the UI
        /// </summary>
        public Boolean UserGamesAvailable
        {
            get
            {
                return _userGamesAvailable;
            }
            set
            {
                // These game-availability setters compare first, so the field is written and the
                // event is raised only when the flag flips.
                Boolean oldVal = _userGamesAvailable;
                if (oldVal != value)
                {
                    _userGamesAvailable = value;
                    NotifyPropertyChanged("UserGamesAvailable", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Boolean used to check if featured games are available to be displayed in the UI
        /// </summary>
        public Boolean FeaturedGamesAvailable
        {
            get
            {
                return _featuredGamesAvailable;
            }
            set
            {
                Boolean oldVal = _featuredGamesAvailable;
                if (oldVal != value)
                {
                    _featuredGamesAvailable = value;
                    NotifyPropertyChanged("FeaturedGamesAvailable", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Boolean used to check if trending games are available to be displayed in the UI
        /// </summary>
        public Boolean TrendingGamesAvailable
        {
            get
            {
                return _trendingGamesAvailable;
            }
            set
            {
                Boolean oldVal = _trendingGamesAvailable;
                if (oldVal != value)
                {
                    _trendingGamesAvailable = value;
                    NotifyPropertyChanged("TrendingGamesAvailable", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Boolean used to check if Activity Games are available to be displayed in the UI
        /// </summary>
        public Boolean ActivityGamesAvailable
        {
            get
            {
                return _activityGamesAvailable;
            }
            set
            {
                Boolean oldVal = _activityGamesAvailable;
                if (oldVal != value)
                {
                    _activityGamesAvailable = value;
                    NotifyPropertyChanged("ActivityGamesAvailable", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Boolean used to check if the games data has been loaded to the UI
        /// </summary>
        public Boolean GameDataLoadedToUI
        {
            get
            {
                return _gameDataLoadedToUI;
            }
            set
            {
                Boolean oldVal = _gameDataLoadedToUI;
                if (oldVal != value)
                {
                    _gameDataLoadedToUI = value;
                    NotifyPropertyChanged("GameDataLoadedToUI", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Boolean to check if multiple user login has been detected
        /// </summary>
        public Boolean MultipleLogin
        {
            get
            {
                return _multipleLogin;
            }
            set
            {
                Boolean oldVal = _multipleLogin;
                _multipleLogin = value;
                NotifyPropertyChanged("MultipleLogin", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean to check if the user is logging in via Facebook
        /// </summary>
        public Boolean FBEnabled
        {
            get
            {
                return _fbEnabled;
            }
            set
            {
                Boolean oldVal = _fbEnabled;
                _fbEnabled = value;
                NotifyPropertyChanged("FBEnabled", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean to check if the item needs to be displayed in italics or normal
        /// </summary>
        public Boolean ShowItalicFont
        {
            get
            {
                return _showItalicFont;
            }
            set
            {
                Boolean oldVal = _showItalicFont;
                _showItalicFont = value;
                NotifyPropertyChanged("ShowItalicFont", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean to check if this is the first time that the user has logged in
        /// </summary>
        public Boolean IsFirstLogin
        {
            get
            {
                return _isFirstLogin;
            }
            set
            {
                Boolean oldVal = _isFirstLogin;
                _isFirstLogin = value;
                NotifyPropertyChanged("IsFirstLogin", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean to check if this is the first time that the app is being launched
        /// </summary>
        public Boolean IsFirstLaunch
        {
            get
            {
                return _isFirstLaunch;
            }
            set
            {
                Boolean oldVal = _isFirstLaunch;
                _isFirstLaunch = value;
                NotifyPropertyChanged("IsFirstLaunch", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean to check if the app should hold focus at all times
        /// </summary>
        public Boolean TopMost
        {
            get
            {
                return _topMost;
            }
            set
            {
                Boolean oldVal = _topMost;
                _topMost = value;
                NotifyPropertyChanged("TopMost", oldVal, value);
            }
        }

        /// <summary>
        /// Path to the systemtrey icon
        /// </summary>
        public String SystemTreyIconPath
        {
            get
            {
                return _systemTreyIconPath;
            }
            set
            {
                String oldVal = _systemTreyIconPath;
                _systemTreyIconPath = value;
                NotifyPropertyChanged("SystemTreyIconPath", oldVal, value);
            }
        }

        /// <summary>
        /// Update can be Manual or Auto
        /// </summary>
        public String AppUpdateReason
        {
            get
            {
                return _appUpdateReason;
            }
            set
            {
                String oldVal = _appUpdateReason;
                _appUpdateReason = value;
                NotifyPropertyChanged("appUpdateReason", oldVal, value);
            }
        }

        /// <summary>
        /// Boolean to check if the system tray icon should be hidden
        /// </summary>
        public Boolean HideSystemTreyIcon
        {
            get
            {
                return _hideSystemTreyIcon;
            }
            set
            {
                Boolean oldVal = _hideSystemTreyIcon;
                _hideSystemTreyIcon = value;
                NotifyPropertyChanged("HideSystemTreyIcon", oldVal, value);
            }
        }

        /// <summary>
        /// Window state - minimized or restore
        /// </summary>
        public System.Windows.WindowState WindowState
        {
            get
            {
                return _windowState;
            }
            set
            {
                System.Windows.WindowState oldValue = _windowState;
                _windowState = value;
                NotifyPropertyChanged("WindowState", oldValue, value);
            }
        }

        /// <summary>
        /// Check if app is to be minimized to system tray or to the taskbar
        /// </summary>
        public Boolean MinimizeToSystemTrey { get; set; }

        /// <summary>
        /// Expose the main window of the app to be used for various purposes
        /// </summary>
        public Window AppWindow { get; set; }

        /// <summary>
        /// Called by programs that want to be notified whenever settings data is assigned.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <param name="oldvalue"></param>
        /// <param name="newvalue"></param>
        protected void NotifyPropertyChanged<T>(string propertyName, T oldvalue, T newvalue)
        {
            // Handlers can cast the args to ExtendedPropertyChangedEventArgs<T> to read both
            // values. T comes from the call site, for example bool for the Boolean setters.
            OnPropertyChanged(this, new ExtendedPropertyChangedEventArgs<T>(propertyName, oldvalue, newvalue));
        }

        /// <summary>
        /// Notifies property changed and then calls event PropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!updateApp)
                return;
            // The handler list is copied before the null check, so an unsubscribe on another
            // thread cannot make the call run on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) { handler(sender, e); }
        }

        /// <summary>
        /// Used to set app properties bubbled up from the app
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="startUpLaunch"></param>
        /// <param name="appSound"></param>
        /// <param name="showNotification"></param>
        /// <param name="genre"></param>
        /// <param name="userLoggedInBeforeUpdate"></param>
        /// <param name="clientid"></param>
        /// <param name="downloadedReleaseNotesLink"></param>
        /// <param name="downloadedUpdateAppliedOn"></param>
        /// <param name="availableUpdateState"></param>
        /// <param name="downloadedUpdateVersion"></param>
        /// <param name="downloadedUpdateVersionSize"></param>
        /// <param name="availableUpdateDownloadLink"></param>
        /// <param name="userIdTrialMode"></param>
        /// <param name="clientTokenUserMode"></param>
        /// <param name="sessionType"></param>
        /// <param name="timerInterval"></param>
        /// <param name="appUpdateReason"></param>
        /// <param name="applicationEnvironment"></param>
        public void AppSetPropertyFromApp(String userID, 
            Boolean startUpLaunch, 
            Boolean appSound, 
            Boolean showNotification, 
            String genre, 
            Boolean userLoggedInBeforeUpdate, 
            String clientid, 
            String downloadedReleaseNotesLink, 
            String downloadedUpdateAppliedOn, 
            String availableUpdateState, 
            String downloadedUpdateVersion, 
            String downloadedUpdateVersionSize, 
            String availableUpdateDownloadLink,
            String userIdTrialMode,
            String clientTokenUserMode,
            String sessionType,
            Int32 timerInterval,
            String appUpdateReason,
            String applicationEnvironment)
        {
            // Runs before notifications are switched off, so PropertyChanged listeners still hear
            // this reset when settings are loaded.
            MultipleLogin = false;
            // Switches off PropertyChanged events while stored settings are copied in, so
            // listeners do not react to each loaded value. Side effects inside setters still run:
            // StartUpLaunch can still create or delete the startup shortcut, and clientID still
            // updates ServerInfo.
            updateApp = false;
            ShowItalicFont = true;
            StartUpLaunch = startUpLaunch;
            AppSound = appSound;
            ShowNotificationMessage = showNotification;
            Genre = genre;
            UserLoggedInBeforeUpdate = userLoggedInBeforeUpdate;
            clientID = clientid;
            DownloadedReleaseNotesLink = downloadedReleaseNotesLink;
            DownloadedUpdateAppliedOn = downloadedUpdateAppliedOn;
            AvailableUpdateState = availableUpdateState;
            DownloadedUpdateVersion = downloadedUpdateVersion;
            DownloadedUpdateVersionSize = downloadedUpdateVersionSize;
            AvailableUpdateDownloadLink = availableUpdateDownloadLink;
            AppUpdateReason = appUpdateReason;
            // Notifications are switched back on here, so every assignment below raises
            // PropertyChanged as usual. Moving a line above or below this point changes whether
            // listeners see it during load.
            updateApp = true;
            ApplicationEnvironment = applicationEnvironment;
            TrialModeUserId = userIdTrialMode;
            TrialModeClientToken = clientTokenUserMode;
            MinimizeToSystemTrey = true;
            SessionType = sessionType;
            ShowUpdateBanner = false;
            ShowNotificationForLoggedOutUserInterval = timerInterval;
            // An empty userID skips Migrate, but ReadSession always runs. A null userID is not
            // equal to "", so it would still be passed to Migrate.
            if (userID != "")
            {
                AuthInfo.Instance.Migrate(userID);
            }
            AuthInfo.Instance.ReadSession();
        }

        /// <summary>
        /// Used when user logs out
        /// </summary>
        public void LogoutReset()
        {
            // Each assignment raises UserGamesAvailable-style events only when the flag was true,
            // because these setters skip unchanged values.
            ActivityGamesAvailable = false;
            TrendingGamesAvailable = false;
            FeaturedGamesAvailable = false;
            UserGamesAvailable = false;
        }

        /// <summary>
        /// To timely remind the user that he is NOT logged in
        /// </summary>
        public void LoginReset()
        {
            // Zero is written as a real value here, and the event fires even if it was already
            // zero.
            ShowNotificationForLoggedOutUserInterval = 0;
            IsBottomTracked = false;
        }

        /// <summary>
        /// Add or remove app from startup
        /// </summary>
        /// <param name="startUpLaunch"></param>
        private void SetStartUpPref(Boolean startUpLaunch)
        {
            try
            {
                // The shortcut lives in the per-user Startup folder under a fixed file name.
                // Adding and removing must use the same name, or a stale shortcut is left behind.
                String shortcutPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup) + "\\Adobe Playpanel.lnk";

                if (startUpLaunch)
                {
                    // An existing shortcut is left as is, even if it points to an older executable
                    // path.
                    if (!System.IO.File.Exists(shortcutPath))
                    {
                        WshShell shell = new WshShell();
                        IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutPath);

                        // Points at the running executable and passes "startMinimized", so a
                        // launch at sign-in starts in that mode.
                        shortcut.TargetPath = Process.GetCurrentProcess().MainModule.FileName;
                        shortcut.Arguments = "startMinimized";
                        shortcut.Save();
                    }
                }
                else
                {
                    if (System.IO.File.Exists(shortcutPath))
                    {
                        System.IO.File.Delete(shortcutPath);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // The startup behaviour is unchanged, and so is the preference.
                _startUpLaunch = !startUpLaunch;
            }
        }
    }

    /// <summary>
    /// To pass extended arguments (oldValue, newValue) to <see cref="AppPropertyService"/>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ExtendedPropertyChangedEventArgs<T>
            : PropertyChangedEventArgs
    {
        public virtual T OldValue { get; private set; }
        public virtual T NewValue { get; private set; }
        public ExtendedPropertyChangedEventArgs(
                   String propertyName, T oldValue, T newValue)
            : base(propertyName)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }
    }
}
