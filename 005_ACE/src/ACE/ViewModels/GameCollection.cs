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
			myCollection = new Dictionary<int, GameItem>();
		}

		public static GameCollection Instance
		{
			get
			{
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
		/// exists is true when an entry was already stored under this id's hash, false when one was
		/// just created.
		/// </summary>
		public GameItem GetOrAddGame(string gameId, out bool exists)
		{
			// test if the list contains the key
			if (myCollection.ContainsKey(gameId.GetHashCode()))
				exists = true;
			else
			{
				// Keys are the hash of the id string, so two ids with equal hash codes share one
				// entry and the first GameItem is returned for both.
				myCollection[gameId.GetHashCode()] = new GameItem(gameId);
				exists = false;
			}

			// return obj
			return myCollection[gameId.GetHashCode()];
		}


		public GameItem GetGame(string gameId)
		{
			// Throws KeyNotFoundException when no game was added under this id.
			GameItem obj = myCollection[gameId.GetHashCode()];
			return obj;
		}


		public bool FeaturedGamePresent()
		{
			foreach (Int32 key in myCollection.Keys)
			{
				// An Int32's hash code is the value itself, so this looks up the same key being
				// iterated.
				GameItem entry = myCollection[key.GetHashCode()];
				if (entry.IsFeatured)
					return true;
			}
			return false;
		}


		public Dictionary<Int32, GameItem>.Enumerator GetEnumerator()
		{
			return myCollection.GetEnumerator();
		}


		/// <summary>
		/// Resets bookmark and play state to Constants.EPOCH only on games that have them; entries
		/// stay in the registry.
		/// </summary>
		public void CleanupUserData()
		{
			foreach (Int32 key in myCollection.Keys)
			{
				GameItem gameItem = myCollection[key.GetHashCode()];

				if (gameItem.IsBookmarked)
					gameItem.SetBookmarkClient(Constants.EPOCH);

				if (gameItem.IsPlayed)
					gameItem.SetPlayClient(Constants.EPOCH, 0);
			}
		}


		/// <summary>
		/// Clears featured and popular flags on every game so the reloaded feed alone decides them.
		/// </summary>
		public void CleanForGetGamesFeed()
		{
			foreach (Int32 key in myCollection.Keys)
			{
				GameItem gameItem = myCollection[key.GetHashCode()];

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
		private Dictionary<int, GameItem> myCollection; 
		#endregion

	}
}
