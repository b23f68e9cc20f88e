/*
 * Turns batches from a live activity feed into activity items for the discover panel and raises
 * new-activity notices. The constructor subscribes FeedHandler to the feed's DataAvailable event,
 * and StartFeed sets the genre, the starting timestamp and the current user before starting the
 * feed. For each batch, FeedHandler resolves every entry's game through GameCollection, builds the
 * item list and hands it to the current genre collection. It then moves the timestamp forward. The
 * flag _firstFeed, set by StartFeed and cleared after each batch, keeps the first batch after a
 * start from counting as new or raising a notice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ACE.Core;
using System.Windows.Forms;
using System.Drawing;
using ACE.Views;
using Adobe.Libraries.UI.Localization;

namespace ACE.ViewModels
{ 
	public class ActivityDataFeed : INotifyPropertyChanged
	{
		private LiveFeed _feed = null;

		public event PropertyChangedEventHandler PropertyChanged;

		private bool _newActivityFeedAvailable = true;
		/// <summary>
		/// True from construction and again on each StartFeed, so the batch right after a start
		/// neither marks items new nor notifies.
		/// </summary>
		private bool _firstFeed = true;

		public ActivityDataFeed()
		{
			_feed = new LiveFeed();
			_feed.DataAvailable += ((DataAvailableEventArgs<LiveFeedItem> feed) => { FeedHandler(feed); });
		}

		public bool NewActivityFeedAvailable
		{
			get
			{
				return _newActivityFeedAvailable;
			}
			set
			{
				_newActivityFeedAvailable = value;

				OnPropertyChangedHandler("NewActivityFeedAvailable");
			}
		}

		private DateTime _mostRecentActivityTimestamp;
		public DateTime MostRecentActivityTimestamp
		{
			get
			{
				return _mostRecentActivityTimestamp;
			}
			set
			{
				_mostRecentActivityTimestamp = value;
				// The feed's own Timestamp is kept equal to this one, so every assignment,
				// including the one in StartFeed, reaches the feed.
				_feed.Timestamp = value;
			}
		}

		private void OnPropertyChangedHandler(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		public UserItem UserContext
		{
			get
			{
				return _feed.UserContext;
			}
			set
			{
				_feed.UserContext = value;
			}
		}

		public void StartFeed(string genre, DateTime timeStamp)
		{
			_feed.Genre = genre;
			// Set through the property rather than the field, so the feed receives the timestamp
			// too.
			MostRecentActivityTimestamp = timeStamp;
			UserContext = User.Instance.Info;
			_feed.Start(true);
			_firstFeed = true;
		}

		public void StopFeed()
		{
			_feed.Stop();
			UserContext = null;
		}

		protected virtual void FeedHandler(DataAvailableEventArgs<LiveFeedItem> e)
		{
			List<LiveFeedItem> items = e.DataItems;

			List<string> recentFriends = new List<string>();
			string recentFriendicon = "";
			bool recentFriendiconSet = false;

			List<ActivityItem> feedItems = new List<ActivityItem>();

			foreach (LiveFeedItem feedItem in items)
			{
				ActivityItem item = new ActivityItem();
				bool gameItemAlreadyExisted = false;

				item.Type = feedItem.Type;
				item.Timestamp = feedItem.Timestamp;
				item.IsNew = !_firstFeed;

				// A null game id is passed as an empty string. The game's fields are copied only
				// when this call has just created the entry, so an existing entry keeps its
				// earlier values.
				GameItem gameItem = GameCollection.Instance.GetOrAddGame(feedItem.Game.Id == null ? "" : feedItem.Game.Id, out gameItemAlreadyExisted);

				if (!gameItemAlreadyExisted)
				{
					gameItem.Title = feedItem.Game.Title == null ? "" : feedItem.Game.Title;
					gameItem.LongTitle = feedItem.Game.LongTitle == null ? "" : feedItem.Game.LongTitle;
					gameItem.Url = feedItem.Game.GameURL == null ? "" : feedItem.Game.GameURL;
					gameItem.Description = feedItem.Game.Description == null ? "" : feedItem.Game.Description;
					gameItem.IconUrl = feedItem.Game.IconURL == null ? "" : feedItem.Game.IconURL;
					gameItem.PublisherName = feedItem.Game.PublisherName == null ? "" : feedItem.Game.PublisherName;
					gameItem.PublisherUrl = feedItem.Game.PublisherURL == null ? "" : feedItem.Game.PublisherURL;
					gameItem.PublisherDescription = feedItem.Game.PublisherDescription == null ? "" : feedItem.Game.PublisherDescription;
					gameItem.PublisherIconUrl = feedItem.Game.PublisherIconURL == null ? "" : feedItem.Game.PublisherIconURL;
					gameItem.ScreenshotUrl = feedItem.Game.ScreenshotURL == null ? "" : feedItem.Game.ScreenshotURL;
					// A missing genre falls back to "all" rather than an empty string.
					gameItem.Genre = feedItem.Game.Genre == null ? "all" : feedItem.Game.Genre;
				}

				item.GameItem = gameItem;

				if (feedItem.User != null)
				{
					item.FriendName = feedItem.User.Name;
					item.FriendIcon = feedItem.User.AvatarURL == null ? "" : feedItem.User.AvatarURL;

					// MostRecentActivityTimestamp still holds the previous batch's mark here,
					// because it is only updated after the loop. Each friend name is counted once,
					// and the icon comes from the first newer friend in batch order.
					if (recentFriends.Contains(item.FriendName) == false && item.Timestamp > MostRecentActivityTimestamp)
					{
						recentFriends.Add(item.FriendName);
						if (recentFriendiconSet == false)
						{
							recentFriendicon = item.FriendIcon;
							recentFriendiconSet = true;
						}
					}
				}
				else
				{
					item.FriendName = "";
					item.FriendIcon = "";
				}

				// Any type other than "played" is shown as a recommendation.
				if (feedItem.Type == "played")
				{
					item.Type = Strings.PlayedKeyword;
					item.TypeIcon = "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Card_Played.png";
				}
				else
				{
					item.Type = Strings.RecommendsKeyword;
					item.TypeIcon = "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Card_Recommend.png";
				}

				feedItems.Add(item);
			}

			int count = feedItems.Count;
			ApplicationManager.Instance.DiscoverPanel.GetCurrentGenreCollection().AddNewActivitiesToDiscoverGameList(feedItems);
			// An empty batch leaves both timestamps unchanged. Otherwise the first item's
			// timestamp becomes the new mark, not the largest one in the batch.
			if (items.Count > 0)
			{
				MostRecentActivityTimestamp = items[0].Timestamp;
				ApplicationManager.Instance.DiscoverPanel.GetCurrentGenreCollection().Timestamp = items[0].Timestamp;
			}

			// A notice needs three things: at least one item, a batch after the first, and a main
			// window that is not active.
			if (count > 0 && (_firstFeed == false) && MainWindow.Instance.IsActive == false)
			{
				NewActivityFeedAvailable = true;
				ErrorManager.Instance.SetBannerNotificationMessage(Adobe.Libraries.UI.Localization.Strings.MainWindowNewActivitiesMessage, OnMessageClosed);

				SetTrayIcon("Card_Recommend.ico");

				if (ApplicationManager.Instance.ShowNotificationMessage)
				{
					// recentFriends may be empty even when items arrived, for example when no item
					// is newer than the old mark; the popup then skips itself.
					showNotificationMessage(recentFriends, recentFriendicon);
				}
			}

			// Cleared after every batch, including an empty one.
			_firstFeed = false;
		}

		private void showNotificationMessage(List<string> friendNames, string friendImageUrl)
		{
			// With no friends there is nothing to name, so no popup is shown.
			if (friendNames.Count < 1)
			{
				return;
			}

			string appendMessage;

			// For example, three names give the first name, AndKeyword, "2" and OtherKeyword2; two
			// names give "1" with OtherKeyword1.
			if (friendNames.Count == 1)
				appendMessage = "";
			else if (friendNames.Count == 2)
				appendMessage = Strings.AndKeyword + (friendNames.Count - 1) + Strings.OtherKeyword1;
			else
				appendMessage = Strings.AndKeyword + (friendNames.Count - 1) + Strings.OtherKeyword2;

			string msg = friendNames[0] + appendMessage + Strings.NotificationMessageInteractWithPlayPanel;
			Notification.Instance.showNotificationMessage(Strings.FriendActivityKeyword, msg, friendImageUrl, true);
		}

		/// <summary>
		/// Runs when the banner is closed and undoes what FeedHandler set: the flag, the tray icon
		/// and the banner.
		/// </summary>
		private void OnMessageClosed(Object sender, EventArgs e)
		{
			NewActivityFeedAvailable = false;

			SetTrayIcon("icon_16x16_sys_tray.ico");

			ErrorManager.Instance.UnsetBannerNotificationMessage();
		}

		/// <summary>
		/// Shows an icon from Assets\Icons in the tray and disposes the one it replaces.
		/// </summary>
		private static void SetTrayIcon(string iconFile)
		{
			// The old icon is read before it is replaced so it can be disposed once the new one is
			// shown.
			System.Drawing.Icon oldIcon = SystemTrayNotification.notifyIcon.Icon;
			SystemTrayNotification.notifyIcon.Icon = new System.Drawing.Icon(AppDomain.CurrentDomain.BaseDirectory + "\\Assets\\Icons\\" + iconFile);
			if (oldIcon != null)
			{
				oldIcon.Dispose();
			}
		}
	}
}
