/*
 * Sets up the app's environment and stored user settings at startup and keeps them in sync
 * afterwards. The constructor loads the saved settings into the shared AppPropertyService,
 * creating a client ID when none is stored. It then subscribes PropertyUpdated, so later property
 * changes are written back to the settings file. Main calls CleanUpExitIfRequired to handle
 * uninstall arguments, and calls SetDebugOptions once the WPF Application exists, which logs
 * unhandled exceptions in the staging environment. AppTrackCmd forwards UI tracking events to
 * AppUtilityServices.
 */
using System;
using System.Text;
using System.IO;
using Adobe.Libraries.Models.Services;
using Adobe.Libraries.UI.Shared;
using System.Configuration;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using Adobe.Libraries.UI.Views;
using Adobe.Libraries.Models.Services.Impl;
using Adobe.Libraries.UI.ViewModels;
using Adobe.Libraries.UI.Framework;

namespace ACE
{
    public class BasicSetup
    {
        public AppPropertyService appPropertyService { get; private set; }
        public AppUtilityServices appUtilityServices;
        public DelegateCommand<Object> AppTrackCmd;

        /// <summary>
        /// Passed both to AppEnvironment.ConfigureEnvironment and as the last argument of
        /// AppSetPropertyFromApp.
        /// </summary>
        private string DefaultEnvironment = "production";
        /// <summary>
        /// A relative name, so the log is written in the process's current working directory;
        /// File.AppendText creates the file when it does not exist.
        /// </summary>
        private string exceptionFile = "exception.txt";

        public BasicSetup()
        {
            appPropertyService = AppPropertyService.Instance;
            appUtilityServices = AppUtilityServices.Instance;

            // Runs before the PropertyChanged subscription below, so any notifications raised
            // while the stored settings are loaded are not written back by PropertyUpdated.
            ConfigureEnvironment();

            appPropertyService.PropertyChanged += PropertyUpdated;

            // Acts only on a CommandInfo<Object, Object> and ignores any other argument. Both
            // inputs are read with as string, so a non-string input reaches TrackUIEvent as null.
            AppTrackCmd = new DelegateCommand<Object>((o) =>
            {
                if (o is CommandInfo<Object, Object>)
                {
                    var commandInfo = o as CommandInfo<Object, Object>;
                    var input1 = commandInfo.Input1 as string;
                    var input2 = commandInfo.Input2 as string;
                    appUtilityServices.TrackUIEvent(input1, input2);

                }
            });
        }

        private void ConfigureEnvironment()
        {
            bool clientChanged = false;
            AppEnvironment.ConfigureEnvironment(DefaultEnvironment, Properties.Settings.Default.serviceBaseAddress);
            // An empty clientID may mean settings from a previously installed version were never
            // migrated. Upgrade copies them over, and a new ID is made only if the ID is still
            // empty afterwards.
            if (((string)Properties.Settings.Default["clientID"]) == "")
            {
                Properties.Settings.Default.Upgrade();
                if (((string)Properties.Settings.Default["clientID"]) == "")
                {
                    var guidClient = Guid.NewGuid();
                    // The GUID gives 32 hex digits once its hyphens are removed, and the MAC hash
                    // adds 40 more, so the client ID is 72 characters long.
                    Properties.Settings.Default["clientID"] = string.Format("{0}{1}", guidClient.ToString().Replace("-", string.Empty), GetMacAddressHash());
                    Properties.Settings.Default.Save();
                    appPropertyService.IsFirstLaunch = true;
                    appUtilityServices.firstLaunchTracking();
                }
                // Set whether the ID came from Upgrade or was freshly generated, so AppSetClient
                // runs in both cases but not on a launch that already had an ID.
                clientChanged = true;
            }
            appPropertyService.AppSetPropertyFromApp(Properties.Settings.Default.userID,
                                                     Properties.Settings.Default.startUpLaunch,
                                                     Properties.Settings.Default.appSound,
                                                     Properties.Settings.Default.showNotificationMessage,
                                                     Properties.Settings.Default.genre,
                                                     Properties.Settings.Default.userLoggedInBeforeUpdate,
                                                     Properties.Settings.Default.clientID,
                                                     Properties.Settings.Default.downloadedReleaseNotesLink,
                                                     Properties.Settings.Default.downloadedUpdateAppliedOn,
                                                     Properties.Settings.Default.availableUpdateState,
                                                     Properties.Settings.Default.downloadedUpdateVersion,
                                                     Properties.Settings.Default.downloadedUpdateVersionSize,
                                                     Properties.Settings.Default.availableUpdateDownloadLink,
                                                     Properties.Settings.Default.trialModeUserId,
                                                     Properties.Settings.Default.trialModeClientToken,
                                                     Properties.Settings.Default.SessionType,
                                                     Properties.Settings.Default.showNotificationForLoggedOutUserInterval,
                                                     Properties.Settings.Default.appUpdateReason,
                                                     DefaultEnvironment
                                                     );

            // Runs after the push above, so the property service still receives the stored userID,
            // while the saved copy is blanked for the next launch.
            if (Properties.Settings.Default.userID != "")
            {
                Properties.Settings.Default["userID"] = "";
                Properties.Settings.Default.Save();
            }

            if (clientChanged)
            {
                appUtilityServices.AppSetClient();
            }
        }

        /// <summary>
        /// Concatenates, in enumeration order, every adapter address of at least 12 hex digits (6
        /// bytes), so adapters with an empty or shorter physical address are skipped. The SHA-1
        /// digest is rendered as 40 upper-case hex digits. With no qualifying adapter the empty
        /// string is hashed, so the result is still 40 characters.
        /// </summary>
        string GetMacAddressHash()
        {
            string macAddresses = string.Empty;
            string address;
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                address = nic.GetPhysicalAddress().ToString();
                if (!string.IsNullOrEmpty(address) && address.Length >= 12)
                {
                    macAddresses += address;
                }
            }
            string result = "";
            using (HashAlgorithm sha1 = SHA1.Create())
            {
                byte[] hashedMacAddresses = sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(macAddresses));
                result = BitConverter.ToString(hashedMacAddresses).Replace("-", string.Empty);
            }
            return result;
        }

        /// <summary>
        /// GetCommandLineArgs puts the program path at index 0, so exactly one user argument gives
        /// a Length of 2. Returns true, telling Main to exit, only for the exact, case-sensitive
        /// arguments Uninstall or UninstallAndCleanup. Failures in AppUninstall are swallowed, so
        /// the exit still happens.
        /// </summary>
        public bool CleanUpExitIfRequired()
        {
            string[] args = System.Environment.GetCommandLineArgs();
            if (args.Length != 2) return false;

            if (args[1] != null && (args[1] == "Uninstall"))
            {
                try
                {
                    appUtilityServices.AppUninstall();
                }
                catch { }
            }
            else if (args[1] != null && (args[1] == "UninstallAndCleanup"))
            {
                // Leftover files are removed before AppUninstall runs.
                RemoveUnusedFiles();
                try
                {
                    appUtilityServices.AppUninstall();
                }
                catch { }
            }
            else return false;
            return true;
        }

        /// <summary>
        /// Best effort: each delete is wrapped so one locked item does not stop the rest.
        /// </summary>
        private void RemoveUnusedFiles()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var unusedFolders = new string[] { "zh", "zh-CN", "zh-CHS", "zh-CHT", "tr-TR", "sv-SE", "ru-RU", "pt-BR", "pl-PL", "nl-NL", "ko-KR", "ja-JP", "it-IT", "fr-FR", "es-ES", "de-DE", "cs-CZ", "Assets" };
            var unusedFiles = new string[] { "Adobe Playpanel.resources.dll", "Adobe.Libraries.Utilities.dll", "Microsoft.Practices.Unity.Configuration.dll", "Microsoft.Practices.Unity.Configuration.xml", "Microsoft.Practices.Unity.dll", "Microsoft.Practices.Unity.xml" };

            foreach (string unusedFile in unusedFiles)
            {
                if (File.Exists(baseDir + @"\" + unusedFile))
                {
                    try
                    {
                        File.Delete(baseDir + @"\" + unusedFile);
                    }
                    catch { }
                }
            }

            foreach (string unusedFolder in unusedFolders)
            {
                if (Directory.Exists(baseDir + @"\" + unusedFolder))
                {
                    try
                    {
                        Directory.Delete(baseDir + @"\" + unusedFolder, true);
                    }
                    catch { }
                }
            }

            #region deleting flash player cache folder

            string flashCacheFileName = "playpanel.cfg";
            // The same config file name is looked for in two per-user cache locations, one under
            // roaming and one under local application data.
            string flashCacheFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Macromedia\Flash Player\";
            string flashCacheFileFullPath = flashCacheFolderPath + flashCacheFileName;
            if (File.Exists(flashCacheFileFullPath))
            {
                try
                {
                    File.Delete(flashCacheFileFullPath);
                }
                catch { }
            }
            //Delete Also the ones possibly created by Chrome
            string chromeFlashCacheFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Google\Chrome\User Data\Default\Pepper Data\Shockwave Flash\WritableRoot\";
            string chromeFlashCacheFileFullPath = chromeFlashCacheFolderPath + flashCacheFileName;
            if (File.Exists(chromeFlashCacheFileFullPath))
            {
                try
                {
                    File.Delete(chromeFlashCacheFileFullPath);
                }
                catch { }
            }
            // PerUserRoamingAndLocal gives the path of the local user.config.
            // Path.GetDirectoryName yields the folder that holds it, and the parent of that folder
            // is deleted recursively, so sibling folders under it go as well. The File.Exists
            // check skips this step when no user config was ever saved.
            Configuration appConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            if (File.Exists(appConfig.FilePath))
            {
                try
                {
                    Directory.Delete(Directory.GetParent(Path.GetDirectoryName(appConfig.FilePath)).FullName, true);
                }
                catch { }
            }
            #endregion
        }


        /// <summary>
        /// Acts only in the staging environment. It must run after the WPF Application is created
        /// because it hooks Application.Current, and Main calls it after constructing App.
        /// </summary>
        public void SetDebugOptions()
        {
            if (appPropertyService.ApplicationEnvironment == "staging")
            {
                AppDomain currentDomain = AppDomain.CurrentDomain;
                currentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                System.Windows.Application.Current.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Application_DispatcherException);
            }
        }

        /// <summary>
        /// Handled is left false, so the exception keeps propagating after it is logged. Each entry
        /// is framed by start and end markers. The yyyyMMddHHmm stamp has minute precision, so two
        /// crashes within one minute share a timestamp.
        /// </summary>
        void Application_DispatcherException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            WriteToLogFile(exceptionFile, "\n start : " + DateTime.Now.ToString("yyyyMMddHHmm") + " ;  \n ");
            WriteToLogFile(exceptionFile, e.Exception.Message);
            WriteToLogFile(exceptionFile, e.Exception.StackTrace);
            WriteToLogFile(exceptionFile, e.Exception.ToString());
            WriteToLogFile(exceptionFile, "\n end \n \n ");
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;

            WriteToLogFile(exceptionFile, "\n start : " + DateTime.Now.ToString("yyyyMMddHHmm") + " ; \n ");
            WriteToLogFile(exceptionFile, e.Message);
            WriteToLogFile(exceptionFile, e.StackTrace);
            WriteToLogFile(exceptionFile, e.ToString());
            WriteToLogFile(exceptionFile, "\n end \n \n");
        }

        /// <summary>
        /// Opens the file, appends one line and closes it on every call, so each of the five writes
        /// per exception is flushed on its own.
        /// </summary>
        void WriteToLogFile(string fileName, string data)
        {
            using (StreamWriter w = File.AppendText(fileName))
            {
                w.WriteLine(data);
            }
        }



        /// <summary>
        /// Writes selected property changes back to the user settings and saves them at once. Each
        /// case name is used as the settings key, so it must equal a settings property name. The
        /// event args are cast to the ExtendedPropertyChangedEventArgs whose type matches that
        /// setting. Names not listed, such as userID and clientID, are not persisted here.
        /// </summary>
        void PropertyUpdated(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "startUpLaunch":
                case "appSound":
                case "showNotificationMessage":
                case "userLoggedInBeforeUpdate":
                    Properties.Settings.Default[e.PropertyName] = (e as ExtendedPropertyChangedEventArgs<bool>).NewValue;
                    Properties.Settings.Default.Save();
                    break;
                case "showNotificationForLoggedOutUserInterval":
                    Properties.Settings.Default[e.PropertyName] = (e as ExtendedPropertyChangedEventArgs<int>).NewValue;
                    Properties.Settings.Default.Save();
                    break;
                case "agent":
                case "genre":
                case "downloadedReleaseNotesLink":
                case "downloadedUpdateAppliedOn":
                case "availableUpdateState":
                case "appUpdateReason":
                case "downloadedUpdateVersion":
                case "downloadedUpdateVersionSize":
                case "availableUpdateDownloadLink":
                case "trialModeUserId":
                case "trialModeClientToken":
                case "SessionType":
                    Properties.Settings.Default[e.PropertyName] = (e as ExtendedPropertyChangedEventArgs<String>).NewValue;
                    Properties.Settings.Default.Save();
                    break;
            }
        }
    }
}
