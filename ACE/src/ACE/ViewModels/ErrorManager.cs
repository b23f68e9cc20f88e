/*
 * Holds the state of the app's error and notification banners and exposes it through
 * INotifyPropertyChanged so views can bind to the message text and visibility flags. Callers go
 * through the shared Instance. The two Set methods first fire every registered close handler, then
 * register the new handler and show the message. The Unset methods drop all handlers and hide the
 * banner. Both run under one per-instance lock, and setting is skipped while
 * SuppressFurtherNotifications is true. HandleHTTPError maps a status code to a banner, a forced
 * logout with a modal message, or clearing the error banner.
 */
using System;
using System.Net;
using System.Windows;
using Adobe.Libraries.UI.Localization;

using System.ComponentModel;
using ACE;
using ACE.Views;

namespace ACE.ViewModels
{
    class ErrorManager : INotifyPropertyChanged
    {

        /**
          * INotifyPropertyChanged event
          */
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Close callback shape shared by both banner events; it matches EventHandler.
        /// </summary>
        public delegate void BannerMessageClose(object sender, EventArgs e);

        public event BannerMessageClose bannerErrorMessageClose;
        public event BannerMessageClose bannerNotificationMessageClose;

        /// <summary>
        /// Invokes every subscriber of both close events, so a call from either Set method also
        /// fires the other banner's handlers. The e argument is passed through unchanged, even when
        /// it is null.
        /// </summary>
        public void OnChanged(EventArgs e)
        {
            if (bannerErrorMessageClose != null) bannerErrorMessageClose(this, e);
            if (bannerNotificationMessageClose != null) bannerNotificationMessageClose(this, e);
        }


        private string _bannerErrorMessage;
        private string _bannerNotificationMessage;

        private bool _isPanelErrorVisible;

        private bool _suppressFurtherNotifications;

        /// <summary>
        /// Static lock used only when the singleton is created; banner state is guarded by syncLock
        /// instead.
        /// </summary>
        private static object _syncRoot = new Object();

        private readonly object syncLock = new object();

        /// <summary>
        /// Stays true while the 401 logout dialog is open, so a repeated 401 does not start a
        /// second logout.
        /// </summary>
        private bool _logoutDialogIsVisible;

        /// <summary>
        /// Marked volatile so the unlocked first check in Instance cannot see a partly constructed
        /// object.
        /// </summary>
        private static volatile ErrorManager _instance;

        /// <summary>
        /// Starts with both banners hidden and an empty error text; the notification text stays
        /// null until it is first set.
        /// </summary>
        public ErrorManager()
        {
            this.BannerErrorMessage = "";
            this.IsBannerErrorVisible = false;
            this.IsPanelErrorVisible = false;
            this.IsBannerNotificationMessageVisible = false;
        }

        public static ErrorManager Instance
        {
            get
            {
                // Double-checked: the outer test skips the lock once the instance exists. The
                // inner test stops two threads that both passed the outer test from each creating
                // an instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new ErrorManager();
                        } // if
                    } // lock
                } // if
                return _instance;
            } // get
        } // Instance

        /// <summary>
        /// Auto-property setters raise no change event, so the Set and Unset methods call
        /// OnPropertyChanged for this name themselves.
        /// </summary>
        public bool IsBannerErrorVisible { get; private set; }


        public bool IsBannerNotificationMessageVisible
        {
            get;
            private set;
        }

        public string BannerErrorMessage
        {
            get
            {
                return this._bannerErrorMessage;
            }
            private set
            {
                this._bannerErrorMessage = value;
                OnPropertyChanged("BannerErrorMessage");
            }
        }

        public string BannerNotificationMessage
        {
            get
            {
                return this._bannerNotificationMessage;
            }
            private set
            {
                this._bannerNotificationMessage = value;
                OnPropertyChanged("BannerNotificationMessage");
            }
        }

        /// <summary>
        /// Default close handler passed by HandleHTTPError; when OnChanged fires it, the error
        /// banner is hidden and its handlers are dropped.
        /// </summary>
        private void OnErrorMessageClosed(object sender, EventArgs e)
        {
            Instance.UnsetBannerError();
         
        }

        public void SetBannerError(string message, BannerMessageClose bannerMessageCloseHandler)
        {
            lock (this.syncLock)
            {
                // Returns before touching any state, so while suppression is on, the current
                // banner and its handlers stay as they are.
                if (this.SuppressFurtherNotifications)
                {
                    return;
                }
                // clear current existing closehandler
                OnChanged(null);
                // Added after OnChanged so this same call does not fire the new handler. C# locks
                // are reentrant, so a fired handler that calls UnsetBannerError on this thread
                // does not deadlock.
                this.bannerErrorMessageClose += bannerMessageCloseHandler;
                this.BannerErrorMessage = message;
                this.IsBannerErrorVisible = true;
                OnPropertyChanged("IsBannerErrorVisible");
            }
        }
        public void UnsetBannerError()
        {
            lock (this.syncLock)
            {
                // Assigning null removes every subscriber at once, not only the one passed to
                // SetBannerError.
                this.bannerErrorMessageClose = null;
                this.IsBannerErrorVisible = false;
                this.BannerErrorMessage = "";
                OnPropertyChanged("IsBannerErrorVisible");
            }
        }
        public void SetBannerNotificationMessage(string message, BannerMessageClose bannerMessageCloseHandler)
        {
            lock (this.syncLock)
            {
                if (this.SuppressFurtherNotifications)
                {
                    return;
               }
                // clear all existing closehandler
                OnChanged(null);
                this.bannerNotificationMessageClose += bannerMessageCloseHandler;
                this.BannerNotificationMessage = message;
                this.IsBannerNotificationMessageVisible = true;
                OnPropertyChanged("IsBannerNotificationMessageVisible");

            }
        }
        public void UnsetBannerNotificationMessage()
        {
            lock (this.syncLock)
            {
                // Drops every notification close handler at once.
                this.bannerNotificationMessageClose = null;
                this.IsBannerNotificationMessageVisible = false;
                this.BannerNotificationMessage = "";
                OnPropertyChanged("IsBannerNotificationMessageVisible");
            }
        }
        public bool IsPanelErrorVisible
        {
            get
            {
                return this._isPanelErrorVisible;
            }
            set
            {
                this._isPanelErrorVisible = value;
                OnPropertyChanged("IsPanelErrorVisible");
            }
        }

        /// <summary>
        /// Raises no PropertyChanged. Only the two Set methods check it; the Unset methods and
        /// IsPanelErrorVisible still act while it is true.
        /// </summary>
        public bool SuppressFurtherNotifications
        {
            get
            {
                return this._suppressFurtherNotifications;
            }
            set
            {
                this._suppressFurtherNotifications = value;
            }
        }

        private void OnPropertyChanged(string name)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // a null handler.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public void HandleHTTPError(HttpStatusCode statusCode)
        {
            // Switching on the int value lets raw code 0 and the range at or above 500 be handled.
            // For example, 503 reaches default and shows ServerError, while 404 reaches default
            // and clears the error banner.
            switch ((int)statusCode)
            {
                case 0: //no response from the server
                    {
                        SetBannerError(Adobe.Libraries.UI.Localization.Strings.NoInternetError, OnErrorMessageClosed);
                        break;
                    }
                case 401: // Unauthorized -  User intervention required
                    {

                        // While the modal message box below is open, a nested 401 on this thread
                        // sees the flag set and skips the logout.
                        if (!_logoutDialogIsVisible)
                        {
                            _logoutDialogIsVisible = true;

                            ApplicationManager.Instance.OnLogout();
                            ((MainWindow)Application.Current.MainWindow).DoOnLogout();
                            ((MainWindow)Application.Current.MainWindow).ShouldMinimizeToSystemTray = false;
                            // Blocks until dismissed. Tray minimizing is off during this time and
                            // is turned back on afterwards only if a main window still exists.
                            MessageBox.Show(Adobe.Libraries.UI.Localization.Strings.AutoLogout);
                            if (Application.Current.MainWindow != null)
                            {
                                ((MainWindow)Application.Current.MainWindow).ShouldMinimizeToSystemTray = true;
                            }
                            _logoutDialogIsVisible = false;
                        }
                        break;
                    }
                default:
                    {
                        if ((int)statusCode >= 500) // Server Error
                        {
                            // don't set the suppress here, to allow subsequent requests to trigger error again
                            SetBannerError(Adobe.Libraries.UI.Localization.Strings.ServerError, OnErrorMessageClosed);
                        }
                        else
                        {
                            // Any other code below 500, such as 200 or 404, clears the error
                            // banner, while the notification banner is left alone.
                            UnsetBannerError();
                        }
                        break;
                    }
            }

        }
    }
}
