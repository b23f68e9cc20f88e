/*
 * Hosts an embedded Windows Forms browser used for sign-in, sign-out and sharing a game link, and
 * decides what happened by watching where it navigates. A caller creates the window centred on a
 * given rectangle, then calls one of the login, logout or share methods; each sets the title and
 * navigates to a built address. WebBrowser_Navigated matches each new address against known
 * prefixes, writes the token and user id to the SessionManager and User singletons, records UI
 * events and closes the window when a flow ends. KeepLoggedIn is filled from the login page's
 * persistence checkbox by a click hook installed after that page loads.
 */
using System;
using System.Windows;

using Adobe.Libraries.UI.Localization;

using ACE.Core;
using ACE.ViewModels;

namespace ACE.Views
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow : Window
    {
        /// <summary>
        /// Written when the hooked login button is clicked: true only if the page's persistence
        /// checkbox then reports Checked as "True".
        /// </summary>
        public bool KeepLoggedIn = false;
        private const string permissions = "user_birthday, user_location, email";
        private const string URLFacebookAuthority = "www.facebook.com";
        private const string URLFacebook = "https://www.facebook.com/";
        private const string FacebookLoginPath = "/login.php";
        private const string URLFacebookPost = "https://www.facebook.com/dialog/feed";
        private const string URLFacebookLoginAttempt = "https://www.facebook.com/login.php?login_attempt";
        private const string URLFacebookCreateAccount = "https://www.facebook.com/r.php?";
        /// <summary>
        /// Suffixes of the IMS endpoint that the share dialog redirects to; the first marks a
        /// completed share and the second a cancelled one.
        /// </summary>
        private const string URLIMSGameSharedPath = "?post_id";
        private const string URLIMSGameNotSharedPath = "#_=_";


        public LoginWindow(double pLeft, double pTop, double pWidth, double pHeight, bool suppressCookieBehaviour)
        {
            InitializeComponent();

            loginWebBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(WebBrowser_Navigating);
            loginWebBrowser.Navigated += WebBrowser_Navigated;
            // The context menu and drag-and-drop are turned off, and script errors are suppressed,
            // so page script faults raise no dialogs.
            loginWebBrowser.IsWebBrowserContextMenuEnabled = false;
            loginWebBrowser.AllowWebBrowserDrop = false;
            loginWebBrowser.ScriptErrorsSuppressed = true;
            loginWebBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
            loginWebBrowser.setRootWindow(this);

            // Centres the window on the caller's rectangle; for example, pLeft 100, pWidth 800 and
            // Width 500 give Left 100 + 150 = 250.
            this.Left = pLeft + (pWidth - this.Width) / 2;
            this.Top = pTop + (pHeight - this.Height) / 2;

            // Cookie handling is changed only when the caller asks for it, and this happens before
            // any of the navigation methods can run.
            if (suppressCookieBehaviour)
            {
                ACE_utils.WebBrowserConfig.SuppressCookieBehaviour();
            }
        }

        public void loginWithFB()
        {
            this.Title = Strings.FBSignIn;
            // The locale joins culture parts with an underscore, so en-US becomes en_US. The
            // sign-in result is read back in WebBrowser_Navigated when the browser reaches a
            // login-completion address.
            Uri url = new Uri(AppEnvironment.IMSEnvEndpoint + Constants.ResourceIMSAuthorize +
                              "?client_id=" + AppEnvironment.IMSClientId + 
                              "&scope=facebook,openid&locale=" + Strings.Culture.Name.Replace("-", "_") + 
                              "&redirect_uri=" + Constants.UrlAuthLoginFB);
            loginWebBrowser.Navigate(url);
        }

        public void loginWithAdobeID()
        {
            this.Title = Strings.AISignIn;
            // Same request as loginWithFB, differing only in title, scope and redirect address.
            Uri url = new Uri(AppEnvironment.IMSEnvEndpoint + Constants.ResourceIMSAuthorize +
                              "?client_id=" + AppEnvironment.IMSClientId +
                              "&scope=AdobeID,openid&locale=" + Strings.Culture.Name.Replace("-", "_") +
                              "&redirect_uri=" + Constants.UrlAuthLoginAI);
            loginWebBrowser.Navigate(url);
        }


        public void ShareOnFBWall(string gameURL)
        {
            this.Title = Strings.FacebookShareWindowTitle;
            // The link is escaped with EscapeDataString so that its own ?, & and = characters stay
            // inside the link parameter. Redirecting to the IMS endpoint lets WebBrowser_Navigated
            // use the suffix to tell a share, a cancel and a cancelled login apart.
            Uri url = new Uri("https://www.facebook.com/dialog/feed?display=popup&app_id=" + AppEnvironment.FBAppId +
                              "&redirect_uri=" + AppEnvironment.IMSEnvEndpoint + "&link=" + Uri.EscapeDataString(gameURL));
            loginWebBrowser.Navigate(url);
        }
        
        public void logoutFromIMS()
        {
            this.Title = "Logout";
            // Redirects to UrlAuthLogoutComplete, a prefix that WebBrowser_Navigated answers by
            // closing the window.
            Uri url = new Uri(AppEnvironment.IMSEnvEndpoint + Constants.ResourceIMSLogout +
                              "?client_id=" + AppEnvironment.IMSClientId +
                              "&locale=" + Strings.Culture.Name.Replace("-", "_") +
                              "&redirect_uri=" + Constants.UrlAuthLogoutComplete + 
                              "&access_token=null");
            loginWebBrowser.Navigate(url);
        }
        
        public void loginWithQQ(string appId)
        {
            this.Title = "Login with QQ";

            this.Height = 400;

            string url = "https://graph.qq.com/oauth2.0/authorize?response_type=code&client_id=" + appId + "&redirect_uri=";
        }

        private void WebBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            // Only the login page on the Facebook authority gets the hook, and only after its
            // document has fully loaded, so its elements exist.
            if (loginWebBrowser.Url.Authority == URLFacebookAuthority &&
                loginWebBrowser.Url.AbsolutePath.StartsWith(FacebookLoginPath))
            {
                FacebookLoginOptionsHook();
            }
        }

        private void WebBrowser_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
        }

        /// <summary>
        /// Scans every element by its Name attribute, keeping the persistence checkbox and
        /// attaching a click handler to the login button.
        /// </summary>
        private void FacebookLoginOptionsHook()
        {
            System.Windows.Forms.HtmlElement persistenceCheckBox = null;
            foreach (System.Windows.Forms.HtmlElement element in loginWebBrowser.Document.All)
            {
                string name = element.GetAttribute("Name");
                switch (name)
                {
                    case "cancel":
                        break;
                    case "persistent":
                        persistenceCheckBox = element;
                        break;
                    case "login":
                        var loginButton = element;
                        // The handler reads the captured variable at click time, so the checkbox
                        // is found even when it comes after the login button in document order;
                        // with no checkbox found, KeepLoggedIn keeps its value.
                        loginButton.Click += (s, a) =>
                        {
                            if (persistenceCheckBox != null)
                            {
                                var persistValue = persistenceCheckBox.GetAttribute("Checked");
                                KeepLoggedIn = (persistValue == "True");
                            }
                        };
                        break;
                }
            }
        }

        private void WebBrowser_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            // Branches are tested top to bottom and at most one runs, so an address matching
            // several prefixes is handled by the first one.
            if (e.Url.ToString().StartsWith(URLFacebookLoginAttempt))
            {
                // close the Authentication popup and notify user of wrong credentials supplied
                ApplicationManager.Instance.TrackUIEvent("loginWrongCredentials", null);
                // Records the event and sets the browser host's height to 400.
                webBrowserWin.Height = 400;
            }

            else if (e.Url.ToString().StartsWith(URLFacebookCreateAccount))
            {
                // close the Authentication popup and notify user of wrong credentials supplied
                ApplicationManager.Instance.TrackUIEvent("loginNewFBAccount", null);
                webBrowserWin.Height = 400;
            }

            // only watch for first level redirect
            else if (e.Url.ToString().StartsWith(AppEnvironment.IMSEnvEndpoint + URLIMSGameSharedPath))
            {
                ApplicationManager.Instance.TrackUIEvent("gameShare", "success");
                this.Close();
            }

            // only watch for first level redirect
            else if (e.Url.ToString().Equals(AppEnvironment.IMSEnvEndpoint + URLIMSGameNotSharedPath))
            {
                ApplicationManager.Instance.TrackUIEvent("gameShare", "cancel");
                this.Close();
            }
            // only watch for first level redirect due to IMS facebook login button bug
            else if (e.Url.ToString().Equals(AppEnvironment.IMSEnvEndpoint))
            {
                // An exact match on the bare endpoint means the share dialog returned with no
                // suffix, which is tracked as a cancelled login.
                ApplicationManager.Instance.TrackUIEvent("gameShare", "loginCancel");
                this.Close();
            }


            // Login completion
            else if (e.Url.ToString().StartsWith(Constants.UrlAuthLoginCompleteFB) ||
                     e.Url.ToString().StartsWith(Constants.UrlAuthLoginCompleteAI))
            {
                // check for success
                String[] returnValues = e.Url.Query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                // Uri.Query keeps its leading '?', so the first key arrives as "?error" and the
                // error code is read only when it is the first parameter. Example:
                // "?error=0&token=abc&userid=7" sets errorCode to "0", the token to "abc" and the
                // user id to "7".
                String errorCode = "";
                foreach (String returnValue in returnValues)
                {
                    String[] returnValuePair = returnValue.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

                    // invalid user - 3 || general exception = 2 || error != 0 --> login failed
                    if (returnValuePair[0].Equals("?error"))
                    {
                        errorCode = returnValuePair[1];
                    }

                    // Need to store loginOptions value to decide about
                    // the cookie deletion
                    else if (returnValuePair[0].Equals("token"))
                    {
                        SessionManager.Instance.Token = returnValuePair[1];
                    }

                    else if (returnValuePair[0].Equals("userid"))
                    {
                        User.Instance.Info.Id = returnValuePair[1];
                    }

                    // first time login should show a settings message on MainWindow
                    else if (returnValuePair[0].Equals("firstLogin") && returnValuePair[1].Equals("True"))
                    {
                        // show AppAnalytics dialog
                        MainWindow.Instance.IsSettingsMessageVisible = true;
                        ApplicationManager.Instance.TrackUIEvent("firstLogin", null);
                    }
                }

                // Display Invalid Username / Password
                if (errorCode.Equals("3"))
                {
                    ((MainWindow)Application.Current.MainWindow).ShouldMinimizeToSystemTray = false;
                    // Minimize-to-tray is switched off only while the modal message is shown, then
                    // switched back on.
                    MessageBox.Show(Strings.InvalidUser);
                    ((MainWindow)Application.Current.MainWindow).ShouldMinimizeToSystemTray = true;
                }

                // Authentication with IMS failed
                if (!errorCode.Equals("0"))
                {
                    // errorCode stays empty when no error parameter came back, and empty is not
                    // "0", so that case is also treated as failure and the token and user id are
                    // cleared.
                    ApplicationManager.Instance.TrackUIEvent("loginFailed", errorCode);
                    SessionManager.Instance.Token = null;
                    User.Instance.Info.Id = null;
                }

                // The window closes after every login completion, whether it succeeded or not.
                this.Close();
            }

            // Logout
            else if (e.Url.ToString().StartsWith(Constants.UrlAuthLogoutCompleteFB))
            {
                // This prefix is tested before UrlAuthLogoutComplete, so an address matching both
                // clears the session here.
                SessionManager.Instance.Token = null;
                User.Instance.Info.Id = null;
                this.Close();
            }

            else if (e.Url.ToString().StartsWith(Constants.UrlAuthLogoutComplete))
            {
                // A plain logout completion only closes the window and leaves the token and user
                // id untouched.
                this.Close();
            }
        }
    }
}
