using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Adobe.Libraries.UI.ViewModels;
using Adobe.Libraries.UI.Framework;
using Adobe.Libraries.UI.Shared;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for PlayedGamesPanel.xaml
    /// </summary>
    public partial class PlayedGamesPanel : UserControl
    {
        /// <summary>
        /// PlayedGamesPanel Construct function to init the control
        /// </summary>
        public PlayedGamesPanel()
        {
            InitializeComponent();
            // The data context is the shared view model held by the app's home panel.
            // SetSearchFilter and the hover handler cast it to PlayedGamesPanelVM, so setting any
            // other type makes those casts throw.
            DataContext = App.Instance.MainPanel.LoggedInPanel.HomePanel.UserPanel;
            // Disable listbox selection
            GameList.SelectionChanged += (s, e) => { GameList.UnselectAll(); };
        }
        
        /// <summary>
        /// reset the panel to the defalt status
        /// </summary>
        public void ResetPanel()
        {
            // slides back to initial position
            GameList.Margin = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// Expands the panel to fill the up space
        /// </summary>
        public void ExpandPanel()
        {
            // expands up to the top
            GameList.Margin = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// Sets the search filter
        /// </summary>
        /// <param name="text">Text to search for</param>
        public void SetSearchFilter(string text)
        {
            PlayedGamesPanelVM viewModel = (PlayedGamesPanelVM)DataContext;
            viewModel.FilterString = text;
        }

        /// <summary>
        /// fires then mouse enters on list items
        /// show the selected item at the proper position
        /// calls viewmodel to fire necesary events for the selected game
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Mouse event arguments</param>
        private void ListBoxItem_MouseEnter(object sender, MouseEventArgs e)
        {
            // The handler is attached through the ListBoxItem container style, so the sender is
            // the item container for the hovered game.
            ListBoxItem currentItem = sender as ListBoxItem;
            Point currentItemPointToScreen = currentItem.PointToScreen(new Point(0, 0));
            Point listContainerPointToScreen = ListContainer.PointToScreen(new Point(0, 0));

            // Both points are in screen coordinates, so the difference is the item's top relative
            // to ListContainer after scrolling.
            double topItemPosition = (currentItemPointToScreen.Y - listContainerPointToScreen.Y);
            // The details panel always opens at this fixed horizontal offset; only its vertical
            // position follows the item.
            double xItemPosition = 129;
            double yItemPosition;

            // check top position
            if (topItemPosition < (34 + 56))
            {
                // Items whose top is above 90 pin the details panel at 34. For example, a top of
                // 60 gives 34.
                yItemPosition = 34;
            }
            // check bottom position
            else if ((topItemPosition + 140) > 590)
            {
                // Items within 140 of the 590 limit pin the panel at 410. For example, a top of
                // 500 gives 500 + 140 = 640 > 590, so 410.
                yItemPosition = 410;
            }
            // positioned at mouse cursor
            else
            {
                // Otherwise the panel opens 50 above the item. For example, a top of 200 gives
                // 150; tops from 90 to 450 give 40 to 400.
                yItemPosition = topItemPosition - 50;
            }

            Point actualPosition = new Point(xItemPosition, yItemPosition);

            object currentItemContent = currentItem.Content;                             // get the object where the mouse is
            PlayedGamesPanelVM viewModel = (PlayedGamesPanelVM)DataContext;       // gets panel view model
            CommandInfo<object, object> info = new CommandInfo<object, object>();       // create info with actual position
            // The parameters command must run before ShowPlayedGameCmd, which shows the game and
            // position stored here.
            info.Input1 = currentItemContent;
            info.Input2 = actualPosition;
            ((DelegateCommand<object>)viewModel.SetPlayedGameParamsCmd).Execute(info);  // passes the actual position to the vm
            viewModel.playedGameSelectedViewModel.ShowPlayedGameCmd.Execute(null);    // set this game to be shown and now the panel will be set on the right position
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
                // Only the sign of Delta is used, so every wheel event moves 30 units. A zero
                // delta counts as scrolling up.
                int Scroll = e.Delta;
                if (Scroll >= 0)
                {
                    Scroll = 30;
                }
                else
                {
                    Scroll = -30;
                }

                // Wheel up gives a positive delta, which lowers the offset and moves the list
                // toward its top.
                scrollElement.ScrollToVerticalOffset(scrollElement.VerticalOffset - Scroll);
                // Marking the event handled stops the inner ListBox from applying its own wheel
                // scrolling on top of this step.
                e.Handled = true;
            }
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
    }
}
