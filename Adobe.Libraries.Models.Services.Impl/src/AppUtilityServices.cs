/*
 * Provides app-wide helpers through one lazily created shared instance: analytics tracking, web
 * API calls for feedback, client registration, uninstall and country lookup, and opening URLs in
 * the browser. Tracking goes through a single AppMeasurement object, built from AppEnvironment's
 * analytics settings on first use and then reused. Because of that reuse, each TrackUIEvent call
 * overwrites the page name and props before sending. The operating system name comes from a WMI
 * query. Asynchronous task results land in AppPropertyService, NewBadgesService and
 * MessageBarService instead of being returned.
 */
using System;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.WebAPI;
using System.Management;
using Adobe.Libraries.WebAPI.apis.User;
using Adobe.Libraries.WebAPI.apis;
using Adobe.Libraries.WebAPI.apis.App;
using System.Diagnostics;
using System.Web;
using System.Windows.Threading;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Adobe.Libraries.WebModel;

namespace Adobe.Libraries.Models.Services.Impl
{
    public class AppUtilityServices
    {
        /// <summary>
        /// This is the cached tracker. It stays null until the first getSiteCatalyst call, which
        /// every TrackUIEvent makes.
        /// </summary>
        private com.bravavo.AppMeasurement sc;

        /// <summary>
        /// volatile keeps the unlocked null check in Instance from seeing a reference before the
        /// constructor has finished.
        /// </summary>
        private static volatile AppUtilityServices _instance;
        private static object _syncRoot = new object();
                
        public static AppUtilityServices Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // The check is repeated inside the lock because another thread may have
                        // created the instance while this one waited.
                        if (_instance == null)
                        {
                            _instance = new AppUtilityServices();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Instance of AppMeasurement
        /// </summary>
        public com.bravavo.AppMeasurement getSiteCatalyst()
        {
            // Settings are read only here, on the first call, so
            // AppEnvironment.ConfigureEnvironment must already have run with a known name. Later
            // reconfiguration does not reach the cached tracker.
            if (sc == null)
            {
                sc = new com.bravavo.AppMeasurement();

                sc.account = AppEnvironment.SitecatalystAccount.ToString();
                sc.visitorNamespace = AppEnvironment.SiteCatalystVisitorNamespace.ToString();
                sc.trackingServer = AppEnvironment.SiteCatalystTrackingServer.ToString();
                sc.trackingServerSecure = AppEnvironment.SiteCatalystTrackingServerSecure.ToString();
                sc.dc = AppEnvironment.SiteCatalystDC.ToString();
                sc.debugTracking = true;
            }
            return sc;
        }


        /// <summary>
        /// These are once-per-process flags. The bottom-of-panel flag lives on AppPropertyService
        /// instead.
        /// </summary>
        private static bool IsQuitTracked = false;
        private static bool IsAutoLoginTracked = false;
        /// <summary>
        /// Sends three separate tracking calls. The last one queries WMI for the OS caption.
        /// </summary>
        public void firstLaunchTracking()
        {
            TrackUIEvent("appFirstLaunch", null);
            TrackUIEvent("dotnetVersion", Environment.Version.ToString());
            TrackUIEvent("operatingSystem", GetOSFriendlyName().ToString());
        }
		
		public void TrackUIEvent(string key, string value)
		{
			com.bravavo.AppMeasurement s = getSiteCatalyst();
			// Duplicates are filtered before tracking. appQuit is sent once per process, and
			// discoverGamesPanelHitBottom only while AppPropertyService.IsBottomTracked is false.
			// userLogin with value auto is sent once. Other login values and all other keys are
			// sent every time.
			switch (key)
			{
				case "appQuit":
					if (IsQuitTracked)
					{
						return;
					}
					IsQuitTracked = true;
					break;
				case "discoverGamesPanelHitBottom":
					if (AppPropertyService.Instance.IsBottomTracked)
					{
						return;
					}
					AppPropertyService.Instance.IsBottomTracked = true;
					break;
				case "userLogin":
					if (value == "auto")
					{
						if (IsAutoLoginTracked)
						{
							return;
						}
						IsAutoLoginTracked = true;
					}
					break;
			}
			
            // A Chinese UI language is added to the prefix: key appQuit gives
            // playpanel_win_zh_appQuit, and playpanel_win_appQuit for any other language.
            string pageNamePrefix = "playpanel_win_";
			if(Strings.Culture.TwoLetterISOLanguageName.ToLower() == "zh")
            {
                pageNamePrefix = pageNamePrefix + Strings.Culture.TwoLetterISOLanguageName.ToLower() +"_";
            }
            s.pageName= pageNamePrefix + key.ToString ();

            // The tracker is reused between calls, so every branch assigns prop1 and the else
            // branch clears it. Without that, the previous event's value would be sent again.
            if ((value != null) && (value != ""))
            {
				switch (key)
				{
					// Update events also carry the client id. Key appUpdateAvailable with value v
					// gives the prefix + appUpdateAvailable_v_ + ServerInfo.ClientID.
					case "appUpdateAvailable":
					case "appUpdateDownloadCorrupt":
					case "appUpdateDownloadSuccess":
                        s.prop1 = pageNamePrefix + key.ToString() + "_" + value.ToString() + "_" + ServerInfo.ClientID.ToString();
						break;
					default:
                        s.prop1 = pageNamePrefix + key.ToString() + "_" + value.ToString();
						break;
				}                
            } else
            {
                s.prop1 = "";
            }
                
			// A null UserID counts as logged out. prop3 is cleared for the same reuse reason as
			// prop1.
			if (AuthInfo.Instance.UserID == null)
			{
				s.prop2 = "logged-out";
				s.prop3 = "";
			}
			else
			{
				// prop3, the sign-in type, is sent for logged-in users only.
				s.prop2 = "logged-in";
                // Any session type other than AI, null included, is reported as Facebook.
                if (AppPropertyService.Instance.SessionType == "AI")
                {
                    s.prop3 = "AdobeID";
                }
                else
                {
                    s.prop3 = "Facebook";
                }
			}

            s.track();
        }

        /// <summary>
        /// Success is ignored, and HTTP failures go to the message bar.
        /// </summary>
        public void AppFeedback(string category, string subject, string feedback)
        {
            UserSetFeedbackTask userFeedback = new UserSetFeedbackTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, category, subject, feedback);
            userFeedback.Execute(param => { }, httpStatusCode => MessageBarService.Instance.HandleHTTPError(httpStatusCode));
        }

        public void AppSetClient()
        {
            string os = (GetOSFriendlyName());
            string framework = Environment.Version.ToString();

            // A logged-out user sends an empty user id, not null.
            AppSetClientTask appSetClientTask = new AppSetClientTask(os, "", framework, "", "", "", AuthInfo.Instance.UserID == null ? "" : AuthInfo.Instance.UserID);
            appSetClientTask.Execute(
                param =>
                {
                    // A result with a client token has it stored encrypted as the trial-mode
                    // token, and any new badges go to NewBadgesService. A null result changes
                    // nothing.
                    if (param != null && param.ClientToken != String.Empty)
                    {
                        AppPropertyService.Instance.TrialModeClientToken = AuthInfo.Instance.SaveStringInEncryptedFormat(param.ClientToken);
                    }

                    if (param != null && param.Badges.Count > 0)
                    {
                        NewBadgesService.Instance.SetNewBadges(param.Badges);
                    }
                }, httpStatusCode => MessageBarService.Instance.HandleHTTPError(httpStatusCode));
        }

        public void AppUninstall()
        {
            // The uninstall event is tracked before the blocking uninstall call.
            AppUninstallTask appUninstallTask = new AppUninstallTask();
            TrackUIEvent("appUninstall", null);
            appUninstallTask.ExecuteSync();
        }

		/// <summary>
		/// Blocks on the country lookup. An empty code turns Facebook off, shows the panel error
		/// and returns false, and the italic-font setting is left unchanged. Otherwise the panel
		/// error is cleared and the method returns true.
		/// </summary>
		public bool GetAppInfo()
		{
			AppGetCountry country = new AppGetCountry ();
            string countrycode = country.ExecuteSync();
            if (countrycode == String.Empty)
            {
                AppPropertyService.Instance.FBEnabled = false;
                MessageBarService.Instance.SetPanelError(true);
                return false;
            }
            // Facebook is turned off when the culture name is zh-CN in any letter case, or when
            // the country code is exactly CN. The country comparison is case-sensitive.
            if (Strings.Culture.Name.ToLower() == "zh-cn" || countrycode == "CN")
            {
                AppPropertyService.Instance.FBEnabled = false;
                MessageBarService.Instance.SetPanelError(false);
            }
            else
            {             
                AppPropertyService.Instance.FBEnabled = true;
                MessageBarService.Instance.SetPanelError(false);
            }

            // Any Chinese culture turns italics off, zh-TW for example. Nothing here turns them
            // back on.
            if (Strings.Culture.Name.Split('-')[0] == "zh")
            {
                AppPropertyService.Instance.ShowItalicFont = false;
            }
            
            return true;
        }

        public void OpenBrowser(string url, bool redirect = false)
        {
            AppPropertyService.Instance.MinimizeToSystemTrey = false;
            AppPropertyService.Instance.TopMost = true;
            if (redirect)
            {
                // The target URL is encoded into gameURL. The user id and client id are appended
                // without encoding, and a null user id gives an empty value.
                string urlString = AppEnvironment.PlayRedirectEndPoint + "playpanelredirect/?gameURL=" + HttpUtility.UrlEncode(url) + "&userid=" + AuthInfo.Instance.UserID + "&clientid=" + AppPropertyService.Instance.clientID;
                url = urlString;
            }

            // HttpUtility.UrlEncode writes lowercase escapes, so a slash becomes %2f. The match is
            // on that encoded form, which a redirected URL has, and it swaps the encoded appcenter
            // host and path for the apps.facebook.com host.
            if (url.Contains("www.facebook.com%2fappcenter"))
            {
                url = url.Replace("www.facebook.com%2fappcenter", "apps.facebook.com");
            }

            Process.Start(new ProcessStartInfo(url));
        }

        /// <summary>
        /// Returns the Caption of the first Win32_OperatingSystem object, or an empty string if the
        /// query finds none. Both the searcher and the collection are disposed.
        /// </summary>
        private static string GetOSFriendlyName()
        {
            string result = string.Empty;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
            using (ManagementObjectCollection oses = searcher.Get())
            {
                foreach (ManagementObject os in oses)
                {
                    result = os["Caption"].ToString();
                    break;
                }
            }
            return result;
        }
    }
}
