/*
 * Manages the user's sign-in session. It opens a browser window on an IMS authorize or logout
 * address, watches that window's navigations for the server's completion redirect, and reads the
 * token, user id and error code from its query string. Once credentials are held, FetchInfo
 * requests the profile and then stats and settings, and raises UserHandler, UserStatsHandler and
 * UserSettingsHandler through the WPF dispatcher. Session state is kept in the shared AuthInfo and
 * AppPropertyService singletons, not in this object. One timer refreshes the token on a two-hour
 * cycle after FetchInfo's profile request succeeds; another counts ticks while nobody is signed in
 * and shows a toast.
 */
using System;
using System.Windows;
using System.Net;
using System.Timers;
using System.Net.Mail;
using System.ComponentModel;

using System.Threading;
using System.Runtime.CompilerServices;

// Models
using Adobe.Libraries.UI.Models;

// Services
using Adobe.Libraries.Models.Services;
using Adobe.Libraries.WebAPI;

// Framework
using Adobe.Libraries.UI.Localization;

// WebModel
using Adobe.Libraries.WebModel;

using System.Windows.Media.Effects;
using System.Linq;
using Adobe.Libraries.WebAPI.apis.User;
using Adobe.Libraries.WebAPI.apis.Auth;
using Adobe.Libraries.WebAPI.apis.App;
using System.Windows.Forms;
using System.Windows.Automation.Peers;

namespace Adobe.Libraries.Models.Services.Impl
{
    public class UserService
    {
        /// <summary>
        /// The type parameter is named User, so inside this delegate it stands for any type, not
        /// the User model. UserInfo builds it for the model type so that an event and its handler
        /// can be passed to Dispatcher.Invoke as an object array.
        /// </summary>
        public delegate void UserCallbackDelegate<User>(UserEventArgs<User> data, UserEventHandler<User> h);

        /// <summary>
        /// This has the same shape as the delegate above. UserStats uses it, and so does
        /// UserSettings with UserSetting as the type argument, because only the type argument
        /// differs.
        /// </summary>
        public delegate void UserStatsCallbackDelegate<UserStats>(UserEventArgs<UserStats> data, UserEventHandler<UserStats> h);

        #region Constants
        
        // Constants for URLs/paths

        static double DefaultRefreshInterval = 120 * 60 * 1000; // total time in miliseconds

        // authV2 endpoints
        static string UrlAuth = WebAPI.ServerInfo.VersionedAddress + "auth/";
        /// <summary>
        /// The loginFB and loginAI addresses are sent to IMS as redirect_uri. The browser is then
        /// expected to land on the matching loginComplete address, whose prefix
        /// WebBrowser_Navigated tests for. These static initializers run in textual order, so
        /// UrlAuth is already set when each of them reads it.
        /// </summary>
        static string UrlAuthLoginFB = UrlAuth + "loginFB/";
        static string UrlAuthLoginCompleteFB = UrlAuth + "loginCompleteFB";
        static string UrlAuthLoginAI = UrlAuth + "loginAI/";
        static string UrlAuthLoginCompleteAI = UrlAuth + "loginCompleteAI";
        static string UrlAuthLogoutFB = UrlAuth + "logoutFB/";
        static string UrlAuthLogoutCompleteFB = UrlAuth + "logoutCompleteFB";
        /// <summary>
        /// Passed as the redirect target by LogoutWithIMS. WebBrowser_Navigated matches this prefix
        /// but does nothing for it.
        /// </summary>
        static string UrlAuthLogoutComplete = UrlAuth + "logoutComplete/";

        const string URLFacebookAuthority = "www.facebook.com";
        const string FacebookLoginPath = "/login.php";
        const string permissions = "user_birthday, user_location, email";
        const string URLFacebook = "https://www.facebook.com/";
        const string URLFacebookPost = URLFacebook + "dialog/feed";
        /// <summary>
        /// WebBrowser_Navigated compares these two prefixes with StartsWith to detect a failed
        /// password attempt or the account-creation page, and enlarges the window in either case.
        /// </summary>
        const string URLFacebookLoginAttempt = URLFacebook + "login.php?login_attempt";
        const string URLFacebookCreateAccount = URLFacebook + "r.php?";
        const string URLIMSFriendInvite = "?request=";
        static string ResourceIMSAuthorize = "ims/authorize/v1/";
        static string ResourceIMSLogout = "ims/logout/v1/";

        #endregion

        #region private members

        /// <summary>
        /// The interval is 120 × 60 × 1000 = 7,200,000 ms, which is two hours. The timer starts
        /// disabled and is switched on inside FetchInfo's success callback. System.Timers.Timer
        /// raises Elapsed on a thread-pool thread, not the UI thread.
        /// </summary>
        System.Timers.Timer _refreshTimer;
        /// <summary>
        /// Starts at Constants.EPOCH. It is written only in the refresh task's success callback.
        /// </summary>
        DateTime _lastRefresh = Constants.EPOCH;
        /// <summary>
        /// Holds the browser window for the current login or logout. The navigation handlers
        /// dereference it, so it must be set while that window is navigating.
        /// </summary>
        WindowService _windowService;
        /// <summary>
        /// Cleared at the start of each LoginWithIMS and set just before the code closes the
        /// window. WebBrowserWindow_Closed reads it to tell a user cancel from a programmatic
        /// close.
        /// </summary>
        bool _wasCodeClosed = false;
        
        private System.Timers.Timer _showNotificationForLoggedOutUserTimer = null;

        #endregion

        /// <summary>
        /// Only the refresh timer starts disabled. The notification timer is enabled here with
        /// AutoReset, so it ticks for the whole lifetime of the service. KeepLoggedIn is reset so
        /// that FetchInfo saves a session only after a login flow sets the flag again.
        /// </summary>
        public UserService()
        {
            _refreshTimer = new System.Timers.Timer(DefaultRefreshInterval);
            _refreshTimer.Enabled = false;
            _refreshTimer.Elapsed += new ElapsedEventHandler(OnTimerElapsed);
            
            _showNotificationForLoggedOutUserTimer = new System.Timers.Timer();
            _showNotificationForLoggedOutUserTimer.Elapsed += OnShowNotificationForLoggedOutUserTimerElapsed;
            _showNotificationForLoggedOutUserTimer.Interval = AppEnvironment.ShowNotificationForLoggedOutUserTimerCheckInterval;
            _showNotificationForLoggedOutUserTimer.Enabled = true;
            _showNotificationForLoggedOutUserTimer.AutoReset = true;
            AppPropertyService.Instance.KeepLoggedIn = false;
        }

        /// <summary>
        /// "FB" and "AI" open the sign-in window on IMS with different scopes. "TM" verifies trial
        /// mode and returns without a window. Any other value skips the switch and reaches
        /// ShowWindow with no title or address set.
        /// </summary>
        public void LoginWithIMS(String loginType = "FB")
        {
            WindowService.SuppressCookieBehaviour = true;
            // Four callbacks are wired here. WebBrowser_Navigated does the real work, and
            // WebBrowserWindow_Closed tracks a cancel.
            _windowService = new WindowService(new WindowService.WebBrowserNavigating(WebBrowser_Navigating), new WindowService.WebBrowserNavigated(WebBrowser_Navigated), new WindowService.WebBrowserDocumentCompleted(WebBrowser_DocumentCompleted), WebBrowserWindow_Closed);
            _wasCodeClosed = false;
            
            switch (loginType)
            {
                case "FB":
                    _windowService.SetWindowTitle(Strings.FBSignIn);
                    // The culture name is rewritten for the locale parameter; for example "en-US"
                    // becomes "en_US". The scope asks for facebook plus openid, and redirect_uri
                    // points at the loginFB address.
                    Uri urlFB = new Uri(AppEnvironment.IMSEnvEndpoint + ResourceIMSAuthorize + "?client_id=" + AppEnvironment.IMSClientId
                        + "&scope=facebook,openid&locale=" + Strings.Culture.Name.Replace("-","_") + "&redirect_uri=" + UrlAuthLoginFB);
                    _windowService.Navigate(urlFB);
                    // Setting this makes FetchInfo save the session once the login completes.
                    AppPropertyService.Instance.KeepLoggedIn = true;
                    AppUtilityServices.Instance.TrackUIEvent("loginInitiated", "FB");
                    break;
                case "AI":
                    _windowService.SetWindowTitle(Strings.AISignIn);
                    Uri urlAI = new Uri(AppEnvironment.IMSEnvEndpoint + ResourceIMSAuthorize + "?client_id=" + AppEnvironment.IMSClientId
                        + "&scope=AdobeID,openid&locale=" + Strings.Culture.Name.Replace("-", "_") + "&redirect_uri=" + UrlAuthLoginAI);
                    _windowService.Navigate(urlAI);
                    AppPropertyService.Instance.KeepLoggedIn = true;
                    AppUtilityServices.Instance.TrackUIEvent("loginInitiated", "AI");
                    break;
                case "TM":
                    // Returns early because the trial flow opens no window, so the ShowWindow call
                    // below must not run.
                    AppVerifyTrialmode();
                    return;
            }
            _windowService.ShowWindow();
            // The field is cleared once ShowWindow returns.
            _windowService = null;
        }

        /// <summary>
        /// Local credentials are cleared first, then a window navigates to the IMS logout address
        /// with access_token=null. This method never calls ShowWindow on that window.
        /// CleanupOnLogout then broadcasts the empty user.
        /// </summary>
        public void LogoutWithIMS()
        {
            AuthInfo.Instance.Reset();
            // Writes empty strings to the token file, so the stored session holds no token or user
            // id.
            AuthInfo.Instance.UpdateTokenFile("", "");
            AppPropertyService.Instance.InSession = false;
            _windowService = new WindowService(new WindowService.WebBrowserNavigating(WebBrowser_Navigating), new WindowService.WebBrowserNavigated(WebBrowser_Navigated), null, null);
            _windowService.SetWindowTitle("Logout");
            Uri urlFB = new Uri(AppEnvironment.IMSEnvEndpoint + ResourceIMSLogout + "?client_id=" + AppEnvironment.IMSClientId + "&locale=" + Strings.Culture.Name.Replace("-", "_")
                        + "&redirect_uri=" + UrlAuthLogoutComplete + "&access_token=null");
            _windowService.Navigate(urlFB);
            CleanupOnLogout();
            AppUtilityServices.Instance.TrackUIEvent("userLogout", null);
        }

        /// <summary>
        /// Logs out locally with no browser call. SaveSession runs after Reset, so the persisted
        /// session is the empty one.
        /// </summary>
        public void Logout()
        {
            AuthInfo.Instance.Reset();
            AuthInfo.Instance.SaveSession();
            AppPropertyService.Instance.InSession = false;
            AppPropertyService.Instance.SessionType = "";
            CleanupOnLogout();
        }
        /// <summary>
        /// Shared by all three logout paths. It sends one UserInfo event with a false flag and null
        /// data, turns off every auto-login flag and stops the refresh cycle.
        /// </summary>
        public void CleanupOnLogout()
        {
            // Fire user event with empty user data, to clear stuff.
            UserEventArgs<User> e = new UserEventArgs<User>(false);
            // Null data tells listeners to clear the displayed user.
            e.DataItems = null;
            // Dispatcher.Invoke is synchronous, so a caller on another thread waits here until the
            // UI handlers have run.
            UserInfo(e);
            AppPropertyService.Instance.KeepLoggedIn = false;
            AppPropertyService.Instance.SessionType = "";
            AppPropertyService.Instance.AutoLogin = false;
            WindowService.SuppressCookieBehaviour = true;

            // Stop refresh timers.
            if (_refreshTimer.Enabled)
            {
                _refreshTimer.Stop();
            }

            _refreshTimer.Enabled = false;

            // Cleanup the game collection.
            GameCollection.Instance.CleanCollection();

            // Reset so that first-login state returns only when the server's redirect says
            // firstLogin=True.
            AppPropertyService.Instance.IsFirstLogin = false;

        }

        /// <summary>
        /// Trial-mode sign-out makes no server call. It marks the session as ended, clears
        /// AuthInfo, runs the shared cleanup and records the event.
        /// </summary>
        public void LogoutWithTrialMode(Window parentWindow = null)
        {
            AppPropertyService.Instance.InSession = false;
            AuthInfo.Instance.Reset();
            CleanupOnLogout();
            AppUtilityServices.Instance.TrackUIEvent("trialModeLogOut", null);
        }

        /// <summary>
        /// Both the token and the user id must be non-empty. Passing true to FetchInfo hides the
        /// dialog for a 401, so a stale saved token fails without a message.
        /// </summary>
        public void AttemptAutoLogin()
        {
            // Check if there is already a login session.
            if (!string.IsNullOrEmpty(AuthInfo.Instance.Token) && !string.IsNullOrEmpty(AuthInfo.Instance.UserID))
            {
                AppPropertyService.Instance.AutoLogin = true;
                FetchInfo("auto", true);
            }
            else
            {
                AppPropertyService.Instance.AutoLogin = false;
            }
        }

        #region Subscription methods

        private void FBDummy_Completed(object sender, WebBrowserNavigatedEventArgs e)
        {
            _windowService = null;
        }

        /// <summary>
        /// All three events are raised through the application dispatcher, so subscribers run on
        /// the UI thread.
        /// </summary>
        public event UserEventHandler<User> UserHandler;
        public event UserEventHandler<UserStats> UserStatsHandler;
        public event UserEventHandler<UserSetting> UserSettingsHandler;
        #endregion

        protected void UserInfo(UserEventArgs<User> e)
        {
            // The handler is copied to a local before dispatching, so the invocation uses the
            // subscriber list as it stood at this moment.
            UserEventHandler<User> h = UserHandler;

            UserCallbackDelegate<User> mb = new UserCallbackDelegate<User>(UserCallback);
            System.Windows.Application.Current.Dispatcher.Invoke(mb, new object[] { e, h });
        }

        void UserCallback(UserEventArgs<User> data, UserEventHandler<User> h)
        {
            // An event with no subscribers is null, so this check stops a NullReferenceException.
            if (h != null)
            {
                h(data);
            }
        }

        protected void UserStats(UserEventArgs<UserStats> e)
        {
            UserEventHandler<UserStats> h = UserStatsHandler;
            UserStatsCallbackDelegate<UserStats> ush = new UserStatsCallbackDelegate<UserStats>(UserStatsCallback);
            System.Windows.Application.Current.Dispatcher.Invoke(ush, new object[] { e, h });
        }

        void UserStatsCallback(UserEventArgs<UserStats> data, UserEventHandler<UserStats> h)
        {
            if (h != null)
            {
                h(data);
            }
        }

        /// <summary>
        /// It has the parameter shape of UserStatsCallbackDelegate, which lets UserSettings wrap it
        /// in that delegate type.
        /// </summary>
        protected void UserSettingsCallBack(UserEventArgs<UserSetting> data, UserEventHandler<UserSetting> h)
        {
            if (h != null)
            {
                h(data);
            }
        }

        protected void UserSettings(UserEventArgs<UserSetting> e)
        {
            UserEventHandler<UserSetting> h = UserSettingsHandler;
            UserStatsCallbackDelegate<UserSetting> ush = new UserStatsCallbackDelegate<UserSetting>(UserSettingsCallBack);
            System.Windows.Application.Current.Dispatcher.Invoke(ush, new object[] { e, h });
        }


        /// <summary>
        /// A mode of "auto" verifies the returned id against the stored one; any other value resets
        /// the genre. On success it builds a User and, when data came back, marks the session
        /// active and requests stats. It then raises UserInfo and fetches settings. On failure it
        /// still raises UserInfo, with no data.
        /// </summary>
        public void FetchInfo(string mode, bool suppressDialogForUnauthorizedAccess)
        {
            // Only the exact string "auto" counts; "manual" and any other value give false.
            AppPropertyService.Instance.AutoLoggedIn = (mode == "auto");

            UserGetInfoTask userInfoTask = new UserGetInfoTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID);
            userInfoTask.Execute(
                userInfo =>
                {
                    if (mode == "auto")
                    {
                        // A null response passes null. That cannot equal the non-empty UserID that
                        // AttemptAutoLogin checked, so AutoLoginHandler turns auto-login off.
                        AutoLoginHandler(userInfo == null ? null : userInfo.Id);
                    }
                    else
                    {
                        AppPropertyService.Instance.Genre = Constants.DefaultGenre;
                    }

                    // This runs even when userInfo is null, so the two-hour refresh begins as soon
                    // as the profile request returns.
                    _refreshTimer.Enabled = true;
                    _refreshTimer.Start();

                    User user = new User();
                    if (userInfo != null)
                    {
                        user.Info.Age = userInfo.Age;
                        user.Info.Country = userInfo.Country;
                        user.Info.Id = userInfo.Id;
                        user.Info.Name = userInfo.Name;
                        user.Info.IconURL = userInfo.AvatarURL;
                        user.Info.Email = userInfo.Email;
                        AuthInfo.Instance.UserInfo = user.Info;

                        // InSession stops the logged-out toast counter from advancing.
                        AppPropertyService.Instance.InSession = true;
                        // Set the userclient after a successful login.
                        AppUtilityServices.Instance.AppSetClient();

                        UserGetStatsTask userStatsTask = new UserGetStatsTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID);
                        // The stats callback writes into the same User object that is passed to
                        // UserInfo below.
                        userStatsTask.Execute(
                            userStats =>
                            {
                                if (userStats != null)
                                {
                                    user.Stats.NumBookmarked = userStats.UserStats.Bookmarked;
                                    user.Stats.NumPlayed = userStats.UserStats.Played;
                                    user.Stats.NumRecommended = userStats.UserStats.Rated;
                                    user.Stats.NumReviewed = userStats.UserStats.Commented;
                                }

                                // Badges and the credits entry are added only when stats arrived;
                                // a null result leaves Stats at its defaults.
                                if (userStats == null)
                                {
                                    return;
                                }

                                for (int i = 0; i < userStats.Badges.Count; i++)
                                {
                                    BadgeInfoItem bi = new BadgeInfoItem("","","", 0, true);
                                    bi.BadgeDescription = userStats.Badges[i].Description;
                                    bi.BadgeImageUrl = userStats.Badges[i].IconUrl;
                                    bi.BadgeLevel = userStats.Badges[i].Level;
                                    bi.BadgeName = userStats.Badges[i].Name;
                                    bi.IsBadge = true;
                                    user.Stats.UserBadges.Add(bi);
                                }

                                // The credits entry carries the score and false for its last
                                // argument, which the loop above sets to true for real badges. It
                                // is inserted at index 0, so with two server badges the list ends
                                // as credits, badge 0, badge 1.
                                var creditsBadge = new BadgeInfoItem(Strings.CreditsKeyword, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/friend_image_big.png", "", userStats.Score, false);
                                user.Stats.UserBadges.Insert(0, creditsBadge);
                            },
                            httpStatusCode => {
                                MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                            });
                    }
                    // The flag is true even when userInfo was null, in which case listeners
                    // receive a User with empty Info.
                    UserEventArgs<User> e = new UserEventArgs<User>(true);
                    e.DataItems = user;
                    UserInfo(e);
                    GetUserSettingsFromServer();
                },
                httpStatusCode =>
                {
                    // Failure path: auto-login is switched off and the event carries no DataItems.
                    AppPropertyService.Instance.AutoLogin = false;
                    AppPropertyService.Instance.Genre = Constants.DefaultGenre;
                    UserEventArgs<User> e = new UserEventArgs<User>(true);
                    UserInfo(e);
                    // For example, suppress=true with a 401 shows nothing; suppress=true with a
                    // 500 shows the error; suppress=false shows every code.
                    if (!suppressDialogForUnauthorizedAccess || httpStatusCode != HttpStatusCode.Unauthorized)
                    {
                        MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                    }
                });

            // A session is saved only when a login flow set KeepLoggedIn: LoginWithIMS for FB or
            // AI, or AutoLoginHandler.
            if (AppPropertyService.Instance.KeepLoggedIn)
            {
                SaveTokenForAutoLogin();
            }
        }

        /// <summary>
        /// When the ids match after a pending update, the token file is blanked once and the flag
        /// cleared, and KeepLoggedIn stays as it was. Otherwise KeepLoggedIn is set. When the ids
        /// differ, auto-login is turned off and the genre reset.
        /// </summary>
        private void AutoLoginHandler(string userID)
        {
            if (userID == AuthInfo.Instance.UserID)
            {
                if (AppPropertyService.Instance.UserLoggedInBeforeUpdate)
                {
                    AuthInfo.Instance.UpdateTokenFile("", "");
                    AppPropertyService.Instance.UserLoggedInBeforeUpdate = false;
                }
                else
                {
                    AppPropertyService.Instance.KeepLoggedIn = true;
                }
                AppUtilityServices.Instance.TrackUIEvent("userLogin", "auto");
            }
            else
            {
                AppPropertyService.Instance.AutoLogin = false;
                AppPropertyService.Instance.Genre = Constants.DefaultGenre;
            }
        }

        /// <summary>
        /// Does nothing without a trial client token. On success the returned value is stored in
        /// encrypted form as TrialModeUserId and the session type becomes "TM". FetchInfo then runs
        /// in manual mode, hiding a 401 dialog.
        /// </summary>
        void AppVerifyTrialmode()
        {
            if (!String.IsNullOrEmpty(AppPropertyService.Instance.TrialModeClientToken))
            {
                AuthInfo.Instance.SetTrialModeToken();
                AppTrialModeVerifyTask appTrialModeVerifyTask = new AppTrialModeVerifyTask(AuthInfo.Instance.Token);
                appTrialModeVerifyTask.Execute(
                param =>
                {
                    AppPropertyService.Instance.TrialModeUserId = AuthInfo.Instance.SaveStringInEncryptedFormat(param);
                    AppPropertyService.Instance.SessionType = "TM";
                    AuthInfo.Instance.SetTrialModeUserIdAndToken(); 
                    FetchInfo("manual", true);
                    AppUtilityServices.Instance.TrackUIEvent("trialModeLogin", null);
                },
                httpStatusCode =>
                {
                    MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                });
            }
        }


        void SaveTokenForAutoLogin()
        {
            AuthInfo.Instance.SaveSession();
        }

        /// <summary>
        /// Maps the three server flags onto a UserSetting and raises UserSettingsHandler. A null
        /// response raises nothing.
        /// </summary>
        public void GetUserSettingsFromServer()
        {
            UserGetSettingsTask userGetSettingsTask = new UserGetSettingsTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID);
            userGetSettingsTask.Execute(
                userSettingOnServer =>
                {
                    if (userSettingOnServer != null)
                    {
                        UserSetting userSettingObjectToReturn = new UserSetting();
                        userSettingObjectToReturn.AutoAdd = userSettingOnServer.AllowAutomaticAdd;
                        userSettingObjectToReturn.ShareWithFriends = userSettingOnServer.AllowActivityShare;
                        userSettingObjectToReturn.SharePinnedGames = userSettingOnServer.AllowBookmarkedGameShare;
                        UserEventArgs<UserSetting> e = new UserEventArgs<UserSetting>(true);
                        e.DataItems = userSettingObjectToReturn;
                        UserSettings(e);
                    }
                },
            httpStatusCode =>
            {
                MessageBarService.Instance.HandleHTTPError(httpStatusCode);
            });
        }

        /// <summary>
        /// The success callback is empty, so only failures are visible, as HTTP error messages.
        /// </summary>
        public void SetUserSettingsOnServer(UserSetting userSetting)
        {
            UserSetSettingsTask userSetSettingsTask = new UserSetSettingsTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID,userSetting.AutoAdd,
                                                                                userSetting.ShareWithFriends,userSetting.SharePinnedGames);
            userSetSettingsTask.Execute(
                param =>
                {
                },
            httpStatusCode =>
            {
                MessageBarService.Instance.HandleHTTPError(httpStatusCode);
            });
        }
        /// <summary>
        /// Only null values stop the request; empty strings are still sent. The result is a
        /// standalone UserStats and does not touch the User from FetchInfo.
        /// </summary>
        public void GetStats()
        {
            if ((AuthInfo.Instance.Token == null) || (AuthInfo.Instance.UserID == null))
            {
                return;
            }

            UserGetStatsTask userStatsTask = new UserGetStatsTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID);
            userStatsTask.Execute(
                userStats =>
                {
                    if (userStats != null)
                    {
                        UserStats us = new UserStats();
                        us.NumBookmarked = userStats.UserStats.Bookmarked;
                        us.NumPlayed = userStats.UserStats.Played;
                        us.NumRecommended = userStats.UserStats.Rated;
                        us.NumReviewed = userStats.UserStats.Commented;

                        for (int i = 0; i < userStats.Badges.Count; i++)
                        {
                            BadgeInfoItem bi = new BadgeInfoItem("", "", "", 0, true);
                            bi.BadgeDescription = userStats.Badges[i].Description;
                            bi.BadgeImageUrl = userStats.Badges[i].IconUrl;
                            bi.BadgeLevel = userStats.Badges[i].Level;
                            bi.BadgeName = userStats.Badges[i].Name;
                            bi.IsBadge = true;
                            us.UserBadges.Add(bi);
                        }

                        var creditsBadge = new BadgeInfoItem(Strings.CreditsKeyword, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/friend_image_big.png", "", userStats.Score, false);
                        // This is the same ordering as in FetchInfo: credits first, then the
                        // server's badges in their original order.
                        us.UserBadges.Insert(0, creditsBadge);

                        UserEventArgs<UserStats> e = new UserEventArgs<UserStats>(true);
                        e.DataItems = us;
                        UserStats(e);
                    }
                },
            httpStatusCode =>
            {
                MessageBarService.Instance.HandleHTTPError(httpStatusCode);
            });
        }

        /// <summary>
        /// Runs on a thread-pool thread every two hours while enabled. The lastRefresh event is
        /// tracked once the request is issued, whatever its result.
        /// </summary>
        void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            AuthRefreshTokenTask authRefreshTask = new AuthRefreshTokenTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID);
            authRefreshTask.Execute(
                itemsList =>
                {
                    _lastRefresh = System.DateTime.Now;
                },
            httpStatusCode =>
            {
                MessageBarService.Instance.HandleHTTPError(httpStatusCode);
            });

            AppUtilityServices.Instance.TrackUIEvent("lastRefresh", null);
        }

        /// <summary>
        /// The tick count is kept in AppPropertyService and advances only while no session is
        /// active. If AppEnvironment's interval is 3, ticks 1 and 2 do nothing and tick 3 shows the
        /// toast and resets the count to 0. Signing in does not reset the count, so it resumes from
        /// where it stopped.
        /// </summary>
        void OnShowNotificationForLoggedOutUserTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (!AppPropertyService.Instance.InSession)
            {
                if (++AppPropertyService.Instance.ShowNotificationForLoggedOutUserInterval >= AppEnvironment.ShowNotificationForLoggedOutUserInterval)
                {
                    NotificationService.Instance.showNotificationMessage(Strings.ToastNotificationLoggedOutUser, Strings.JustNowKeyword, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/ToastUserLogin.png", true);
                    AppPropertyService.Instance.ShowNotificationForLoggedOutUserInterval = 0;
                }
            }
        }

        private void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
        }

        /// <summary>
        /// Each finished navigation is routed by address prefix. Facebook error pages enlarge the
        /// window, a loginComplete address completes sign-in, and a logoutCompleteFB address closes
        /// the window.
        /// </summary>
        void WebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            _windowService.SetStatus(false);

            if (e.Url.ToString().StartsWith(URLFacebookLoginAttempt))
            {
                AppUtilityServices.Instance.TrackUIEvent("loginWrongCredentials", null);
                _windowService.SetHeight(400);
            }
            else if (e.Url.ToString().StartsWith(URLFacebookCreateAccount))
            {
                AppUtilityServices.Instance.TrackUIEvent("loginNewFBAccount", null);
                _windowService.SetHeight(400);
            }
            else if (e.Url.ToString().StartsWith(UrlAuthLoginCompleteFB) || e.Url.ToString().StartsWith(UrlAuthLoginCompleteAI))
            {
                // For example, the query "?error=0&token=abc&userid=42" splits into "?error=0",
                // "token=abc" and "userid=42". The first piece keeps the leading "?", which is why
                // the key is compared with "?error". Values are split on '=' and used without URL
                // decoding.
                string[] url_arr = e.Url.Query.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

                string error = "";

                foreach (var word in url_arr)
                {
                    string[] fragment = word.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    if (fragment[0].Equals("?error"))
                    {
                        error = fragment[1];
                    }
                    else if (fragment[0].Equals("token"))
                    {
                        AuthInfo.Instance.Token = fragment[1];
                    }
                    else if (fragment[0].Equals("userid"))
                    {
                        AuthInfo.Instance.UserID = fragment[1];
                    }
                    else if(fragment[0].Equals("firstLogin") && fragment[1].Equals("True"))
                    {
                        AppPropertyService.Instance.IsFirstLogin = true;
                        AppUtilityServices.Instance.TrackUIEvent("firstLogin", null);
                    }
                    
                }

                // For error "3", MinimizeToSystemTrey is cleared while the modal message box is
                // open and set back to true afterwards.
                if (error.Equals("3"))
                { AppPropertyService.Instance.MinimizeToSystemTrey = false; System.Windows.MessageBox.Show(Strings.InvalidUser); AppPropertyService.Instance.MinimizeToSystemTrey = true; }

                // Any value other than "0" counts as a failure, including the empty string when no
                // error parameter arrived. In that case credentials are reset and the empty
                // session saved. The window is closed and FetchInfo runs in both cases.
                if (!error.Equals("0"))
                {
                    AppUtilityServices.Instance.TrackUIEvent("loginFailed", error);
                    AuthInfo.Instance.Reset();
                    AppPropertyService.Instance.SessionType = "";
                    AuthInfo.Instance.SaveSession();
                }

                // Goes through the helper so that _wasCodeClosed is set before the close, which
                // keeps the Closed handler from recording a user cancel.
                WindowService_CloseWindow();
                AppUtilityServices.Instance.TrackUIEvent("userLogin", "manual");
                // Passing false means a 401 from the profile request is shown to the user.
                FetchInfo("manual", false);
            }
            //Callback after actual Authentication Logout that is user logs out from external login provider and comes to this page
            else if (e.Url.ToString().StartsWith(UrlAuthLogoutCompleteFB))
            {
                WindowService_CloseWindow();
            }
            else if (e.Url.ToString().StartsWith(UrlAuthLogoutComplete))
            {
            }
        }

        void WindowService_CloseWindow()
        {
            _wasCodeClosed = true;
            _windowService.CloseWindow();
        }
        void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

        }
        /// <summary>
        /// A close counts as a user cancel only when the code did not set _wasCodeClosed first.
        /// </summary>
        void WebBrowserWindow_Closed(object sender, EventArgs e)
        {
            if (!_wasCodeClosed)
            {
                AppUtilityServices.Instance.TrackUIEvent("loginWindowCancelledByUser", null);
            }
        }
        /// <summary>
        /// Scans the window's document for elements by their Name attribute. The "persistent"
        /// element is remembered, and a click handler is attached to "login" elements. The lambda
        /// captures the variable, not its value, so the checkbox is found even if it comes after
        /// the login button.
        /// </summary>
        void FacebookLoginOptionsHook()
        {
            HtmlElement persistenceCheckBox = null;
            var allElements = _windowService.ParseDocumentElements();

            foreach (HtmlElement element in allElements)
            {
                string strElementName = element.GetAttribute("Name");

                switch (strElementName)
                {
                    case "cancel":
                        // Every case here uses continue except "login". Its break only leaves the
                        // switch, so only login elements reach the handler below.
                        continue;
                    case "login":
                        break;
                    case "persistent":
                        persistenceCheckBox = element;
                        continue;
                    default:
                        continue;
                }

                element.Click += delegate(object s, HtmlElementEventArgs a)
                {
                    if (persistenceCheckBox != null)
                    {
                        string attribute = persistenceCheckBox.GetAttribute("Checked");
                        // The attribute is compared with the exact string "True". Any other value,
                        // or no value, leaves KeepLoggedIn false.
                        AppPropertyService.Instance.KeepLoggedIn = attribute == "True";
                    }
                };
            }

        }
    }
}
