/*
 * Holds one process-wide, lazily created dictionary of GameItem objects keyed by game id. Callers
 * create or look up entries through GetOrAddGame and GetGame. They reset per-user state, or the
 * featured and popular flags, by walking all entries in place. CleanCollection empties the
 * dictionary but keeps the shared instance.
 */
using ACE.Core;
using System;
using System.Collections.Generic;

namespace ACE.ViewModels
{
	public class GameCollection
	{
		#region Singleton
		private static volatile GameCollection _instance;
		private static object _syncRoot = new Object();

		private GameCollection()
		{
			myCollection = new Dictionary<string, GameItem>();
		}

		public static GameCollection Instance
		{
			get
			{
				// Double-checked locking: the volatile field lets later calls skip the lock once
				// the instance exists. The second check inside the lock stops two threads from
				// each building an instance.
				if (_instance == null)
				{
					lock (_syncRoot)
					{
						if (_instance == null)
						{
							_instance = new GameCollection();
						}
					}
				}

				return _instance;
			}
		}

		#endregion


		#region Public methods

		/// <summary>
		/// exists is true when an entry was already stored under this id, false when one was
		/// just created.
		/// </summary>
		public GameItem GetOrAddGame(string gameId, out bool exists)
		{
			// test if the list contains the key
			if (myCollection.ContainsKey(gameId))
				exists = true;
			else
			{
				myCollection[gameId] = new GameItem(gameId);
				exists = false;
			}

			return myCollection[gameId];
		}


		public GameItem GetGame(string gameId)
		{
			// Unlike GetOrAddGame, an unknown id throws KeyNotFoundException.
			return myCollection[gameId];
		}


		public bool FeaturedGamePresent()
		{
			foreach (string key in myCollection.Keys)
			{
				GameItem entry = myCollection[key];
				if (entry.IsFeatured)
					return true;
			}
			return false;
		}


		public Dictionary<string, GameItem>.Enumerator GetEnumerator()
		{
			return myCollection.GetEnumerator();
		}


		public void CleanupUserData()
		{
			foreach (string key in myCollection.Keys)
			{
				GameItem gameItem = myCollection[key];

				// Bookmarked and played entries are reset to Constants.EPOCH, and a played entry
				// also gets 0 as the second argument.
				if (gameItem.IsBookmarked)
					gameItem.SetBookmarkClient(Constants.EPOCH);

				if (gameItem.IsPlayed)
					gameItem.SetPlayClient(Constants.EPOCH, 0);
			}
		}


		public void CleanForGetGamesFeed()
		{
			foreach (string key in myCollection.Keys)
			{
				GameItem gameItem = myCollection[key];

				gameItem.UnsetFeatured();
				gameItem.UnsetPopular();
			}
		}


		public void CleanCollection()
		{
			myCollection.Clear();
		}

		#endregion

		#region Private Variables
		private Dictionary<string, GameItem> myCollection; 
		#endregion

	}
}
