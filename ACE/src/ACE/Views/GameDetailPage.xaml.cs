/*
 * Shows one game's details. The game comes either from the constructor or, when the page is
 * reached by address, from an id in the query string. On load the page calls the game's Load and
 * records a UI event, and on unload it calls Unload, so the two handlers bracket the page's time
 * on screen.
 */
using System.Windows;
using ACE.ViewModels;

namespace ACE.Views
{
    /// <summary>
    /// Interaction logic for GameDetailPage.xaml
    /// </summary>
    public partial class GameDetailPage
    {
        public GameDetailPage()
        {
            InitializeComponent();

            this.DataContext = null;
            this.Loaded += this.PageLoadHandler;
            this.Unloaded += this.PageUnloadHandler;
        }

        public GameDetailPage(GameItem game)
        {
            InitializeComponent();

            this.DataContext = game;
            this.Loaded += this.PageLoadHandler;
            this.Unloaded += this.PageUnloadHandler;
        }

        #region EventHandler

        private void PageLoadHandler(object sender, RoutedEventArgs e)
        {
            var game = this.DataContext as GameItem;
            if (game == null)
            {
                // Reads the id from the navigation address: for an address ending in "?key=42",
                // splitting on '?' gives "key=42", and splitting that on '=' gives "42".
                var url = NavigationService.CurrentSource.OriginalString;
                var parameters = url.Split('?')[1];
                var id = parameters.Split('=')[1];
                game = GameCollection.Instance.GetGame(id);
                if (game != null)
                {
                    this.DataContext = game;
                }
            }

            // Load and tracking run only when a game was resolved, whether it came from the
            // constructor or from the address.
            if (game != null)
            {
                game.Load();
                ApplicationManager.Instance.TrackUIEvent("GameDetailPage", game.Id.ToString());
            }
        }

        private void PageUnloadHandler(object sender, RoutedEventArgs e)
        {
            GameItem game = this.DataContext as GameItem;
            if (game != null)
            {
                game.Unload();
            }
        }

        #endregion
    }
}
