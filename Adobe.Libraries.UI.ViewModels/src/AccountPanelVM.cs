/*
 * Exposes the signed-in user's details, statistics and session flags to the account panel, and
 * offers two logout commands. The constructor subscribes to the user service's two events and to
 * the property service's change event. User data then lands in userItem and userStats, whose
 * setters raise their own notifications. FBEnabled and SessionType are read straight from the
 * property service and refresh when that service announces a change.
 */
namespace Adobe.Libraries.UI.ViewModels
{
    using System.ComponentModel;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Adobe.Libraries.Models.Services.Impl;
    using Adobe.Libraries.UI.Framework;
    using Adobe.Libraries.UI.Models;
    using Adobe.Libraries.UI.Shared;

    /// <summary>
    /// Account Panel View Model
    /// </summary>
    public class AccountPanelVM : BaseViewModel
    {
        #region Commands

        /// <summary>
        /// These are static fields, and every constructor call reassigns them. After a second
        /// AccountPanelVM is built, both instances' command properties return the commands bound to
        /// the newest instance's userService.
        /// </summary>
        public static DelegateCommand _iMSLogoutCmd;
        public static DelegateCommand _trialModeLogoutCmd;

        #endregion
        #region Services

        private AppPropertyService _appPropertyService;

        #endregion
        /// <summary>
        /// Initializes a new instance of the AccountPanelVM class
        /// </summary>
        /// <param name="userService">UserService instance</param>
        /// <param name="appPropertyService">AppPropertyService instance</param>
        public AccountPanelVM(UserService userService, AppPropertyService appPropertyService)
            : base()
        {
            // The lambdas forward to the virtual handlers, so a subclass that overrides UserData
            // or UserStats takes effect for these events.
            userService.UserHandler += (feed) =>
            {
                this.UserData(feed);
            };
            userService.UserStatsHandler += (feed) =>
            {
                this.UserStats(feed);
            };

            this._appPropertyService = appPropertyService;
            this._appPropertyService.PropertyChanged += PropertyUpdated;

            _iMSLogoutCmd = new DelegateCommand(() => userService.LogoutWithIMS());
            _trialModeLogoutCmd = new DelegateCommand(() => userService.LogoutWithTrialMode(null));
        }
        public ICommand IMSLogoutCmd { get { return _iMSLogoutCmd; } }
        public ICommand TrialModeLogoutCmd { get { return _trialModeLogoutCmd; } }

        /// <summary>
        /// Every property name the service announces is passed on unfiltered. Bindings to FBEnabled
        /// and SessionType update because both properties read through to the service.
        /// </summary>
        void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            Notify(e.PropertyName);
        }

        #region public properties

        public bool FBEnabled
        {
            get
            {
                return _appPropertyService.FBEnabled;
            }
        }
        public string SessionType
        {
            get
            {
                return _appPropertyService.SessionType;
            }
        }

        protected virtual void UserData(UserEventArgs<User> e)
        {
            // A null payload is ignored and the previous user and stats stay in place. Otherwise
            // both setters run, and each raises its own notification.
            if (e.DataItems != null)
            {
                var UserData = e.DataItems;
                userItem = UserData.Info;
                userStats = UserData.Stats;
            }
        }

        protected virtual void UserStats(UserEventArgs<UserStats> e)
        {
            var UserStats = e.DataItems;
            userStats = UserStats;
        }

        private UserItem _userItem;
        public UserItem userItem
        {
            get
            {
                return this._userItem;
            }
            set
            {
                this._userItem = value;
                Notify("userItem");
            }
        }

        private UserStats _userStats;
        public UserStats userStats
        {
            get
            {
                return this._userStats;
            }
            set
            {
                this._userStats = value;
                Notify("userStats");
            }
        }
        #endregion
    }
}
