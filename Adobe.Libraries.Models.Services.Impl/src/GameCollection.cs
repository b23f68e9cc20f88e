using System;
using System.Collections.Generic;
using System.Timers;

using Adobe.Libraries.UI.Models;
using System.Threading;


namespace Adobe.Libraries.Models.Services.Impl
{
    // Not sure if it is worth refactor and make GameCollection and FriendCollection share a base class
    // instead of now creating a FriendCollection class for FriendItem, I will just use a
    // generic dictionnary & share same code with GameCollection
    public class GameCollection
    {
        /// <summary>
        /// Volatile, together with the second null check under the lock, ensures only one instance
        /// is ever published.
        /// </summary>
        private static volatile GameCollection _instance;
        private static Object _syncRoot = new Object();
        //ConcurrentDictionary is slower, regular dictionary should be good enough if not adding/removing (indirectly editing) it from multiple threads
        private Dictionary<string, GameItem> myCollection;
        private System.Timers.Timer _timer;
        static ReaderWriterLockSlim _cleanLock = new ReaderWriterLockSlim();

        private GameCollection()
        {

            myCollection = new Dictionary<string, GameItem>();
        }

        public static GameCollection Instance
        {
            get
            {
                if (_instance == null)
                    lock (_syncRoot)
                        if (_instance == null)
                            _instance = new GameCollection();

                return _instance;
            }
        }

        /// <summary>
        /// When addFlag is false and the id is unknown, this returns null with exists false.
        /// Otherwise it returns the cached item, creating it with only its id set.
        /// </summary>
        public GameItem GetOrAddGame(string gameId, out bool exists, bool addFlag = true)
        {
            exists = false;
            GameItem val = null;
            if (myCollection.ContainsKey(gameId))
            {
                exists = true;
                { val = (GameItem)myCollection[gameId]; }
            }
            else
            {
             if (addFlag)
                {
                val = new GameItem(gameId);
                myCollection[gameId] = val;
                }
            }
            
            return val;
        }

        /// <summary>
        /// Keys are copied to a list first, because removing from the dictionary while enumerating
        /// it would throw. An entry is evicted only when it has no played, bookmarked or
        /// friend-visible state and zero activity.
        /// </summary>
        private void Eviction(System.Object source, ElapsedEventArgs e)
        {
            GameItem game;
            foreach (string key in new List<string>(myCollection.Keys))
            {
                game = (GameItem)myCollection[key];

                if (!game.IsPlayed &&!game.IsBookmarked && !game.IsVisibleInFriendGames && game.NumActivity == 0)
                {
                    myCollection.Remove(key);
                }
            }
       }

        /// <summary>
        /// Drops every entry. Items still held by callers stay alive, but they are no longer shared
        /// through the cache.
        /// </summary>
        public void CleanCollection()
        {
            myCollection.Clear();
        }
    }
}
