/*
 * Backs the login page. It offers a login command that takes a string argument and exposes the
 * FBEnabled and AutoLogin flags read from the property service. When the service announces a
 * change to either name, it is re-announced so bindings refresh.
 */
namespace Adobe.Libraries.UI.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using Adobe.Libraries.Models.Services.Impl;
    using Adobe.Libraries.UI.Framework;

    public class LogInPageVM : BaseViewModel
    {
        #region Commands
        public DelegateCommand<String> _iMSLoginCmd;
        #endregion

        #region Services
        AppPropertyService _appPropertyService;
        UserService _userService;
        #endregion

        /// <summary>
        /// Initializes a new instance of the LogInPageVM class
        /// </summary>
        /// <param name="userService">User service instance</param>
        /// <param name="appPropertyService">Application property service instance</param>
        /// <param name="appUtilityService">App utility service object</param>
        public LogInPageVM(UserService userService, AppPropertyService appPropertyService, AppUtilityServices appUtilityService)
            : base()
        {
            this._appPropertyService = appPropertyService;
            this._userService = userService;
            // MinimizeToSystemTrey is set to false for the duration of LoginWithIMS and then to
            // true, whatever it held before the command ran. The string parameter goes to the
            // login call unchanged.
            this._iMSLoginCmd = new DelegateCommand<String>((string o) =>
                {
                    this._appPropertyService.MinimizeToSystemTrey = false;
                    userService.LoginWithIMS(o);
                    this._appPropertyService.MinimizeToSystemTrey = true;
                });
            this._appPropertyService.PropertyChanged += PropertyUpdated;
        }

        public ICommand IMSLoginCmd { get { return _iMSLoginCmd; } }

        #region Properties
        public bool FBEnabled
        {
            get
            {
                return _appPropertyService.FBEnabled;
            }
        }

        #endregion

        #region Property Updates
        void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            // Only FBEnabled and AutoLogin fall through to Notify, and other names from the
            // service are dropped. A new service-backed property needs its name added here before
            // its bindings will refresh.
            switch (e.PropertyName)
            {
                case "FBEnabled":
                case "AutoLogin":
                    Notify(e.PropertyName);
                    break;
            }
        }
        public bool AutoLogin
        {
            get
            {
                return _appPropertyService.AutoLogin;
            }
        }
        #endregion
    }
}
