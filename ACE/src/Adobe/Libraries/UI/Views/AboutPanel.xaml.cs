/*
 * Builds the about view and binds it to the about view model reached through the app's logged-in
 * settings panel.
 */
using Adobe.Libraries.UI.ViewModels;
using System.Windows.Controls;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for AboutPanel.xaml
    /// </summary>
    public partial class AboutPanel : UserControl
    {
        public AboutPanel()
        {
            InitializeComponent();
            DataContext = App.Instance.MainPanel.LoggedInPanel.SettingsPanel.AboutPanel;
        }
    }
}
