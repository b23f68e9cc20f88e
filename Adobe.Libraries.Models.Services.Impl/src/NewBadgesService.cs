/*
 * Converts badge data from the web model into UI badge items and delivers them to DataAvailable
 * subscribers on the WPF dispatcher thread. It also runs the share-badge flow in a browser window.
 * ShareBadgeOnFBWall opens a WindowService on the feed dialog URL, and WebBrowser_Navigated
 * watches for the redirect back to the IMS endpoint to record success or cancel and close the
 * window. The _windowService field is shared by these two methods and is set only while a share is
 * in progress.
 */
using System;
using System.ComponentModel;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.UI.Localization;
using System.Windows;
using Adobe.Libraries.WebModel;
using System.Collections.Generic;

namespace Adobe.Libraries.Models.Services.Impl
{
    /// <summary>
    /// Keeps track of new badges for today only
    /// </summary>
    public class NewBadgesService
    {
        //Define the callback Delegate type
        public delegate void CallbackDelegate<BadgeInfoItem>(DataAvailableEventArgs<BadgeInfoItem> data, DataAvailableEventHandler<BadgeInfoItem> h);

        #region singleton instance
        private static volatile NewBadgesService _instance;
        private static object _syncRoot = new Object();

        /// <summary>
        /// Runs on the UI thread. h is the subscriber list captured when the event was raised, and
        /// a null h means nobody was subscribed.
        /// </summary>
        private void Callback(DataAvailableEventArgs<BadgeInfoItem> data, DataAvailableEventHandler<BadgeInfoItem> h)
        {
            if (h != null)
                h(data);
        }
        public event DataAvailableEventHandler<BadgeInfoItem> DataAvailable;
        /// <summary>
        /// Event that gets raised when there is new data available
        /// </summary>
        protected void OnDataAvailable(DataAvailableEventArgs<BadgeInfoItem> e)
        {
            // Copy to a temporary variable to be thread-safe.
            var h = DataAvailable;
            // Dispatcher.Invoke is synchronous, so the calling thread waits until every handler
            // has run on the UI thread.
            CallbackDelegate<BadgeInfoItem> theCallback = this.Callback;
            Application.Current.Dispatcher.Invoke(theCallback, new object[] { e, h }); //make sure all the event handlers are called on the UI thread to prevent threading issues
        }

        /// <summary>thread safe singleton instance</summary>
        public static NewBadgesService Instance
        {
            // Double-checked locking: the volatile field is tested once without the lock and once
            // inside it, so concurrent first calls create only one instance.
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new NewBadgesService();
                    }
                }
                return _instance;
            }
        }
        #endregion

        private readonly object syncLock = new object();

        #region Constructor
        private NewBadgesService()
        {

        }
        #endregion


        /// <summary>
        /// Each BadgeInfo becomes one BadgeInfoItem carrying its description, icon URL, level and
        /// name, in input order. An empty list still raises the event, with no items.
        /// </summary>
        public void SetNewBadges(List<BadgeInfo> badges)
        {
            List<Adobe.Libraries.UI.Models.BadgeInfoItem> items = new List<Adobe.Libraries.UI.Models.BadgeInfoItem>();
            foreach(BadgeInfo badgeInfo in badges)
            {

                // The constructor arguments are placeholders; the four assignments below overwrite
                // description, image URL, level and name.
                Adobe.Libraries.UI.Models.BadgeInfoItem badge = new Adobe.Libraries.UI.Models.BadgeInfoItem("", "", "" ,0,true);
                badge.BadgeDescription = badgeInfo.Description;
                badge.BadgeImageUrl = badgeInfo.IconUrl;
                badge.BadgeLevel = badgeInfo.Level;
                badge.BadgeName = badgeInfo.Name;
                items.Add(badge);
            }

            var args = new DataAvailableEventArgs<Adobe.Libraries.UI.Models.BadgeInfoItem>(true);
            args.DataItems = items;
            OnDataAvailable(args);
        }

        /// <summary>
        /// Returns the status that the navigation handler stored, read after ShowWindow returns.
        /// Only the picture URL is URL-encoded; the description is formatted from the badge's name
        /// and level.
        /// </summary>
        public bool ShareBadgeOnFBWall(Adobe.Libraries.UI.Models.BadgeInfoItem badge)
        {
            _windowService = new WindowService(WebBrowser_Navigating, WebBrowser_Navigated, null, null);
            _windowService.SetWindowTitle(Strings.ShareBadgeOnFacebook);
            Uri fbURL = new Uri(URLFacebookPost +
            "?display=popup" +
            "&app_id=" + AppEnvironment.FBAppId +
            "&link=" + "http://www.vendor.example/products/playpanel.html" +
            "&redirect_uri=" + AppEnvironment.IMSEnvEndpoint +
            "&picture=" + System.Web.HttpUtility.UrlEncode(badge.BadgeImageUrl) +
            "&description=" + string.Format(Strings.ShareBadgeFacebookCaption, badge.BadgeName, badge.BadgeLevel) + " " + Strings.ShareBadgeFacebookDescription);
            _windowService.Navigate(fbURL);
            _windowService.ShowWindow();
            bool status =_windowService.GetStatus();
            _windowService = null;
            return status;
        }
        /// <summary>
        /// Set only for the duration of ShareBadgeOnFBWall, and used by WebBrowser_Navigated to
        /// record the result and close the window.
        /// </summary>
        WindowService _windowService;
        const string URLFacebook = "https://www.facebook.com/";
        static string URLFacebookPost { get { return AppEnvironment.FacebookEndPoint + "dialog/feed"; } }
        /// <summary>
        /// Appended to the IMS endpoint, these two suffixes identify the redirect for a shared post
        /// and the redirect for a cancelled dialog.
        /// </summary>
        const string URLIMSBadgeSharedPath = "?post_id";
        const string URLIMSBadgeNotSharedPath = "#_=_";
        private void WebBrowser_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {

        }
        /// <summary>
        /// Success is a prefix match on the endpoint plus "?post_id", and cancel is an exact match
        /// on the endpoint plus "#_=_". Any other URL leaves the window open and the status
        /// unchanged.
        /// </summary>
        private void WebBrowser_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            if (e.Url.ToString().StartsWith(AppEnvironment.IMSEnvEndpoint + URLIMSBadgeSharedPath))
            {
                AppUtilityServices.Instance.TrackUIEvent("badgeShare", "success");
                _windowService.SetStatus(true);
                _windowService.CloseWindow();
            }
            else if (e.Url.ToString().Equals(AppEnvironment.IMSEnvEndpoint + URLIMSBadgeNotSharedPath))
            {
                AppUtilityServices.Instance.TrackUIEvent("badgeShare", "cancel");
                _windowService.SetStatus(false); 
                _windowService.CloseWindow();
            }
        }

       


    }
}
