/*
 * Two view models for a friends page. FriendsPageVM shows a searchable list of friends from a
 * FriendFeed and runs the commands for selecting a friend, inviting friends, logging in and
 * showing the user's own profile. PinnedGamesModel holds the selected friend's pinned games and
 * badges, which the same FriendFeed delivers through separate events. When a friend is selected,
 * Reset must empty the old games and badges before getPinnedGames is called, because the game
 * handler appends to the list rather than replacing it. Both classes expose their
 * ObservableCollections through default collection views, so the UI sees in-place changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;
using Adobe.Libraries.Models.Services.Impl;
using Adobe.Libraries.UI.Framework;
using Adobe.Libraries.UI.Models;


namespace Adobe.Libraries.UI.ViewModels
{
    public class FriendsPageVM : BaseViewModel
    {
        private FriendFeed _friendFeed;
        private String _filterString;
        private AppPropertyService _appPropertyService;
        public DelegateCommand<FriendItem> _loadFriendGameCmd;
        public static DelegateCommand _loginWithFB;
        public static DelegateCommand _showMyProfileCmd;
        public DelegateCommand<FriendItem> _inviteFriendCmd;
        public DelegateCommand _inviteAllFriendsCmd;
        public PinnedGamesModel friendSelectedViewModel { get; set; }

        /// <summary>
        /// The constructor binds Content to this one instance, so FeedHandler and Cleanup change
        /// its contents and never replace it.
        /// </summary>
        public ObservableCollection<FriendItem> friendList = new ObservableCollection<FriendItem>();

        public FriendsPageVM(UserGamesManager userGamesManager, FriendFeed friendFeed, AppUtilityServices appUtilityService, AppPropertyService appPropertyService, UserService userService)
        {
            _appPropertyService = appPropertyService;
            _friendFeed = friendFeed;
            // Each DataAvailable event replaces the whole friend list through FeedHandler.
            _friendFeed.DataAvailable += (feed) => FeedHandler(feed);
            friendSelectedViewModel = new PinnedGamesModel(_friendFeed, userGamesManager, appUtilityService, userService);

            // Selecting a friend first clears the previous friend's games and badges through Reset
            // and leaves profile mode. Only then does it ask the feed for pinned games, so the
            // results arrive into empty lists.
            _loadFriendGameCmd = new DelegateCommand<FriendItem>(
           (o) =>
           {
               appUtilityService.TrackUIEvent("friendTileClicked", o.FbId.ToString());
               friendSelectedViewModel.Reset(o);
               IsMyProfileClicked = false;
               Notify("IsMyProfileClicked");
               _friendFeed.getPinnedGames(o);
           }
            );

            _inviteFriendCmd = new DelegateCommand<FriendItem>(
                (o) =>
                {
                    // MinimizeToSystemTrey is set to false only for the duration of the invite
                    // call and is set back to true afterwards.
                    _appPropertyService.MinimizeToSystemTrey = false;
                    appUtilityService.TrackUIEvent("friendInviteClicked", o.FbId.ToString());
                    friendFeed.InviteFriendToPlaypanel(o);
                    _appPropertyService.MinimizeToSystemTrey = true;
                }
                 );

            _inviteAllFriendsCmd = new DelegateCommand(
                                    () =>
                                    {
                                        _appPropertyService.MinimizeToSystemTrey = false;
                                        appUtilityService.TrackUIEvent("InviteAllFriendsClicked", "InviteAllFriends");
                                        friendFeed.InviteAllFriendsToPlaypanel();
                                        _appPropertyService.MinimizeToSystemTrey = true;
                                    }
                                     );


            // Logs out first, then logs in again with the "FB" option, with minimizing to the tray
            // turned off during the login call.
            _loginWithFB = new DelegateCommand(
                                () =>
                                {
                                    userService.LogoutWithIMS();
                                    _appPropertyService.MinimizeToSystemTrey = false;
                                    userService.LoginWithIMS("FB");
                                    _appPropertyService.MinimizeToSystemTrey = true;
                                }
                                 );

            // Switches to the user's own profile. Reset(null) deselects any friend and empties the
            // pinned games and badges.
            _showMyProfileCmd = new DelegateCommand(() =>
                            {
                                IsMyProfileClicked = true;
                                Notify("IsMyProfileClicked");
                                userService.GetStats();
                                friendSelectedViewModel.Reset(null);
                                appUtilityService.TrackUIEvent("myProfileClicked", "");
                            }

                        );

            // Forwards only the SessionType and FBEnabled changes, because those are the values
            // this class exposes.
            _appPropertyService.PropertyChanged += PropertyUpdated;

            Content = CollectionViewSource.GetDefaultView(friendList);
            // Content uses SearchFilter, so each refresh hides the friends whose names don't
            // contain _filterString.
            Content.Filter = SearchFilter;
        }

        private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {

                case "SessionType":
                case "FBEnabled":
                    Notify(e.PropertyName);
                    break;

                default:
                    break;
            }

        }

        public ICommand LoadFriendGameCmd
        {
            get { return _loadFriendGameCmd; }
        }

        public ICommand InviteFriendCmd
        {
            get { return _inviteFriendCmd; }
        }

        public ICommand InviteAllFriendsCmd
        {
            get { return _inviteAllFriendsCmd; }
        }
        public ICommand LoginWithFB
        {
            get { return _loginWithFB; }
        }

        public ICommand ShowMyProfileCmd
        {
            get { return _showMyProfileCmd; }
        }

        public String SessionType
        {
             // Reads the AppPropertyService singleton, not the instance injected through the
             // constructor.
             get { return AppPropertyService.Instance.SessionType; }
        }

        public bool FBEnabled
        {
            get { return AppPropertyService.Instance.FBEnabled; }
        }

        public ICollectionView Content { get; set; }

        public Boolean IsMyProfileClicked { get; set; }

        /// <summary>
        /// Write-only. Refresh runs SearchFilter again on every item. For example, setting "an"
        /// keeps "Dana" and hides "Bob".
        /// </summary>
        public String FilterString
        {
            set { _filterString = value; Content.Refresh(); }
        }

        private void Cleanup()
        {
            for (int i = 0; i < friendList.Count; i++)
            {
                friendList.RemoveAt(i);
            }

            // Also empties the pinned-game panel, so a stopped feed leaves no friend selected.
            friendList.Clear();

            Notify("Content");
            friendSelectedViewModel.Reset(null);
        }

        public void StartFeed()
        {
            // This is the only place the feed is started. StopFeed also clears this page's state.
            _friendFeed.Start(true);
        }

        public void StopFeed()
        {
            _friendFeed.Stop();
            Cleanup();
        }

        /// <summary>
        /// Replaces the list contents with the items from the event, in the order received, keeping
        /// the same collection instance.
        /// </summary>
        protected virtual void FeedHandler(DataAvailableEventArgs<FriendItem> e)
        {
            List<FriendItem> gameDataList = e.DataItems;
            friendList.Clear();
            foreach (FriendItem gameData in gameDataList)
            {
                friendList.Add(gameData);
            }


            Notify("Content");
        }

        /// <summary>
        /// The match is a case-insensitive substring test in the current culture. A null or empty
        /// filter keeps every item.
        /// </summary>
        protected bool SearchFilter(Object item)
        {
            FriendItem obj = item as FriendItem;
            return (string.IsNullOrEmpty(_filterString) ||
                    obj.Name.ToLower(CultureInfo.CurrentCulture).Contains(
                    _filterString.ToLower(CultureInfo.CurrentCulture)));
        }
    }

    /// <summary>
    /// The detail panel for the selected friend. Games and badges arrive through their own feed
    /// events, and Reset clears both lists whenever the selection changes.
    /// </summary>
    public class PinnedGamesModel : GameModelBaseClass
    {
        private FriendFeed _feed;

        public ObservableCollection<GameItem> gameList = new ObservableCollection<GameItem>();

        public ObservableCollection<BadgeInfoItem> badgeList = new ObservableCollection<BadgeInfoItem>();

        public ICommand PlayCmd
        { get { return _playCmd; } }

        public ICollectionView Content { get; set; }
        public ICollectionView Badges { get; set; }
        public int BadgesCount { get { return badgeList.Count; } }
        public int PinnedGamesCount { get { return gameList.Count; } }

        /// <summary>
        /// Stays false from Reset until the next game response, so the view can tell the difference
        /// between "not loaded yet" and "no pinned games".
        /// </summary>
        public bool PinnedResponseReceived { get; set; }

        public FriendItem Item { get; set; }

        /// <summary>
        /// Static, so each new PinnedGamesModel replaces the command held by earlier ones. PlayCmd
        /// hides the base command and returns this field.
        /// </summary>
        public static DelegateCommand<GameItem> _playCmd;

        public PinnedGamesModel(FriendFeed parentfeed, UserGamesManager userGamesManager, AppUtilityServices appUtilityService, UserService userService)
            : base(userGamesManager, appUtilityService)
        {

            _feed = parentfeed;

            _feed.GameDataAvailable += (feed) => FeedHandler(feed);
            _feed.BadgeDataAvailable += (feed) => BadgeHandler(feed);

            Content = CollectionViewSource.GetDefaultView(gameList);
            Badges = CollectionViewSource.GetDefaultView(badgeList);

            _playCmd = new DelegateCommand<GameItem>(
             (o) =>
             {
                 appUtilityService.TrackUIEvent("gamePlayedFromFriendGamesSection", o.Title.ToString());
                 // Runs the base class play command after logging the play from the friends
                 // section.
                 base.PlayCmd.Execute(o);
             }
          );

        }

        public bool IsEmpty()
        {
            return (gameList.Count == 0);
        }

        /// <summary>
        /// Appends to gameList and does not clear it, so it relies on Reset having emptied the list
        /// for the current friend.
        /// </summary>
        protected virtual void FeedHandler(DataAvailableEventArgs<GameItem> e)
        {
            List<GameItem> gameDataList = e.DataItems;

            // The most recently played game comes first.
            gameDataList.Sort((x, y) => y.LastPlay.CompareTo(x.LastPlay));
            
            foreach (GameItem gameData in gameDataList)
            {
                gameData.IsVisibleInFriendGames = true;                
            }

            foreach (GameItem gameData in gameDataList)
            {
                gameList.Add(gameData);
            }


            Notify("Content");
            Notify("PinnedGamesCount");
            // Set only after the games have been added, so the counts are already current when the
            // flag changes.
            PinnedResponseReceived = true;
            Notify("PinnedResponseReceived");

        }

        /// <summary>
        /// Adds badges to the existing list without clearing it. Reset clears it when the selection
        /// changes.
        /// </summary>
        protected virtual void BadgeHandler(DataAvailableEventArgs<BadgeInfoItem> e)
        {
            List<BadgeInfoItem> badgeDataList = e.DataItems;
            foreach (BadgeInfoItem badgeData in badgeDataList)
            {
                badgeList.Add(badgeData);
            }


            Notify("Badges");
            Notify("BadgesCount");
            
        }

        /// <summary>
        /// Moves the IsSelected flag from the previous friend to the new one. Null means no friend
        /// is selected.
        /// </summary>
        public void Reset(FriendItem item)
        {

            if (Item != null)
            {
                Item.IsSelected = false;
            }
            Item = item;
            Notify("Item");
            if (Item != null)
            {
                Item.IsSelected = true;
            }
            
            PinnedResponseReceived = false;
            Notify("PinnedResponseReceived");

                // Before the list is cleared, hides each game from the friends section. A game's
                // PublisherIcon is dropped only if the game was not played, not bookmarked and has
                // zero activity.
                foreach (GameItem gameData in gameList)
                {                    
                    gameData.IsVisibleInFriendGames = false;
                    if (!gameData.IsPlayed && !gameData.IsBookmarked && gameData.NumActivity==0)
                    {
                        gameData.PublisherIcon = null;
                    }
                }
           

            gameList.Clear();
            Notify("Content");
            Notify("PinnedGamesCount");

            badgeList.Clear();
            Notify("Badges");
            Notify("BadgesCount");

        }
    }
}
