/*
 * Hosts the game detail view under the top bar and binds it to the logged-in panel's game detail
 * view model, the same object the detail and review panels bind to; GameDetailPage_Loaded puts
 * ShowDetailPanelButton in the checked state.
 */
using System.Windows;
using System.Windows.Controls;
using Adobe.Libraries.UI.ViewModels;
using System.Windows.Controls.Primitives;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for GameDetailPage.xaml
    /// </summary>
    public partial class GameDetailPage : TopBarMouseHandle
    {
        /// <summary>
        /// Contructor
        /// </summary>
        public GameDetailPage()
        {
            InitializeComponent();
            this.DataContext = App.Instance.MainPanel.LoggedInPanel.GameDetailPanel;
        }

        /// <summary>
        /// Called OnLoaded
        /// </summary>
        public void GameDetailPage_Loaded()
        {
            ShowDetailPanelButton.IsChecked = true;
        }
    }
}
