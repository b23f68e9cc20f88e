using Adobe.Libraries.UI.ViewModels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for FriendsListTab.xaml
    /// </summary>
    public partial class FriendsListTab : UserControl
    {
        FriendsPageVM _fcl;
        ICollectionView _fclView;

        public FriendsListTab()
        {
            InitializeComponent();
            _fcl = App.Instance.MainPanel.LoggedInPanel.FriendPanel;
            _fclView = _fcl.Content;
            this.DataContext = _fcl;
            FriendTileList.ItemsSource = _fclView;
            _fcl.friendList.CollectionChanged += (s, e) =>
            {
                // The tab collapses when the friend collection empties and reappears once it has
                // items. The check runs only on a change, so an empty list at start-up keeps the
                // default visibility.
                Visibility = _fcl.friendList.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            };
            FriendTileList.SelectionChanged += FriendList_SelectionChanged;
        }

        public void SetSearchFilter(string text)
        {
            // Filtering is done by the collection, so the view bound to the list updates itself.
            _fcl.FilterString = text;
        }

        private void FriendList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing a friend shows the friend's profile. Clearing selection keeps friend tiles
            // from staying highlighted, and raises this handler again with nothing added.
            if (e.AddedItems.Count > 0)
                _fcl.LoadFriendGameCmd.Execute(e.AddedItems[0]);
            FriendTileList.UnselectAll();
        }
    }
}
