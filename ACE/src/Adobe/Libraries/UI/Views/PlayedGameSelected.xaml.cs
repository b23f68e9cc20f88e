/*
 * Code-behind that binds to the played-game view model held by the user panel. From a mouse event
 * handler, it runs that view model's HidePlayedGameCmd with no parameter.
 */
using System.Windows;
using System.Windows.Controls;
using Adobe.Libraries.UI.ViewModels;
using System.Windows.Input;
using Adobe.Libraries.UI.Shared;

namespace Adobe.Libraries.UI.Views
{
    public partial class PlayedGameSelected : UserControl
    {
        public PlayedGameSelected()
        {
            InitializeComponent();
            this.DataContext = App.Instance.MainPanel.LoggedInPanel.HomePanel.UserPanel.playedGameSelectedViewModel;
        }
        private void HidePlayedGameCmd(object sender, MouseEventArgs e)
        {
            // The cast assumes DataContext is still the PlayedGameSelectedVM set in the
            // constructor.
            var playedGameSelection = (PlayedGameSelectedVM)this.DataContext;
            playedGameSelection.HidePlayedGameCmd.Execute(null);
        }


    }

}
