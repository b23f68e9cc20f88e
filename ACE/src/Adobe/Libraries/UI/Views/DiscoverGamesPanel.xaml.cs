/*
 * Code-behind for a panel that lists activity cards in a scroll viewer. It binds to a
 * DiscoverGamesPanelVM taken from the app's panel chain. It stops the list from keeping a
 * selection and switches the list grid between two widths. Mouse-wheel scrolling becomes fixed
 * 30-unit steps, and the vertical scrollbar shows only while the pointer is over the viewer.
 * Reaching the bottom and entering the list are reported to the view model's commands. Every
 * handler that casts DataContext relies on it still being a DiscoverGamesPanelVM.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Adobe.Libraries.UI.ViewModels;
using Adobe.Libraries.UI.Shared;
using Adobe.Libraries.UI.Framework;
using Adobe.Libraries.UI.Localization;
using System.Windows.Controls.Primitives;

namespace Adobe.Libraries.UI.Views
{
    public partial class DiscoverGamesPanel : UserControl
    {
        public DiscoverGamesPanel()
        {
            InitializeComponent();
            // The App.Instance panel chain must already be built when this panel is constructed,
            // or this line fails.
            DataContext = App.Instance.MainPanel.LoggedInPanel.HomePanel.DiscoverPanel;
            ActivityCardList.SelectionChanged += ActivityCardList_SelectionChanged;
        }
        /// <summary>
        /// Intentionally empty, so callers can refresh this panel like the others without any
        /// effect.
        /// </summary>
        public void Refresh()
        {
        }

        public void ResetPanel()
        {
            // ResetPanel restores the narrow width, while ExpandPanel and ExpandHeader both set
            // the same wider width of 485.
            this.ListBoxGrid.Width = 365.0;
        }

        public void ExpandPanel()
        {
            this.ListBoxGrid.Width = 485.0;
        }

        public void ExpandHeader()
        {
            this.ListBoxGrid.Width = 485.0;
        }
        private void ActivityCardList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection on every change means a clicked card never stays highlighted.
            ActivityCardList.UnselectAll();
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = sender as ScrollViewer;
            if (scrollViewer != null)
            {
                int scrollXDirectioon = e.Delta;
                // Wheel distance is ignored and only the sign matters: a Delta of 120 lowers the
                // offset by 30 (scrolls up), -240 raises it by 30, and 0 counts as up.
                if (scrollXDirectioon >= 0)
                {
                    scrollXDirectioon = +30;
                }
                else
                {
                    scrollXDirectioon = -30;
                }
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - scrollXDirectioon);
                // Marking the event handled stops the viewer's own wheel scrolling, so only the
                // 30-unit step applies.
                e.Handled = true;
            }
        }

        private void ScrollViewer_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ScrollViewerControl.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        private void ScrollViewer_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ScrollViewerControl.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        private void ScrollViewerControl_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollForActivityCards = (ScrollViewer)sender;
            var scrollableHeight = scrollForActivityCards.ScrollableHeight;
            // A ScrollableHeight of 0 means the content fits, and the offset would then equal it,
            // so this check keeps a bottom event from firing when nothing can scroll.
            if (scrollableHeight != 0)
            {
                // Exact equality with the maximum offset; every ScrollChanged raised while at the
                // bottom sends another tracking call.
                if (scrollForActivityCards.VerticalOffset == scrollableHeight)
                {
                    var dContext = (DiscoverGamesPanelVM)DataContext;
                    CommandInfo<Object, Object> infoObj = new CommandInfo<Object, Object>();
                    infoObj.Input1 = (Object)"discoverGamesPanelHitBottom";
                    infoObj.Input2 = null;
                    dContext.AppTrackCmd.Execute(infoObj);

                }
            }
        }
        private void ListContainer_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var context = (DiscoverGamesPanelVM)this.DataContext;
            // Runs on each pointer entry, with no parameter.
            context.DiscoverPanelEnterCmd.Execute(null);
        }
    }
}
