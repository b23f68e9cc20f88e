/*
 * Code-behind for one review row: hovering over the row shows its button panel and leaving
 * collapses it again, through anonymous handlers attached once in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Adobe.Libraries.UI.ViewModels;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for GameReviewPanelItem.xaml
    /// </summary>
    public partial class GameReviewPanelItem : UserControl
    {
        public GameReviewPanelItem()
        {
            InitializeComponent();
            this.MouseEnter += delegate(object s, MouseEventArgs e)
            {
                ButtonPanelContainer.Visibility = Visibility.Visible;
            };
            this.MouseLeave += delegate(object s, MouseEventArgs e)
            {
                ButtonPanelContainer.Visibility = Visibility.Collapsed;
            };


        }
    }
}
