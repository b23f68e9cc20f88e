/*
 * Backs the preferences panel, keeping three user settings in sync with the server and passing
 * local app options to the property service. AutoAdd is stored in the property service, while the
 * two sharing flags live in this class's fields. Whenever one of the three changes through its
 * setter, updateRemote sends all three to the server together. Server updates arrive through
 * UserSettingsHandler and are applied with updateLocal set, which stops those writes from echoing
 * back to the server or being tracked as UI events.
 */
namespace Adobe.Libraries.UI.ViewModels
{
    using System;
    using System.ComponentModel;
    using Adobe.Libraries.Models.Services.Impl;
    using Adobe.Libraries.UI.Framework;
    using Adobe.Libraries.UI.Models;

    /// <summary>
    /// Preferences View Model
    /// </summary>
    public class PreferencePanelVM : BaseViewModel
    {
        /// <summary>
        /// True only while UserDataHandler applies server values. The setters and updateRemote
        /// check it to skip tracking and server writes.
        /// </summary>
        private bool updateLocal = false;

        #region Services

        private UserService _userService;
        private AppPropertyService _appPropertyService;

        #endregion

        #region Data
        private bool _shareWithFriends = true;
        private bool _sharePinnedGames = true;
        #endregion

        /// <summary>
        /// Initializes a new instance of the PreferencePanelVM class
        /// </summary>
        /// <param name="userService">User service object</param>
        /// <param name="appPropertyService">Application property service instance</param>
        public PreferencePanelVM(UserService userService, AppPropertyService appPropertyService)
            : base()
        {
            this._appPropertyService = appPropertyService;

            this._userService = userService;
            this._userService.UserSettingsHandler += (feed) =>
            {
                this.UserDataHandler(feed);
            };

            this._appPropertyService.PropertyChanged += PropertyUpdated;
        }

        void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            Notify(e.PropertyName);
        }


        #region Network Events

        /// <summary>
        /// Example: a server payload with three values runs three setters. With updateLocal true,
        /// each setter stores its value and notifies, but none tracks an event or calls
        /// SetUserSettingsOnServer. Without the flag the server would receive three writes, and the
        /// first two would mix new and old values.
        /// </summary>
        protected virtual void UserDataHandler(UserEventArgs<UserSetting> e)
        {
            var userSetting = e.DataItems;
            updateLocal = true;
            this.AutoAdd = userSetting.AutoAdd;
            this.ShareWithFriends = userSetting.ShareWithFriends;
            this.SharePinnedGames = userSetting.SharePinnedGames;
            updateLocal = false;
        }
        private void updateRemote()
        {
            if (updateLocal)
                return;
            // The full set of three current values is sent, not just the one that changed, so each
            // server write is a complete snapshot.
            UserSetting newSettings = new UserSetting();
            newSettings.AutoAdd = AutoAdd;
            newSettings.ShareWithFriends = ShareWithFriends;
            newSettings.SharePinnedGames = SharePinnedGames;
            _userService.SetUserSettingsOnServer(newSettings);
        }
        #endregion

        #region Properties
        public bool AutoAdd
        {
            get
            {
                return _appPropertyService.AutoAdd;
            }
            set
            {
                _appPropertyService.AutoAdd = value;
                // The value is stored before updateRemote reads it back, so the server receives
                // the new value. The tracked event carries it as "True" or "False".
                if (!updateLocal)
                    AppUtilityServices.Instance.TrackUIEvent("settingsAutoAdd", AutoAdd.ToString());
                updateRemote();
                Notify("AutoAdd");
            }
        }
        public bool ShareWithFriends
        {
            get
            {
                return _shareWithFriends;
            }
            set
            {
                _shareWithFriends = value;
                if (!updateLocal)
                    AppUtilityServices.Instance.TrackUIEvent("settingsShareWithFriends", ShareWithFriends.ToString());
                updateRemote();
                Notify("ShareWithFriends");
            }
        }
        public bool SharePinnedGames
        {
            get
            {
                return _sharePinnedGames;
            }
            set
            {
                _sharePinnedGames = value;
                if (!updateLocal)
                    AppUtilityServices.Instance.TrackUIEvent("settingsSharePinnedGames", SharePinnedGames.ToString());
                updateRemote();
                Notify("SharePinnedGames");
            }
        }
        /// <summary>
        /// Like AppSound and ShowNotificationMessage below, this setter only writes to the property
        /// service and raises no notification itself. The only change signal for it in this class
        /// comes through PropertyUpdated.
        /// </summary>
        public bool StartUpLaunch
        {
            get
            {
                return _appPropertyService.StartUpLaunch;
            }
            set
            {
                _appPropertyService.StartUpLaunch = value;
            }
        }

        public String SessionType
        {
            get
            {
                return _appPropertyService.SessionType;
            }
        }
        public bool AppSound
        {
            get
            {
                return _appPropertyService.AppSound;
            }
            set
            {
                _appPropertyService.AppSound = value;
            }
        }

        public bool ShowNotificationMessage
        {
            get
            {
                return _appPropertyService.ShowNotificationMessage;
            }
            set
            {
                _appPropertyService.ShowNotificationMessage = value;
            }
        }

        #endregion
    }
}
