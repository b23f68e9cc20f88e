/*
 * Backs the game search panel. The search command clears the result state and then either empties
 * the list or asks the search service for matches. The service's result event later fills Content
 * and marks results as received. The play command records a tracking event before handing the game
 * to the base class's play command.
 */
namespace Adobe.Libraries.UI.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Data;
    using System.Windows.Input;
    using Adobe.Libraries.Models.Services.Impl;
    using Adobe.Libraries.UI.Framework;
    using Adobe.Libraries.UI.Models;

    /// <summary>
    /// View Model for Search Games Panel
    /// </summary>
    public class SearchGamesPanelVM : GameModelBaseClass
    {
        #region Commands
        /// <summary>
        /// These are static fields reassigned by each constructor, so every instance's SearchCmd
        /// and PlayCmd return the commands built by the most recent instance.
        /// </summary>
        public static DelegateCommand<string> _searchCmd;
        public static DelegateCommand<GameItem> _playCmd;
        #endregion

        #region Services
        private AppPropertyService _appPropertyService;
        #endregion

        #region Data

        private string _filterString;
        #endregion

        /// <summary>
        /// Initializes a new instance of the SearchGamesPanelVM class
        /// </summary>
        /// <param name="userGamesManager">User games manager object</param>
        /// <param name="appUtilityService">App utility service object</param>
        /// <param name="searchService">Search service object</param>
        /// <param name="appPropertyService">Application property service instance</param>
        public SearchGamesPanelVM(
            UserGamesManager userGamesManager,
            AppUtilityServices appUtilityService,
            SearchService searchService,
            AppPropertyService appPropertyService)
            : base(userGamesManager, appUtilityService)
        {
            searchService.GameSearchHandler += (feed) =>
            {
                this.GameSearchHandler(feed);
            };

            _searchCmd = new DelegateCommand<string>(
                (string o) =>
                {
                    // The flag is cleared and announced first, so a view keyed to it shows no
                    // results while a new query is pending or after the list is cleared.
                    SearchResultsReceived = false;
                    Notify("SearchResultsReceived");
                    // A null or empty query shows an empty list and issues no search.
                    // SearchResultsReceived stays false in that case.
                    if (string.IsNullOrEmpty(o))
                    {
                        Cleanup();
                        return;
                    }
                    searchService.SearchGames(o);

                });

            _playCmd = new DelegateCommand<GameItem>((GameItem o) =>
            {
                appUtilityService.TrackUIEvent("gamePlayedFromSearchGamesSection", o.Title.ToString());
                base.PlayCmd.Execute(o);
            });
        }

        #region Properties

        #region Commands
        /// <summary>
        /// This PlayCmd hides the inherited one. The wrapped command calls base.PlayCmd, so it does
        /// not recurse into itself.
        /// </summary>
        public ICommand PlayCmd { get { return _playCmd; } }
        public ICommand SearchCmd { get { return _searchCmd; } }
        #endregion

        #region Data

        /// <summary>
        /// Auto-properties raise nothing when assigned, so each write to Content or
        /// SearchResultsReceived in this class is followed by an explicit Notify.
        /// </summary>
        public ICollectionView Content { get; set; }
        public bool SearchResultsReceived { get; set; }
        #endregion

        #endregion

        public void Cleanup()
        {
            Collection<GameItem> searchedList = new Collection<GameItem>();
            Content = CollectionViewSource.GetDefaultView(searchedList);
            Notify("Content");
        }
        protected virtual void GameSearchHandler(DataAvailableEventArgs<GameItem> e)
        {
            List<GameItem> searchedGameList = e.DataItems;
            Collection<GameItem> searchedList = new Collection<GameItem>(searchedGameList);
            
            Content = CollectionViewSource.GetDefaultView(searchedList);
            SearchResultsReceived = true;
            Notify("SearchResultsReceived");
            Notify("Content");
        }
    }
}
