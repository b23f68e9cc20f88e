using Adobe.Libraries.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for FriendsPage.xaml
    /// </summary>
    public partial class FriendsPage : TopBarMouseHandle
    {
        public FriendsPage()
        {
            InitializeComponent();
            this.DataContext = App.Instance.MainPanel.LoggedInPanel.FriendPanel;
        }

        /// <summary>
        /// Called each time the friends tab is shown; the list starts unfiltered.
        /// </summary>
        public void FriendPage_loaded()
        {
            FriendsList.SetSearchFilter("");
        }

        public void SearchPage(object sender, ExecutedRoutedEventArgs e)
        {
            // A non-string parameter becomes null and is passed on as the filter.
            string text = e.Parameter as string;
            FriendsList.SetSearchFilter(text);
        }
    }
}
