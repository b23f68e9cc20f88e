using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ACE.ViewModels;

namespace ACE.Views
{
    /// <summary>
    /// Interaction logic for UserPinnedGames.xaml
    /// </summary>
    public partial class UserPinnedGames : UserControl
    {
        /// <summary>
        /// The view is static, so every instance of this control shares one filter and one item
        /// list; setting a filter on one changes all of them.
        /// </summary>
        private static PinnedGameCollectionView _view = new PinnedGameCollectionView(ApplicationManager.Instance.PinnedPanel);
        
        public UserPinnedGames()
        {
            InitializeComponent();
            PinnedTabList.ItemsSource = _view;
            // Any selection is cleared at once, so the list never keeps a highlighted item.
            PinnedTabList.SelectionChanged += (s, e) => { PinnedTabList.UnselectAll(); };
        }

        public void SetSearchFilter(string text)
        {
            _view.FilterString = text;
        }

        private void ScrollViewer_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ScrollViewerControl.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            //Using the visbility auto and hidden via mouse
            //because for some reason, disabling was cutting off the scrollbox
        }

        private void ScrollViewer_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ScrollViewerControl.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            ScrollViewer scv = sender as ScrollViewer;

            if (scv != null)
            {
                //This was inroduced so that we could control the scroll speed
                //as it was a lot smoother with this.

                int delta = e.Delta;
                // Only the sign of the wheel delta is kept, so each notch scrolls a fixed 30 units
                // regardless of the device's delta size; zero counts as upward.
                if (delta >= 0)
                    delta = 30;
                else 
                    delta = -30;

                // Subtracting moves the content up for a positive (upward) wheel delta; marking
                // the event handled stops the default scroll from adding to it.
                scv.ScrollToVerticalOffset(scv.VerticalOffset - delta);
                e.Handled = true;
            }
        }
    }
}
