/*
 * Code-behind for a preferences panel with two groups of checkboxes. The three account-level boxes
 * are shown and filled from User.Instance.Setting only once MainWindow reports that the settings
 * came from the server. Changes to them are sent to the server only while a session token exists.
 * The three machine-level boxes write straight to ApplicationManager properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ACE.ViewModels;
using ACE.Core;

namespace ACE.Views
{
    /// <summary>
    /// Interaction logic for PreferencePanel.xaml
    /// </summary>
    public partial class PreferencePanel : UserControl
    {
        public PreferencePanel()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {       
            if (!MainWindow.Instance.isUserSettingsSetFromServer)
            {
                cbAutoAdd.Visibility = Visibility.Collapsed;
                cbPostPlaypanel.Visibility = Visibility.Collapsed;
                cbSharePinnedGames.Visibility = Visibility.Collapsed;
            }
            else
            {
                cbAutoAdd.Visibility = Visibility.Visible;
                cbPostPlaypanel.Visibility = Visibility.Visible;
                cbSharePinnedGames.Visibility = Visibility.Visible;

                cbAutoAdd.IsChecked = User.Instance.Setting.AutoAdd;
                cbPostPlaypanel.IsChecked = User.Instance.Setting.ShareWithFriends;
                cbSharePinnedGames.IsChecked = User.Instance.Setting.SharePinnedGames;
            }
        }

        /// <summary>
        /// By manually calling it on the MainWindow after the login process.
        /// This should be only called once.
        /// </summary>
        public void loadUserControlFromSettings()
        {
            // The Loaded handler ignores its arguments, so passing nulls is enough to refresh the
            // visibility and checked states after login.
            UserControl_Loaded(null, null);
        }

        private void UpdateUserSettingsUI(object sender, RoutedEventArgs e)
        {
            // Returns early unless all three checkbox fields are assigned, so the handler does
            // nothing if it is invoked before they exist.
            if (cbAutoAdd == null || cbPostPlaypanel == null || cbSharePinnedGames == null) return;

            if (ACE.Core.SessionManager.Instance.Token != null )
            {
                // in case someone changes any of the user settings during an active session.
                UserSetting userSettings = new UserSetting();
                // A new UserSetting is filled only from boxes whose IsChecked has a value. A null,
                // indeterminate box leaves that property as the constructor set it, and that
                // object is what gets sent.
                if (cbAutoAdd.IsChecked.HasValue) userSettings.AutoAdd = cbAutoAdd.IsChecked.Value;
                if (cbPostPlaypanel.IsChecked.HasValue) userSettings.ShareWithFriends = cbPostPlaypanel.IsChecked.Value;
                if (cbSharePinnedGames.IsChecked.HasValue) userSettings.SharePinnedGames = cbSharePinnedGames.IsChecked.Value;

                User.Instance.SetUserSettingsOnServer(SessionManager.Instance.Token, User.Instance.Info.Id, userSettings);
            }  
            
        }

        private void UpdateSystemSpecificSettings(object sender, RoutedEventArgs e)
        {
            // Same guard as above. Each setting is applied independently and there is no session
            // check, so these changes take effect before login too.
            if (cbStartUpLaunch == null || cbShowNotificationMessage == null || cbAppSound == null) return;

            if (cbStartUpLaunch.IsChecked.HasValue) ApplicationManager.Instance.StartUpLaunch = cbStartUpLaunch.IsChecked.Value;
            if (cbShowNotificationMessage.IsChecked.HasValue) ApplicationManager.Instance.ShowNotificationMessage = cbShowNotificationMessage.IsChecked.Value;
            if (cbAppSound.IsChecked.HasValue) ApplicationManager.Instance.AppSound = cbAppSound.IsChecked.Value;
        }
    }
}
