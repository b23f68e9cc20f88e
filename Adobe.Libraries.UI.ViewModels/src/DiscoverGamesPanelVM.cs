/*
 * Feeds the Discover panel from three live feeds, keeping one GenreCollection per genre and
 * showing the current genre's collection through Content. Each feed's DataAvailable handler adds
 * its items to the collection of the genre selected at that moment and restarts a 500 ms timer, so
 * the view is refreshed on the UI thread only after arrivals pause. Changing the genre stops all
 * three feeds, points Content at the new genre's collection and restarts the feeds from that
 * collection's timestamp. While the window is minimized, new activity raises a banner, changes the
 * tray icon and shows a friend popup, and minimizing during a session shuffles the featured and
 * popular entries.
 */
namespace Adobe.Libraries.UI.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using Adobe.Libraries.UI.Framework;
	using Adobe.Libraries.UI.Localization;
	using Adobe.Libraries.Models.Services.Impl;
	using Adobe.Libraries.UI.Models;
	using Adobe.Libraries.UI.Shared;
	using System.Timers;
	using System.Windows;

	public class DiscoverGamesPanelVM : GameModelBaseClass
	{
        public delegate void CallbackDelegate(string Genre);
        private delegate void RefreshCallbackDelegate();
        public delegate void ShuffleCallbackDelegate();
		private GameFeed featuredGamesFeed;
		private TrendingGamesFeed trendingGamesFeed;
		private LiveFeed activityGamesFeed;
		private UserGamesManager _userGamesManager;
		/// <summary>
		/// One collection per key of Constants.GenreList, filled in the constructor; every lookup
		/// by the current genre assumes that genre is one of those keys.
		/// </summary>
		private Dictionary<string, GenreCollection> GenreActivityCollection = new Dictionary<string, GenreCollection>() { };
		public DelegateCommand<object> AppTrackCmd;
		/// <summary>
		/// Static, so each new instance replaces these commands, and every instance's
		/// PlayActivityCmd and BookmarkActivityCmd return the most recently constructed ones.
		/// </summary>
		public static DelegateCommand<ActivityItem> _playActivityCmd;
		public static DelegateCommand<ActivityItem> _bookmarkActivityCmd;

		public System.Windows.Input.ICommand PlayActivityCmd
		{
			get
			{
				return _playActivityCmd;
			}
		}
		public System.Windows.Input.ICommand BookmarkActivityCmd
		{
			get
			{
				return _bookmarkActivityCmd;
			}
		}
		private AppPropertyService _appPropertyService;
		private MessageBarService _messageBarService;
		public DelegateCommand DiscoverPanelEnterCmd;
        /// <summary>
        /// StartFeed and ChangeGenre set these true so the first batch after a start or genre
        /// change raises no minimized-window notification; each handler sets its flag back to false
        /// after any batch.
        /// </summary>
        private bool FirstActivityFeed = false;
        private bool FirstTrendingFeed = false;
		System.Timers.Timer refreshTimer;
		public System.ComponentModel.ICollectionView Content
		{
			get;
			set;
		}

		public bool IsFirstLogin
		{
			get { return _appPropertyService.IsFirstLogin; }
		}
		private bool _gamesReceivedFromServer;

		public bool GamesReceivedFromServer
		{
			get { return _gamesReceivedFromServer; }
			set
			{
				_gamesReceivedFromServer = value;
				Notify("GamesReceivedFromServer");
			}
		}

		public DiscoverGamesPanelVM(UserGamesManager userGamesManager, AppUtilityServices appUtilityService, AppPropertyService appPropertyService, MessageBarService messageBarService)
			: base(userGamesManager, appUtilityService)
		{
			this._appPropertyService = appPropertyService;
			this._userGamesManager = userGamesManager;
			this._messageBarService = messageBarService;
			activityGamesFeed = new LiveFeed();
			activityGamesFeed.DataAvailable += (DataAvailableEventArgs<ActivityItem> feed) =>
			{
				AddNewActivitiesToDiscoverGameList(feed);
			};
			featuredGamesFeed = new GameFeed();
			featuredGamesFeed.DataAvailable += (DataAvailableEventArgs<ActivityItem> feed) =>
			{
				AddNewFeaturedAndPopularToDiscoverGameList(feed);
			};
			trendingGamesFeed = new TrendingGamesFeed();
			trendingGamesFeed.DataAvailable += (DataAvailableEventArgs<ActivityItem> feed) =>
			{
				AddNewTrendToDiscoverGameList(feed);
			};
			this._userGamesManager.GamePlayedHandler += (DataAvailableEventArgs<GameItem> feed) =>
			{
				GamePlayedOrBookmarkHandler(feed);
			};
			this._userGamesManager.GameBookmarkedHandler += (DataAvailableEventArgs<GameItem> feed) =>
			{
				GamePlayedOrBookmarkHandler(feed);
			};
			// Each feed handler stops and restarts this timer, and OnTimedEvent stops it again, so
			// three batches arriving 200 ms apart cause one refresh, 500 ms after the last of
			// them.
			refreshTimer = new System.Timers.Timer();
			refreshTimer.Interval = 500;
			refreshTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
			foreach (string genre in Constants.GenreList.Keys)
			{
				this.GenreActivityCollection[genre] = new GenreCollection();
			}
			this.AppTrackCmd = new DelegateCommand<object>(o =>
			{
				// Only a CommandInfo<object, object> parameter is tracked; Input1 and Input2
				// become null when they are not strings, and any other parameter is ignored.
				var commandInfo = o as CommandInfo<object, object>;
				if (commandInfo != null)
				{
					string event_name = commandInfo.Input1 as string;
					string event_detail = commandInfo.Input2 as string;
					appUtilityService.TrackUIEvent(event_name, event_detail);
				}
			});

			_playActivityCmd = new DelegateCommand<ActivityItem>(o =>
			{
				// Clears the item's new marker before passing its game to the inherited PlayCmd.
				o.IsNew = false;
				this.PlayCmd.Execute(o.GameItem);
			});
			DiscoverPanelEnterCmd = new DelegateCommand(() =>
			{
				this._appPropertyService.ShowSelectedGame = false;
			});
			_bookmarkActivityCmd = new DelegateCommand<ActivityItem>(o =>
			{
				o.IsNew = false;
				BookmarkCmd.Execute(o.GameItem);
			});


			_appPropertyService.PropertyChanged += new PropertyChangedEventHandler(PropertyUpdated);
			// Starts on the collection of the genre current at construction; ChangeGenre later
			// replaces this view.
			Content = System.Windows.Data.CollectionViewSource.GetDefaultView(this.GenreActivityCollection[_appPropertyService.Genre]);
		}

		public void AddNewActivitiesToDiscoverGameList(DataAvailableEventArgs<ActivityItem> e)
		{
			this.refreshTimer.Stop();
			// Items go to whichever genre is current when the batch arrives, and that collection
			// then records the feed's timestamp.
			this.GenreActivityCollection[_appPropertyService.Genre].AddNewActivitiesToDiscoverGameList(e.DataItems);
            this.GenreActivityCollection[_appPropertyService.Genre].Timestamp = this.activityGamesFeed.Timestamp;
			this.refreshTimer.Start();
			// Notifies only for a non-empty batch that is not the first since a start or genre
			// change, and only while the window is minimized.
			if (!this.FirstActivityFeed && ((_appPropertyService.WindowState == WindowState.Minimized) && (e.DataItems.Count > 0)))
			{
				List<string> friends = new List<string>() { };
                string friendImageUrl = "";
                bool _imageflag = false;
				// Gathers distinct friend names in arrival order; the popup image is the icon of
				// the first item's friend.
				foreach (ActivityItem i in e.DataItems)
				{
					if (!friends.Contains(i.FriendName))
					{
						friends.Add(i.FriendName);
                        if ( _imageflag == false)
                        {
                            friendImageUrl = i.FriendIcon;
                            _imageflag = true;
                        }
					}
				}
				this._messageBarService.SetBannerNotificationMessage(Strings.MainWindowNewActivitiesMessage, false, 4000);
				this._appPropertyService.SystemTreyIconPath = System.AppDomain.CurrentDomain.BaseDirectory + "\\Assets\\Icons\\" + "Card_Recommend.ico";
                NotifyNewGames(friends, friendImageUrl);
			}
			this.FirstActivityFeed = false;
		}

		public void AddNewFeaturedAndPopularToDiscoverGameList(DataAvailableEventArgs<ActivityItem> e)
		{
			this.refreshTimer.Stop();
			this.GenreActivityCollection[_appPropertyService.Genre].AddNewFeaturedAndPopularToDiscoverGameList(e.DataItems);
			this.refreshTimer.Start();
		}
		public void AddNewTrendToDiscoverGameList(DataAvailableEventArgs<ActivityItem> e)
		{
			this.refreshTimer.Stop();
			this.GenreActivityCollection[_appPropertyService.Genre].AddNewTrendToDiscoverGameList(e.DataItems);
            this.GenreActivityCollection[_appPropertyService.Genre].Timestamp = this.trendingGamesFeed.Timestamp;
			this.refreshTimer.Start();
			// Same conditions as the activity handler, but no friend popup is shown.
			if (!this.FirstTrendingFeed && (_appPropertyService.WindowState == WindowState.Minimized && (e.DataItems.Count > 0)))
			{
				this._messageBarService.SetBannerNotificationMessage(Strings.MainWindowNewActivitiesMessage, false, 4000);
				this._appPropertyService.SystemTreyIconPath = System.AppDomain.CurrentDomain.BaseDirectory + "\\Assets\\Icons\\" + "Card_Recommend.ico";
			}
			this.FirstTrendingFeed = false;
		}

		private void OnTimedEvent(object source, ElapsedEventArgs e)
		{
			// Elapsed runs on a thread-pool thread, so the refresh is run synchronously on the UI
			// dispatcher; stopping first keeps the auto-resetting timer from firing again before
			// the next batch restarts it.
			this.refreshTimer.Stop();
			RefreshCallbackDelegate callback = this.RefreshCallback;
			System.Windows.Application.Current.Dispatcher.Invoke(callback);
		}

		private void RefreshCallback()
		{
			this.Content.Refresh();
			Notify("Content");
			// ChangeGenre clears this, so it stays false until the new genre's first refresh.
			GamesReceivedFromServer = true;
            AppPropertyService.Instance.GameDataLoadedToUI = true;
		}

		protected virtual void GamePlayedOrBookmarkHandler(DataAvailableEventArgs<GameItem> e)
		{
			var itemList = e.DataItems;
			foreach (var item in itemList)
			{
				// Only batches with AddFlag set mark games; items in other batches are skipped.
				if (e.AddFlag)
				{
					this.MarkForShuffle(item);
				}
			}

		}

		public void StartFeed()
		{
			this.FirstTrendingFeed = true;
			this.FirstActivityFeed = true;
			featuredGamesFeed.Start(true);
			trendingGamesFeed.Start(true);
			activityGamesFeed.Start(true);
		}
		public void StopFeed()
		{
			featuredGamesFeed.Stop();
			trendingGamesFeed.Stop();
			activityGamesFeed.Stop();
			AppPropertyService.Instance.GameDataLoadedToUI = false;
			// Every collection is reset and cleaned; since the loop visits all genres, by its last
			// pass the current genre's collection has been reset, so both feeds end with that
			// reset timestamp.
			foreach (string genre in GenreActivityCollection.Keys)
			{
				GenreActivityCollection[genre].ResetTimeStamp();
				GenreActivityCollection[genre].Cleanup();
				trendingGamesFeed.Timestamp = GenreActivityCollection[_appPropertyService.Genre].Timestamp;
				activityGamesFeed.Timestamp = GenreActivityCollection[_appPropertyService.Genre].Timestamp;
			}
		}

		private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "genre":
					CallbackDelegate change_genre = this.ChangeGenre;
					// The event's OldValue is the genre being left; ChangeGenre cleans that
					// collection and reads the new genre from the service.
					Application.Current.Dispatcher.Invoke(change_genre, ((e as ExtendedPropertyChangedEventArgs<string>).OldValue));
					break;
				case "WindowState":
					// Minimizing during a session shuffles featured and popular games on the UI
					// thread.
					if (this._appPropertyService.InSession && (e as ExtendedPropertyChangedEventArgs<WindowState>).NewValue == WindowState.Minimized)
					{
						ShuffleCallbackDelegate shuffleCallback = this.ShuffleFeatureAndPopularGames;
						System.Windows.Application.Current.Dispatcher.Invoke(shuffleCallback);
					}
					break;
				case "IsFirstLogin":
					Notify(e.PropertyName);
					break;
			}
		}

		private void ChangeGenre(string Genre)
		{
			GamesReceivedFromServer = false;
			featuredGamesFeed.Stop();
			trendingGamesFeed.Stop();
			activityGamesFeed.Stop();
			this.FirstTrendingFeed = true;
			this.FirstActivityFeed = true;
			// Cleans the collection of the genre being left, then points Content at the
			// now-current genre's collection.
			GenreActivityCollection[Genre].GenreCleanup();
			Content = System.Windows.Data.CollectionViewSource.GetDefaultView(this.GenreActivityCollection[_appPropertyService.Genre]);
			Notify("Content");
			featuredGamesFeed.Start(true);
			// Trending and activity feeds resume from the new genre's stored timestamp, set before
			// Start; the featured feed restarts without one.
			trendingGamesFeed.Timestamp = GenreActivityCollection[_appPropertyService.Genre].Timestamp;
			trendingGamesFeed.Start(true);
			activityGamesFeed.Timestamp = GenreActivityCollection[_appPropertyService.Genre].Timestamp;
			activityGamesFeed.Start(true);
		}

		private void ShuffleFeatureAndPopularGames()
		{
			if (GenreActivityCollection[_appPropertyService.Genre].ShuffleFeatureAndPopularGames())
			{
				// The view is refreshed only when the collection reports that it shuffled
				// something.
				this.Content.Refresh();
				Notify("Content");
			}
		}

		public void MarkForShuffle(GameItem item)
		{
			// Finds the first visible Featured or Popular entry in the current genre's
			// discoverList whose game Id matches; null slots and other types are skipped, and no
			// match changes nothing.
			var activityItem = Array.Find(GenreActivityCollection[_appPropertyService.Genre].discoverList, element =>
			{
				if (element != null && element.IsVisible == true)
				{
					if (element.Type == Strings.FeaturedKeyword || element.Type == Strings.PopularKeyword)
					{
						return (element.GameItem.Id == item.Id);
					}
				}
				return false;
			});
			if (activityItem != null)
			{
				activityItem.ShuffleFlag = true;
			}
		}

        private void NotifyNewGames(List<string> friendNames, string friendImageUrl)
        {
            // An empty list shows nothing; a single name gets no suffix.
            if (friendNames.Count < 1)
            {
                return;
            }
            string otherString = "";
            // Exactly two names use OtherKeyword1 and three or more use OtherKeyword2; the count
            // leaves out the first name, so four friends give the first name, AndKeyword, "3" and
            // OtherKeyword2.
            if (friendNames.Count > 1 && friendNames.Count < 3)
            {
                otherString = Strings.AndKeyword + (friendNames.Count - 1).ToString() + Strings.OtherKeyword1;
            }
            else if (friendNames.Count > 2)
            {
                otherString = Strings.AndKeyword + (friendNames.Count - 1).ToString() + Strings.OtherKeyword2;
            }
            string popupMessage = friendNames[0] + otherString + Strings.NotificationMessageInteractWithPlayPanel;
            NotificationService.Instance.showNotificationMessage(Strings.FriendActivityKeyword, popupMessage, friendImageUrl, true);
        }
	}
}
