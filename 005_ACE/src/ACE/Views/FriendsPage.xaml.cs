using ACE.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ACE.Views
{
    /// <summary>
    /// Interaction logic for FriendsPage.xaml
    /// </summary>
    public partial class FriendsPage : Page
    {
        public FriendsPage(FriendItem i_friend = null)
        {
            InitializeComponent();
            this.DataContext = i_friend;
        }

        public void SearchPage(object sender, ExecutedRoutedEventArgs e)
        {
            // A non-string parameter becomes null and is passed on as the filter.
            string text = e.Parameter as string;
            FriendsList.SetSearchFilter(text);
        }
    }
}
