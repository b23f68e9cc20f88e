/*
 * Tile for pinned games that reuses the delayed hover animation of DiscoverGameTile. The base
 * class looks up its storyboards by key, so they must be reachable from this control's resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Ink;
using System.Windows.Media.Effects;
using Adobe.Libraries.UI.ViewModels;
using Adobe.Libraries.UI.Shared;
using Adobe.Libraries.Models.Services;
using Adobe.Libraries.UI.Framework;

namespace Adobe.Libraries.UI.Views
{
    public partial class PinnedGameTile : DiscoverGameTile
    {
        public PinnedGameTile()
        {
            InitializeComponent();
        }
    }
}
