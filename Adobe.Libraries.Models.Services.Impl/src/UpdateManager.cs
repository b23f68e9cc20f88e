/*
 * Decides when a downloaded application update is installed. A Sparkle updater polls the update
 * endpoint, and updateAvailableHandler records the new version's details and a Downloaded state in
 * the shared AppPropertyService. Window-state changes drive a timer that starts when the window is
 * minimized and stops when it is restored. Each tick runs on the UI thread and installs the update
 * only if the window is still minimized and the temp installer passes a size check. Installing
 * marks the state Deployed, and ResetUpdateSettings later moves it to Pending and requests the
 * update banner.
 */
#region General
using System;
using System.IO;
using System.Reflection;
using System.Globalization;
#endregion

using Adobe.Libraries.UI.Localization;

using System.Timers;

namespace Adobe.Libraries.Models.Services.Impl
{
    //This class controls when AddBox application updates itself
    public class UpdateManager
    {
        /// <summary>
        /// Static, so each new UpdateManager replaces the updater every instance uses.
        /// </summary>
        private static AppLimit.NetSparkle.Sparkle _updaterService;//This is the takes care of the requests like checking whether update is there, download and applying the update
        private System.Timers.Timer _updateTimer;//When the app is idle
        private long _updateTimerInterval = AppEnvironment.AppUpdateDeployInterval;
        private AppPropertyService _appPropertyService;
        private MessageBarService _messageBarService;
        private AppUtilityServices _appUtilityService;
        /// <summary>
        /// Starts true, so no corrupt-download event is tracked before an update is detected.
        /// updateAvailableHandler clears it and isDownloadedUpdateValid sets it again, so each
        /// detected update reports corruption at most once.
        /// </summary>
        private bool AppCorruptNotified = true;

        public UpdateManager(AppPropertyService appPropertyService, MessageBarService messageBarService, AppUtilityServices appUtilityService)
        {
            _appPropertyService = appPropertyService;
            _messageBarService = messageBarService;
            _appUtilityService = appUtilityService;
            _updaterService = new AppLimit.NetSparkle.Sparkle(AppEnvironment.AppUpdateEndPoint.ToString(), AppEnvironment.AppUpdateCheckInterval);
            _updaterService.TrustEverySSLConnection = false;
            _updaterService.StartLoop(true);
            _updaterService.LastDownloadedVersion = _appPropertyService.DownloadedUpdateVersion;
            _updaterService.updateDetected += new AppLimit.NetSparkle.UpdateDetected(updateAvailableHandler);
            // Created but not started: PropertyUpdated starts it on minimize, and the startup
            // check starts it when the app opens minimized.
            _updateTimer = new Timer(_updateTimerInterval);
            _updateTimer.Elapsed += new ElapsedEventHandler(_updateCheck_timer_Elapsed);
            _appPropertyService.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(PropertyUpdated);
        }

        public void updateAvailableHandler(object sender, AppLimit.NetSparkle.UpdateDetectedEventArgs e)
        {
            // Acts only when the updater's static flag reports an update. The tracked version is
            // that of the running assembly.
            if (AppLimit.NetSparkle.Sparkle.IsUpdateAvailable)
            {
                //Track that an app update is available
                _appUtilityService.TrackUIEvent("appUpdateAvailable", Assembly.GetExecutingAssembly().GetName().Version.ToString());
                // Only in this state will the minimized-timer check and the startup check install
                // anything.
                _appPropertyService.AvailableUpdateState = AppAvailableUpdateState.Downloaded.ToString();
                AppCorruptNotified = false;
                _appPropertyService.DownloadedUpdateVersion = e.LatestVersion.Version.ToString();
                _appPropertyService.DownloadedUpdateVersionSize = e.LatestVersion.installerSize.ToString();
                // The download link is stored untrimmed because isDownloadedUpdateValid takes the
                // installer name from its last segment.
                _appPropertyService.DownloadedReleaseNotesLink = e.LatestVersion.ReleaseNotesLink.ToString().Trim();
                _appPropertyService.AvailableUpdateDownloadLink = e.LatestVersion.DownloadLink.ToString();
            }
        }

        /// <summary>
        /// Elapsed fires on a thread-pool thread, so Invoke runs the check on the WPF dispatcher
        /// thread and blocks until it finishes.
        /// </summary>
        private void _updateCheck_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // http://stackoverflow.com/questions/12969898/unable-to-cast-object-of-type-system-timers-timer-to-type-system-windows-thre
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
               checkUpdateAndApplyIfRequired();
            }); 
        }

        private bool isDownloadedUpdateValid()
        {
            //If the downloaded update is reported corrupt it is not valid
            if (_updaterService.isDownloadedUpdateCorrupt)
            {
                if (!AppCorruptNotified)
                {
                    _appUtilityService.TrackUIEvent("appUpdateDownloadCorrupt", Assembly.GetExecutingAssembly().GetName().Version.ToString());
                    AppCorruptNotified = true;
                }
                return false;
            }
            // The installer name is the text after the last '/' of the download link, so a link
            // ending in /setup.exe is looked for as %temp%\setup.exe.
            string[] linkParts = _appPropertyService.AvailableUpdateDownloadLink.Split('/');
            string fileName = linkParts[linkParts.Length - 1];
            string path = System.Environment.ExpandEnvironmentVariables("%temp%\\" + fileName);
            if (File.Exists(path))
            {
                // Sizes are compared as decimal strings: a 1048576-byte file passes if either the
                // updater's last download size or the stored DownloadedUpdateVersionSize is
                // 1048576. A missing file is rejected without tracking.
                string fileSize = (new FileInfo(path)).Length.ToString();
                //If the file size in temp matches with the size that is expected it is GTG
                if (fileSize == _updaterService.lastDownloadedUpdateSize.ToString() ||
                    fileSize == _appPropertyService.DownloadedUpdateVersionSize)
                {
                    _appUtilityService.TrackUIEvent("appUpdateDownloadSuccess", Assembly.GetExecutingAssembly().GetName().Version.ToString());
                    return true;
                }
                else
                {
                    if (!AppCorruptNotified)
                    {
                        _appUtilityService.TrackUIEvent("appUpdateDownloadCorrupt", Assembly.GetExecutingAssembly().GetName().Version.ToString());
                        AppCorruptNotified = true;
                    }
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private void applyUpdate()
        {
            // Stopping first keeps another tick from starting a second install.
            _updateTimer.Stop();
            // When a user id is present and KeepLoggedIn is off, the session is saved and
            // UserLoggedInBeforeUpdate is set before the restart.
            if (AuthInfo.Instance.UserInfo.Id != "" && !_appPropertyService.KeepLoggedIn)
            {
                _appPropertyService.UserLoggedInBeforeUpdate = true;
                AuthInfo.Instance.SaveSession();
            }
            DateTime now = DateTime.Now;
            _appPropertyService.AvailableUpdateState = AppAvailableUpdateState.Deployed.ToString();
            _appPropertyService.DownloadedUpdateAppliedOn = now.ToString("d", CultureInfo.CreateSpecificCulture(Strings.Culture.Name));
            _appPropertyService.HideSystemTreyIcon = true;
            // The state, date and tray-icon flag are all saved before the updater installs from
            // the download link and restarts.
            _updaterService.UpdateAndRestart(_appPropertyService.AvailableUpdateDownloadLink);
        }

        /// <summary>
        /// Stop then Start restarts the countdown from the full interval instead of continuing the
        /// current one.
        /// </summary>
        private void resetTimerInMinimizedMode()
        {
            _updateTimer.Stop();
            _updateTimer.Interval = _updateTimerInterval;
            _updateTimer.Start();
        }

        public void checkUpdateAndApplyIfRequired()
        {
            // isDownloadedUpdateValid is evaluated last, so its tracking events fire only for a
            // minimized window with a Downloaded update. Any other minimized case just rearms the
            // timer, and a non-minimized window does nothing.
            if (_appPropertyService.WindowState == System.Windows.WindowState.Minimized
                 && _appPropertyService.AvailableUpdateState == AppAvailableUpdateState.Downloaded.ToString()
                 && isDownloadedUpdateValid())
            {
                _appPropertyService.AppUpdateReason = AppUpdateReasonEnum.Minimized.ToString();
                applyUpdate();  //In minimized mode and update is downloaded, so restart after downloadtimer
            }
            else if (_appPropertyService.WindowState == System.Windows.WindowState.Minimized)
            {
                resetTimerInMinimizedMode();
            }
        }

        public void checkUpdateAndApplyIfRequiredOnAppStart()
        {
            // At startup the window state is not required, so a valid Downloaded update is
            // installed at once. Otherwise the timer starts only if the app opens minimized.
            if (_appPropertyService.AvailableUpdateState == AppAvailableUpdateState.Downloaded.ToString()
             && isDownloadedUpdateValid())
            {
                _appPropertyService.AppUpdateReason = AppUpdateReasonEnum.Startup.ToString();
                applyUpdate(); //Update downloaded and ready to be applied on App Start that is we are restarting after update 
            }
            else if (_appPropertyService.WindowState == System.Windows.WindowState.Minimized)
            {
                //Start the update timer 
                resetTimerInMinimizedMode();
            }
        }

        private void PropertyUpdated(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "WindowState":
                    // If the app is minimized then only start then install the downloaded update
                    if ((e as ExtendedPropertyChangedEventArgs<System.Windows.WindowState>).NewValue == System.Windows.WindowState.Minimized)
                    {
                        // Maximized matches neither branch and leaves the timer as it is.
                        _updateTimer.Start();
                    }
                    if((e as ExtendedPropertyChangedEventArgs<System.Windows.WindowState>).NewValue == System.Windows.WindowState.Normal)
                    {
                        // Restoring the window shows the banner only in a session with AutoLogin
                        // on. Without AutoLogin the banner request is dropped. Either way the
                        // timer stops, so nothing installs while the window is normal.
                        if (_appPropertyService.InSession && _appPropertyService.ShowUpdateBanner)
                        {
                            if (AppPropertyService.Instance.AutoLogin)
                            {
                                ShowUpdateBannerMessage();
                            }
                            else
                            {
                                _appPropertyService.ShowUpdateBanner = false;
                            }     
                        }
                        _updateTimer.Stop();
                    }
                    break;
            }
        }
       
        /// <summary>
        /// Show the update banner message
        /// </summary>
        public void ShowUpdateBannerMessage()
        {
            _messageBarService.SetBannerNotificationMessage(Strings.SilentUpdateMessage, false, 14000d, true);            
        }

        /// <summary>
        /// Reset the update settings in case if the user does not want to use the new version of AddBox
        /// </summary>
        /// <returns> The state whether the update details reset is successfull or not</returns>
        public bool ResetUpdateSettings()
        {
            // Only a Deployed update is reset: it is tracked, returned to Pending, and the banner
            // is requested for the next restore. Any other state returns false and changes
            // nothing.
            if (_appPropertyService.AvailableUpdateState == AppAvailableUpdateState.Deployed.ToString())
            {
                //Track this AddBox reset action
                _appUtilityService.TrackUIEvent("appUpdateDeployed", "");
                _appPropertyService.AvailableUpdateState = AppAvailableUpdateState.Pending.ToString();
                _appPropertyService.ShowUpdateBanner = true;
                return true;
            }
            return false;    
        }
       
    }
}
