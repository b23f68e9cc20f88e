/*
 * Builds the account view and binds it to the account view model from the settings panel. Each of
 * its two logout clicks runs a view-model command and then switches to the home tab.
 */
using Adobe.Libraries.UI.Framework;
using Adobe.Libraries.UI.Shared;
using Adobe.Libraries.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for AccountPanel.xaml
    /// </summary>
    public partial class AccountPanel : UserControl
    {
        public AccountPanel()
        {
            InitializeComponent();
            DataContext = App.Instance.MainPanel.LoggedInPanel.SettingsPanel.AccountPanel;
        }
        private void AccountPanel_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void IMSLogout(object sender, RoutedEventArgs e)
        {
            // The cast assumes DataContext is still the account view model set in the constructor;
            // any other type throws InvalidCastException.
            var vmAccountPanel = (AccountPanelVM)DataContext;
            vmAccountPanel.IMSLogoutCmd.Execute(null);
            // Runs after the logout command so the logged-in page returns to its home tab; trial
            // logout uses the same order.
            LoggedInPage.ShowHomeTabCmd.Execute(null);
        }
        private void TrialModeLogout(object sender, RoutedEventArgs e)
        {
            var vmAccountPanel = (AccountPanelVM)DataContext;
            vmAccountPanel.TrialModeLogoutCmd.Execute(null);
            LoggedInPage.ShowHomeTabCmd.Execute(null);
        }
    }
}
