/*
 * Code-behind for a panel that shows the GameItem bound through DataContext. The scroll bar and
 * play button appear only while the mouse is over them. The image area shrinks when the game
 * reports IsDummyScreenshot. A completed drag of the rating slider becomes one SetRating call on
 * the game.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using ACE.ViewModels;

namespace ACE.Views
{
    /// <summary>
    /// Interaction logic for GameDetailPanel.xaml
    /// </summary>
    public partial class GameDetailPanel
    {
        /// <summary>
        /// Set true when a drag starts and false when it completes.
        /// </summary>
        private bool _isRatingSliderDragging;
        /// <summary>
        /// Slider value when the drag began, compared on completion so that an unchanged rating is
        /// skipped.
        /// </summary>
        private float _originalRatingSliderValue;

        public GameDetailPanel()
        {
            InitializeComponent();
        }

        private void GameDetailPanel_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // With IsDummyScreenshot set, the image area is cut to a height of 120 and the icon
            // image is made visible.
            if (Game.IsDummyScreenshot)
            {
                this.GameImagePanel.Height = 120;
                this.IconImage.Visibility = System.Windows.Visibility.Visible;
            }
        }

        #region private properties

        private GameItem Game
        {
            get
            {
                // This is a direct cast, so a DataContext that is not a GameItem throws
                // InvalidCastException.
                return (GameItem)DataContext;
            }
        }

        #endregion

        #region Events

        private void ScrollViewer_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ScrollViewerControl.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        private void ScrollViewer_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ScrollViewerControl.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        private void ImageGrid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.PlayButton.Visibility = System.Windows.Visibility.Visible;
        }

        private void ImageGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hidden keeps the button's layout space, so the grid does not reflow on hover.
            this.PlayButton.Visibility = System.Windows.Visibility.Hidden;
        }

        private void RatingSlider_DragStarted(object sender, DragStartedEventArgs e)
        {
            _isRatingSliderDragging = true;
            _originalRatingSliderValue = (float)this.RatingSlider.Value;
        }

        private void RatingSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            _isRatingSliderDragging = false;
            // Both sides are cast to float, so the check compares at the stored value's precision;
            // a drag from 3 back to 3 returns without rating.
            if (_originalRatingSliderValue == (float)this.RatingSlider.Value)
            {
                //nothing changed, return
                return;
            }
            // Example: dragging from 3 to 0 sets the slider to 1, and then SetRating(1) is called.
            if (this.RatingSlider.Value == 0)
            {
                //user just clicked on the left part of slider, change value to 1, since 0 is not allowed as a user rating
                this.RatingSlider.Value = 1;
            }
            //user released the slider, set a new second rating if the slider value has changed
            Game.SetRating((float)this.RatingSlider.Value);
        }

        #endregion
    }
}
