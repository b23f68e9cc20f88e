/*
 * Holds the user's pinned games, badges and profile info for the view. The game manager's bookmark
 * events pin or unpin games in batches, and a pinned game moves to the top. Content shows the
 * pinned list through a text filter on title or publisher. User service events fill in the profile
 * and replace the badge list, and LoadStatsCmd asks the service for stats. Cleanup empties
 * everything and raises change notices for each bound property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Adobe.Libraries.UI.Models;
using System.Collections.ObjectModel;
using Adobe.Libraries.Models.Services.Impl;
using System.Windows.Data;
using System.ComponentModel;
using Adobe.Libraries.UI.Framework;
using System.Globalization;
using System.Windows.Input;

namespace Adobe.Libraries.UI.ViewModels
{
    public class UserPinnedGamesVM : GameModelBaseClass
    {
        private ObservableCollection<GameItem> gameList = new ObservableCollection<GameItem>();
        private ObservableCollection<BadgeInfoItem> badgeList = new ObservableCollection<BadgeInfoItem>();

        private string _filterString;

        private AppPropertyService _appPropertyService;
        public DelegateCommand LoadStatsCmd;
        public static DelegateCommand<GameItem> _playCmd;

        private UserItem _userItem;
        
        public UserPinnedGamesVM(UserGamesManager userGamesManager, AppUtilityServices appUtilityService, UserService userService, AppPropertyService appPropertyService)
            : base(userGamesManager, appUtilityService)
        {
            // Profile and badge data arrive only through these two events. Nothing here reads them
            // from the service directly.
            userService.UserHandler += new UserEventHandler<User>(feed => { UserData(feed); });
            userService.UserStatsHandler += new UserEventHandler<UserStats>(feed => { UserStats(feed); });

            _appPropertyService = appPropertyService;
            _appPropertyService.PropertyChanged += new PropertyChangedEventHandler(PropertyUpdated);

            LoadStatsCmd = new DelegateCommand(() =>
            {
                userService.GetStats();
            });

            _playCmd = new DelegateCommand<GameItem>((o) =>
                {
                    // The play is logged with the game's title as coming from the pinned section,
                    // then the base class's play command runs.
                    appUtilityService.TrackUIEvent("gamePlayedFromPinnedGamesSection", o.Title.ToString());
                    base.PlayCmd.Execute(o);
                });

            userGamesManager.GameBookmarkedHandler += new DataAvailableEventHandler<GameItem>(feed => { GameBookmarkHandler(feed); });

            Content = CollectionViewSource.GetDefaultView(gameList);
            Content.Filter = new Predicate<object>(SearchFilter);
            // Badges gets no filter. Only the pinned games are narrowed by FilterString.
            Badges = CollectionViewSource.GetDefaultView(badgeList);
        }

        public ICommand PlayCmd
        {
            get { return _playCmd; }
        }

        private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SessionType":
                    Notify(e.PropertyName);
                    break;
                default:
                    break;
            }
        }

        public string SessionType
        {
            // This reads the shared singleton, while the change notice comes from the injected
            // service instance.
            get { return AppPropertyService.Instance.SessionType; }
        }

        public ICollectionView Content { get; set; }
        public ICollectionView Badges { get; set; }

        public int BadgesCount
        {
            get
            {
                if (badgeList.Count == 0)
                    return 0;

                return badgeList.Count - 1;
            }
        }

        public int PinnedGamesCount
        {
            get { return gameList.Count; }
        }

        public UserItem userItem
        {
            get { return _userItem; }
            set
            {
                _userItem = value;
                Notify("userItem");
            }
        }
        
        protected virtual void UserData(UserEventArgs<User> e)
        {
            // A null user payload leaves the current profile unchanged.
            if (e.DataItems != null)
            {
                User user = e.DataItems;
                userItem = user.Info;
            }
        }

        protected virtual void UserStats(UserEventArgs<UserStats> e)
        {
            UserStats userItem = e.DataItems;

            // The badge list is replaced, not merged: it is cleared and refilled in the order the
            // stats give.
            badgeList.Clear();
            foreach (var userBadge in userItem.UserBadges)
            {
                badgeList.Add(userBadge);
            }
            Notify("Badges");
            Notify("BadgesCount");
        }

        private void UnPinGame(GameItem game)
        {
            gameList.Remove(game);
            // The publisher icon is cleared only if the game is also not played, not in friends'
            // games and has no activity. This matches the played list's check, with playing in
            // place of bookmarking.
            if (game.IsPlayed == false && game.IsVisibleInFriendGames == false && game.NumActivity == 0)
                game.PublisherIcon = null;
        }

        public void Cleanup()
        {
            for (int i = 0; i < gameList.Count; i++)
            {
                gameList.RemoveAt(i);
            }

            gameList.Clear();
            badgeList.Clear();
            // Setting userItem through its property raises that property's own notice, so only the
            // other bound properties are notified below.
            userItem = null;
            Notify("Content");
            Notify("PinnedGamesCount");
            Notify("Badges");
            Notify("BadgesCount");
        }

        private void PinGame(GameItem game)
        {
            // Pinning a game that is already listed does not duplicate it; the game only moves to
            // index 0. For example, pinning C in [A, B, C] gives [C, A, B].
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
                Content.Refresh();
            }
        }

        protected bool SearchFilter(object item)
        {
            GameItem gameListItem = item as GameItem;
            // A null or empty filter lets every game through. Otherwise the lowercased title or
            // publisher must contain the lowercased filter.
            return string.IsNullOrEmpty(_filterString) || gameListItem.Title.ToLower(CultureInfo.CurrentCulture).Contains(_filterString.ToLower(CultureInfo.CurrentCulture)) || gameListItem.PublisherName.ToLower(CultureInfo.CurrentCulture).Contains(_filterString.ToLower(CultureInfo.CurrentCulture));
        }

        protected virtual void GameBookmarkHandler(DataAvailableEventArgs<GameItem> e)
        {
            // This local hides the gameList field. It holds the event's batch, while PinGame and
            // UnPinGame change the field.
            List<GameItem> gameList = e.DataItems;

            foreach (GameItem game in gameList)
            {
                if (e.AddFlag == true)
                    PinGame(game);
                else
                    UnPinGame(game);
            }
            Notify("Content");
            // PinnedGamesCount is computed from the list, so it needs this notice after every
            // batch for the view to refresh.
            Notify("PinnedGamesCount");
        }
    }
}
