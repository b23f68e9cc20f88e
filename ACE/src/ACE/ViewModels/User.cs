namespace ACE.ViewModels
{
    using System.Net;
    using System.Windows;
    using System.Windows.Threading;
    using ACE.Core;
    using ACE.Core.webapis.apis;
    using ACE.Views;

    /// <summary>
    /// Singleton class to represent the currently logged in user
    /// </summary>
    internal class User
    {
        /// <summary>
        /// Volatile so a thread that sees a non-null instance outside the lock also sees its Info
        /// and Setting, which are assigned inside the lock.
        /// </summary>
        private static volatile User _instance;
        private static object _syncRoot = new object();

        /// <summary>
        /// Prevents a default instance of the <see cref="User" /> class from being created.
        /// </summary>
        private User()
        {
        }

        /// <summary>
        /// Gets the singleton instance of the user class.
        /// If the instance is not there, then it creates the singleton instance
        /// and returns the instance..
        /// </summary>
        public static User Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // Second check inside the lock stops two threads that both passed the
                        // first check from each creating an instance.
                        if (_instance == null)
                        {
                            // Info and Setting are filled before the instance is published, so
                            // callers never see them null on a fresh instance.
                            User user = new User();
                            user.Info = new UserItem();
                            user.Setting = new UserSetting();
                            _instance = user;
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Gets or sets user info.
        /// </summary>
        public UserItem Info { get; set; }

        /// <summary>
        /// Gets or sets user setting.
        /// </summary>
        public UserSetting Setting { get; set; }

        #region network calls

        /// <summary>
        /// Method to fetch user info from the API.
        /// </summary>
        public void FetchInfo(string token, string userid, GetInfoHandler getInfoHandler, bool suppressDialogForUnauthorizedAccess)
        {
            var userTask = new ACE.Core.webapis.apis.User.UserGetInfoTask(token, userid, false, 120d);
            userTask.Execute(
                userInfo =>
                {
                    // user get successful
                    ErrorManager.Instance.UnsetBannerError();
                    if (userInfo != null)
                    {
                        _instance.Info.Age = userInfo.Age;
                        _instance.Info.Country = userInfo.Country;
                        _instance.Info.Id = userInfo.Id;
                        _instance.Info.Name = userInfo.Name;
                        _instance.Info.IconURL = userInfo.AvatarURL;
                        _instance.Info.Email = userInfo.Email;

                        // get stats now
                        var statsTask = new ACE.Core.webapis.apis.User.UserGetStatsTask(token, userid, false, 120d);
                        // Stats are requested only after profile info arrives non-null; a null
                        // profile skips the stats request entirely.
                        statsTask.Execute(
                            userStats =>
                            {
                                ErrorManager.Instance.UnsetBannerError();
                                if (userStats != null)
                                {
                                    // Server names differ from local ones: Rated maps to
                                    // NumRecommended and Commented to NumReviewed.
                                    _instance.Info.NumBookmarked = userStats.Bookmarked;
                                    _instance.Info.NumPlayed = userStats.Played;
                                    _instance.Info.NumRecommended = userStats.Rated;
                                    _instance.Info.NumReviewed = userStats.Commented;
                                }
                            },
                            httpStatusCode =>
                            {
                                ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                            });
                    }


                    if (getInfoHandler != null)
                    {
                        // Callbacks may run off the UI thread, so the handler is marshalled to the
                        // dispatcher. It runs even when userInfo is null, and before the stats
                        // request completes, so stats may not be filled yet when it fires.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, getInfoHandler);
                    }
                },
                httpStatusCode =>
                {
                    // user get failure
                    if (getInfoHandler != null)
                    {
                        // The handler runs on failure too, so a caller waiting on it is always
                        // released whatever the status code.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, getInfoHandler);
                    }

                    // A 401 is kept silent only when the caller asks for it; every other failure
                    // still goes to the error manager.
                    if (suppressDialogForUnauthorizedAccess && httpStatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // no-op
                    }
                    else
                    {
                        ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                    }
                });
        }

        /// <summary>
        /// Method to fetch user setting from the API.
        /// </summary>
        public void GetUserSettingsFromServer(string token, string userid)
        {
            var task = new ACE.Core.webapis.apis.User.UserGetSettingsTask(token, userid, false, 120d);
            task.Execute(
                userSettingOnServer =>
                {
                    // user get successful
                    ErrorManager.Instance.UnsetBannerError();
                    // A null settings result clears the banner but leaves local settings and the
                    // server-set flag untouched.
                    if (userSettingOnServer != null)
                    {
                        // copy over to local user setting
                        _instance.Setting.AutoAdd = userSettingOnServer.AllowAutomaticAdd;
                        _instance.Setting.ShareWithFriends = userSettingOnServer.AllowActivityShare;
                        _instance.Setting.SharePinnedGames = userSettingOnServer.AllowBookmarkedGameShare;
                        // 3 values fetched successfully
                        MainWindow.Instance.isUserSettingsSetFromServer = true;
                    }
                },
                httpStatusCode =>
                {
                    // user get failure
                    ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                });
        }

        /// <summary>
        /// Method to set user settings on the server.
        /// </summary>
        public void SetUserSettingsOnServer(string token, string userid, UserSetting userSetting)
        {
            // call the API to change the settings
            if (userSetting != null &&
                (userSetting.AutoAdd != _instance.Setting.AutoAdd ||
                userSetting.ShareWithFriends != _instance.Setting.ShareWithFriends ||
                userSetting.SharePinnedGames != _instance.Setting.SharePinnedGames))
            {
                // Only sent when at least one of the three flags differs from the local copy,
                // which saves a round trip when nothing changed.
                var task = new ACE.Core.webapis.apis.User.UserSetSettingsTask(token, userid, userSetting.AutoAdd, userSetting.ShareWithFriends, userSetting.SharePinnedGames, false, 120d);
                task.Execute(
                    param =>
                    {
                        // setting change was successful.
                        ErrorManager.Instance.UnsetBannerError();
                        // Local settings are updated only after the server accepts the change; on
                        // failure they keep their old values.
                        _instance.Setting.AutoAdd = userSetting.AutoAdd;
                        _instance.Setting.ShareWithFriends = userSetting.ShareWithFriends;
                        _instance.Setting.SharePinnedGames = userSetting.SharePinnedGames;
                        MainWindow.Instance.isUserSettingsSetFromServer = true;
                    },
                    httpStatusCode =>
                    {
                        ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                    });
            }
            else
            {
                // With nothing to change, the flag is still set so callers treat local settings as
                // matching the server.
                MainWindow.Instance.isUserSettingsSetFromServer = true;
            }

        }

        /// <summary>
        /// Method to get user stats from the API.
        /// </summary>
        public void GetStats()
        {
            // Uses the current session token and the stored user id, so Info.Id must be filled by
            // FetchInfo first.
            var statsTask = new ACE.Core.webapis.apis.User.UserGetStatsTask(SessionManager.Instance.Token, Instance.Info.Id, false, 120d);
            statsTask.Execute(
                userStats =>
                {
                    ErrorManager.Instance.UnsetBannerError();
                    if (userStats != null)
                    {
                        this.Info.NumBookmarked = userStats.Bookmarked;
                        this.Info.NumPlayed = userStats.Played;
                        this.Info.NumRecommended = userStats.Rated;
                        this.Info.NumReviewed = userStats.Commented;
                    }
                },
                httpStatusCode =>
                {
                    ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                });
        }
        #endregion network calls

        /// <summary>
        /// Method to reset this singleton instance
        /// </summary>
        public void Reset()
        {
            // Only Info is reset; Setting and the singleton itself are kept.
            this.Info.Reset();
        }

        /// <summary>
        /// Parameterless so it can be passed directly to Dispatcher.Invoke.
        /// </summary>
        public delegate void GetInfoHandler();
    }
}
