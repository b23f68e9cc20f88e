/*
 * Code-behind for a scrolling list of the user's played games, bound to a static filtered
 * collection view that every instance of the panel shares. Hovering an item computes a vertical
 * position from the item's offset inside ListContainer. It passes the game and that point to
 * PlayedGameSelectedModel, then tells the PlayedGameSelected singleton to show it. The list never
 * keeps a selection, search text goes straight to the view's FilterString, and the mouse wheel
 * scrolls in fixed steps.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;
using ACE.ViewModels;

namespace ACE.Views
{
    /// <summary>
    /// Interaction logic for PlayedGamesPanel.xaml
    /// </summary>
    public partial class PlayedGamesPanel : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public bool IsPlayedGamesPanelVisible
        {
            get { return _isPlayedGamesPanelVisible; }
            set
            {
                _isPlayedGamesPanelVisible = value;
                OnPropertyChanged("IsPlayedGamesPanelVisible");
            }
        }
        private bool _isPlayedGamesPanelVisible = true;
        public PlayedGamesPanel()
        {
            InitializeComponent();

            IsPlayedGamesPanelVisible = true;

            DataContext = _view;
           
            // Any selection is cleared as soon as it is made, so the list only displays items;
            // hovering, not selecting, opens the game details.
            GameList.SelectionChanged += delegate (object s, SelectionChangedEventArgs e)
           {
               GameList.UnselectAll();
           };

        }

        public void ResetPanel() {
            GameList.Margin = new Thickness(0, 0, 0, 0);
        }

        public void ExpandPanel() {
            GameList.Margin = new Thickness(0, 0, 0, 0);
        }

        public void SetSearchFilter(string text) {
            _view.FilterString = text;
        }
        
        private void ListBoxItem_MouseEnter(object sender, MouseEventArgs e)
        {

            var lbi = sender as ListBoxItem;

            Point topRight = lbi.PointToScreen(new Point());
            Point Parent = ListContainer.PointToScreen(new Point());

            // Vertical distance between the hovered item's top edge and the container's top edge,
            // both taken in screen coordinates.
            var x = topRight.Y - Parent.Y;

            double absX = 129;

            double absY;

            // The offset is clamped. Below 90 it gives 34, for example 60 gives 34. An offset
            // whose sum with 140 exceeds 590, so anything above 450, gives 410. Otherwise it gives
            // the offset minus 50, so 200 gives 150.
            if (x < 90) //the distance between the selected game image and the top of the it's parent is too short
            {
                absY = 34;
            }
            else if (x + 140 > 590)
            {
                absY = 410;  
            }
            else
            {
                absY = (x - 50);
            }

            
            Point Absolute_point = new Point(absX, absY);
            
            GameItem game = lbi.Content as GameItem;

            PlayedGameSelectedModel.Instance.reset(game,Absolute_point);
            PlayedGameSelected.Instance.showGame();
        }


        #region ScrollViewer manipulation

        /// <summary>
        /// This is the method that will do the speed up scrolling. Controls the scroll speed using mouse wheel
        /// </summary>
        /// <remarks>See http://www.codeproject.com/KB/WPF/Scrollviewer_Speed.aspx for more details</remarks>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scv = sender as ScrollViewer;
            if (scv != null)
            {
                // Any wheel movement becomes a fixed 30-unit step, so scroll speed no longer
                // follows the size of the wheel delta. A zero delta takes the else branch and
                // scrolls up by 30. Marking the event handled stops the ScrollViewer's own wheel
                // scrolling from adding to this step.
                int delta = e.Delta;
                //Shrink it, this modification on mouse wheel helps speed it up when it does less scroll
                if (e.Delta < 0)
                {
                    delta = -30;
                }
                else
                {
                    delta = 30;
                }
                scv.ScrollToVerticalOffset(scv.VerticalOffset - delta);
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

        #endregion

        /// <summary>
        /// Static, so it is built once from ApplicationManager.Instance.UserPanel when the type is
        /// first used, and every panel shares the same view and filter.
        /// </summary>
        private static UserGameCollectionView _view = new UserGameCollectionView(ApplicationManager.Instance.UserPanel);
    }
}
