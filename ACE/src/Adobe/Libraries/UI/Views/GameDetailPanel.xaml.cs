/*
 * Code-behind for the game detail panel, bound to the shared game detail view model. It shrinks
 * the image area for placeholder screenshots, and on hover it shows the play button and the scroll
 * bar. The rating slider works in whole steps rounded up: the rounded value at drag start is kept
 * in a field, and a drag end or a left-button release sends a new rating through SetRatingCmd only
 * when that rounded value has changed.
 */
using Adobe.Libraries.UI.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for GameDetailPanel.xaml
    /// </summary>
    public partial class GameDetailPanel : UserControl
    {
        //declarations
        float _originalRatingSliderValue;

        /// <summary>
        /// Contstuctor
        /// </summary>
        public GameDetailPanel()
        {
            InitializeComponent();
            this.DataContext = App.Instance.MainPanel.LoggedInPanel.GameDetailPanel;
            // Runs after DataContext is assigned because it casts DataContext to the view model.
            this.GameDetailPanel_Loaded();
        }

        private void ScrollViewer_MouseEnter(object sender, MouseEventArgs e)
        {
            ScrollViewerControl.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
        private void ScrollViewer_MouseLeave(object sender, MouseEventArgs e)
        {
            ScrollViewerControl.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }
        private void ImageGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            PlayButton.Visibility = Visibility.Visible;
        }
        private void ImageGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            PlayButton.Visibility = Visibility.Collapsed;
        }

        #region BUGFIX 1114, 1083
        private void RatingSlider_DragStarted(object sender, DragStartedEventArgs e)
        {
            _originalRatingSliderValue = (float)Math.Ceiling(RatingSlider.Value);
        }
        private void RatingSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            
            // For example, a drag from 2.4 to 2.9 rounds to 3 both times and sends nothing, while
            // ending at 3.1 sends 4.
            if (_originalRatingSliderValue == (float)Math.Ceiling(RatingSlider.Value))
            {
                return;
            }
            GameDetailPageVM vm = (GameDetailPageVM)DataContext;
            vm.SetRatingCmd.Execute((float)Math.Ceiling(RatingSlider.Value));

        }

        private void RatingSlider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_originalRatingSliderValue == (float)Math.Ceiling(RatingSlider.Value))
            {
                return;
            }

            GameDetailPageVM vm = (GameDetailPageVM)DataContext;
            vm.SetRatingCmd.Execute((float)Math.Ceiling(RatingSlider.Value));
        }
        #endregion

        #region STANDARDS HANDLER
        /// <summary>
        /// Called OnLoaded
        /// </summary>
        public void GameDetailPanel_Loaded()
        {
            GameDetailPageVM vm = (GameDetailPageVM)DataContext;

            // Hidden first so that a null Content or a real screenshot leaves the icon collapsed.
            IconImage.Visibility = Visibility.Collapsed;
            if (vm.Content != null &&
                vm.Content.IsDummyScreenshot)
            {
                GameImagePanel.Height = 120;
                IconImage.Visibility = Visibility.Visible;
            }
        }
        #endregion
    }
}
