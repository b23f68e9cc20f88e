/*
 * Code-behind for a featured tile that keeps the DiscoverGameTile behaviour and only loads its own
 * XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for FeaturedGameTile.xaml
    /// </summary>
    public partial class FeaturedGameTile : DiscoverGameTile
    {
        public FeaturedGameTile()
        {
            InitializeComponent();
        }
    }
}
