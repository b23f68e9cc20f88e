using System;
using Adobe.Libraries.UI.Framework;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.UI.Shared;
using Adobe.Libraries.UI.ViewModels;
using System.Windows;
using Adobe.Libraries.UI.Localization;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Interop;
using System.Windows.Shell;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Main window
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Derived from the work area: a positive left or top edge means the taskbar sits on that
        /// side.
        /// </summary>
        private enum TaskBarLocation
        {
            TOP,
            BOTTOM,
            LEFT,
            RIGHT
        }

        private const string RedirectURIForGames = "http://www.vendor.example";

        private const double PlaypanelWindowWidth = 500;
        private const double PlaypanelWindowHeight = 635;
        private const double PlaypanelWindowTitleBarHeight = 36;
        private const double PlaypanelWindowBorderWidth = 8;

        static bool balloonTipShown = false;
        private SystemTrayNotification _systemTrayNotification;
        DateTime deactivateTime;
        bool _launchedDueToSystemStartup = false;
        /// <summary>
        /// Start-minimized progress: SetMinimized in the constructor, SetPosition once Loaded has
        /// hidden the window, then back to Initial on the next activation.
        /// </summary>
        private enum MinimizeState
        {
            Initial,
            SetMinimized,
            SetPosition
        }

        private MinimizeState _minimizeStartState = MinimizeState.Initial;

        public bool IsQuitting = false;
        public bool IsWizardSeenOnFirstLaunch = false;

        public delegate void MainWindowPropertySetter(object sender);
        public delegate void UpdateNotifier();
        public static DelegateCommand CheckToPinAppToInitialPositionCmd;

        private readonly object syncLock = new object();
        private WizardLauncher wizardLauncher;
        static int WM_QUERYENDSESSION = 0x0011;

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        public static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);

        /// <summary>
        /// Constructor for this xaml. - Set the VM as data context.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            DataContext = App.Instance.MainPanel;

            var mainWindowVM = (MainWindowVM)DataContext;
            mainWindowVM.WindowPropertyChanged += PropertyUpdated;

            String[] cmdargs = System.Environment.GetCommandLineArgs();
            // Only the first argument is checked, and it must equal "startMinimized" exactly.
            if (cmdargs.Length > 1 && cmdargs[1] == "startMinimized")
            {
                _launchedDueToSystemStartup = true;
            }

            if (mainWindowVM.IsFirstLaunch) //Navigate to wizard at very first time of playpanel's launch
            {
                NavigateToWizard();
            }
            this.Closing += MainWindow_Closing;

			//If this instance was launched at system startup, force the app to go to minimized state until user clicks on the system tray icon
            if (mainWindowVM.UpdateManager.ResetUpdateSettings() && mainWindowVM.AppUpdateReason == "Minimized" || _launchedDueToSystemStartup)
            {
                this.WindowState = WindowState.Minimized;
                // Loaded reads this state to hide the window, so it must be set before the window
                // is shown.
                _minimizeStartState = MinimizeState.SetMinimized;
            }
            //Set the height and width of the window and resize if necessary
            SetWindowSizeAndPosition();

	        // Static, so each new MainWindow replaces the command and it always targets the latest
	        // instance.
	        CheckToPinAppToInitialPositionCmd = new DelegateCommand(CheckToPinAppToInitialPosition);
        }

		/// <summary>
		/// Move the window back to its initial position
		/// if it is placed near that position
		/// </summary>
		private void CheckToPinAppToInitialPosition()
		{
			// Null before the window has a presentation source, in which case no snapping is done.
			var source = PresentationSource.FromVisual(this);
			Point p = GetWindowPosition();
			if (source != null)
			{
				var dpiTransform = source.CompositionTarget.TransformToDevice;
				//Handle different DPI settings through conversion of dpi
				//to conventional resolution metrics
				double hDpi = 96 * dpiTransform.M11;
				double vDpi = 96 * dpiTransform.M22;

				// Both axes must lie within the threshold, otherwise the window is left where the
				// user put it.
				var xLowerThreshold = (Math.Abs(Left - p.X) / hDpi <= 0.8);
				var yLowerThreshold = (Math.Abs(Top - p.Y) / vDpi <= 0.8);

				if (xLowerThreshold && yLowerThreshold)
				{
					Left = p.X;
					Top = p.Y;
				}
			}
		}

        /// <summary>
        /// PropertyUpdated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            var mainWindowVM = (MainWindowVM)DataContext;

            switch (e.PropertyName)
            {
                case "SystemTreyIconPath":
                    if (_systemTrayNotification != null)
						_systemTrayNotification.SetIcon(mainWindowVM.SystemTreyIconPath);
                    break;

                case "HideSystemTreyIcon":
                    HideSystemTrayIcon();
                    break;

                case "WindowState":
                    if (mainWindowVM.WindowState == WindowState.Normal)
                        this.Activate();
                    break;
				case "TopMost":
					Topmost = mainWindowVM.TopMost;
					break;

            }
        }

        /// <summary>
        /// Always returns zero without setting handled, so the session-end query still reaches the
        /// default handling.
        /// </summary>
        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Logs the quit when Windows asks to end the session, since the normal close path is
            // not taken then.
            if (msg == WM_QUERYENDSESSION)
            {
                BuildTrackCmd("appQuit", null);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Common wrapper to invoke command to track user interaction
        /// </summary>
        /// <param name="key">the key to record histogram</param>
        /// <param name="value">the value to record histogram</param>
        private void BuildTrackCmd(string key, string value)
        {
            var mainWindowVM = (MainWindowVM)DataContext;
            CommandInfo<object, object> arguments = new CommandInfo<object, object>();
            arguments.Input1 = key;
            arguments.Input2 = value;
            mainWindowVM.AppTrackCmd.Execute(arguments);
        }

        /// <summary>
        /// Handler for the Loaded event of the window.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var mainWindowVM = (MainWindowVM)DataContext;

            BuildTrackCmd("appStart", null);

	        // Created in Loaded, so the icon handlers must tolerate a null notification before
	        // this runs.
	        _systemTrayNotification = new SystemTrayNotification(mainWindowVM.SystemTreyIconPath);
            _systemTrayNotification.Click += _systemTrayNotification_Click;
            _systemTrayNotification.Show();
            _systemTrayNotification.SetAlwaysShowInSystray();

			// The window handle exists only after the window is shown, so the hook is added here
			// and not in the constructor.
			HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            source.AddHook(new HwndSourceHook(WndProc));
			mainWindowVM.AppWindow = Application.Current.MainWindow;
            if (_minimizeStartState == MinimizeState.SetMinimized)
            {
                // Hides the startup-minimized window so it stays out of sight until activated from
                // the tray.
                Visibility = Visibility.Hidden;
                mainWindowVM.WindowState = WindowState;
                _minimizeStartState = MinimizeState.SetPosition;
            }
        }

        /// <summary>
        /// Handle the event fired on a double click on the system tray icon
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _systemTrayNotification_Click(object sender, EventArgs e)
        {
            SystemTrayNotification.NotificationEventArgs args = (SystemTrayNotification.NotificationEventArgs)e;
            var mainWindowVM = (MainWindowVM)DataContext;
            switch (args.Command)
            {

                case SystemTrayNotification.Command.Flip:
                    if (!IsVisible)
                        ShowWindow();
                    // A tray click arrives after the window has already deactivated, so a click
                    // within 200 ms of deactivation counts as a toggle to hide.
                    DateTime curTime = DateTime.Now;
                    TimeSpan diff = curTime.Subtract(deactivateTime);
                    // A negative difference occurs when the clock moves backwards, and it also
                    // hides the window.
                    if (diff.TotalMilliseconds < 200 || ((curTime.Subtract(deactivateTime)).TotalMilliseconds < 0))
                        HideWindow();
                    else
                        ShowWindow();
                    break;

                case SystemTrayNotification.Command.Exit:
                    BuildTrackCmd("userInitiatedQuit_ContextMenu", null);
                    CloseThisInstance();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Disable F5 key as shortcut to refresh, to avoid unintended app closing.
        /// </summary>
        private void MainWindow_HandlePreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5)
                e.Handled = true;
        }

        /// <summary>
        /// Set the window style and size, then move the window to its initial position.
        /// </summary>
        private void SetWindowSizeAndPosition()
        {
            var mainWindowVM = (MainWindowVM)DataContext;
            this.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
            this.ResizeMode = ResizeMode.CanMinimize;
            
            this.Width = PlaypanelWindowWidth;
            this.Height = PlaypanelWindowHeight;

			ShowInTaskbar = true;
			var windowChrome = new WindowChrome();
			// A one-unit bottom glass edge with zero caption height keeps the frame effects
			// without a system title bar.
			windowChrome.GlassFrameThickness = new Thickness(0, 0, 0, 1);
			windowChrome.CornerRadius = new CornerRadius(0);
			windowChrome.CaptionHeight = 0;

			WindowChrome.SetWindowChrome(this, windowChrome);
			MoveWindow();
        }

        /// <summary>
        /// Move the main window to appropriate position given
        /// orientation of taskbar
        /// </summary>
        private void MoveWindow()
        {
            var mainWindowVM = (MainWindowVM)DataContext;
	        var p = GetWindowPosition();
	        Left = p.X;
	        Top = p.Y;
        }

        /// <summary>
        /// Get initial window position given current screen dimensions
        /// and task bar orientation
        /// </summary>
        private Point GetWindowPosition()
        {	        
			Point p = new Point();
            
			TaskBarLocation taskBarLoc = GetTaskBarLocation();
			Rect workingScreen = SystemParameters.WorkArea;
			switch (taskBarLoc)
			{
				case TaskBarLocation.BOTTOM:
					// Example: with a work area right edge of 1920 and a width of 500, X is 1400,
					// leaving a 20-unit gap from the edge.
					p.X = (workingScreen.Right - (this.Width + 20));
					p.Y = (workingScreen.Bottom - (this.Height + 5));
					break;
				case TaskBarLocation.TOP:
					p.X = workingScreen.Right - (this.Width + 20);
					p.Y = workingScreen.Top + 5;
					break;
				case TaskBarLocation.LEFT:
					p.X = workingScreen.Left + 5;
					p.Y = (workingScreen.Bottom - (this.Height + 5));
					break;
				case TaskBarLocation.RIGHT:
					p.X = workingScreen.Right - (this.Width + 5);
					p.Y = workingScreen.Top + 5;
					break;
			}
	        return p;
        }

        /// <summary>
        /// Convenience to assist in getting position of taskbar
        /// </summary>
        private TaskBarLocation GetTaskBarLocation()
        {
			if (SystemParameters.WorkArea.Left > 0)
				return TaskBarLocation.LEFT;
			if (SystemParameters.WorkArea.Top > 0)
				return TaskBarLocation.TOP;
			// A left edge of zero with a width less than the primary screen means the taskbar
			// takes space on the right.
			if (SystemParameters.WorkArea.Left == 0 && SystemParameters.WorkArea.Width < SystemParameters.PrimaryScreenWidth)
				return TaskBarLocation.RIGHT;
			return TaskBarLocation.BOTTOM;
        }

		/// <summary>
		/// When the menu item Exit is clicked, close the current window then
		/// exit the application
		/// </summary>
		private void CloseThisInstance()
		{
			var mainVM = (MainWindowVM)DataContext;
			mainVM.AppClose();
			// Must be set before Close, or the Closing handler cancels the close and only hides
			// the window.
			IsQuitting = true;
			this.Close();
			// Ends the process even if other foreground threads or windows remain.
			Environment.Exit(0);
		}

        /// <summary>
        /// MainWindow_Closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void MainWindow_Closing(object sender, CancelEventArgs args)
        {
            if (!IsQuitting)
            {
                // Unless quitting, closing only hides the window to the tray.
                args.Cancel = true;
                HideWindow();
            }
        }

        /// <summary>
        /// Defined dispose action.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void MainWindow_OnClose(object sender, EventArgs args)
        {
            if ((_systemTrayNotification != null) && IsQuitting)
                _systemTrayNotification.Dispose();
        }

        /// <summary>
		/// Show the window and set to active & front end
        /// </summary>
        private void ShowWindow()
        {
            this.Activate();          
        }

        /// <summary>
        /// When the window is activated, and window is minimized, set window
        /// status to normal. Also on App start, the playpanel needs to be
        /// in minimized state and that state must be maintained.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ACEWindow_Activated(object sender, EventArgs e)
        {
            var mainWindowVM = (MainWindowVM)DataContext;

            // The first activation after a minimized start only clears the state, so the window
            // stays minimized.
            if (_minimizeStartState == MinimizeState.SetPosition)
            {
                _minimizeStartState = MinimizeState.Initial;
            }
            if (_minimizeStartState == MinimizeState.Initial)
            {
                if (!IsVisible)
                    Show();
                if (WindowState == WindowState.Minimized)
                    WindowState = WindowState.Normal;

                // According to http://msdn.microsoft.com/en-us/library/system.windows.window.activate.aspx 
                // there is a bug in Windows 7 where calling Activate does not bring the window to the foreground. 
                // Need to call Topmost=true; Topmost=false; to work around known issue.
                Topmost = true;
                Topmost = false;

                mainWindowVM.WindowState = WindowState.Normal;
            }
        }

        private void HideWindow()
        {
            if (IsVisible)
            {
                Hide();
                // Display "playpanel is still running, to close completely, right-clickon the system tray icon and exit." message to the user, only once per session
                if (!balloonTipShown)
                {
                    if (_systemTrayNotification != null)
                    {
                        _systemTrayNotification.ShowBalloonTip();
                    }
                    balloonTipShown = true;
                }
            }
            var mainWindowVM = (MainWindowVM)DataContext;
            // The view model is set to Minimized even when the window was already hidden.
            mainWindowVM.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// When the window is deactivated, unpin from always in top
		/// and record the window deactivate time
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ACEWindow_Deactivated(object sender, EventArgs e)
        {
            // Read by the tray Flip handler to tell a click that caused deactivation from a fresh
            // one.
            deactivateTime = DateTime.Now;
            Topmost = false;
        }

        /// <summary>
        /// In case of window status changed to minimized, update the status
        /// to MainWindow's VM to synchronize the state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ACEWindow_StateChanged(object sender, EventArgs e)
        {
            switch (WindowState)
            {
                case WindowState.Minimized:
                    var mainWindowVM = (MainWindowVM)DataContext;
                    mainWindowVM.WindowState = WindowState.Minimized;
                    break;

                default:
                    break;
            }
        }

        public void HideSystemTrayIcon()
        {
            if (_systemTrayNotification != null)
                _systemTrayNotification.Dispose();
        }

        private void GoToWizard_Click(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToWizard();
        }

        private void NavigateToWizard()
        {
            WizardContent.Visibility = Visibility.Visible;
            wizardLauncher = new WizardLauncher();
            wizardLauncher.WizardReturn += wizardLauncher_WizardReturn;
            WizardFrame.Navigate(wizardLauncher);

            BuildTrackCmd("trainingWizardStart", null);
        }

        private void wizardLauncher_WizardReturn(object sender, WizardReturnEventArgs e)
        {
            WizardContent.Visibility = Visibility.Collapsed;
        }

        private void CloseAppButton_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Without IsQuitting, Close only hides the window, and tracking then runs on the
            // still-live view model.
            Close();
            BuildTrackCmd("AppCloseButtonClicked", "true");
        }

        /// <summary>
        /// Custom commands implementation
        /// </summary>
        public static RoutedCommand CloseAppButton = new RoutedCommand();

        public static RoutedCommand LaunchWizardCmd = new RoutedCommand();
    }
}
