using System;
using System.Windows;
using Adobe.Libraries.UI.Localization;
namespace Adobe.Libraries.UI.Views
{
    using System.IO;
    using System.Reflection;

    using Forms = System.Windows.Forms;
    using Drawing = System.Drawing;

    /// <summary>
    /// This class will show the System Tray icon
    /// </summary>
    internal class SystemTrayNotification
    {
        #region Public Events

        /// <summary>
        /// Event for the Mouse Clicks
        /// </summary>
        public event EventHandler Click;

        #endregion

        #region Private Fields

        //The Static NotifyIcon to show it in the system tray
        private static Forms.NotifyIcon _notifyIcon;
        /// <summary>
        /// Only the exit item is added to the tray menu; the pin and unpin items are created but
        /// never shown.
        /// </summary>
        private Forms.MenuItem _menuItemExit;
        private Forms.MenuItem _menuItemPin;
        private Forms.MenuItem _menuItemUnpin;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the Notification Icon
        /// This Static Notify icon will help us update the balloon tip text as well.
        /// </summary>
        public static Forms.NotifyIcon notifyIcon
        {
            // Static, so every instance and every caller shares and replaces the same tray icon.
            get
            {
                return _notifyIcon;
            }
            set
            {
                _notifyIcon = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor for the System Tray Notification Class
        /// </summary>
        public SystemTrayNotification(string systemTrayIconPath)
        {
            this.Initialize(systemTrayIconPath);
        }

        /// <summary>
        /// Helps initialize this class
        /// </summary>
        private void Initialize(string systemTrayIconPath)
        {
            //Create the context menu for system tray
            Forms.ContextMenu trayMenu = new Forms.ContextMenu();

            //Initialize Menu item objects
            this._menuItemExit = new Forms.MenuItem();
            this._menuItemPin = new Forms.MenuItem();
            this._menuItemUnpin = new Forms.MenuItem();

            //Add menu items in to context menu
            trayMenu.MenuItems.AddRange(new Forms.MenuItem[] { _menuItemExit});

            // Add Exit
            this._menuItemExit.Index = 0;
            this._menuItemExit.Text = Strings.SystemTrayNotificationQuit;
            this._menuItemExit.Click += new EventHandler(this.ExitHandler);

            //Set the Icon
            notifyIcon = new Forms.NotifyIcon();
            notifyIcon.BalloonTipText = Strings.SystemTrayNotificationRestore;
            notifyIcon.BalloonTipTitle = Strings.SystemTrayNotificationAppName;
            notifyIcon.Text = Strings.SystemTrayNotificationAppName;
            if (string.IsNullOrEmpty(systemTrayIconPath))
            {
                // BaseDirectory already ends with a separator, so the joined path has a doubled
                // backslash, which Windows accepts.
                notifyIcon.Icon = new Drawing.Icon(AppDomain.CurrentDomain.BaseDirectory + @"\Assets\Icons\icon_16x16_sys_tray.ico");
            }
            else
            {
                notifyIcon.Icon = new Drawing.Icon(systemTrayIconPath); 
            }
            
            //Add the context menu and the mouse click handler
            notifyIcon.ContextMenu = trayMenu;
            // Left and middle clicks raise Flip; right clicks are left to open the context menu.
            notifyIcon.MouseClick += this.ClickHandler;
        }

        /// <summary>
        /// Helps set the Icon for the system tray
        /// </summary>
        /// <param name="iconPath">Icon to be set</param>
        public void SetIcon(string iconPath)
        {
            Drawing.Icon oldIcon = notifyIcon.Icon;
            notifyIcon.Icon = new Drawing.Icon(iconPath);
            if (oldIcon != null)
            {
                oldIcon.Dispose();
            }
        }

        /// <summary>
        /// Set the components visible in the system tray
        /// </summary>
        public void Show()
        {
            notifyIcon.Visible = true;
        }

        /// <summary>
        /// Dispose the Notification
        /// </summary>
        public void Dispose()
        {
            // Hiding before disposing removes the icon from the tray at once. After this the
            // shared field is null, so Show and SetIcon throw until a new instance is created,
            // while the balloon methods check for null.
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
            notifyIcon = null;
        }

        /// <summary>
        /// Shows the balloon tip
        /// </summary>
        public void ShowBalloonTip()
        {
            if (notifyIcon != null)
            {
                notifyIcon.BalloonTipText = Strings.SystemTrayNotificationRestore;
                // 2000 ms is the requested display time; Windows may apply its own minimum and
                // maximum.
                notifyIcon.ShowBalloonTip(2000);
            }
        }
		public void ShowBalloonTipWithMessage(string msg)
        {
            if (notifyIcon != null)
            {
                notifyIcon.BalloonTipText = msg;
                notifyIcon.ShowBalloonTip(2000);
            }
        }
        #endregion

        #region Menu Item Event Handlers

        private void PinHandler(object sender, EventArgs e)
        {
            this.OnClick(e, Command.Pin);
        }

        private void ExitHandler(object sender, EventArgs e)
        {
            this.OnClick(e, Command.Exit);
        }

        #endregion

        #region Notification Operations

        /// <summary>
        /// Mouse Click Event Handler of the System Tray Icon
        /// </summary>
        /// <param name="sender">Sender of this event</param>
        /// <param name="e">Event args related to Mouse Click Event of the Systme Tray Icon</param>
        private void ClickHandler(object sender, Forms.MouseEventArgs e)
        {
            if (e.Button != Forms.MouseButtons.Right)
            {
                this.OnClick(e, Command.Flip);
            }
        }

        private void RestoreHandler(object sender, EventArgs e) { this.OnClick(e, Command.Restore); }

        /// <summary>
        /// Click Event Helper
        /// </summary>
        /// <param name="e">Event args</param>
        /// <param name="c">Command</param>
        private void OnClick(EventArgs e, Command c)
        {
            if (Click != null)
            {
                Click(this, new NotificationEventArgs(c));
            }
        }

        /// <summary>
        /// Windows 7 reports version 6.1 and Windows 8 reports 6.2. Windows 8.1 and later report
        /// 6.2 too when the app has no manifest stating support for them, so they also pass this
        /// check.
        /// </summary>
        bool isWin7or8()
        {
            int iMajor = System.Environment.OSVersion.Version.Major;
            int iMinor = System.Environment.OSVersion.Version.Minor;

            //Windows 7 or 8
            if (iMajor == 6)
            {
                if ((iMinor == 1) || (iMinor == 2))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Makes sure the playpanel icon is always shown in the system tray.
        /// </summary>
        public void SetAlwaysShowInSystray()
        {
            // We don't want to spin forever, we should give this routine at most 3 shots.
            int attempts = 0;
            // Only do it in win7 & win8, all other OS's don't really have this behavior. Hopefully.
            if (!isWin7or8())
                return;

            // Capped at three rounds, so a helper that keeps returning 0 or 1 cannot loop forever.
            while (attempts < 3)
            {
                Boolean success = false;

                int result = this.InvokeProcess("CheckSysTrayEntry.exe");

                switch (result)
                {
                    case 0:
                        // Entry does not exist in the registry, create it here, then retry the check to make sure it created properly, and then set the value.
                        result = this.InvokeProcess("CreateRegEntry.exe");
                        break;
                    case 1:
                        // Entry exists in the registry, but is not set to always show, update it here then retry the check to make sure it was changed.
                        result = this.InvokeProcess("UpdateRegEntryValue.exe");
                        // A result of 1 from the update helper triggers an Explorer restart so the
                        // tray picks up the change. That 1 then ends the switch and the loop goes
                        // round to check again.
                        if (result == 1)
                            this.RestartExplorer();
                        break;
                    case 2:
                        // success
                        success = true;
                        break;
                    default:

                        break;
                }

                // The result may come from the second helper, so a 3 from either the check or the
                // create and update step stops the loop.
                if (result == 3)
                {
                    // there was some error
                    break;
                }
                else if ( success )
                {
                    break;
                }
                ++attempts;
            }
        }

        /// <summary>
        /// Kills every explorer process and then waits until one is running again, expected to be
        /// started again by Windows. There is no timeout, so this blocks until explorer shows up.
        /// </summary>
        private void RestartExplorer()
        {
            System.Diagnostics.Process[] ps;
            ps = System.Diagnostics.Process.GetProcessesByName("explorer");
            foreach (System.Diagnostics.Process p in ps)
            {
                p.Kill();
            }

            while( true )
            {
                ps = System.Diagnostics.Process.GetProcessesByName("explorer");
                if ( ps.Length > 0 )
                    break;
                System.Threading.Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Runs a helper exe found next to this assembly and blocks until it exits. Any start
        /// failure maps to 3, the same code the caller treats as an error.
        /// </summary>
        private int InvokeProcess(string BinaryName)
        {
            String candidateDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            String binPath = String.Format(@"{0}\{1}", candidateDir, BinaryName);

            System.Diagnostics.Process process = new System.Diagnostics.Process();

            process.StartInfo.FileName = binPath;
            process.StartInfo.UseShellExecute = true;

            try
            {
                process.Start();
                process.WaitForExit();
                return process.ExitCode;
            }
            catch
            {
                return 3;
            }
            finally
            {
                process.Dispose();
            }
        }
        #endregion

        #region Enumerators & EventArgs

        /// <summary>
        /// Notification Event Arguments
        /// </summary>
        public class NotificationEventArgs : EventArgs
        {
            /// <summary>
            /// Ctor.
            /// </summary>
            /// <param name="command">Command to pass</param>
            public NotificationEventArgs(Command command)
            {
                this.Command = command;
            }

            /// <summary>
            /// Gets the Command
            /// </summary>
            public Command Command { get; private set; }
        }

        /// <summary>
        /// Commands related to System Tray Notification
        /// </summary>
        public enum Command
        {
            /// <summary>
            /// Restore is pinned to 0; the later values follow in order, so inserting a member
            /// shifts their numbers.
            /// </summary>
            Restore = 0,
            Minimize,
            Flip,
            Exit,
            Pin
        }
        #endregion
    }
}
