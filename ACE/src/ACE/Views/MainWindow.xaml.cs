using ACE.Core;
using ACE.ViewModels;
using ACE.Properties;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Web;
using Adobe.Libraries.UI.Framework;
using Adobe.Libraries.UI.Localization;
using System.Net.NetworkInformation;

namespace ACE.Views
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Native imports used by BringToFront: FindWindow with a null class name matches any
        /// top-level window with the given title, and GetForegroundWindow confirms whether raising
        /// it worked.
        /// </summary>
        [DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("USER32.DLL")]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);

        #region Constants and Fields

        /// <summary>
        /// Base of every game redirect built by CreateRedirectUrl; PlayCmdHandler opens games
        /// through it instead of opening the game URL directly.
        /// </summary>
        private const string RedirectURIForGames = "http://www.games-redirect.example";
        /// <summary>
        /// Client size in pinned mode; AfterPinStateChange adds 16 to the width (two borders of
        /// PlaypanelWindowBorderWidth) and the title-bar height to the height for the
        /// separate-window mode.
        /// </summary>
        public const double PlaypanelWindowWidth = 500.0;
        public const double PlaypanelWindowHeight = 635.0;
        public const double PlaypanelWindowTitleBarHeight = 36.0;
        public const double PlaypanelWindowBorderWidth = 8.0;

        // System tray notification
        private SystemTrayNotification _systemTrayNotification;

        // Create a new instance of the login window
        private LoginWindow loginWin;
        /// <summary>
        /// Built in Disconnect only to run logoutFromIMS; it is never shown as a dialog.
        /// </summary>
        private LoginWindow logoutWin;

        // Our views
        public HomePage _homePage;
        /// <summary>
        /// Pages are created once in MainWindow_Loaded and reused on every navigation, so their
        /// state carries over between visits.
        /// </summary>
        private FriendsPage _friendsPage;
        private UserPinnedGames _userPinnedPage;
        private SettingsPage _settingsPage;

        /// <summary>
        /// Static so pages can reach it; it is assigned in the constructor and stays null until the
        /// first MainWindow is built.
        /// </summary>
        public static DelegateCommand LaunchWizardCmd;

        #endregion

        #region Property Delegate

        /// <summary>
        /// One-shot 1-second timer that OpenBrowser restarts; its Elapsed event runs on a
        /// thread-pool thread, which is why OnTimerElapsed goes through the dispatcher.
        /// </summary>
        private System.Timers.Timer _timer;

        /// <summary>
        /// The constructor subscribes ResetMainWindowProperties to PropertyResetter, and
        /// OnTimerElapsed invokes it on the UI thread.
        /// </summary>
        public delegate void MainWindowPropertySetter(object sender);
        public event MainWindowPropertySetter PropertyResetter;

        #endregion

        #region Routed Command

        /// <summary>
        /// Static flag that limits the tray balloon shown by HideWindow to one per run;
        /// TryAutoLogin sets it around the startup hide so that hide shows no balloon.
        /// </summary>
        private static bool balloonTipShown = false;
        /// <summary>
        /// Static routed commands shared by every view; handlers such as PlayCmdHandler and
        /// BookmarkCmdHandler read the target GameItem from the command parameter.
        /// </summary>
        public static RoutedCommand ShowBalloonAlreadyAddedGameCmd = new RoutedCommand();
        public static RoutedCommand IMSLoginCmd = new RoutedCommand();
        public static RoutedCommand FBShareCmd = new RoutedCommand();
        public static RoutedCommand BookmarkCmd = new RoutedCommand();
        public static RoutedCommand DeleteCmd = new RoutedCommand();
        public static RoutedCommand DisconnectCmd = new RoutedCommand();
        public static RoutedCommand DetailCmd = new RoutedCommand();
        public static RoutedCommand PinnedGameDetailCmd = new RoutedCommand();
        public static RoutedCommand ReportAbuse = new RoutedCommand();
        public static RoutedCommand PlayCmd = new RoutedCommand();
        public static RoutedCommand ShowMainContent = new RoutedCommand();
        public static RoutedCommand OpenLinkInBrowser = new RoutedCommand();
        public static RoutedCommand GoBackCmd = new RoutedCommand();

        #endregion

        #region Singleton Pattern

        /// <summary>
        /// Volatile so the double-checked lock in Instance sees a fully published window; the
        /// constructor also assigns it, so a window WPF creates itself becomes the singleton too.
        /// </summary>
        private static volatile MainWindow _instance;
        private static object _syncRoot = new Object();

        /// <summary>
        /// Guarded by syncLock because the timer path and the UI both write it; while false,
        /// ACEWindow_Deactivated does not hide a pinned window, so a browser or modal dialog can
        /// take focus without the window vanishing.
        /// </summary>
        public bool ShouldMinimizeToSystemTray
        {
            get
            {
                lock (syncLock)
                {
                    return _shouldMinimizeToSystemTray;
                }
            }
            set
            {
                lock (syncLock)
                {
                    _shouldMinimizeToSystemTray = value;
                }
            }
        }
        /// <summary>
        /// Double-checked locking: the unlocked test skips the lock once the window exists, and the
        /// second test inside the lock stops two threads from both constructing one.
        /// </summary>
        public static MainWindow Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new MainWindow();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        #region Property Binding

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the event to a local first means a handler removed between the null test and the
        /// call cannot cause a null dereference.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        #region Local varibles

        /// <summary>
        /// Windows sends this message when the session is ending (logoff or shutdown); WndProc only
        /// records a quit event for it.
        /// </summary>
        private static int WM_QUERYENDSESSION = 0x0011;

        public delegate void UpdateNotifier();

        /// <summary>
        /// Holds the last popup so ShowNotificationMessage and CloseThisInstance can close one that
        /// is still visible.
        /// </summary>
        private NotificationMessage notificationPopUp;

        #endregion

        #region Properties

        /// <summary>
        /// Lock object for _shouldMinimizeToSystemTray.
        /// </summary>
        readonly object syncLock = new object();
        /// <summary>
        /// Measures how long the window stays active: started in ACEWindow_Activated, then read,
        /// reported as appActiveTime and reset in ACEWindow_Deactivated.
        /// </summary>
        private Stopwatch sw = new Stopwatch();
        private volatile bool _shouldMinimizeToSystemTray = true;
        
        private bool _isSettingsMessageVisible;
        public bool IsSettingsMessageVisible
        {
            get { return this._isSettingsMessageVisible; }

            set
            {
                this._isSettingsMessageVisible = value;
                OnPropertyChanged("IsSettingsMessageVisible");
            }
        }
        /// <summary>
        /// Bound by the views to choose italic text; the constructor clears it for Chinese
        /// cultures.
        /// </summary>
        public bool _showItalicFont = true;
        public bool ShowItalicFont
        {
            get { return this._showItalicFont; }

            set
            {
                this._showItalicFont = value;
                OnPropertyChanged("ShowItalicFont");
            }
        }
        /// <summary>
        /// True means pinned mode; the constructor replaces this default with the inverse of the
        /// saved runAsSeparateWindow setting.
        /// </summary>
        private bool _isWindowPinned = true;
        public bool IsWindowPinned
        {
            get { return this._isWindowPinned; }

            // BeforePinStateChange runs while the old value is still stored so it can record where
            // the separate window stood; AfterPinStateChange then reads the new value. The setter
            // runs the whole sequence even when the value is unchanged, so every assignment
            // resizes, saves, moves and shows the window.
            set
            {
                BeforePinStateChange();
                this._isWindowPinned = value;
                AfterPinStateChange();

                OnPropertyChanged("IsWindowPinned");
            }
        }

        /// <summary>
        /// Set when the first command-line argument is "startMinimized"; the first activation then
        /// hides the window.
        /// </summary>
        private bool _launchedDueToSystemStartup = false;
        /// <summary>
        /// Makes the start-minimized handling in ACEWindow_Activated run only once;
        /// ACEWindow_Deactivated also reads it to move the update state from Deployed to Pending.
        /// </summary>
        private bool _startedMinimized = false;

        /// <summary>
        /// While false, MainWindow_Closing cancels every close and hides the window;
        /// CloseThisInstance sets it before calling Close.
        /// </summary>
        private bool _isQuitting;
        public bool IsQuitting { get { return _isQuitting; } set { _isQuitting = value; } }

        /// <summary>
        /// Cleared on logout so tracking can happen again in the next session.
        /// </summary>
        private bool _isScrollToBottomTracked = false;
        public bool isScrollToBottomTracked { get { return _isScrollToBottomTracked; } set { _isScrollToBottomTracked = value; } }

        // save user settings before session expire events (sleep wakeup etc.), to be stored after re-login.
        public UserSetting onloginUserSetting;
        /// <summary>
        /// Set true by a manual login and false by the constructor and on logout.
        /// </summary>
        public bool isUserSettingsSetFromServer;
        /// <summary>
        /// Set by wizardLauncher_WizardReturn; ContentFrame_LoadCompleted uses it to decide whether
        /// wizard pages check the settings tab.
        /// </summary>
        public bool IsWizardSeenOnFirstLaunch = false;

        #endregion
        /// <summary>
        /// NaN marks that no separate-window position has been recorded yet; AfterPinStateChange
        /// fills it with the docked position on the first unpin.
        /// </summary>
        Point _unpinnedWindowPosition = new Point(double.NaN, double.NaN);

        /// <summary>
        /// The order of steps matters: both early exits return before any event, timer or setting
        /// is wired, and IsWindowPinned is assigned last because its setter saves settings, moves
        /// and shows the window.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Runs before any other ApplicationManager call in the constructor.
            ApplicationManager.Instance.ConfigureEnvironment();

            // When cleanup asks the program to exit, the window closes with IsQuitting set, so the
            // Closing handler lets it close.
            if ((UninstallCleanUp.Instance.CleanUpExitIfRequired()))
            {
                CloseThisInstance();
                return;
            }

            // SingleInstance raises the other copy and calls CloseThisInstance, which sets
            // IsQuitting and lets the next check return.
            SingleInstance();
            // SingleInstance has closed this window when another copy runs.
            if (IsQuitting)
            {
                return;
            }
            Notification.Instance.Changed += ShowNotificationMessage;
            isUserSettingsSetFromServer = false;
            // One-shot 4-second timer that dismisses the banner message; ShowWindow restarts it
            // with 7 seconds and its own handler puts it back to 4.
            _messageBarClosetimer = new System.Timers.Timer(4000);
            _messageBarClosetimer.Elapsed += _messageBar_Close_timer_Elapsed;
            _messageBarClosetimer.AutoReset = false;

            // Makes Instance return this window even when WPF created it directly rather than
            // through Instance.
            _instance = this;

            // For the Chinese locale, we do not want to use Italics.
            // The fonts we use are narrower and more bold than the default font - Simsun
            // With the Italics, the font gets even narrower and it does not look great.
            if(Strings.Culture.Name.Split('-')[0]=="zh")
            {
                // Only the language part before the first dash is compared, so "zh-CN" and "zh-TW"
                // both turn italics off.
                ShowItalicFont = false;
            }
            
            // An empty client ID first triggers Upgrade, which carries over stored settings so an
            // existing ID is kept; a new ID is made only if it is still empty afterwards.
            if ((string)Properties.Settings.Default["clientID"] == "")
            {
                Properties.Settings.Default.Upgrade();
                if ((string)Properties.Settings.Default["clientID"] == "")
                {
                    // The GUID without dashes gives 32 hex characters and GetMacAddressHash adds
                    // 40 more, so a new client ID is 72 characters long.
                    Guid clientid = Guid.NewGuid();
                    //Adding the mac-address hash to the client id to ensure that the client-id
                    //is unique across users using the same CA image
                    string clientIDAsString = clientid.ToString().Replace("-", string.Empty) + GetMacAddressHash();
                    Properties.Settings.Default["clientID"] = clientIDAsString;
                    Properties.Settings.Default.Save();

                    // appFirstLaunch is tracked only when a new ID is generated, not when Upgrade
                    // recovered one.
                    ApplicationManager.Instance.TrackUIEvent("appFirstLaunch");
                }

                // SetClient runs only when the ID was empty at start, whether it was recovered or
                // newly made.
                ApplicationManager.Instance.SetClient();
            }
            
            ApplicationManager.Instance.DisableCommentAndFBLogin();
            
            // One-second one-shot timer behind OpenBrowser's delayed reset of Topmost and
            // ShouldMinimizeToSystemTray.
            _timer = new System.Timers.Timer(1000d);
            _timer.Elapsed += OnTimerElapsed;
            _timer.AutoReset = false;
            PropertyResetter += ResetMainWindowProperties;

            // Element 0 of GetCommandLineArgs is the program path, so s[1] is the first real
            // argument.
            string[] s = Environment.GetCommandLineArgs();

            if (s.Length > 1 && s[1] == "startMinimized")
            {
                _launchedDueToSystemStartup = true;
            }
            
            // Lets other views open the wizard inside this window's content frame.
            LaunchWizardCmd = new DelegateCommand(() => { NavigateToWizard(); });
            
            // The saved setting stores the inverse (separate window means unpinned). The
            // assignment runs AfterPinStateChange while the tray icon does not exist yet, which is
            // why that method tests it for null.
            IsWindowPinned = ! (bool)Properties.Settings.Default["runAsSeparateWindow"];
            this.Closing += MainWindow_Closing;
        }
        
        /// <summary>
        /// Does nothing while notifications are turned off; any visible popup is closed first so
        /// only one is on screen at a time.
        /// </summary>
        public void ShowNotificationMessage(object sender, EventArgs e)
        {
            if (!ApplicationManager.Instance.ShowNotificationMessage)
            {
                return;
            }

            if (notificationPopUp != null && notificationPopUp.Visibility == Visibility.Visible)
            {
                notificationPopUp.Close();
            }
            notificationPopUp = new NotificationMessage();

            notificationPopUp.showNotificationMessage();
        }

        /// <summary>
        /// Message hook added in MainWindow_Loaded; it returns zero and leaves handled false, so
        /// WPF still processes every message, including the end-session query it tracks.
        /// </summary>
        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_QUERYENDSESSION)
            {
                ApplicationManager.Instance.TrackQuit();
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Method to stop rollover shadow effect on played games when cursor leaves the loaded window.
        /// </summary>
        void LeavePlayedGameSelected(object sender, EventArgs e)
        {
            PlayedGameSelectedModel.Instance.ShowSelectedGame = false;
        }

        /// <summary>
        /// The home page is placed straight into the MainContent grid in row 0, while the other
        /// pages are only shown through ContentFrame navigation.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _homePage = new HomePage();
            Grid.SetRow(_homePage, 0);
            MainContent.Children.Add(_homePage);
            _settingsPage = new SettingsPage();

            _friendsPage = new FriendsPage();
            _userPinnedPage = new UserPinnedGames();
            
            ApplicationManager.Instance.TrackUIEvent("appStart");

            _systemTrayNotification = new SystemTrayNotification();
            _systemTrayNotification.Click += _systemTrayNotification_Click;
            _systemTrayNotification.Show();
            _systemTrayNotification.SetAlwaysShowInSystray();

            // The window handle exists only once the window is loaded, so the hook cannot be added
            // in the constructor.
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            source.AddHook(WndProc);

            ApplicationManager.Instance.AutoLogin = true;
            TryAutoLogin();
            NavigateToHome();
        }

        /// <summary>
        /// balloonTipShown is true during the startup hide so no balloon appears, and is then
        /// cleared so the next hide shows the balloon once; DoOnLogin then picks the wizard or the
        /// home page.
        /// </summary>
        private void TryAutoLogin()
        {
            balloonTipShown = true;
            HideWindow();
            ApplicationManager.Instance.AttemptAutoLogin();
            balloonTipShown = false;
            DoOnLogin();
        }

        /// <summary>
        /// Marks the text change as handled so it stops bubbling to parent elements.
        /// </summary>
        void OnSearchTextChanged(object sender, EventArgs e)
        {
            TextChangedEventArgs br = (TextChangedEventArgs)e;
            br.Handled = true;
        }

        private void _systemTrayNotification_Click(object sender, EventArgs e)
        {
            SystemTrayNotification.NotificationEventArgs n = (SystemTrayNotification.NotificationEventArgs)e;
            switch (n.Command)
            {
                case SystemTrayNotification.Command.Flip:
                    // In pinned mode a click within 200 ms of the last deactivation is ignored, so
                    // a deactivation that hid the window and a tray click arriving together leave
                    // it hidden. For example, a click 150 ms after deactivation shows nothing, a
                    // click 500 ms after shows the window, and a negative gap from a clock change
                    // also shows it.
                    if (IsWindowPinned)
                    {
                        DateTime current = DateTime.Now;
                        TimeSpan elapsed = current.Subtract(deactivateTime);
                        if (elapsed.TotalMilliseconds > 200 || current.Subtract(deactivateTime).TotalMilliseconds < 0)
                        {
                            ShowWindow();
                        }
                    }
                    else
                    {
                        if (IsVisible)
                        {
                            HideWindow();
                        }
                        else
                        {
                            ShowWindow();
                        }
                    }
                    break;
                case SystemTrayNotification.Command.Restore:
                    ShowWindow();
                    break;
                case SystemTrayNotification.Command.Minimize:
                    HideWindow();
                    break;
                case SystemTrayNotification.Command.Exit:
                    CloseThisInstance();
                    break;
            }
        }

        /// <summary>
        /// Makes sure the window is visible and restored on activation, starts the active-time
        /// stopwatch and handles the start-minimized case once.
        /// </summary>
        private void ACEWindow_Activated(object sender, EventArgs e)
        {
            // Start resumes the stopwatch; ACEWindow_Deactivated reads and resets it each time.
            sw.Start();
            /** for minimize app on launch **/
            if (!IsVisible)
            {
                Show();
            }
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            // Enabling the one-shot timer starts the banner's countdown again whenever a logged-in
            // user brings the window back.
            if (ApplicationManager.Instance.InSession)
            {
                _messageBarClosetimer.Enabled = true;
            }

            //Running program case #1
            //When the user clicks/brings the Playpanel to the front, we want it to also become
            //the top most/active application.  If we don't do this, it will give the appearance
            //of Playpanel being in focus even though another application is active and the messagebox
            //that appears upon updates won't be in focus.
            //However, after we make it the top most application, we want to return it back to normal
            //so that another application can return to the front if needeed i.e. App F6 will do this.
            Topmost = true;
            // Setting Topmost and clearing it right away brings the window above other
            // applications once, without keeping it pinned on top.
            Topmost = false;

            // On the first activation only, an update state of Deployed or a startup launch sends
            // the window away: an unpinned window after an update is minimized to the taskbar, and
            // otherwise the window is hidden to the tray.
            if (!_startedMinimized)
            {
                if (Properties.Settings.Default["availableUpdateState"].ToString() == "Deployed" || _launchedDueToSystemStartup)
                {
                    if (!IsWindowPinned && Properties.Settings.Default["availableUpdateState"].ToString() == "Deployed")
                    {
                        WindowState = WindowState.Minimized;
                    }
                    else
                    {
                        this.Hide();
                    }
                    _startedMinimized = true;
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. While a banner is shown it makes the same ErrorManager
        /// call as DismissBannerError, and after ShowWindow's 7-second run it puts the interval
        /// back to 4 seconds.
        /// </summary>
        void _messageBar_Close_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (ErrorManager.Instance.IsBannerNotificationMessageVisible || ErrorManager.Instance.IsBannerErrorVisible)
            {
                if (ApplicationManager.Instance.InSession && (bool)Properties.Settings.Default["userLoggedInBeforeUpdate"])
                {
                    _messageBarClosetimer.Interval = 4000; //reset timer to 4 sec
                }
                ErrorManager.Instance.OnChanged(null);
            }
        }

        private System.Timers.Timer _messageBarClosetimer;

        /// <summary>
        /// A pinned window hides when it loses focus unless ShouldMinimizeToSystemTray is off, and
        /// its featured games are shuffled so the next opening looks different.
        /// </summary>
        private void ACEWindow_Deactivated(object sender, EventArgs e)
        {
            if (IsWindowPinned && ShouldMinimizeToSystemTray)
            {
                HideWindow();
                ShuffleFeaturedGames();
            }

            // deactivateTime needed for windows that were auto minimized, so this logic name is a bit off
            deactivateTime = DateTime.Now;

            // If start minimized flag is enabled, that means this is a push-update scenario
            // so hide the window and set the state to pending to download the next update
            if (Properties.Settings.Default["availableUpdateState"].ToString() == "Deployed" )
            {
                // The Deployed state changes to Pending only after the start-minimized path has
                // already run, so the push-update start happens once.
                if (_startedMinimized)
                {
                    Properties.Settings.Default["availableUpdateState"] = "Pending";
                    Properties.Settings.Default.Save();
                }
            }

            // Active time is reported in seconds each time the window loses focus.
            TimeSpan t = sw.Elapsed;
            sw.Reset();
            ApplicationManager.Instance.TrackUIEvent("appActiveTime", t.TotalSeconds.ToString());
        }

        /// <summary>
        /// The discover view is refreshed only when the shuffle reports that it changed something.
        /// </summary>
        private void ShuffleFeaturedGames()
        {
            if (ApplicationManager.Instance.DiscoverPanel.GetCurrentGenreCollection().ShuffleFeatureAndPopularGames())
            {
                _homePage.DiscoverGames.Refresh();
            }
        }

        /// <summary>
        /// Restores the window from hidden or minimized, activates it and brings it to the front
        /// once.
        /// </summary>
        private void ShowWindow()
        {
            if (!IsVisible)
            {
                Show();
            }
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            Activate();

            //Running program case #2 - Same notes as case #1 above.
            Topmost = true;
            Topmost = false;

            // For a logged-in user flagged as logged in before an update, the update banner is
            // shown and the close timer is restarted at 7 seconds; Stop followed by Start restarts
            // the countdown from zero.
            if (ApplicationManager.Instance.InSession && (bool)(ACE.Properties.Settings.Default["userLoggedInBeforeUpdate"]))
            {
                UpdateManager.Instance.ShowUpdateBannerMessage();
                _messageBarClosetimer.Interval = 7000;
                _messageBarClosetimer.Stop();
                _messageBarClosetimer.Start();
            }
        }

        /// <summary>
        /// Hides to the tray and resets the update timer; the timer is reset even when the window
        /// was already hidden.
        /// </summary>
        private void HideWindow()
        {
            if (IsVisible)
            {
                Hide();
                // Together with the static flag, the balloon appears on the first hide after
                // startup and never again in that run.
                if (!balloonTipShown)
                {
                    _systemTrayNotification.ShowBalloonTip();
                    balloonTipShown = true;
                }
            }

            UpdateManager.Instance.ResetUpdateTimer();
        }

        public void HideSystemTrayIcon()
        {
            if (_systemTrayNotification != null)
            {
                _systemTrayNotification.Dispose();
            }
        }

        private DateTime deactivateTime;

        
        /// <summary>
        /// The process list includes this process, so more than one entry means another copy is
        /// running; that copy's window titled "Playpanel" is raised and this instance closes.
        /// </summary>
        private void SingleInstance()
        {
            Process playPanelProcess = Process.GetCurrentProcess();
            Process[] ps = Process.GetProcessesByName(playPanelProcess.ProcessName);
            if (ps.Length > 1)
            {
                // bring the first instance to the top
                BringToFront("Playpanel");
                CloseThisInstance();
            }
        }

        /// <summary>
        /// Closes any visible popup and sets IsQuitting before Close, so MainWindow_Closing lets
        /// the window close instead of hiding it.
        /// </summary>
        public void CloseThisInstance()
        {
            if (notificationPopUp != null && notificationPopUp.Visibility == Visibility.Visible)
            {
                notificationPopUp.Close();
            }

            IsQuitting = true;
            Close();
        }

        //Brings the window with the given title to the front.
        public static bool BringToFront(string title)
        {
            // Returns false when no window has the title, and true only if that window actually
            // became the foreground window, since the system can refuse SetForegroundWindow.
            IntPtr winHandler = FindWindow(null, title);

            if (winHandler == IntPtr.Zero)
            {
                return false;
            }

            SetForegroundWindow(winHandler);
            IntPtr foregroundWindowHandle = GetForegroundWindow();

            if (foregroundWindowHandle == winHandler)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any close while IsQuitting is false, such as the title-bar button of the separate
        /// window, is turned into hiding to the tray.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs args)
        {
            if (!IsQuitting)
            {
                args.Cancel = true;
                HideWindow();
                return;
            }
        }

        /// <summary>
        /// The tray icon is disposed only on a real quit, since a cancelled close keeps the window
        /// alive.
        /// </summary>
        private void MainWindow_OnClose(object sender, EventArgs args)
        {
            if (_systemTrayNotification != null && IsQuitting)
            {
                _systemTrayNotification.Dispose();
            }
        }

        /// <summary>
        /// A pinned window is docked at a freshly computed spot beside the taskbar; a separate
        /// window goes back to its saved position.
        /// </summary>
        private void MoveWindow()
        {
            Point destination;

            if (IsWindowPinned)
            {
                destination = GetWindowPosition();
            }
            else
            {
                destination = this._unpinnedWindowPosition;
            }
            Left = destination.X;
            Top = destination.Y;
        }

        /// <summary>
        /// Uses the current Width and Height, so it must be called after AfterPinStateChange has
        /// sized the window.
        /// </summary>
        private Point GetWindowPosition()
        {
            // Account for 5px edge between window and taskbar.
            Point location = new Point();
            TaskBarLocation taskBarLocation = GetTaskBarLocation();
            switch (taskBarLocation)
            {
                case TaskBarLocation.BOTTOM:
                    // Example for a bottom taskbar with a 1920×1040 work area and a 500×635
                    // window: X = 1920 − 520 = 1400 and Y = 1040 − 640 = 400, which leaves 20 px
                    // to the right edge and 5 px above the taskbar.
                    location.X = SystemParameters.WorkArea.Right - (this.Width + 20);
                    location.Y = SystemParameters.WorkArea.Bottom - (this.Height + 5);
                    break;
                case TaskBarLocation.TOP:
                    location.X = SystemParameters.WorkArea.Right - (this.Width + 20);
                    location.Y = SystemParameters.WorkArea.Top + 5;
                    break;
                case TaskBarLocation.LEFT:
                    location.X = SystemParameters.WorkArea.Left + 5;
                    location.Y = SystemParameters.WorkArea.Bottom - (this.Height + 5);
                    break;
                case TaskBarLocation.RIGHT:
                    location.X = SystemParameters.WorkArea.Right - (this.Width + 5);
                    location.Y = SystemParameters.WorkArea.Top + 5;
                    break;
            }
            return location;
        }

        /// <summary>
        /// Infers the primary taskbar's edge from the work area: a positive left means LEFT, a
        /// positive top means TOP, a work area narrower than the screen means RIGHT, and anything
        /// else means BOTTOM. Example: a 1920-wide screen whose work area starts at 0 and is 1858
        /// wide returns RIGHT.
        /// </summary>
        private TaskBarLocation GetTaskBarLocation()
        {
            if (SystemParameters.WorkArea.Left > 0) return TaskBarLocation.LEFT;
            if (SystemParameters.WorkArea.Top > 0) return TaskBarLocation.TOP;

            // No big deal if both taskbar and ACE are placed into the left side either.
            if ((SystemParameters.WorkArea.Left == 0)            // Taskbar is not on the left
                && (SystemParameters.WorkArea.Width < SystemParameters.PrimaryScreenWidth))   // And there is space occupied on the right
            {
                return TaskBarLocation.RIGHT;
            }

            return TaskBarLocation.BOTTOM;
        }

        /// <summary>
        /// Home is shown by making the grid child visible rather than by navigating the frame;
        /// resetting the counter to 0 marks home as current for BrowseBack and search.
        /// </summary>
        private void NavigateToHome()
        {
            _homePage.Visibility = System.Windows.Visibility.Visible;
            this.SearchBar.Visibility = System.Windows.Visibility.Visible;
            GoToHomeButton.IsChecked = true;
            _navigationCounter = 0;
        }

        /// <summary>
        /// Each frame navigation hides home and raises the counter by one; BrowseBack lowers it
        /// again.
        /// </summary>
        private void NavigateToFriendsPage()
        {
            _homePage.Visibility = System.Windows.Visibility.Hidden;
            ContentFrame.Navigate(_friendsPage);
            _navigationCounter++;
        }

        private void NavigateToSettings()
        {
            _homePage.Visibility = System.Windows.Visibility.Hidden;
            ContentFrame.Navigate(_settingsPage);
            _navigationCounter++;
        }
        /// <summary>
        /// A new launcher is built on each call, and its WizardReturn event brings the user back
        /// through wizardLauncher_WizardReturn.
        /// </summary>
        private void NavigateToWizard()
        {
            _homePage.Visibility = System.Windows.Visibility.Hidden;            
            WizardLauncher wizardLauncher = new WizardLauncher();
            wizardLauncher.WizardReturn += wizardLauncher_WizardReturn;
            ContentFrame.Navigate(wizardLauncher);
        }

        private void GoToHomeButton_Click(object sender, RoutedEventArgs e)
        {
            NavigateToHome();
        }

        private void GoToFriendsTabButton_Click(object sender, RoutedEventArgs e)
        {
            NavigateToFriendsPage();
        }

        private void GoToSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            NavigateToSettings();
        }

        /// <summary>
        /// Number of frame navigations since home was last shown; 0 means the home page is current.
        /// </summary>
        private int _navigationCounter = 0;

        /// <summary>
        /// Example: home, then friends (1), then a game detail (2); Back gives 1 and the frame goes
        /// back to friends, and Back again gives 0 and shows home without touching the frame.
        /// </summary>
        private void BrowseBack(object sender, RoutedEventArgs e)
        {
            _navigationCounter--;
            if (_navigationCounter == 0)
            {
                NavigateToHome();
            }
            else
            {
                ContentFrame.GoBack();
            }
        }

        /// <summary>
        /// Searches the home page while it is current and otherwise the current frame page; the
        /// as-cast gives null when the frame content is not a Page.
        /// </summary>
        private void FireSearchCommand(object sender, TextChangedEventArgs e)
        {
            TextBox searchBox = sender as TextBox;
            if (searchBox.Text == null) return;

            if (_navigationCounter == 0)
            {
                HomePage.SearchCmd.Execute(searchBox.Text, _homePage);
            }
            else
            {
                HomePage.SearchCmd.Execute(searchBox.Text,
                                           ContentFrame.Content as Page);
            }
        }
        private void SearchBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox searchBox = sender as TextBox;
            if (searchBox.Text == null) return;

            ApplicationManager.Instance.TrackUIEvent("searchBoxGotKeyboardFocus");
        }

        private void ShowMainContentPanel(object sender, ExecutedRoutedEventArgs e)
        {
            SwitchContentPanel(ContentType.MainContent);
        }

        private void ShowReportAbusePanel(object sender, ExecutedRoutedEventArgs e)
        {
            GameReview review = (GameReview)e.Parameter;
            AbuseReportingPanel.DataContext = review;
            SwitchContentPanel(ContentType.AbuseReport);
        }

        private void ShowTrainingWizard(object sender, ExecutedRoutedEventArgs e)
        {
            SwitchContentPanel(ContentType.TrainingWizard);
        }

        /// <summary>
        /// The balloon appears only while the window is hidden, since a visible window already
        /// shows the added game.
        /// </summary>
        private void ShowBalloonOnGameAdd(object sender, ExecutedRoutedEventArgs e)
        {
            if (!(IsVisible))
            {
                _systemTrayNotification.ShowBalloonTipWithMessage("A game was added");
            }
        }

        /// <summary>
        /// After login the wizard opens while the settings message is visible; otherwise home is
        /// shown.
        /// </summary>
        private void DoOnLogin()
        {
            SearchBox.Clear();
            if (IsSettingsMessageVisible)
            {
                NavigateToWizard();
            }
            else
            {
                NavigateToHome();
            }
        }

        /// <summary>
        /// Clears the per-session flags, the search text and the home page state before returning
        /// home.
        /// </summary>
        public void DoOnLogout()
        {
            isUserSettingsSetFromServer = false;
            isScrollToBottomTracked = false;
            SearchBox.Clear();
            _homePage.Reset();
            ApplicationManager.Instance.TrackUIEvent("userLogout");
            NavigateToHome();
        }

        private enum ContentType
        {
            MainContent,
            ErrorPanel,
            AbuseReport,
            TrainingWizard
        }

        private enum TaskBarLocation
        {
            TOP,
            BOTTOM,
            LEFT,
            RIGHT
        }

        /// <summary>
        /// Every panel is hidden first and then one is shown for the matching case, so two panels
        /// are never visible at once.
        /// </summary>
        private void SwitchContentPanel(ContentType target)
        {
            MainContent.Visibility = Visibility.Hidden;
            AbuseReportingPanel.Visibility = Visibility.Hidden;
            ErrorContent.Visibility = Visibility.Hidden;

            switch (target)
            {
                case ContentType.MainContent:
                    MainContent.Visibility = Visibility.Visible;
                    break;
                case ContentType.ErrorPanel:
                    ErrorContent.Visibility = Visibility.Visible;
                    break;
                case ContentType.AbuseReport:
                    AbuseReportingPanel.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void OpenHyperLinkInBrowser(object sender, ExecutedRoutedEventArgs e)
        {
            OpenBrowser((String)e.Parameter);
            e.Handled = true;
        }

        /// <summary>
        /// The position is saved only while the window is a separate window and not minimized,
        /// because a minimized window's Left and Top do not give its restored place.
        /// </summary>
        public void BeforePinStateChange()
        {
            if (!IsWindowPinned)
            {
                if (WindowState != WindowState.Minimized)
                {
                    this._unpinnedWindowPosition.X = this.Left;
                    this._unpinnedWindowPosition.Y = this.Top;
                }
            }
        }

        /// <summary>
        /// Pinned mode hides the taskbar button and uses the bare size; separate-window mode shows
        /// the button and grows by the borders and title bar, for example 516 × 671. The result is
        /// saved as the inverse setting and then the window is moved and shown.
        /// </summary>
        public void AfterPinStateChange()
        {
            ShowInTaskbar = !_isWindowPinned;

            if (IsWindowPinned)
            {
                Width = PlaypanelWindowWidth;
                Height = PlaypanelWindowHeight;
            }
            else
            {
                Width = PlaypanelWindowWidth + 16;
                Height = PlaypanelWindowHeight + PlaypanelWindowTitleBarHeight;

                // On the first unpin, with no saved position, the separate window starts at the
                // docked spot.
                if (double.IsNaN(_unpinnedWindowPosition.X))
                {
                    _unpinnedWindowPosition = GetWindowPosition();
                }
            }

            if (_systemTrayNotification != null)
            {
                _systemTrayNotification.UpdateMenuItemsVisibility();
            }

            //Updating the Settings

            Properties.Settings.Default["runAsSeparateWindow"] = !IsWindowPinned;
            // The save happens on every pin-state assignment, including the one in the
            // constructor.
            Properties.Settings.Default.Save();
            MoveWindow();
            ShowWindow();
        }

        /// <summary>
        /// Launching a browser takes focus, so tray-hiding is turned off and the window kept on top
        /// until the one-second timer runs ResetMainWindowProperties.
        /// </summary>
        private void OpenBrowser(string url)
        {
            // everything in here is a serious hack but not sure a better
            // way right now
            ShouldMinimizeToSystemTray = false;
            Topmost = true;
            // When the encoded URL contains this path segment, it is rewritten to the other host
            // before launch.
            if (url.Contains("www.facebook.com%2fappcenter"))
            {
                url = url.Replace("www.facebook.com%2fappcenter", "apps.facebook.com");
            }
            // Process.Start with a URL opens it in the default handler for that URL.
            Process.Start(new ProcessStartInfo(url));
            // Stop followed by Start restarts the one-second countdown, so opening several links
            // in a row delays the reset until one second after the last.
            _timer.Stop();
            _timer.Start();
        }

        /// <summary>
        /// The game URL is URL-encoded because it is passed as a query value. The user ID is left
        /// empty outside a session, giving for example "gameURL=…&amp;userid=&amp;clientid=…".
        /// </summary>
        private string CreateRedirectUrl(string gameUrl)
        {
            string userid = "";
            if (ApplicationManager.Instance.InSession)
            {
                userid = ViewModels.User.Instance.Info.Id;
            }

            string redirecturl = RedirectURIForGames + "/playpanelredirect/?" + "gameURL=" + HttpUtility.UrlEncode(gameUrl) + "&userid=" + userid + "&clientid=" + (string)Properties.Settings.Default["clientID"];
            return redirecturl;
        }

        /// <summary>
        /// Logs out in the application first, then through a hidden login window, and then clears
        /// the flags and the views.
        /// </summary>
        public void Disconnect(object sender, RoutedEventArgs e)
        {
            ApplicationManager.Instance.Logout();
            logoutWin = new LoginWindow(Left, Top, this.Width, this.Height);
            logoutWin.logoutFromIMS();
            
            IsSettingsMessageVisible = false;
            ApplicationManager.Instance.IsHomePageVisible = false;
            DoOnLogout();
        }

        /// <summary>
        /// A GameItem parameter is swapped for the collection's instance with the same Id; when no
        /// game is given or found, an empty detail page opens.
        /// </summary>
        private void OpenGameDetailPage(object sender, ExecutedRoutedEventArgs e)
        {
            GameItem game = e.Parameter as GameItem;
            if (game != null)
            {
                game = GameCollection.Instance.GetGame(game.Id);
            }
            GameDetailPage gameDetailPage = (game == null) ?
                new GameDetailPage()
                : new GameDetailPage(game);
            _homePage.Visibility = System.Windows.Visibility.Hidden;
            ContentFrame.Navigate(gameDetailPage);
            _navigationCounter++;
        }

        /// <summary>
        /// Unlike OpenGameDetailPage, the parameter is used as is, with no lookup in the
        /// collection.
        /// </summary>
        private void OpenPinnedGameDetailPage(object sender, ExecutedRoutedEventArgs e)
        {
            GameItem game = e.Parameter as GameItem;
           
            GameDetailPage gameDetailPage = (game == null) ?
                new GameDetailPage()
                : new GameDetailPage(game);
            _homePage.Visibility = System.Windows.Visibility.Hidden;
            ContentFrame.Navigate(gameDetailPage);
            _navigationCounter++;
        }

        /// <summary>
        /// GetOrAddGame makes the collection's instance the one being played. When it gives null
        /// nothing opens; otherwise the game opens through the redirect and a logged-in or
        /// anonymous play is recorded.
        /// </summary>
        private void PlayCmdHandler(object sender, ExecutedRoutedEventArgs e)
        {
            GameItem game = e.Parameter as GameItem;
            bool isCreated = false;
            game = GameCollection.Instance.GetOrAddGame(game.Id, out isCreated);
            if (game == null)
            {
                return;
            }
            OpenBrowser(CreateRedirectUrl(game.Url));

            if (ApplicationManager.Instance.InSession)
            {
                game.SetPlay();
            }
            else
            {
                game.SetPlayAnonymous();
            }
            e.Handled = true;
        }

        /// <summary>
        /// ShouldMinimizeToSystemTray stays off while the modal confirmation has focus, so the
        /// pinned window is not hidden behind it.
        /// </summary>
        private void DeleteGame(object sender, ExecutedRoutedEventArgs e)
        {
            GameItem game = e.Parameter as GameItem;
            if (game == null) return;

            ShouldMinimizeToSystemTray = false;
            
            // The game is removed only when the button value equals the localized Yes string, and
            // home is shown afterwards because the deleted game's page no longer applies.
            MessageBoxWindow messageBox = new MessageBoxWindow(Strings.MessageBoxDeleteGameString, Strings.MessageBoxRemoveGameTextStringPart1 + game.Title + Strings.MessageBoxRemoveGameTextStringPart2, 120, 475);
            messageBox.Owner = Application.Current.MainWindow;
            messageBox.ShowDialog();
            string result = messageBox.getButtonValue();
            if (result == Strings.MessageBoxYesString)
            {
                game.RemoveGame();
                NavigateToHome();
            }
            ShouldMinimizeToSystemTray = true;
        }

        /// <summary>
        /// Opens a modal window that shares the game URL; tray-hiding is off while the modal window
        /// has focus.
        /// </summary>
        private void ShareOnFacebook(object sender, ExecutedRoutedEventArgs e)
        {
            GameItem gameItem = e.Parameter as GameItem;
            loginWin = new LoginWindow(this.Left, this.Top, this.Width, this.Height);
            loginWin.ShareOnFBWall(gameItem.Url);
            ShouldMinimizeToSystemTray = false; 
            loginWin.ShowDialog();
            loginWin = null;
            ShouldMinimizeToSystemTray = true;
        }

        /// <summary>
        /// Flips the bookmark on the collection's instance of the game, obtained through
        /// GetOrAddGame.
        /// </summary>
        private void BookmarkCmdHandler(object sender, ExecutedRoutedEventArgs e)
        {
            GameItem game = e.Parameter as GameItem;

            bool isCreated = false;
            game = GameCollection.Instance.GetOrAddGame(game.Id, out isCreated);
            if (game.IsBookmarked == false)
            {
                game.SetBookmark();
            }
            else
            {
                game.Unbookmark();
            }
        }

        /// <summary>
        /// Saves the home page's current user settings and opens a modal login window; "AI" and
        /// "FB" choose the provider, and any other value opens it without starting either.
        /// </summary>
        private void IMSLoginCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            User.GetInfoHandler infoHandler = null;
            {
                onloginUserSetting = _homePage.UserSetting;
                isUserSettingsSetFromServer = true;
                bool keepLoggedIn = false;
                loginWin = new LoginWindow(this.Left, this.Top, this.Width, this.Height,true);
                // The Closed event records the login window's keep-logged-in choice before the
                // reference is cleared below.
                loginWin.Closed += (object s, EventArgs ev) =>
                {
                    keepLoggedIn = loginWin.KeepLoggedIn;
                };

                if ((string)e.Parameter == "AI")
                {
                    ApplicationManager.Instance.TrackUIEvent("loginInitiated","adobeid");
                    loginWin.loginWithAdobeID();
                }
                else if ((string)e.Parameter == "FB")
                {
                    ApplicationManager.Instance.TrackUIEvent("loginInitiated","facebook");
                    loginWin.loginWithFB();
                }

                ShouldMinimizeToSystemTray = false; 
                loginWin.ShowDialog();
                // For the "AI" login keepLoggedIn is forced to true, whatever the window reported.
                if ((string)e.Parameter == "AI")
                {
                    keepLoggedIn = true;
                }
                loginWin = null;
                ShouldMinimizeToSystemTray = true;

                // A session token means the login worked: the type filter moves to index 6, and
                // user info is fetched with a callback that stores keepLoggedIn, loads server
                // settings, starts the session and runs DoOnLogin.
                if (SessionManager.Instance.Token != null)
                {
                    _homePage.GameTypeFilter.SelectedIndex = 6;
                    User userObj = User.Instance;
                    string sessionToken = SessionManager.Instance.Token;
                    string userId = User.Instance.Info.Id;

                    if (infoHandler == null)
                    {
                        infoHandler = () =>
                        {
                            ApplicationManager.Instance.KeepLoggedIn = keepLoggedIn;
                            User.Instance.GetUserSettingsFromServer(SessionManager.Instance.Token, User.Instance.Info.Id);

                            ApplicationManager.Instance.InSession = true;
                            ApplicationManager.Instance.TrackUIEvent("userLogin", "manual");
                            DoOnLogin();
                        };
                    }
                    userObj.FetchInfo(sessionToken, userId, infoHandler);
                }
            }
        }

        /// <summary>
        /// The login command is always available.
        /// </summary>
        private void IMSLoginCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #region TimerInvoke
        /// <summary>
        /// Timer is used to respond to the browser launching and when launch currency
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Dispatcher.Invoke moves the reset onto the UI thread and waits for it; the null
            // argument becomes the sender parameter.
            if (PropertyResetter != null)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, PropertyResetter, null);
            }
        }

        /// <summary>
        /// Undoes OpenBrowser's changes: drops Topmost and allows tray-hiding again.
        /// </summary>
        public void ResetMainWindowProperties(object sender)
        {
            Topmost = false;
            ShouldMinimizeToSystemTray = true;
            // When the window titled "Playpanel" cannot be made the foreground window, it is
            // hidden.
            bool isBrowserRunning = BringToFront("Playpanel");
            if (!isBrowserRunning)
            {
                HideWindow();
            }
        }
        #endregion

        /// <summary>
        /// Runs after every frame navigation and uses the page Tag to set the search bar and tab
        /// buttons.
        /// </summary>
        private void ContentFrame_LoadCompleted(object sender, NavigationEventArgs e)
        {
            string tag = (ContentFrame.Content as Page).Tag as string;

            // On the first page after home with search text entered, the text is cleared and an
            // empty search is sent to the home page so its filter does not stay applied; otherwise
            // only the box is cleared.
            if (_navigationCounter == 1 && SearchBox.Text != "")
            {
                SearchBox.Clear();
                HomePage.SearchCmd.Execute("",
                                            _homePage);
            }
            else
            {
                SearchBox.Clear();
            }

            // The tag names the page type; pages without a matching tag fall to the default case.
            switch (tag)
            {
                case "SettingsPage":
                    SearchBar.Visibility = System.Windows.Visibility.Hidden;
                    GoToSettingsButton.IsChecked = true;
                    ApplicationManager.Instance.TrackUIEvent("settingsPageClicked");
                    break;

                case "FriendsPage":
                    SearchBar.Visibility = System.Windows.Visibility.Visible;
                    GoToFriendsTabButton.IsChecked = true;                    
                    HomePage.SearchCmd.Execute(SearchBox.Text, ContentFrame.Content as Page);
                    break;

                case "WizardFeatured":
                case "WizardOwnWindow":
                case "WizardPinned" :
                case "WizardPlayed":
                case "WizardPopular" :
                case "WizardSettings":
                case "WizardSocial" :
                case "WizardWelcome" :
                    SearchBar.Visibility = System.Windows.Visibility.Hidden;
                    // During the first-launch wizard opened because of the settings message the
                    // settings tab stays unchecked; in every other wizard case it is checked.
                    if (IsSettingsMessageVisible && !IsWizardSeenOnFirstLaunch)
                    {
                        GoToSettingsButton.IsChecked = false;
                    }
                    else
                    {
                        GoToSettingsButton.IsChecked = true;
                    }

                    break;

                // Other pages, such as game details, hide the search bar and uncheck all three
                // tabs.
                default:
                    this.SearchBar.Visibility = System.Windows.Visibility.Hidden;
                    GoToHomeButton.IsChecked = false;
                    GoToFriendsTabButton.IsChecked = false;
                    GoToSettingsButton.IsChecked = false;
                    break;
            }

        }

        private void ClearTextButton_Click(object sender, RoutedEventArgs e)
        {
            SearchBox.Text = "";
        }

        /// <summary>
        /// Joins every physical address that is at least 12 characters long, in enumeration order,
        /// and returns its SHA-1 as 40 uppercase hex digits.
        /// </summary>
        private string GetMacAddressHash()
        {
            string macAddresses = string.Empty;

            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                string macAddress = nic.GetPhysicalAddress().ToString();
                // A 6-byte address prints as 12 hex digits, so shorter or empty addresses are
                // skipped.
                if (!String.IsNullOrEmpty(macAddress) && macAddress.Length >= 12)
                {
                    macAddresses += macAddress;
                }
            }

            string hash = "";
            // BitConverter gives pairs like "AB-CD"; removing the dashes leaves 40 characters for
            // the 20-byte SHA-1.
            HashAlgorithm cryptography = SHA1.Create();
            byte[] bytes = cryptography.ComputeHash(Encoding.UTF8.GetBytes(macAddresses));
            hash = BitConverter.ToString(bytes).Replace("-", string.Empty);
            return hash;
        }

        /// <summary>
        /// Handled in the preview phase so no child element receives F5.
        /// </summary>
        private void MainWindow_HandlePreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5)
            {
                // Suppress the window refreshing while F5 is pressed.
                e.Handled = true;
            }
        }

        private void DismissBannerError(object sender, MouseButtonEventArgs e)
        {
            ErrorManager.Instance.OnChanged(null);
        }

        /// <summary>
        /// Grows the dismiss icon by one pixel on mouse enter; NormalizeCrossButton shrinks it by
        /// the same pixel on leave, so the two must stay paired.
        /// </summary>
        private void EnlargeCrossButton(object sender, MouseEventArgs e)
        {
            DismissBannerImage.Width = DismissBannerImage.Width + 1;
            DismissBannerImage.Height = DismissBannerImage.Height + 1;
        }

        private void NormalizeCrossButton(object sender, MouseEventArgs e)
        {
            DismissBannerImage.Width = DismissBannerImage.Width - 1;
            DismissBannerImage.Height = DismissBannerImage.Height - 1;
        }

        /// <summary>
        /// Minimizing resets the update timer, as hiding does in HideWindow.
        /// </summary>
        private void ACEWindow_StateChanged(object sender, EventArgs e)
        {
            WindowState state = this.WindowState;
            switch (state)
            {
                case WindowState.Minimized:
                    UpdateManager.Instance.ResetUpdateTimer();
                    break;
            }
        }

        /// <summary>
        /// Marks the first-launch wizard as seen; when the settings tab is checked the settings
        /// page is made visible, and otherwise home is shown.
        /// </summary>
        private void wizardLauncher_WizardReturn(object sender, WizardReturnEventArgs e)
        {
            IsWizardSeenOnFirstLaunch = true;
            if(GoToSettingsButton.IsChecked==true)
            {
                _settingsPage.Visibility = Visibility.Visible;
            }
            else
            {
                NavigateToHome();
            }
        }
    }
}
