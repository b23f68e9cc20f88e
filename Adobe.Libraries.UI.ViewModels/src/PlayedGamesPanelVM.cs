/*
 * Keeps the list of games the user has played, most recent first, and exposes it to the view as a
 * filterable collection view. The game manager's GamePlayedHandler events add or remove games in
 * batches. An added game, whether new or already listed, moves to the top. The text filter matches
 * title or publisher without regard to case. A nested PlayedGameSelectedVM receives the game and
 * point for the popup, and mouse leave hides the popup through the shared property service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Adobe.Libraries.UI.Models;
using System.Collections.ObjectModel;
using Adobe.Libraries.Models.Services.Impl;
using System.Windows.Data;
using Adobe.Libraries.UI.Framework;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using Adobe.Libraries.UI.Shared;
using System.Windows;

namespace Adobe.Libraries.UI.ViewModels
{
    public class PlayedGamesPanelVM : GameModelBaseClass
    {
        /// <summary>
        /// Content is the default view over this list, so the order the view shows comes from here
        /// and the filtering from SearchFilter.
        /// </summary>
        private ObservableCollection<GameItem> gameList = new ObservableCollection<GameItem>();
        private string _filterString;

        public ICollectionView Content { get; set; }
        public PlayedGameSelectedVM playedGameSelectedViewModel;        
        public DelegateCommand<object> SetPlayedGameParamsCmd;
        public DelegateCommand PlayedGamesListMouseLeaveCmd;

        private AppPropertyService _appPropertyService;
        public static DelegateCommand<GameItem> _playCmd;

        public PlayedGamesPanelVM(UserGamesManager userGamesManager, AppUtilityServices appUtilityService, AppPropertyService appPropertyService)
            : base(userGamesManager, appUtilityService)
        {
            _appPropertyService = appPropertyService;
            playedGameSelectedViewModel = new PlayedGameSelectedVM(userGamesManager, appUtilityService,appPropertyService);

            userGamesManager.GamePlayedHandler += new DataAvailableEventHandler<GameItem>(feed => { GamePlayedHandler(feed); });
            _appPropertyService.PropertyChanged += new PropertyChangedEventHandler(PropertyUpdated);
            
            SetPlayedGameParamsCmd = new DelegateCommand<object>(o =>
            {                
                // The argument must be a CommandInfo whose first input is the GameItem and whose
                // second is a boxed Point. Any other argument is ignored.
                if (o is CommandInfo<object, object>)
                {
                    playedGameSelectedViewModel.SetParameters((o as CommandInfo<object, object>).Input1 as GameItem, (Point)(o as CommandInfo<object, object>).Input2);
                }
            });

            PlayedGamesListMouseLeaveCmd = new DelegateCommand(() =>
            {
                _appPropertyService.ShowSelectedGame = false;
            });

            _playCmd = new DelegateCommand<GameItem>((o) =>
                {
                    // The play is recorded with the game's title before the base class's play
                    // command runs for the same game.
                    appUtilityService.TrackUIEvent("gamePlayedFromPlayedGamesSection", o.Title.ToString());
                    base.PlayCmd.Execute(o);
                });

            // GetDefaultView returns the view WPF shares for this collection, so the filter set
            // next applies wherever that default view is bound.
            Content = CollectionViewSource.GetDefaultView(gameList);
            Content.Filter = new Predicate<object>(SearchFilter);
        }

        public ICommand PlayCmd
        {
            get { return _playCmd; }
        }

        private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsFirstLogin":
                    Notify(e.PropertyName);
                    break;
                default:
                    break;
            }
        }

        private void RemoveGame(GameItem game)
        {
            gameList.Remove(game);
            // The publisher icon is cleared only when nothing else still shows the game: it is not
            // bookmarked, not in friends' games and has no activity.
            if (game.IsBookmarked == false && game.IsVisibleInFriendGames == false && game.NumActivity == 0)
                game.PublisherIcon = null;
        }

        public void Cleanup()
        {
            for (int i = 0; i < gameList.Count; i++)
            {
                gameList.RemoveAt(i);
            }

            gameList.Clear();
            Notify("Content");
        }

        private void AddGame(GameItem game)
        {
             // Example: for [A, B, C] with B played again, B is not added twice and PromoteItem(1)
             // gives [B, A, C]. A new D is appended at index 3 and then moved to the front, giving
             // [D, A, B, C].
             if (gameList.Contains(game) == false)
            {
                gameList.Add(game);
            }

            PromoteItem(gameList.IndexOf(game));
        }

        private void PromoteItem(int i)
        {
            GameItem tmpGame = gameList[i];
            gameList.RemoveAt(i);
            gameList.Insert(0, tmpGame);
        }

        public string FilterString
        {
            set
            {
                _filterString = value;
                // Refresh runs SearchFilter again over every item. The property has no getter, so
                // the filter can only be set.
                Content.Refresh();
            }
        }

        protected bool SearchFilter(object item)
        {
            GameItem gameListItem = item as GameItem;
            // A null or empty filter shows every game. Otherwise both sides are lowercased in the
            // current culture, so "Chess" matches the filter "CHE".
            return string.IsNullOrEmpty(_filterString) || gameListItem.Title.ToLower(CultureInfo.CurrentCulture).Contains(_filterString.ToLower(CultureInfo.CurrentCulture)) || gameListItem.PublisherName.ToLower(CultureInfo.CurrentCulture).Contains(_filterString.ToLower(CultureInfo.CurrentCulture));
        }

        protected virtual void GamePlayedHandler(DataAvailableEventArgs<GameItem> e)
        {
            // This local hides the gameList field. It holds the event's batch, while AddGame and
            // RemoveGame still change the field.
            List<GameItem> gameList = e.DataItems;

            foreach (GameItem game in gameList)
            {
                if (e.AddFlag == true)
                    AddGame(game);
                else
                    RemoveGame(game);
            }
            Notify("Content");
        }

        public bool IsFirstLogin
        {
            get { return _appPropertyService.IsFirstLogin; }
        }
    }
}
