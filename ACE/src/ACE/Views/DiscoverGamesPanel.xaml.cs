/*
 * Shows a list of game activity cards for the discover panel, bound to a collection view over the
 * discover panel's current genre collection. That view lives in a static field, so every instance
 * of this panel shares it. setDiscoverGamesView swaps in a new view, and Refresh and
 * SetSearchFilter then act on the new one. The remaining handlers adjust width, scrolling and
 * scrollbar visibility, and record one reach-the-bottom event.
 */
using ACE.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ACE.Views
{
    /// <summary>
    /// Interaction logic for DiscoverGamesPanel.xaml
    /// </summary>
    public partial class DiscoverGamesPanel : UserControl
    {
        /// <summary>
        /// Built the first time the class is used, from whichever genre collection is current at
        /// that moment.
        /// </summary>
        private static DiscoverGameCollectionView _view = new DiscoverGameCollectionView(ApplicationManager.Instance.DiscoverPanel.GetCurrentGenreCollection(), GameViewType.AllGames);

        public DiscoverGamesPanel()
        {
            InitializeComponent();
            this.DataContext = _view;
            ActivityCardList.ItemsSource = _view;
            ActivityCardList.SelectionChanged += ActivityCardList_SelectionChanged;
            this.DataContextChanged += (s, e) => TopContainer.UpdateLayout();
        }

        public void setDiscoverGamesView()
        {
            // The genre must change before GetCurrentGenreCollection is read, so that the new view
            // wraps the new collection.
            ApplicationManager.Instance.DiscoverPanel.ChangeGenreCollection();
            _view = new DiscoverGameCollectionView(ApplicationManager.Instance.DiscoverPanel.GetCurrentGenreCollection(), GameViewType.AllGames);
            ActivityCardList.ItemsSource = _view;
        }

        public void Refresh()
        {
            _view.Refresh();
        }

        public void ResetPanel()
        {
            ListBoxGrid.Width = 365;
        }

        public void ExpandPanel()
        {
            ListBoxGrid.Width = 485;
        }

        public void ExpandHeader()
        {
            ListBoxGrid.Width = 485;
        }

        public void SetSearchFilter(string text)
        {
            _view.FilterString = text;
        }

        private void ActivityCardList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection is cleared at once, so cards never stay highlighted.
            ActivityCardList.UnselectAll();
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer != null)
            {
                // Each wheel notch scrolls a fixed 30 units whatever its size: a delta of 120 or
                // 240 moves up 30, and any negative delta moves down 30.
                var delta = e.Delta >= 0 ? 30 : -30;
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - delta);
                // Marking the event handled stops the ScrollViewer from also applying its default
                // wheel scroll.
                e.Handled = true;
            }
        }

        private void ScrollViewer_MouseEnter(object sender, MouseEventArgs e)
        {
            ScrollViewerControl.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        private void ScrollViewer_MouseLeave(object sender, MouseEventArgs e)
        {
            ScrollViewerControl.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        private void ScrollViewerControl_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            if (ApplicationManager.Instance.InSession && !MainWindow.Instance.isScrollToBottomTracked)
            {
                // A ScrollableHeight of 0 means the content fits, so no bottom event is sent; the
                // MainWindow flag limits it to one event.
                if (scrollViewer.ScrollableHeight != 0 && scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
                {
                    ApplicationManager.Instance.TrackUIEvent("discoverGamesPanelHitBottom", null);
                    MainWindow.Instance.isScrollToBottomTracked = true;
                }
            }
        }
    }
}
