using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Adobe.Libraries.UI.ViewModels;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for UserPinnedGames.xaml
    /// </summary>
    public partial class UserPinnedGames : UserControl
    {
        /// <summary>
        /// The pinned panel view model must already exist on the app's home panel, because it is
        /// read here on construction.
        /// </summary>
        public UserPinnedGames()
        {
            InitializeComponent();
            DataContext = App.Instance.MainPanel.LoggedInPanel.HomePanel.PinnedPanel;
            // Disable listbox selection
            PinnedTabList.SelectionChanged += (s, e) => { PinnedTabList.UnselectAll(); };
        }

        public void SetSearchFilter(string text)
        {
            // This cast throws if the data context is ever set to anything other than
            // UserPinnedGamesVM.
            UserPinnedGamesVM viewModel = (UserPinnedGamesVM)DataContext;
            viewModel.FilterString = text;
        }

        /// <summary>
        /// activates the vertical scroll bar
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Mouse event arguments</param>
        private void ScrollViewer_MouseEnter(object sender, MouseEventArgs e)
        {
            ScrollViewerControl.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        /// <summary>
        /// hide the vertical scroll bar
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Mouse event arguments</param>
        private void ScrollViewer_MouseLeave(object sender, MouseEventArgs e)
        {
            ScrollViewerControl.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        /// <summary>
        /// Gets mouseWheel event and redirect it to the tab scroll
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Mouse event arguments</param>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollElement = sender as ScrollViewer;

            if (scrollElement != null)
            {
                // Only the sign of Delta is used, so each wheel event scrolls exactly 30 units. A
                // zero delta counts as up.
                int Scroll = e.Delta;
                if (Scroll >= 0)
                {
                    Scroll = 30;
                }
                else
                {
                    Scroll = -30;
                }

                scrollElement.ScrollToVerticalOffset(scrollElement.VerticalOffset - Scroll);
                // Handled here so the inner ListBox does not scroll again for the same wheel
                // event.
                e.Handled = true;
            }
        }
    }
}
