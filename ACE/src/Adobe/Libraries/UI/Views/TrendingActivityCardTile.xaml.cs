/*
 * Card tile that inherits all behaviour from DiscoverGameTile and only loads its own XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Adobe.Libraries.UI.ViewModels;

namespace Adobe.Libraries.UI.Views
{
    public partial class TrendingActivityCardTile : DiscoverGameTile
    {
        public TrendingActivityCardTile()
        {
            InitializeComponent();
        }
    }
}
