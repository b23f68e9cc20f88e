/*
 * Builds the preference view and binds it to the preference view model reached through the app's
 * logged-in settings panel; it holds no other logic.
 */
using Adobe.Libraries.UI.Shared;
using Adobe.Libraries.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for PreferencePanel.xaml
    /// </summary>
    public partial class PreferencePanel : UserControl
    {
        public PreferencePanel()
        {
            InitializeComponent();
            DataContext = App.Instance.MainPanel.LoggedInPanel.SettingsPanel.PreferencePanel;
        }
    }
}
