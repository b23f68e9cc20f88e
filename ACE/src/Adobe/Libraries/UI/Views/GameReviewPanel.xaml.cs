/*
 * Code-behind for the reviews panel, bound to the same game detail view model as the detail panel.
 * Rating changes follow the same rounded-up compare-and-send path through SetRatingCmd. Writing a
 * review goes through an expanded editor. Focusing the inline box or running the edit command
 * opens it, loads the user's existing review and a count of characters left out of 1000, and
 * tracks typing until Confirm or Cancel collapses it. Confirm sends the end-trimmed text through
 * SetReviewCmd, and the delete handler runs DeleteReviewCmd.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Adobe.Libraries.UI.ViewModels;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for GameReviewPanel.xaml
    /// </summary>
    public partial class GameReviewPanel : UserControl
    {
        #region declarations
        float _originalRatingSliderValue;
        public static RoutedCommand DeleteReview = new RoutedCommand();
        public static RoutedCommand EditReview = new RoutedCommand();
        #endregion
        
        /// <summary>
        /// Constructor
        /// </summary>
        public GameReviewPanel()
        {
            InitializeComponent();
            // Clears any selection as soon as it is made, so review rows never stay selected.
            GameReviewList.SelectionChanged += delegate
            {
                GameReviewList.UnselectAll();
            };
            this.DataContext = App.Instance.MainPanel.LoggedInPanel.GameDetailPanel;
        }
        #region STANDARD HANDLER
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scv = sender as ScrollViewer;
            if (scv != null)
            {
                // The wheel delta is subtracted straight from the offset, so one notch down (Delta
                // -120) scrolls 120 units further; marking the event handled stops inner elements
                // from also taking the wheel.
                scv.ScrollToVerticalOffset(scv.VerticalOffset - e.Delta);
                e.Handled = true;
            }
        }
        #endregion
        #region RATING
        private void RatingSlider_DragStarted(object sender, DragStartedEventArgs e)
        {
            _originalRatingSliderValue = (float)Math.Ceiling(RatingSlider.Value);
        }
        private void RatingSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {

            // Same rounding rule as the detail panel: 3.2 at the start and 3.8 at the end both
            // round to 4, so nothing is sent.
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
        #region WRITE YOUR OWN REVIEW

        private void ReviewEditBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ExpandReviewPanel();
        }
        /// <summary>
        /// Reopening the editor reloads the saved review text, so any edits that were not confirmed
        /// are discarded.
        /// </summary>
        private void EditMyReview(object sender, ExecutedRoutedEventArgs e)
        {
            ExpandReviewPanel();
        }

        private void CancelEditButton_Click(object sender, RoutedEventArgs e)
        {
            CollapseReviewPanel();
        }

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            // TrimEnd with an empty array removes trailing white space; text that is only white
            // space becomes empty, is not submitted, and leaves the panel open.
            string localSubmitted = ReviewEditExpandedBox.Text.TrimEnd(new char[0]);//remove the trailing white space for submission to the api
            if (!string.IsNullOrEmpty(localSubmitted))
            {
                GameDetailPageVM vm = (GameDetailPageVM)DataContext;
                vm.SetReviewCmd.Execute(localSubmitted);               
                CollapseReviewPanel();
            }

        }
        #endregion
        #region Extended Panel

        private void ExpandReviewPanel()
        {
            GameDetailPageVM vm = (GameDetailPageVM)DataContext;
            AddReviewExtendedPanel.Visibility = Visibility.Visible;
            ReviewEditExpandedBox.Text = vm.MyReview.Text;
            // Null or empty text shows 1000, and an existing 250-character review shows 750.
            RemainingLengthBox.Text = System.Convert.ToString(string.IsNullOrEmpty(vm.MyReview.Text) ? 1000 : 1000 - vm.MyReview.Text.Length, 10);
            // Set the Focus on the Text box that we want the user to focus on
            Keyboard.Focus(ReviewEditExpandedBox);
            // The counter tracks typing only while expanded; CollapseReviewPanel detaches this
            // handler, and expanding again attaches it once.
            ReviewEditExpandedBox.TextChanged -= ReviewEditExpandedBox_TextChanged;
            ReviewEditExpandedBox.TextChanged += ReviewEditExpandedBox_TextChanged;
        }
        

        void ReviewEditExpandedBox_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Recounts on every change, so typing a 990-character review shows 10.
            RemainingLengthBox.Text = System.Convert.ToString(1000 - ReviewEditExpandedBox.Text.Length, 10);
        }

        private void CollapseReviewPanel()
        {
            ReviewEditExpandedBox.TextChanged -= ReviewEditExpandedBox_TextChanged;
            AddReviewExtendedPanel.Visibility = Visibility.Collapsed;
        }
        private void DeleteMyReview(object sender, ExecutedRoutedEventArgs e)
        {
            GameDetailPageVM vm = (GameDetailPageVM)DataContext;
            vm.DeleteReviewCmd.Execute(null);
        }
        #endregion 
        
    }
}
