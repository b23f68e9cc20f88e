using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Adobe.Libraries.UI.ViewModels;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for SearchGamesPanel.xaml
    /// </summary>
    public partial class SearchGamesPanel : TopBarMouseHandle
    {
        public SearchGamesPanel()
        {
            InitializeComponent();
            // The search view model is read from the app's home panel, so it must exist before
            // this control is built.
            DataContext = App.Instance.MainPanel.LoggedInPanel.HomePanel.SearchGamesPanel;
        }

        /// <summary>
        /// This runs HomePage.SearchCmd through the command binding declared in this control's
        /// XAML. A parameter that is not a string reaches SearchCmd as null.
        /// </summary>
        public void SearchPage(object sender, ExecutedRoutedEventArgs e)
        {
            SearchGamesPanelVM viewModel = (SearchGamesPanelVM)DataContext; // get the view model from the context
            viewModel.SearchCmd.Execute(e.Parameter as string);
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
                // Only the sign of Delta matters, so each wheel event scrolls a fixed 30 units. A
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
                // Handled here so the inner ListBox does not scroll a second time for the same
                // event.
                e.Handled = true;
            }
        }

    }
}
