/*
 * Code-behind for a settings page that shows one of four panels at a time. The constructor opens
 * on the account panel, and each button handler shows its own panel and hides the other three.
 */
using System.Windows;
using System.Windows.Controls;

namespace ACE.Views
{
    public partial class SettingsPage : Page
    {
        private string _appenvironment;

        public SettingsPage()
        {
            InitializeComponent();
            // Hidden, unlike Collapsed, still reserves the layout space of each panel that is not
            // shown.
            AccountPanel.Visibility = Visibility.Visible;
            PreferencePanel.Visibility = Visibility.Hidden;
            AboutPlaypanel.Visibility = Visibility.Hidden;
            FeedBackPanel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Each handler sets all four panels, so exactly one is visible afterward, whichever was
        /// shown before.
        /// </summary>
        private void AccountButton_Click(object sender, RoutedEventArgs e)
        {
            AccountPanel.Visibility = Visibility.Visible;
            PreferencePanel.Visibility = Visibility.Hidden;
            AboutPlaypanel.Visibility = Visibility.Hidden;
            FeedBackPanel.Visibility = Visibility.Hidden;
        }

        private void PreferenceButton_Click(object sender, RoutedEventArgs e)
        {
            AccountPanel.Visibility = Visibility.Hidden;
            PreferencePanel.Visibility = Visibility.Visible;
            // The preference panel is refreshed through loadUserControlFromSettings each time it
            // is opened, not only once when the page is built.
            PreferencePanel.loadUserControlFromSettings();
            AboutPlaypanel.Visibility = Visibility.Hidden;
            FeedBackPanel.Visibility = Visibility.Hidden;
        }

        private void AboutPlaypanelButton_Click(object sender, RoutedEventArgs e)
        {
            AccountPanel.Visibility = Visibility.Hidden;
            PreferencePanel.Visibility = Visibility.Hidden;
            AboutPlaypanel.Visibility = Visibility.Visible;
            FeedBackPanel.Visibility = Visibility.Hidden;
        }

        private void FeedBackButton_Click(object sender, RoutedEventArgs e)
        {
            AccountPanel.Visibility = Visibility.Hidden;
            PreferencePanel.Visibility = Visibility.Hidden;
            AboutPlaypanel.Visibility = Visibility.Hidden;
            FeedBackPanel.Visibility = Visibility.Visible;
        }

    }// ends SettingsPage class
}//ends namespace
