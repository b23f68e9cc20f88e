/*
 * Badge page that inherits the drag and cursor handlers of TopBarMouseHandle. Its button switches
 * to the friends tab and then asks NewBadgePageVM to show the badges.
 */
using System.Windows;
using System.Windows.Controls;
using Adobe.Libraries.UI.ViewModels;
using Adobe.Libraries.UI.Shared;

namespace Adobe.Libraries.UI.Views
{
    public partial class BadgePage : TopBarMouseHandle
    {
        public BadgePage()
        {
            InitializeComponent();
            this.DataContext = App.Instance.MainPanel.LoggedInPanel.NewBadgePageVM;
        }

        private void ViewBadgesButton_Click(object sender, RoutedEventArgs e)
        {
            LoggedInPage.ShowFriendsTabCmd.Execute(null);
            var newBadgePageVM = (NewBadgePageVM)this.DataContext;
            newBadgePageVM.ViewBadgesCmd.Execute(null);
        }
    }
}
