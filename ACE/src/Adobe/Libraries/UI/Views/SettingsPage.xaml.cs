/*
 * Drives a settings view with four panels, Account, Preference, AboutPlaypanel and FeedBack, of
 * which only one is visible at a time. Its data context is the shared view model at
 * App.Instance.MainPanel.LoggedInPanel.SettingsPanel, and the constructor adds a suffix to the
 * header when that model's Environment is "staging". Each button handler and SettingsPage_loaded
 * set all four visibilities explicitly, so the panel shown never depends on the one shown before.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Adobe.Libraries.UI.ViewModels;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.UI.Localization;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for SettingsPage.xaml
    /// </summary>
    public partial class SettingsPage : TopBarMouseHandle
    {
        private string _appenvironment = null;

        public SettingsPage()
        {
            InitializeComponent();
            // The page does not create this view model; the later casts to SettingsPageVM in this
            // class rely on this shared instance being of that type.
            this.DataContext = App.Instance.MainPanel.LoggedInPanel.SettingsPanel;

            try
            {
                // An exception from this cast, or from calling Equals on a null Environment, is
                // caught below. The header then keeps its default text, and the panel setup after
                // the try still runs.
                SettingsPageVM settingsPanel = (SettingsPageVM)this.DataContext;
                _appenvironment = settingsPanel.Environment;

                // The comparison is exact and case-sensitive, so "Staging" would not add the
                // suffix.
                if (_appenvironment.Equals("staging"))
                {
                    SettingsPageHeader.Text = Strings.SettingsPageHeader + " (staging)";
                }
            }
            catch (Exception ex)
            {
            }

            //Default state
            this.AccountPanel.Visibility = Visibility.Visible;
            this.PreferencePanel.Visibility = Visibility.Collapsed;
            this.AboutPlaypanel.Visibility = Visibility.Collapsed;
            this.FeedBackPanel.Visibility = Visibility.Collapsed;
        }

        private void AccountButton_Click(object sender, RoutedEventArgs e)
        {
            this.AccountPanel.Visibility = Visibility.Visible;
            this.PreferencePanel.Visibility = Visibility.Collapsed;
            this.AboutPlaypanel.Visibility = Visibility.Collapsed;
            this.FeedBackPanel.Visibility = Visibility.Collapsed;
        }

        private void PreferenceButton_Click(object sender, RoutedEventArgs e)
        {
            this.AccountPanel.Visibility = Visibility.Collapsed;
            this.PreferencePanel.Visibility = Visibility.Visible;
            this.AboutPlaypanel.Visibility = Visibility.Collapsed;
            this.FeedBackPanel.Visibility = Visibility.Collapsed;
        }

        private void AboutPlaypanelButton_Click(object sender, RoutedEventArgs e)
        {
            this.AccountPanel.Visibility = Visibility.Collapsed;
            this.PreferencePanel.Visibility = Visibility.Collapsed;
            this.AboutPlaypanel.Visibility = Visibility.Visible;
            this.FeedBackPanel.Visibility = Visibility.Collapsed;
        }

        private void FeedBackButton_Click(object sender, RoutedEventArgs e)
        {
            this.AccountPanel.Visibility = Visibility.Collapsed;
            this.PreferencePanel.Visibility = Visibility.Collapsed;
            this.AboutPlaypanel.Visibility = Visibility.Collapsed;
            this.FeedBackPanel.Visibility = Visibility.Visible;
        }

        public void SettingsPage_loaded()
        {
            // Runs LoadStatsCmd first, then resets the page to the Account tab by checking its
            // button and showing only AccountPanel, so each call starts the page on Account.
            SettingsPageVM vm = (SettingsPageVM)this.DataContext;
            vm.LoadStatsCmd.Execute(null);

            this.AccountButton.IsChecked = true;

            this.AccountPanel.Visibility = Visibility.Visible;
            this.PreferencePanel.Visibility = Visibility.Collapsed;
            this.AboutPlaypanel.Visibility = Visibility.Collapsed;
            this.FeedBackPanel.Visibility = Visibility.Collapsed;
        }
    }
}
