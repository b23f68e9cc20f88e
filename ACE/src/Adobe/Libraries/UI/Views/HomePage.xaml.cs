using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Adobe.Libraries.UI.ViewModels;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for HomePage.xaml
    /// </summary>
    public partial class HomePage : TopBarMouseHandle
    {
        // Define specific UI command
        public static RoutedCommand SearchCmd = new RoutedCommand();

        public HomePage()
        {
            {
                InitializeComponent();
                // The data context has to be set before GetViewFilter runs, because that method
                // and the selection handler cast it to HomePageVM.
                DataContext = App.Instance.MainPanel.LoggedInPanel.HomePanel;

                HomePageVM viewModel = (HomePageVM)DataContext;

                // Define filter items 
                GameTypeFilter.ItemSource = GetViewFilter();

                // The selected title is matched against each genre's localized name, and the first
                // match wins. If no name matches, no genre is set, and a null SelectedItem would
                // throw.
                GameTypeFilter.SelectionChanged += (s, e) =>
                {
                    foreach (string key in viewModel.GenreList.Keys)
                    {
                        if (viewModel.GenreList[key].localizedName == GameTypeFilter.SelectedItem.Title)
                        {
                            viewModel.SetGenreCmd.Execute(key);
                            break;
                        }
                    }
                };
            }
        }

        private List<DropDownListPresenter.ListItem> GetViewFilter()
        {
            HomePageVM viewModel = (HomePageVM)DataContext;
            // The capacity is the full genre count. Hidden genres are skipped, so the list may end
            // up shorter.
            List<DropDownListPresenter.ListItem> genreList = new List<DropDownListPresenter.ListItem>(viewModel.GenreList.Count);
            // The index counts only visible genres, so it is the position in the dropdown, not in
            // GenreList.
            int i = 0;
            foreach (string key in viewModel.GenreList.Keys)
            {
                // Only show items with visibility set to true
                if (viewModel.GenreList[key].Visibility == true)
                {
                    genreList.Add(new DropDownListPresenter.ListItem(viewModel.GenreList[key].localizedName,
                                                                     i++,
                                                                     viewModel.GenreList[key].IconFilePath));
                }
            }

            return genreList;
        }

        /// <summary>
        /// Shows the Pinned Games Tab in the LoggedInPanel
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Routed event arguments</param>
        private void GoToPinnedTab_Click(object sender, RoutedEventArgs e)
        {
            HomePageVM viewModel = (HomePageVM)DataContext; // get the view model from the context
            // The tab visibility and the view model flag are changed together. Every path that
            // shows or hides the tab keeps both in step.
            UserPinnedTab.Visibility = Visibility.Visible; // set tab visible in view
            viewModel.ShowUserPinnedGames = true;  // Update viewmodel flag to show the pinned games
        }

        /// <summary>
        /// Closes the Pinned Games Tab in the LoggedInPanel
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Routed event arguments</param>
        private void ClosePinnedGamesTab_Click(object sender, RoutedEventArgs e)
        {
            HomePageVM viewModel = (HomePageVM)DataContext; // get the view model from the context
            UserPinnedTab.Visibility = Visibility.Hidden; // set tab hidden in view
            viewModel.ShowUserPinnedGames = false;  // Update viewmodel flag to hide the pinned games
        }

        /// <summary>
        /// SearchPage executed function
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Routed event arguments</param>
        private void SearchPage(object sender, ExecutedRoutedEventArgs e)
        {
            string searchParameters = e.Parameter as string;
        }

        /// <summary>
        /// Clears the first login message
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Routed event arguments</param>
        private void ClearSettingsMessageButton_Click(object sender, RoutedEventArgs e)
        {
            HomePageVM viewModel = (HomePageVM)DataContext; // get the view model from the context
            viewModel.IsFirstLogin = false;
        }

        /// <summary>
        /// HomePage behavior when being shown
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Routed event arguments</param>
        public void HomePage_Loaded(object sender, RoutedEventArgs e)
        {
            HomePageVM viewModel = (HomePageVM)DataContext;
            // The view model's Genre is used directly as a dropdown index, whose positions count
            // only visible genres.
            GameTypeFilter.ItemList.SelectedIndex = viewModel.Genre;
        }

        /// <summary>
        /// HomePage behaviour when it's not being used anymore
        /// </summary>
        public void HomePage_reset()
        {
            HomePageVM viewModel = (HomePageVM)DataContext; // get the view model from the context

            // Hide the user pinned games tab if it's visible
            UserPinnedTab.Visibility = Visibility.Hidden;
            // This matches ClosePinnedGamesTab_Click, so the view and the view model flag agree
            // after a reset.
            viewModel.ShowUserPinnedGames = false;
        }
    }
}
