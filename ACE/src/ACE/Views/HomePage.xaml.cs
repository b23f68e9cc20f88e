/*
 * Code-behind for a home view with two game panels in one grid: PlayedGames in column 0 and
 * DiscoverGames in column 1. When either panel's visibility changes, the layout adjusts. If both
 * are visible, each gets one column. If only DiscoverGames is visible, it widens across two
 * columns. A pinned-games view and its bookmark header start hidden; the pinned-tab button shows
 * them, and the home button and Reset hide them. Choosing a genre in the drop-down switches the
 * discover content and restarts the feeds. The search and relayout handlers read their input from
 * the routed command's Parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ACE.Views
{
    public partial class HomePage : UserControl
    {
        public static RoutedCommand SearchCmd = new RoutedCommand();

        public static RoutedCommand UndoCmd = new RoutedCommand();

        public ViewModels.UserSetting UserSetting { get; set; }

        public HomePage()
        {
            // Assigned before InitializeComponent, so it is already non-null when the markup is
            // loaded.
            this.UserSetting = new ViewModels.UserSetting();   
            InitializeComponent();
            // The handlers are attached after InitializeComponent, because the named panels exist
            // only from then on.
            this.DiscoverGames.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.DiscoverGames_IsVisibleChanged);
            this.PlayedGames.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.PlayedGames_IsVisibleChanged);
            this.UserPinnedGames.Visibility = Visibility.Hidden;
            this.BookmarkHeader.Visibility = Visibility.Hidden;
            this.GameTypeFilter.ItemSource = GetViewFilter();
            this.GameTypeFilter.SelectionChanged += (s, e) =>
            {
                // Code holds the GenreType value cast to int in GetViewFilter, so casting it back
                // gives the genre. For example, picking the puzzle entry yields GenreType.Puzzle.
                ViewModels.GenreType genre = (ViewModels.GenreType)this.GameTypeFilter.SelectedItem.Code;
                // The order matters: the result of ChangeGenre is stored as the current genre
                // before the discover view is rebuilt, the search box is cleared and the feeds are
                // restarted.
                ViewModels.ApplicationManager.Instance.Genre = ViewModels.ApplicationManager.Instance.DiscoverPanel.ChangeGenre(genre);
                DiscoverGames.setDiscoverGamesView();
                MainWindow.Instance.SearchBox.Clear();
                ViewModels.ApplicationManager.Instance.RestartFeeds();
            };
        }

        private List<DropDownListPresenter.ListItem> GetViewFilter()
        {
            // Seven entries, each pairing a localized label, a genre code as an int and an icon
            // resource. The catch-all "All" entry is listed last.
            List<DropDownListPresenter.ListItem> items = new List<DropDownListPresenter.ListItem>
            {
                new DropDownListPresenter.ListItem(Adobe.Libraries.UI.Localization.Strings.GameGenreAction, (int)ViewModels.GenreType.Action, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/arcade_action.png"),
                new DropDownListPresenter.ListItem(Adobe.Libraries.UI.Localization.Strings.GameGenreAdventure, (int)ViewModels.GenreType.Adventure, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/adventure.png"),
                new DropDownListPresenter.ListItem(Adobe.Libraries.UI.Localization.Strings.GameGenrePuzzle, (int)ViewModels.GenreType.Puzzle, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/puzzle.png"),
                new DropDownListPresenter.ListItem(Adobe.Libraries.UI.Localization.Strings.GameGenreRacing, (int)ViewModels.GenreType.Racing, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/racing.png"),
                new DropDownListPresenter.ListItem(Adobe.Libraries.UI.Localization.Strings.GameGenreSports, (int)ViewModels.GenreType.Sports, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/sports.png"),
                new DropDownListPresenter.ListItem(Adobe.Libraries.UI.Localization.Strings.GameGenreStrategy, (int)ViewModels.GenreType.Strategy, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/strategy.png"),
                new DropDownListPresenter.ListItem(Adobe.Libraries.UI.Localization.Strings.GameGenreAll, (int)ViewModels.GenreType.All, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/all_game.png")
            };

            return items;
        }

        /// <summary>
        /// If both panels are visible, both return to one column each. If only PlayedGames is
        /// visible, it expands its content. When PlayedGames hides while DiscoverGames is visible,
        /// DiscoverGames widens to two columns. This code sets IsHomePageVisible only to true, and
        /// only when the panel becomes visible.
        /// </summary>
        private void PlayedGames_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.PlayedGames.IsVisible)
            {
                if (this.DiscoverGames.IsVisible)
                {
                    this.ResetDiscoverGamesPanel();
                    this.ResetPlayedGamesPanel();
                }
                else
                {
                    this.ExpandPlayedGamesPanel();
                }
                ViewModels.ApplicationManager.Instance.IsHomePageVisible = true;
            }
            else
            {
                if (this.DiscoverGames.IsVisible)
                {
                    this.ExpandDiscoverGamesPanel();
                }
            }
        }

        private void GoToPinnedTab_Click(object sender, RoutedEventArgs e)
        {
            this.BookmarkHeader.Visibility = Visibility.Visible;
            this.UserPinnedGames.Visibility = Visibility.Visible;
        }
        
        private void GoToHomeButton_Click(object sender, RoutedEventArgs e)
        {
            this.UserPinnedGames.Visibility = Visibility.Hidden;
            this.BookmarkHeader.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Mirrors PlayedGames_IsVisibleChanged with the roles of the two panels swapped.
        /// </summary>
        private void DiscoverGames_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DiscoverGames.IsVisible)
            {
                if (this.PlayedGames.IsVisible)
                {
                    this.ResetPlayedGamesPanel();
                    this.ResetDiscoverGamesPanel();
                }
                else
                {
                    this.ExpandDiscoverGamesPanel();
                }
                ViewModels.ApplicationManager.Instance.IsHomePageVisible = true;
            }
            else
            {
                if (this.PlayedGames.IsVisible)
                {
                    this.ExpandPlayedGamesPanel();
                }
            }
        }

        /// <summary>
        /// Column 1 with span 2 covers grid columns 1 and 2, taking the space beside PlayedGames.
        /// </summary>
        private void ExpandDiscoverGamesPanel()
        {
            this.DiscoverGames.SetValue(Grid.ColumnProperty, 1);
            this.DiscoverGames.SetValue(Grid.ColumnSpanProperty, 2);

            this.DiscoverGames.ExpandPanel();
            this.DiscoverGames.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Uses the same wide placement as ExpandDiscoverGamesPanel but calls ExpandHeader instead
        /// of ExpandPanel. It leaves the PlayedGames visibility unchanged.
        /// </summary>
        private void ExpandDiscoverGamesPanelAndHidePlayedGamesListBox()
        {
            this.DiscoverGames.SetValue(Grid.ColumnProperty, 1);
            this.DiscoverGames.SetValue(Grid.ColumnSpanProperty, 2);
            this.DiscoverGames.ExpandHeader();
            this.DiscoverGames.Visibility = Visibility.Visible;
        }

        private void ResetDiscoverGamesPanel()
        {
            this.DiscoverGames.SetValue(Grid.ColumnProperty, 1);
            this.DiscoverGames.SetValue(Grid.ColumnSpanProperty, 1);

            this.DiscoverGames.ResetPanel();
            this.DiscoverGames.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hidden still reserves the grid cell, unlike Collapsed. The change to IsVisible also
        /// raises DiscoverGames_IsVisibleChanged, which expands PlayedGames if it is visible.
        /// </summary>
        private void HideDiscoverGamesPanel()
        {
            this.DiscoverGames.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Column 0 with span 1 is the same placement as in the reset state, so only ExpandPanel
        /// changes how this panel looks.
        /// </summary>
        private void ExpandPlayedGamesPanel()
        {
            this.PlayedGames.SetValue(Grid.ColumnProperty, 0);
            this.PlayedGames.SetValue(Grid.ColumnSpanProperty, 1);

            this.PlayedGames.ExpandPanel();
            this.PlayedGames.Visibility = Visibility.Visible;
        }

        private void ResetPlayedGamesPanel()
        {
            this.PlayedGames.SetValue(Grid.ColumnProperty, 0);
            this.PlayedGames.SetValue(Grid.ColumnSpanProperty, 1);

            this.PlayedGames.ResetPanel();
            this.PlayedGames.Visibility = Visibility.Visible;
        }

        private void HidePlayedGamesPanel()
        {
            this.PlayedGames.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// A non-string parameter arrives as null. While the pinned view is visible, only it is
        /// filtered and the other two panels keep their filters.
        /// </summary>
        private void SearchPage(object sender, ExecutedRoutedEventArgs e)
        {
            string searchPhrase = e.Parameter as string;
            if (this.UserPinnedGames.IsVisible)
            {
                this.UserPinnedGames.SetSearchFilter(searchPhrase);
                return;
            }
            this.PlayedGames.SetSearchFilter(searchPhrase);
            this.DiscoverGames.SetSearchFilter(searchPhrase);
        }

        private void RelayoutPanels(object sender, ExecutedRoutedEventArgs e)
        {
            string options = e.Parameter as string;
            // Both reset options do the same thing. Any other value, including null, throws
            // NotImplementedException. For example, "CollapseDiscoverGamesPanel" hides
            // DiscoverGames; its visibility handler then expands PlayedGames, and the next line
            // expands it again.
            switch (options)
            {
                case "CollapseDiscoverGamesPanel":
                    this.HideDiscoverGamesPanel();
                    this.ExpandPlayedGamesPanel();
                    break;
                case "CollapsePlayedGamesPanel":
                    this.HidePlayedGamesPanel();
                    this.ExpandDiscoverGamesPanel();
                    break;
                case "HidePlayedGamesPanel":
                    this.ExpandDiscoverGamesPanelAndHidePlayedGamesListBox();
                    break;
                case "ResetDiscoverGamesPanel":
                case "ResetPlayedGamesPanel":
                    this.ResetDiscoverGamesPanel();
                    this.ResetPlayedGamesPanel();
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        private void ClearSettingsMessageButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Instance.IsSettingsMessageVisible = false;
        }

        /// <summary>
        /// Returns to the state the constructor sets up: the pinned view and its header are hidden.
        /// </summary>
        public void Reset()
        {
            this.UserPinnedGames.Visibility = System.Windows.Visibility.Hidden;
            this.BookmarkHeader.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}
