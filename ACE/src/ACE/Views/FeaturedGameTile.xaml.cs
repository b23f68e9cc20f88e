/*
 * Code-behind for a tile view that only loads its XAML; TitleFontSize is a plain property that
 * raises no change notification.
 */
using System.Windows.Controls;
using ACE.ViewModels;
using System.Windows;

using Facebook;

namespace ACE.Views
{
    /// <summary>
    /// Interaction logic for FeaturedGameTile.xaml
    /// </summary>
    public partial class FeaturedGameTile
    {
        public int TitleFontSize { get; set; }

        public FeaturedGameTile()
        {
            InitializeComponent();
        }
    }
}
