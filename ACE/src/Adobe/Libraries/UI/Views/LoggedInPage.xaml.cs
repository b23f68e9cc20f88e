/*
 * Code-behind for the signed-in view. It switches among five child panels (home, friends,
 * settings, game detail and game search) by toggling visibility, and it keeps the search bar and
 * tab buttons in step with them. The field currentPage records which tab or search view is active;
 * BrowseBack and the search-box handler both read it. Keystrokes in the search box run a search on
 * Enter, reset results when the text is emptied, or restart a 500 ms timer whose expiry asks the
 * view model for suggestions on the UI thread. The fields searchStr and inSearch carry search
 * state between these handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Adobe.Libraries.UI.Framework;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.UI.ViewModels;
using Adobe.Libraries.UI.Shared;
using System.Timers;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for LoggedInPage.xaml
    /// </summary>
    public partial class LoggedInPage : UserControl
    {
        /// <summary>
        /// Game detail has no entry, so opening a detail leaves currentPage on the page it was
        /// opened from, and BrowseBack can restore that page.
        /// </summary>
        private enum Pages
        {
            HOME,
            FRIEND,
            SETTING,
            SEARCH
        };

        /// <summary>
        /// Starts as HOME, the enum's first member, and is set by each navigation method except
        /// NavigateToGameDetail.
        /// </summary>
        private Pages currentPage;

        /// <summary>
        /// Static fields, so one command object is shared by every instance of the page.
        /// </summary>
        public static RoutedCommand DetailCmd = new RoutedCommand();
        public static RoutedCommand ActivityDetailCmd = new RoutedCommand();
        public static RoutedCommand GoBackCmd = new RoutedCommand();
        public static RoutedCommand HideSearchCmd = new RoutedCommand();

        /// <summary>
        /// Static, but reassigned in every constructor, so the lambdas act on the most recently
        /// constructed LoggedInPage.
        /// </summary>
        public static DelegateCommand ShowFriendsTabCmd;
        public static DelegateCommand ShowHomeTabCmd;

        /// <summary>
        /// Last search-box text that FireSearchCommand acted on; a key that leaves the text
        /// unchanged returns early when compared against it.
        /// </summary>
        private string searchStr = "";

        /// <summary>
        /// True once a search has run from Enter or from a picked suggestion, until the text is
        /// emptied; it decides whether clearing must also reset search results.
        /// </summary>
        private bool inSearch = false;

        /// <summary>
        /// Debounce timer: each qualifying keystroke stops and restarts it, so suggestions are
        /// requested only after 500 ms with no further typing.
        /// </summary>
        Timer keypressTimer;

        public LoggedInPage()
        {
			InitializeComponent();
			DataContext = App.Instance.MainPanel.LoggedInPanel;

			keypressTimer = new Timer();
			keypressTimer.Interval = 500;
			// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
			// OnTimedEvent goes through the dispatcher.
			keypressTimer.Elapsed += OnTimedEvent;
			ShowFriendsTabCmd = new DelegateCommand(() => NavigateToFriendsPage());
			ShowHomeTabCmd = new DelegateCommand(() => NavigateToHome(true));
        }

        /// <summary>
        /// Hides every panel, then shows the one matching currentPage; because detail views never
        /// change currentPage, leaving a detail returns to its origin.
        /// </summary>
        void BrowseBack(object sender, ExecutedRoutedEventArgs e)
        {
            _homePage.Visibility = Visibility.Collapsed;
            _friendsPage.Visibility = Visibility.Collapsed;
            _settingsPage.Visibility = Visibility.Collapsed;

            _gameDetailPage.Visibility = Visibility.Collapsed;
            _gameSearchPage.Visibility = Visibility.Collapsed;

            switch (currentPage)
            {
                case Pages.HOME:
                    _homePage.Visibility = Visibility.Visible;
                    SearchBar.Visibility = Visibility.Visible;
                    GoToHomeButton.IsChecked = true;
                    break;
                case Pages.FRIEND:
                    _friendsPage.Visibility = Visibility.Visible;
                    SearchBar.Visibility = Visibility.Visible;
                    GoToFriendsTabButton.IsChecked = true;
                    break;
                case Pages.SETTING:
                    break;
                case Pages.SEARCH:
                    _gameSearchPage.Visibility = Visibility.Visible;
                    SearchBar.Visibility = Visibility.Visible;
                    break;
            }
        }

        void GoToHomeButton_Click(object sender, RoutedEventArgs e)
        {
            NavigateToHome(true);
        }

        /// <summary>
        /// Every call shown here passes true, so the home panel is always reset through
        /// HomePage_reset.
        /// </summary>
        void NavigateToHome(bool reset)
        {
            _homePage.Visibility = Visibility.Visible;
            _friendsPage.Visibility = Visibility.Collapsed;
            _settingsPage.Visibility = Visibility.Collapsed;
            _gameDetailPage.Visibility = Visibility.Collapsed;
            _gameSearchPage.Visibility = Visibility.Collapsed;
            SearchBar.Visibility = Visibility.Visible;
            GoToHomeButton.IsChecked = true;
            if (reset)
                _homePage.HomePage_reset();
            // currentPage is set before ClearSearchAndSuggestion so that the SEARCH check inside
            // it cannot route back through NavigateBackFromSearch.
            currentPage = Pages.HOME;
            ClearSearchAndSuggestion();
			// Sets the prompt text for game search after the box has been cleared.
			SearchBoxSearchString.Text = Strings.SearchGameString;
        }

        void GoToFriendsTabButton_Click(object sender, RoutedEventArgs e)
        {
            NavigateToFriendsPage();
        }

        void NavigateToFriendsPage()
        {
            _homePage.Visibility = Visibility.Collapsed;
            _friendsPage.Visibility = Visibility.Visible;
            _settingsPage.Visibility = Visibility.Collapsed;
            _gameDetailPage.Visibility = Visibility.Collapsed;
            _gameSearchPage.Visibility = Visibility.Collapsed;
            LoggedInPageVM model = (LoggedInPageVM)DataContext;
            // The search bar appears on the friends tab only when SessionType compares equal to
            // "FB" (string.Compare returns 0).
            if (string.Compare(model.SessionType, "FB") == 0)
                SearchBar.Visibility = Visibility.Visible;
            else
                SearchBar.Visibility = Visibility.Collapsed;

            GoToFriendsTabButton.IsChecked = true;
            _friendsPage.FriendPage_loaded();
            currentPage = Pages.FRIEND;
            ClearSearchAndSuggestion();
			// Switches the prompt to the friend-search wording for this tab.
			SearchBoxSearchString.Text = Strings.SearchFriendString;
        }

        void GoToSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            NavigateToSettings();
        }

        void NavigateToSettings()
        {
            _homePage.Visibility = Visibility.Collapsed;
            _friendsPage.Visibility = Visibility.Collapsed;
            _settingsPage.Visibility = Visibility.Visible;
            _gameDetailPage.Visibility = Visibility.Collapsed;
            _gameSearchPage.Visibility = Visibility.Collapsed;
            SearchBar.Visibility = Visibility.Collapsed;
            GoToSettingsButton.IsChecked = true;
            _settingsPage.SettingsPage_loaded();
            // Sends a tracking event with key "settingsPageClicked" and an empty value.
            BuildTrackCmd("settingsPageClicked", "");
            currentPage = Pages.SETTING;
            ClearSearchAndSuggestion();
        }

        /// <summary>
        /// Runs the view model's DetailCmd first, then replaces any earlier detail page with a new
        /// one, so its GameDetailPage_Loaded runs after the command.
        /// </summary>
        void GoToGameDetail_Click(object sender, ExecutedRoutedEventArgs e)
        {
            var packageItemId = e.Parameter;
            LoggedInPageVM loggedInPageVM = (LoggedInPageVM)DataContext;
            loggedInPageVM.DetailCmd.Execute(packageItemId);

            GameDetailPage gdPage = new GameDetailPage();
            _gameDetailPage.Children.Clear();
            _gameDetailPage.Children.Add(gdPage);
            NavigateToGameDetail(gdPage);
        }

        /// <summary>
        /// Same sequence as GoToGameDetail_Click, but runs ActivityDetailCmd with the clicked item.
        /// </summary>
        void GoToActivityDetail_Click(object sender, ExecutedRoutedEventArgs e)
        {
            object packageItem = e.Parameter;
            LoggedInPageVM loggedInPageVM = (LoggedInPageVM)DataContext;
            loggedInPageVM.ActivityDetailCmd.Execute(packageItem);

            GameDetailPage gdPage = new GameDetailPage();
            _gameDetailPage.Children.Clear();
            _gameDetailPage.Children.Add(gdPage);
            NavigateToGameDetail(gdPage);
        }

        /// <summary>
        /// Unchecks both tabs and leaves currentPage unchanged. Calling SuggestionCmd with an empty
        /// string is paired with UnselectAll wherever this class clears suggestions.
        /// </summary>
        void NavigateToGameDetail(GameDetailPage gd)
        {
            _homePage.Visibility = Visibility.Collapsed;
            _friendsPage.Visibility = Visibility.Collapsed;
            _settingsPage.Visibility = Visibility.Collapsed;
            _gameDetailPage.Visibility = Visibility.Visible;
            _gameSearchPage.Visibility = Visibility.Collapsed;
            SearchBar.Visibility = Visibility.Collapsed;
            LoggedInPageVM loggedInPageVM = (LoggedInPageVM)DataContext;
            loggedInPageVM.SuggestionCmd.Execute("");
            GoToHomeButton.IsChecked = false;
            GoToFriendsTabButton.IsChecked = false;
            gd.GameDetailPage_Loaded();
        }

        /// <summary>
        /// Leaves the search text in place so the query stays visible above the results.
        /// </summary>
        void NavigateToSearch()
        {
            _homePage.Visibility = Visibility.Collapsed;
            _friendsPage.Visibility = Visibility.Collapsed;
            _settingsPage.Visibility = Visibility.Collapsed;
            _gameDetailPage.Visibility = Visibility.Collapsed;
            _gameSearchPage.Visibility = Visibility.Visible;
            SearchBar.Visibility = Visibility.Visible;
            GoToHomeButton.IsChecked = false;
            GoToFriendsTabButton.IsChecked = false;
            currentPage = Pages.SEARCH;
        }

        private void GoBackFromSearch_Click(object sender, RoutedEventArgs e)
        {
            NavigateBackFromSearch();
        }

        /// <summary>
        /// Returns to home without calling HomePage_reset. If the text is non-empty and currentPage
        /// is SEARCH, ClearSearchAndSuggestion empties the box and calls this method again. The
        /// nested call finds an empty box, so it stops after one level. Both levels then set HOME.
        /// </summary>
        void NavigateBackFromSearch()
        {
            _homePage.Visibility = Visibility.Visible;
            _friendsPage.Visibility = Visibility.Collapsed;
            _settingsPage.Visibility = Visibility.Collapsed;
            _gameDetailPage.Visibility = Visibility.Collapsed;
            _gameSearchPage.Visibility = Visibility.Collapsed;
            SearchBar.Visibility = Visibility.Visible;
            ClearSearchAndSuggestion();
            GoToHomeButton.IsChecked = true;
            currentPage = Pages.HOME;
        }

        /// <summary>
        /// Packs the key into Input1 and the value into Input2 of a CommandInfo, then hands it to
        /// the view model's AppTrackCmd.
        /// </summary>
        void BuildTrackCmd(string key, string value)
        {
            LoggedInPageVM loggedInPageVM = (LoggedInPageVM)DataContext;
            CommandInfo<Object, Object> trackCmd = new CommandInfo<object, object>();
            trackCmd.Input1 = key;
            trackCmd.Input2 = value;
            loggedInPageVM.AppTrackCmd.Execute(trackCmd);
        }

        /// <summary>
        /// The branches are checked in order: Enter with text, unchanged text, text emptied after a
        /// search, then any other edit. Enter on HOME or SEARCH searches games and opens the search
        /// panel. Enter on FRIEND filters the friends panel in place. On FRIEND, typing never
        /// starts the suggestion timer.
        /// </summary>
        void FireSearchCommand(object sender, KeyEventArgs e)
        {
            LoggedInPageVM loggedInPageVM = (LoggedInPageVM)DataContext;
            if (e.Key == Key.Return && SearchBox.Text != "")
            {
                keypressTimer.Stop();
                searchStr = SearchBox.Text;
                SuggestionList.UnselectAll();
                loggedInPageVM.SuggestionCmd.Execute("");
                inSearch = true;

                if (currentPage == Pages.SEARCH || currentPage == Pages.HOME) 
                {
                    BuildTrackCmd("GameSearchExecuted", SearchBox.Text);
                    HomePage.SearchCmd.Execute(SearchBox.Text, _gameSearchPage);
                    NavigateToSearch();
                }
                else if(currentPage == Pages.FRIEND)
                {
                    BuildTrackCmd("FriendSearchExecuted", SearchBox.Text);
                    HomePage.SearchCmd.Execute(SearchBox.Text, _friendsPage);
                }
            }
            else if (SearchBox.Text == searchStr) 
            {
                return;
            }
            else if (inSearch == true && SearchBox.Text == "")
            {
                keypressTimer.Stop();
                searchStr = SearchBox.Text;
                SuggestionList.UnselectAll();
                loggedInPageVM.SuggestionCmd.Execute("");
                inSearch = false;

                if (currentPage == Pages.SEARCH)
                {
                    HomePage.SearchCmd.Execute("", _gameSearchPage);
                    NavigateBackFromSearch();
                }
                else if (currentPage == Pages.FRIEND)
                {
                    HomePage.SearchCmd.Execute("", _friendsPage);
                }
            }
            else 
            {
                //restate keypress timer, if timer counts down sugesstioncmd is executed
                keypressTimer.Stop();
                // Recorded now so the next key event can tell whether the text changed.
                searchStr = SearchBox.Text;
                if (currentPage == Pages.SEARCH || currentPage == Pages.HOME)
                {
                    // Suggestions need at least three characters: typing "ab" clears them, while
                    // "abc" starts the timer, and 500 ms later suggestions for "abc" are
                    // requested.
                    if (SearchBox.Text.Length >= 3)
                        keypressTimer.Start();
                    else
                    {
                        SuggestionList.UnselectAll();
                        loggedInPageVM.SuggestionCmd.Execute("");
                    }
                }
            }
        }

        private delegate void CallbackDelegate();

        /// <summary>
        /// Stops the timer so it fires once per start. Dispatcher.Invoke runs the callback
        /// synchronously on the UI thread, which owns SearchBox and DataContext.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            keypressTimer.Stop();
            CallbackDelegate cd = new CallbackDelegate(SuggestionCmdCallback);
            Application.Current.Dispatcher.Invoke(cd, null);
        }

        /// <summary>
        /// Does nothing when the box is already empty, so inSearch and the current page stay
        /// untouched in that case.
        /// </summary>
        private void ClearSearchAndSuggestion()
        {
            if (SearchBox.Text != "")
            {

                SearchBox.Clear();
                keypressTimer.Stop();

                LoggedInPageVM loggedInPageVM = (LoggedInPageVM)DataContext;
                if (loggedInPageVM.SuggestPanelVisible)
                    loggedInPageVM.SuggestionCmd.Execute("");
                SuggestionList.UnselectAll();
                if (inSearch)
                {
                    // Both search targets are reset whichever one ran the search, because this
                    // method does not know which panel holds results.
                    inSearch = false;
                    //reset search
                    HomePage.SearchCmd.Execute("", _gameSearchPage);
                    HomePage.SearchCmd.Execute("", _friendsPage);
                }

                // Clearing text while on the search page also leaves that page.
                if (currentPage == Pages.SEARCH)
                {
                    NavigateBackFromSearch();
                }
            }
        }

        private void SuggestionCmdCallback()
        {
            LoggedInPageVM loggedInPageVM = (LoggedInPageVM)DataContext;
            // Reads the box at expiry time, so suggestions reflect the latest text, not the
            // keystroke that started the timer.
            loggedInPageVM.SuggestionCmd.Execute(SearchBox.Text);
        }

        /// <summary>
        /// Clears any leftover search before showing a freshly reset home tab.
        /// </summary>
        void LoggedInPanel_Loaded(object sender, RoutedEventArgs e)
        {
            ClearSearchAndSuggestion();
            NavigateToHome(true);
        }

        private void ClearTextButton_Click(object sender, RoutedEventArgs e)
        {
            ClearSearchAndSuggestion();
        }

        private void LoggedInWindowLeave(object sender, MouseEventArgs e)
        {
            LoggedInPageVM loggedInPageVM = (LoggedInPageVM)DataContext;
            loggedInPageVM.MouseLeaveLoggedInPageCmd.Execute(null);
        }

        /// <summary>
        /// A picked suggestion always runs a game search, whichever tab is active. UnselectAll
        /// raises this event again with no selected item, and the null check makes that second call
        /// a no-op.
        /// </summary>
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SuggestionList.SelectedItem != null)
            {
                // Setting Text in code does not raise a key event, so FireSearchCommand and
                // searchStr are not involved here.
                SearchBox.Text = ((string)SuggestionList.SelectedItem);
                HomePage.SearchCmd.Execute(SearchBox.Text, _gameSearchPage);
                NavigateToSearch();
                inSearch = true;
                LoggedInPageVM loggedInPageVM = (LoggedInPageVM)DataContext;
                SuggestionList.UnselectAll();
                loggedInPageVM.SuggestionCmd.Execute("");
                BuildTrackCmd("GameSuggestionClicked", SearchBox.Text);
            }
        }
    }
}
