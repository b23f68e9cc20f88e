using Adobe.Libraries.WebAPI;
using ACE_utils;
using System;
using System.Windows;

namespace Adobe.Libraries.Models.Services.Impl
{
    /// <summary>
    /// To pop up a new popup login window
    /// </summary>
    public class WindowService
    {
        /// <summary>
        /// Delegates to transfer control of webbrowser events via customized objects
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void WebBrowserNavigating(System.Object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e);
        public delegate void WebBrowserNavigated(Object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e);
        public delegate void WebBrowserDocumentCompleted(Object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e);
        public delegate void WebBrowserClosed(Object sender, EventArgs e);

        private BrowserWindow _browserWindow;

        /// <summary>
        /// Setting up delegates for attaching to webbrowser control events
        /// </summary>
        /// <param name="webBrowserNavigating"></param>
        /// <param name="webBrowserNavigated"></param>
        /// <param name="webBrowserDocumentCompleted"></param>
        /// <param name="webBrowserClosed"></param>
        public WindowService(WebBrowserNavigating webBrowserNavigating = null,
                            WebBrowserNavigated webBrowserNavigated = null,
                            WebBrowserDocumentCompleted webBrowserDocumentCompleted = null,
                            WebBrowserClosed webBrowserClosed = null)
        {
            CreateLoginWindow();
            // Each callback is optional. The window is created first because the handlers attach
            // to its browser control and to its Closed event.
            _browserWindow.WebBrowserWindow.Navigating += webBrowserNavigating == null ? null : new System.Windows.Forms.WebBrowserNavigatingEventHandler(webBrowserNavigating);
            _browserWindow.WebBrowserWindow.Navigated += webBrowserNavigated == null ? null : new System.Windows.Forms.WebBrowserNavigatedEventHandler(webBrowserNavigated);
            _browserWindow.WebBrowserWindow.DocumentCompleted += webBrowserDocumentCompleted == null ? null : new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(webBrowserDocumentCompleted);
            _browserWindow.Closed += webBrowserClosed == null ? null : new EventHandler(webBrowserClosed);
        }

        /// <summary>
        /// Create new login window
        /// </summary>
        public void CreateLoginWindow()
        {
            _browserWindow = new BrowserWindow();
            _browserWindow.WebBrowserWindow.IsWebBrowserContextMenuEnabled = false;
            _browserWindow.WebBrowserWindow.AllowWebBrowserDrop = false;
            _browserWindow.WebBrowserWindow.ScriptErrorsSuppressed = true;
            // Lets the browser close this window when its page closes itself.
            _browserWindow.WebBrowserWindow.setRootWindow(_browserWindow);

            // Centres the pop-up over the main window. For example, a 1000-wide main window at
            // Left 100 with a 400-wide pop-up gives Left 100 + (1000 - 400) / 2 = 400. Without a
            // main window the default position is kept.
            if (AppPropertyService.Instance.AppWindow != null)
            {
                _browserWindow.Left = AppPropertyService.Instance.AppWindow.Left + (AppPropertyService.Instance.AppWindow.Width - _browserWindow.Width)/2;
                _browserWindow.Top = AppPropertyService.Instance.AppWindow.Top + (AppPropertyService.Instance.AppWindow.Height - _browserWindow.Height)/2;
            }

            // The cookie setting is applied only once per process. The flag is static and cleared
            // whether or not the call succeeded, so later windows never retry.
            if (SuppressCookieBehaviour)
            {
                Boolean success = WebBrowserConfig.SuppressCookieBehaviour();
                SuppressCookieBehaviour = false;
            }
        }

        public static bool SuppressCookieBehaviour = true;

        /// <summary>
        /// Sets a titile for the login popup window
        /// </summary>
        /// <param name="title"></param>
        public void SetWindowTitle(String title)
        {
            _browserWindow.Title = title;
        }

        /// <summary>
        /// Navigates to a specified url
        /// </summary>
        /// <param name="url"></param>
        public void Navigate(Uri url)
        {
            _browserWindow.WebBrowserWindow.Navigate(url);
        }

        /// <summary>
        /// Loads and shows webbrowser window as a popup window
        /// </summary>
        public void ShowWindow()
        {
            // Modal: this blocks the caller until the window closes, and the browser events are
            // raised during that time.
            _browserWindow.ShowDialog();
        }

        /// <summary>
        /// Set's the webbrowser window status
        /// </summary>
        /// <param name="status"></param>
        public void SetStatus(Boolean status)
        {
            _browserWindow.Status = status;
        }

        /// <summary>
        /// Gets the webbrowser window status
        /// </summary>
        public Boolean GetStatus()
        {
            return _browserWindow.Status;
        }

        /// <summary>
        /// Set's the login popup window to a specified height
        /// </summary>
        /// <param name="height"></param>
        public void SetHeight(Double height)
        {
            _browserWindow.Height = height;
        }

        /// <summary>
        /// Closes the webbrowser window
        /// </summary>
        public void CloseWindow()
        {
            _browserWindow.Close();
        }

        /// <summary>
        /// Returns the webbrowser's host name
        /// </summary>
        public String GetURLAuthority()
        {
            // Url is null before the first navigation completes, so this throws if called too
            // early.
            return _browserWindow.WebBrowserWindow.Url.Authority;
        }

        /// <summary>
        /// Returns the webbrowser's actual host name without query parameters
        /// </summary>
        public String GetURLAbsolutePath()
        {
            return _browserWindow.WebBrowserWindow.Url.AbsolutePath;
        }

        /// <summary>
        /// Parses the document that is loaded in the webbrowser window
        /// </summary>
        public System.Windows.Forms.HtmlElementCollection ParseDocumentElements()
        {
            // Document is null until a page has loaded, so call this after DocumentCompleted.
            return _browserWindow.WebBrowserWindow.Document.All;
        }
    }
}
