using System;
using System.Windows;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.UI.Localization;
using System.Net;

namespace Adobe.Libraries.Models.Services.Impl
{
    /// <summary>
    /// Handles data input from the server, and feeds the UI.
    /// </summary>
    public class MessageBarService
    {
        //Define the callback Delegate type
        public delegate void CallbackDelegate<ErrorItem>(MessageAvailableEventArgs<ErrorItem> data, MessageBarEventHandler<ErrorItem> h);
        /// <summary>
        /// A parameterless delegate, used to call the logout notice on the UI thread.
        /// </summary>
        public delegate void CallbackDelegate();

        
        /// <summary>
        /// Serialises the banner set and unset calls. CloseBanner, SetPanelError and the logout
        /// path do not take this lock.
        /// </summary>
        private readonly object syncLock = new object();
        #region singleton instance
        private static volatile MessageBarService _instance;
        private static object _syncRoot = new Object();
        private void Callback(MessageAvailableEventArgs<Adobe.Libraries.UI.Models.ErrorItem> data, MessageBarEventHandler<Adobe.Libraries.UI.Models.ErrorItem> h)
        {
            if (h != null)
                h(data);
        }
        public event MessageBarEventHandler<Adobe.Libraries.UI.Models.ErrorItem> DataAvailable;
        /// <summary>
        /// Event that gets raised when there is new data available
        /// </summary>
        protected void OnDataAvailable(Adobe.Libraries.Models.Services.Impl.MessageAvailableEventArgs<Adobe.Libraries.UI.Models.ErrorItem> e)
        {
            var h = DataAvailable;
            CallbackDelegate<Adobe.Libraries.UI.Models.ErrorItem> callback=this.Callback;
            if(Application.Current!=null)
            {
                // BeginInvoke does not wait, so a caller holding syncLock never waits on the UI
                // thread. With no Application the event is dropped without any message.
                Application.Current.Dispatcher.BeginInvoke(callback, new object[] { e, h }); //make sure all the event handlers are called on the UI thread to prevent threading issues
            }
        }
        /// <summary>
        /// Raises the event on the calling thread. Callers must already be on the UI thread if
        /// their handlers touch UI.
        /// </summary>
        protected void OnDataAvailableSync(Adobe.Libraries.Models.Services.Impl.MessageAvailableEventArgs<Adobe.Libraries.UI.Models.ErrorItem> e)
        {
            var h = DataAvailable;
            if (h != null)
                h(e);
        }

        /// <summary>thread safe singleton instance</summary>
        public static MessageBarService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new MessageBarService();
                    }
                }
                return _instance;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Once set by SetBannerNotificationMessage, this blocks all later error and notification
        /// banners until CloseBanner resets it.
        /// </summary>
        private bool SuppressFurtherNotifications = false;
        private bool _logoutDialogIsVisible = false;

        public MessageBarService()
        {
        }

        #endregion

        

        /// <summary>
        /// Unset banner error by setting error message data to ""
        /// and sending an event to any listeners that there is new data
        /// available.
        /// </summary>
        public void UnsetBannerError()
        {
            lock (syncLock)
            {
                ErrorItem errorItem = new ErrorItem();
                errorItem.IsBannerErrorVisible = false;
                errorItem.BannerErrorMessage = "";

                var args = new MessageAvailableEventArgs<ErrorItem>(true);
                args.DataItems = errorItem;
                OnDataAvailable(args);
            }
        }

        /// <summary>
        /// Sends an empty ErrorItem, which clears every banner field at once, and lifts the
        /// suppression.
        /// </summary>
        public void CloseBanner()
        {
            SuppressFurtherNotifications = false;
            ErrorItem errorItem = new ErrorItem();

            var args = new MessageAvailableEventArgs<ErrorItem>(true);
            args.DataItems = errorItem;
            OnDataAvailable(args);

            AppPropertyService.Instance.ShowUpdateBanner = false;
        }

        /// <summary>
        /// Unset banner notification message by setting its data to ""
        /// and sending an event to any listeners that there is new data
        /// available.
        /// </summary>
        public void UnsetBannerNotificationMessage()
        {
            lock (syncLock)
            {
                ErrorItem errorItem = new ErrorItem();
                errorItem.IsBannerNotificationMessageVisible = false;
                errorItem.BannerNotificationMessage = "";

                var args = new MessageAvailableEventArgs<ErrorItem>(true);
                args.DataItems = errorItem;
                OnDataAvailable(args);
            }
        }

        /// <summary>
        /// Set error banner by sending the error message data and sending an event to
        /// listeners that they have data available.
        /// </summary>
        /// <param name="message">error ressage to be displayed</param>
        public void SetBannerError(string message, double bannerDisplayTimeInMS = 4000)
        {
            lock (syncLock)
            {
                if (!SuppressFurtherNotifications)
                {
                    ErrorItem errorItem = new ErrorItem();
                    errorItem.BannerErrorMessage = message;
                    errorItem.IsBannerErrorVisible = true;
                    errorItem.BannerDisplayTimeInMS = bannerDisplayTimeInMS;

                    // Error banners are in-app banners, not immediate system tray notifications.
                    var args = new MessageAvailableEventArgs<ErrorItem>(true);
                    args.DataItems = errorItem;
                    OnDataAvailable(args);
                }
            }
        }
        /// <summary>
        /// Set notification banner by sending the message data and sending an event to
        /// listeners that they have data available.
        /// </summary>
        /// <param name="message">message to be displayed</param>
        public void SetBannerNotificationMessage(string message, bool showImmediate=	false, double bannerDisplayTimeInMS = 4000,  bool suppressFurtherNotifications = false)
        {
            lock (syncLock)
            {
                if (!SuppressFurtherNotifications)
                {
                    ErrorItem errorItem = new ErrorItem();
                    errorItem.BannerNotificationMessage = message;
                    errorItem.IsBannerNotificationMessageVisible = true;
                    errorItem.BannerDisplayTimeInMS = bannerDisplayTimeInMS;
					// The caller's value is applied here, so a message sent with true becomes the
					// last one shown until CloseBanner is called.
					SuppressFurtherNotifications =	suppressFurtherNotifications;
					
                    //when showImmediate=true, then it's the system tray notification
                    var args = new MessageAvailableEventArgs<ErrorItem>(true, showImmediate);
                    args.DataItems = errorItem;
                    OnDataAvailable(args);
                }
            }
        }

        /// <summary>
        /// Set panel error to the specified on/off state
        /// </summary>
        /// <param name="OnOffFlag">On/Off</param>
        public void SetPanelError(bool OnOffFlag)
        {
            ErrorItem errorItem = new ErrorItem();
            errorItem.IsPanelErrorVisible = OnOffFlag;

            var args = new MessageAvailableEventArgs<ErrorItem>(false);
            args.DataItems = errorItem;
            OnDataAvailableSync(args);
        }

        /// <summary>
        /// Handles HTTP (HTTPErrors) int errors returned from WebAPI calls.
        /// </summary>        
        /// <param name="statusCode">HTTP status code</param>
        public void HandleHTTPError(HttpStatusCode statusCode)
        {
            // A code of 0 means no HTTP response was received. Codes of 500 and above are server
            // errors, and 401 means this session has been signed out.
            int code = (int)statusCode;
            if (code == 0)
            {
                //No network or other communications error happened. (as opposed to this value being 0 because nothing is set)
                SetBannerError(Strings.NoInternetError);                                        
            }
            else if (code >= (int)HttpStatusCode.InternalServerError)
            {
                SetBannerError(Strings.ServerError);
            }
            else if (code == (int)HttpStatusCode.Unauthorized)
            {
                // This guard blocks a second logout notice while one is being shown. That works
                // because Dispatcher.Invoke blocks until ShowMessage returns.
                if (!_logoutDialogIsVisible)
                {
                    _logoutDialogIsVisible = true;


                    AppPropertyService.Instance.MultipleLogin = true;

                    CallbackDelegate theCallback = this.Callback;
                    // The notice's Callback sets this to false, and the user's own value is set
                    // again after the notice, once the dialog closes.
                    bool minimizeToSystemTrey = AppPropertyService.Instance.MinimizeToSystemTrey;
                    AppPropertyService.Instance.MinimizeToSystemTrey = true;
                    if (Application.Current != null)
                    {
                        Application.Current.Dispatcher.Invoke(theCallback); //make sure all the event handlers are called on the UI thread to prevent threading issues
                    }
                    AppPropertyService.Instance.MinimizeToSystemTrey = minimizeToSystemTrey;
                    _logoutDialogIsVisible = false;
                }
            }
            else
            {
                //unexpected error, unset banner error to not confuse the user
                UnsetBannerError();
            }
        }

        private void Callback()
        {
            AppPropertyService.Instance.MinimizeToSystemTrey = false;
            // User logged out elsewhere
            UserInteractionService.Instance.
                ShowMessage(Strings.SystemTrayNotificationAppName,
                            Strings.AutoLogout);
        }
    }
}
