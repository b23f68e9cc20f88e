/*
 * Backs the feedback panel: it sends feedback text, email and rating through the app utility
 * service, opens browser links, and exposes the FBEnabled flag. Change events from the property
 * service are filtered so that only FBEnabled is re-announced.
 */
namespace Adobe.Libraries.UI.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;
    using Adobe.Libraries.Models.Services.Impl;
    using Adobe.Libraries.UI.Framework;
    using Adobe.Libraries.UI.Shared;

    /// <summary>
    /// Feedback Panel View Model
    /// </summary>
    public class FeedbackPanelVM : BaseViewModel
    {
        #region Commands
        public DelegateCommand<object> FeedbackCmd;
        public DelegateCommand<String> _openBrowserCmd;
        #endregion

        #region Services

        private AppPropertyService _appPropertyService;

        #endregion

        /// <summary>
        /// Initializes a new instance of the FeedbackPanelVM class.
        /// </summary>
        /// <param name="appUtilityService">App utility service object</param>
        /// <param name="appPropertyService">Application property service instance</param>
        public FeedbackPanelVM(AppUtilityServices appUtilityService, AppPropertyService appPropertyService)
            : base()
        {
            this._appPropertyService = appPropertyService;
            this._appPropertyService.PropertyChanged += PropertyUpdated;

            // The parameter must be a three-input CommandInfo, where Input1 is the feedback,
            // Input2 the email and Input3 the rating. Any other parameter type does nothing.
            // Because of the as casts, an input that isn't a string reaches AppFeedback as null.
            FeedbackCmd = new DelegateCommand<Object>((object o) =>
            {
                var commandInfo = o as CommandInfo<Object, Object, Object>;
                if (commandInfo != null)
                {
                    var feedback = commandInfo.Input1 as string;
                    var email = commandInfo.Input2 as string;
                    var rating = commandInfo.Input3 as string;
                    appUtilityService.AppFeedback(feedback, email, rating);
                }
            });
            _openBrowserCmd = new DelegateCommand<string>((string o) => appUtilityService.OpenBrowser(o, false));
        }

        void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            // Other property names from the service are dropped, since FBEnabled is the only
            // service-backed property here.
            switch (e.PropertyName)
            {
                case "FBEnabled":
                    Notify(e.PropertyName);
                    break;
            }
        }



        #region Properties

        public bool FBEnabled
        {
            get
            {
                return AppPropertyService.Instance.FBEnabled;
            }
        }

        #endregion

        /// <summary>
        /// FeedbackCmd is exposed only as a public field, while the browser command gets this
        /// ICommand property. _openBrowserCmd passes its string on unchanged, with false as the
        /// second argument.
        /// </summary>
        public ICommand OpenBrowserCmd { get { return _openBrowserCmd; } }
    }
}
