/*
 * Keeps, for each of seven genres, a 200-slot array of discover entries and mirrors it into an
 * observable collection of at most 100 items for a WPF view. The array is laid out in groups of
 * four: slot 4k holds a featured game, 4k+1 a popular game, 4k+2 a trending item, and 4k+3 a
 * friend activity or an overflow trend, so reading it in order interleaves the four kinds. Each
 * public update first rewrites its own slots, then copies the array and passes the copy to
 * RefreshViewCollection under a lock. RefreshViewCollection inserts or replaces view items and
 * decides which ones take double width. DiscoverGames owns the seven collections, tracks the
 * current genre index and puts a text filter on the current collection's default view.
 */
using Adobe.Libraries.UI.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Globalization;

namespace ACE.ViewModels
{
    /// <summary>
    /// The bound collection only receives what RefreshViewCollection copies in; discoverList is
    /// what every update edits first.
    /// </summary>
    public class GenreCollection : ObservableCollection<ActivityItem>
    {
        /// <summary>
        /// Caps the view at 100 items, so only the first 100 non-null slots in slot order are
        /// shown, although the array has 200 slots.
        /// </summary>
        private static int MAXCOUNT = 100;

        /// <summary>
        /// 200 slots in 50 groups of four, where position decides the kind; any slot may be null.
        /// </summary>
        private ActivityItem[] discoverList;
        /// <summary>
        /// Set to a fixed starting value by the constructor and by ResetTimeStamp; nothing in this
        /// class reads it.
        /// </summary>
        private DateTime _timestamp;
        public DateTime Timestamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                _timestamp = value;
            }
        }

        /// <summary>
        /// Held around every RefreshViewCollection call, so view edits from different updates do
        /// not interleave; the slot edits before each call are outside it.
        /// </summary>
        private readonly object syncLock = new object();
        /// <summary>
        /// Held while writing slots 4k+3, which both AddNewTrendToDiscoverGameList and
        /// AddNewActivitiesToDiscoverGameList fill.
        /// </summary>
        private readonly object syncLockForCommonIndex = new object();
        public GenreCollection()
        {
            discoverList = new ActivityItem[MAXCOUNT * 2];
            Timestamp = new DateTime(1970, 1, 1, 0, 0, 0);
        }

        /// <summary>
        /// Drops every trending and friend-activity entry from the array and empties the view, but
        /// keeps the featured and popular slots; FilterGames calls it before writing back the items
        /// it kept, so the next refresh rebuilds the view from an empty list.
        /// </summary>
        public void Cleanup()
        {
            //Cleanup all trending and friend activity items
            for (int i = 0; i < discoverList.Length; i++)
            {
                if (discoverList[i] != null && discoverList[i].Type != Strings.FeaturedKeyword && discoverList[i].Type != Strings.PopularKeyword)
                {
                    discoverList[i] = null;
                }
            }

            for (int i = 0; i < Items.Count; i++)
            {
                RemoveAt(i);
            }

            // ClearItems leaves the view empty whatever the loop above removed.
            this.ClearItems();
        }

        public void ResetTimeStamp()
        {
            Timestamp = new DateTime(1970, 1, 1, 0, 0, 0);
        }

        /// <summary>
        /// Rebuilds the featured and popular slots from every game in GameCollection.Instance, and
        /// a game flagged both ways enters both lists. FilterGames runs once per list, pulling
        /// visible trending entries for those games out of slots 4k+2 and 4k+3 so a game is not
        /// shown twice. The sorted games are then written one per group, so at most 50 of each kind
        /// are kept.
        /// </summary>
        public void AddNewFeaturedAndPopularToDiscoverGameList()
        {
            List<GameItem> featuredGame = new List<GameItem>();
            List<GameItem> popularGame = new List<GameItem>();
            IEnumerator<KeyValuePair<string, GameItem>> it = GameCollection.Instance.GetEnumerator();
            while (it.MoveNext())
            {
                KeyValuePair<string, GameItem> kvp = (KeyValuePair<string, GameItem>)(it.Current);
                GameItem gameItem = kvp.Value;
                if (gameItem.IsFeatured)
                {
                    featuredGame.Add(gameItem);
                }
                if (gameItem.IsPopular)
                {
                    popularGame.Add(gameItem);
                }
            }

            // Featured order is ascending FeaturedRank with ties broken by Title; e.g. ranks 3, 1,
            // 1 with titles C, B, A become A(1), B(1), C(3).
            featuredGame.Sort((GameItem gameItem1, GameItem gameItem2) => gameItem1.FeaturedRank.CompareTo(gameItem2.FeaturedRank) == 0 ? gameItem1.Title.CompareTo(gameItem2.Title) : gameItem1.FeaturedRank.CompareTo(gameItem2.FeaturedRank));

            FilterGames(featuredGame);

            // Popular order is reversed: highest PopularRank first, with ties still broken by
            // ascending Title.
            popularGame.Sort((GameItem gameItem1, GameItem gameItem2) => gameItem2.PopularRank.CompareTo(gameItem1.PopularRank) == 0 ? gameItem1.Title.CompareTo(gameItem2.Title) : gameItem2.PopularRank.CompareTo(gameItem1.PopularRank));

            FilterGames(popularGame);

            // Cleanup keeps the featured and popular slots, so they are emptied here: a slot past
            // this refresh's count would otherwise keep a game that is no longer listed.
            for (int i = 0; i < MAXCOUNT * 2; i += 4)
            {
                discoverList[i] = null;
                discoverList[i + 1] = null;
            }

            // Featured game n goes to slot 4n; past 50 games i2 reaches 200, so the extra games
            // are dropped.
            for (int i1 = 0, i2 = 0; i1 < featuredGame.Count && i2 < MAXCOUNT * 2; i1++, i2 += 4)
            {
                var featuredItem = new ActivityItem
                {
                    FriendName = "",
                    FriendIcon = "",
                    Timestamp = DateTime.Now,
                    GameItem = featuredGame[i1],
                    Type = Strings.FeaturedKeyword,
                    TypeIcon = "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/featured.png",
                    ShuffleFlag = false
                };

                discoverList[i2] = featuredItem;
            }

            // Popular game n goes to slot 4n+1, with the same 50-game limit.
            for (int i1 = 0, i2 = 1; i1 < popularGame.Count && i2 < MAXCOUNT * 2; i1++, i2 += 4)
            {
                var popularItem = new ActivityItem
                {
                    FriendName = "",
                    FriendIcon = "",
                    Timestamp = DateTime.Now,
                    GameItem = popularGame[i1],
                    Type = Strings.PopularKeyword,
                    TypeIcon = "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/popular.png",
                    ShuffleFlag = false
                };

                discoverList[i2] = popularItem;
            }

            // The refresh works from a copy of the slot array, so slot writes made meanwhile by
            // another update do not shift its positions; the items themselves are shared.
            ActivityItem[] clonedDiscList = new ActivityItem[discoverList.Length];
            discoverList.CopyTo(clonedDiscList, 0);
            lock (syncLock)
            {
                RefreshViewCollection(clonedDiscList);
            }
        }

        /// <summary>
        /// Removes from the caller's list each new trend whose game is already shown as a visible
        /// featured, popular or trending entry, or as a visible friend activity younger than 24
        /// hours. The loop runs over a ToList copy so trends.Remove can run inside it without
        /// breaking the enumeration.
        /// </summary>
        private void FilterTrendingGames(List<ActivityItem> trends)
        {
            foreach (ActivityItem newActivityItem in trends.ToList())
            {
                ActivityItem item = Array.Find(discoverList, element => (element != null && element.IsVisible && (element.Type == Strings.FeaturedKeyword || element.Type == Strings.PopularKeyword || element.Type == Strings.TrendingKeyword || (element.Type == Strings.FriendActivityKeyword && (DateTime.Now - element.Timestamp).TotalHours < 24)) && element.GameItem.Id == newActivityItem.GameItem.Id));

                if (item != null)
                {
                    trends.Remove(newActivityItem);
                }
            }
        }

        /// <summary>
        /// gameList is only read; the slots are what change. It collects the items in slots 4k+2
        /// and 4k+3, drops visible trending ones whose game is in gameList, calls Cleanup, then
        /// writes the survivors back packed from the first group. Example: slots 2 and 6 hold
        /// trends for games X and Y and gameList contains Y, so afterwards slot 2 holds X and slot
        /// 6 is null.
        /// </summary>
        private void FilterGames(List<GameItem> gameList)
        {
            // Collecting the items at the trending and friend activity positions
            List<ActivityItem> newActivities = new List<ActivityItem>();
            List<ActivityItem> newPopularTrends = new List<ActivityItem>();
            for (int i = 2; i < MAXCOUNT * 2; i += 4)
            {
                if (discoverList[i] != null)
                {
                    newActivities.Add(discoverList[i]);
                }
                if (discoverList[i + 1] != null)
                {
                    newPopularTrends.Add(discoverList[i + 1]);
                }
            }
            foreach (GameItem gameItem in gameList)
            {
                // Only entries typed as trending are removed, one per game and list; friend
                // activities for the same game stay.
                ActivityItem item = newPopularTrends.Find(element => (element != null && element.IsVisible && element.Type == Strings.TrendingKeyword && element.GameItem.Id == gameItem.Id));
                if (item != null)
                {
                    newPopularTrends.Remove(item);
                }

                item = newActivities.Find(element => (element != null && element.IsVisible && element.Type == Strings.TrendingKeyword && element.GameItem.Id == gameItem.Id));

                if (item != null)
                {
                    newActivities.Remove(item);
                }
            }

            // Cleanup nulls slots 4k+2 and 4k+3 and clears the view, so the loops below refill
            // those slots from the kept lists in their original order.
            Cleanup();

            // i advances on every pass here, so kept items fill slots 2, 6, 10 and on without
            // gaps.
            for (int i = 0, j = 2; i < newActivities.Count && j < discoverList.Length; j += 4)
            {
                discoverList[j] = newActivities[i++];
            }

            for (int i = 0, j = 3; i < newPopularTrends.Count && j < discoverList.Length; j += 4)
            {
                discoverList[j] = newPopularTrends[i++];
            }
        }

        /// <summary>
        /// Re-sorts featured and popular slots, each kind on its own, only when one of its items
        /// carries the ShuffleFlag set by MarkForShuffle; flags are cleared as they are found. The
        /// sort matches the one in AddNewFeaturedAndPopularToDiscoverGameList and uses the ranks
        /// the games hold now. Returns true only when something was re-sorted and the view
        /// refreshed.
        /// </summary>
        public bool ShuffleFeatureAndPopularGames()
        {
            List<ActivityItem> newFeaturedGames = new List<ActivityItem>();
            List<ActivityItem> newPopularGames = new List<ActivityItem>();
            bool isFeaturedItemsToBeShuffled = false;
            bool isPopularItemsToBeShuffled = false;

            for (int i = 0; i < MAXCOUNT * 2; i += 4)
            {
                if (discoverList[i] != null)
                {
                    newFeaturedGames.Add(discoverList[i]);

                    if (discoverList[i].ShuffleFlag)
                    {
                        isFeaturedItemsToBeShuffled = true;
                        discoverList[i].ShuffleFlag = false;
                    }
                }

                if (discoverList[i + 1] != null)
                {
                    newPopularGames.Add(discoverList[i + 1]);

                    if (discoverList[i + 1].ShuffleFlag)
                    {
                        isPopularItemsToBeShuffled = true;
                        discoverList[i + 1].ShuffleFlag = false;
                    }
                }
            }

            if (isFeaturedItemsToBeShuffled)
            {
                newFeaturedGames.Sort((ActivityItem gameItem1, ActivityItem gameItem2) => gameItem1.GameItem.FeaturedRank.CompareTo(gameItem2.GameItem.FeaturedRank) == 0 ? gameItem1.GameItem.Title.CompareTo(gameItem2.GameItem.Title) : gameItem1.GameItem.FeaturedRank.CompareTo(gameItem2.GameItem.FeaturedRank));

                // Sorted items are written back one per group, from slot 0 for featured and from
                // slot 1 for popular.
                for (int i = 0, j = 0; i < newFeaturedGames.Count && j < MAXCOUNT * 2; i++, j += 4)
                {
                    discoverList[j] = newFeaturedGames[i];
                }
            }

            if (isPopularItemsToBeShuffled)
            {
                newPopularGames.Sort((ActivityItem gameItem1, ActivityItem gameItem2) => gameItem2.GameItem.PopularRank.CompareTo(gameItem1.GameItem.PopularRank) == 0 ? gameItem1.GameItem.Title.CompareTo(gameItem2.GameItem.Title) : gameItem2.GameItem.PopularRank.CompareTo(gameItem1.GameItem.PopularRank));

                for (int i = 0, j = 1; i < newPopularGames.Count && j < MAXCOUNT * 2; i++, j += 4)
                {
                    discoverList[j] = newPopularGames[i];
                }
            }

            if (isPopularItemsToBeShuffled || isFeaturedItemsToBeShuffled)
            {
                ActivityItem[] clonedDiscList = new ActivityItem[discoverList.Length];
                discoverList.CopyTo(clonedDiscList, 0);
                lock (syncLock)
                {
                    RefreshViewCollection(clonedDiscList);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Flags the first visible featured or popular entry for the game, in slot order, so the
        /// next ShuffleFeatureAndPopularGames call re-sorts that kind; nothing happens if the game
        /// is shown in neither.
        /// </summary>
        public void MarkForShuffle(GameItem item)
        {
            ActivityItem actItem = Array.Find(discoverList, element =>
            {
                // Note that this call will return null if the item is not found
                return (element != null && element.IsVisible && (element.Type == Strings.FeaturedKeyword || element.Type == Strings.PopularKeyword) && element.GameItem.Id == item.Id);
            });

            if (actItem != null)
            {
                actItem.ShuffleFlag = true;
            }
        }

        /// <summary>
        /// Puts new trends ahead of the existing ones. After FilterTrendingGames removes games
        /// already shown, old items from slots 4k+2 are appended behind the new ones and marked not
        /// new until the list holds 50. The list is then written to slots 2, 6, 10 and on, and
        /// anything past the 50th spills into slots 4k+3. Returns false without touching slots or
        /// view when filtering leaves nothing. The caller's list is changed in place.
        /// </summary>
        public bool AddNewTrendToDiscoverGameList(List<ActivityItem> newTrends)
        {
            int maxCount = discoverList.Length / 4;
            int trendsIndex = 0;

            /*
             * There are total of 7 Genre view. Hence when asked for a new trending items, it chooses numbers of 
             * existing trending items and inserts the new trends item into the list
             */
            ///
            /// Even though we tried to trim the featured/popular list to display at any point, we need to have a
            /// check when adding a new trending item to see if the trending games are featured or popular games
            /// if so, we should remove them to max the display of the trending items
            /// 
            FilterTrendingGames(newTrends);

            if (newTrends.Count == 0)
            {
                return false;
            }

            int tempIndex;
            // maxCount is 200 / 4 = 50. Example: 5 new trends and 48 old ones; old items are
            // appended until the count reaches 50, so the old ones in the three highest slots are
            // dropped. With 50 or more new trends, no old one is kept.
            for (tempIndex = 2; tempIndex < discoverList.Length && newTrends.Count < maxCount; tempIndex += 4)
            {
                if (discoverList[tempIndex] != null)
                {
                    discoverList[tempIndex].IsNew = false;
                    newTrends.Add(discoverList[tempIndex]);
                }
            }

            /*
             * newTrends would contain all old trending items + existing friend activity items (will be zero later when updated with friend activties)
             * total of newTrends count could be the full 30 for first time
             * 
             * For every next update, if we got new trends, we will take the first 30 minus the number of new trends 
             * could have the append to the next list
             */

            // Ok, we will append all the newtrends first
            for (tempIndex = 2; trendsIndex < newTrends.Count && tempIndex < discoverList.Length; tempIndex += 4)
            {
                discoverList[tempIndex] = newTrends[trendsIndex++];
            }

            // After that, fill the friend activity positions that are empty, trending or hold friend activities older than 24 hours
            lock (syncLockForCommonIndex)
            {
                // A spilled trend takes a 4k+3 slot only if that slot is empty, already a trend,
                // or holds a friend activity older than 24 hours; trendsIndex advances only on a
                // write, so newer friend activities are skipped, not replaced. Example: 60 trends
                // fill all 50 slots 4k+2, and the other 10 take the first 10 eligible 4k+3 slots.
                for (tempIndex = 3; trendsIndex < newTrends.Count && tempIndex < discoverList.Length; tempIndex += 4)
                {
                    if (discoverList[tempIndex] == null || discoverList[tempIndex].Type == Strings.TrendingKeyword
                        || (discoverList[tempIndex].Type == Strings.FriendActivityKeyword && (DateTime.Now - discoverList[tempIndex].Timestamp).TotalHours > 24))
                    {
                        discoverList[tempIndex] = newTrends[trendsIndex++];
                    }
                }
            }

            ActivityItem[] clonedDiscList = new ActivityItem[discoverList.Length];
            discoverList.CopyTo(clonedDiscList, 0);
            lock (syncLock)
            {
                RefreshViewCollection(clonedDiscList);
            }

            return true;
        }

        /// <summary>
        /// Puts new friend activities first in slots 4k+3, followed by the current occupants of
        /// those slots, marked not new, until 50 are held; it returns at once on an empty list.
        /// Example: 5 new and 48 existing give 50, so the existing items in the three highest slots
        /// are dropped. With more than 50 new items, no old one stays and items past the 50th are
        /// not written. Trends that spilled into these slots are carried along like activities. The
        /// caller's list is changed in place.
        /// </summary>
        public void AddNewActivitiesToDiscoverGameList(List<ActivityItem> newActivities)
        {
            int maxCount = discoverList.Length / 4;

            if (newActivities.Count == 0)
            {
                return;
            }

            int tempIndex;
            for (tempIndex = 3; tempIndex < discoverList.Length && newActivities.Count < maxCount; tempIndex += 4)
            {
                if (discoverList[tempIndex] != null)
                {
                    discoverList[tempIndex].IsNew = false;
                    newActivities.Add(discoverList[tempIndex]);
                }
            }

            int i, j;
            lock (syncLockForCommonIndex)
            {
                for (i = 0, j = 3; i < newActivities.Count && j < discoverList.Length; j = j + 4)
                {
                    discoverList[j] = newActivities[i++];
                }
            }

            ActivityItem[] clonedDiscList = new ActivityItem[discoverList.Length];
            discoverList.CopyTo(clonedDiscList, 0);
            lock (syncLock)
            {
                RefreshViewCollection(clonedDiscList);
            }
        }

        /// <summary>
        /// Syncs the view with the non-null entries of the snapshot, in slot order, up to 100. View
        /// position i gets the i-th non-null entry: it is inserted when the view is shorter,
        /// replaced with SetItem when a different item sits there, and left alone when it is the
        /// same item, so unchanged positions raise no collection change.
        /// </summary>
        private void RefreshViewCollection(ActivityItem[] discList)
        {
            int maxCount = GenreCollection.MAXCOUNT;
            int index = 0;
            for (int i = 0, j = 0; j < discList.Length && i < maxCount; j++)
            {
                if (discList[j] != null)
                {
                    // Add if list is too short
                    if (Count < i + 1)
                    {
                        discList[j].IsVisible = true;
                        InsertItem(i, discList[j]);
                    }
                    else if (discList[j] != this.ElementAt(i))
                    {
                        discList[j].IsVisible = true;
                        this.SetItem(i, discList[j]);

                        // Remove items from the last which are beyond the MaxCount
                        if (Count > maxCount)
                        {
                            this[this.Count - 1].IsVisible = false;
                            this.RemoveAt(Count - 1);
                        }
                    }
                    i++;
                }
            }

            // Make 2x items as a duplicate to keep a uniform layout
            for (int i = 0; i < Count; i++)
            {
                // index counts layout units in groups of three. A featured, played or recommended
                // item with a real screenshot takes two units when at least two are left in the
                // group (index % 3 is 0 or 1); every other item takes one. Example: three featured
                // items move index 0→2 (double), 2→3 (single, one unit left), 3→5 (double).
                if (this[i].Type == Strings.FeaturedKeyword || this[i].Type == Strings.PlayedKeyword || this[i].Type == Strings.RecommendsKeyword)
                {
                    if (index % 3 < 2 && !this[i].GameItem.IsDummyScreenshot)
                    {
                        index += 2;
                        if (!this[i].IsDoubleWeight)
                        {
                            this[i].IsDoubleWeight = true;
                        }
                        continue;
                    }
                }
                index++;
                if (this[i].IsDoubleWeight)
                {
                    this[i].IsDoubleWeight = false;
                }
            }
        }
    }


    /// <summary>
    /// Holds one GenreCollection per genre and exposes the current one through a filtered default
    /// collection view.
    /// </summary>
    public class DiscoverGames
    {
        private ICollectionView _collectionView;
        private string _filterString;
        private int _currentGenreIndex;

        /// <summary>
        /// Indexed by the integer value of GenreType, as ChangeGenre and SetGenreIndex store it;
        /// the constructor fills all seven slots.
        /// </summary>
        private GenreCollection[] GenreActivityCollection = new GenreCollection[7];

        /// <summary>
        /// Constructing the 7 genre collections
        /// </summary>
        public DiscoverGames()
        {
            for (int i = 0; i < 7; i++)
            {
                GenreActivityCollection[i] = new GenreCollection();
            }
        }

        /// <summary>
        /// Null until ChangeGenreCollection has run.
        /// </summary>
        public ICollectionView DiscoverGamesCollectionView
        {
            get { return _collectionView; }
        }

        /// <summary>
        /// There is no bounds check, so a current index outside 0 to 6 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public GenreCollection GetCurrentGenreCollection()
        {
            return GenreActivityCollection[CurrentGenreIndex];
        }

        /// <summary>
        /// Like GetCurrentGenreCollection, an index outside 0 to 6 throws IndexOutOfRangeException.
        /// </summary>
        public GenreCollection GetGenreCollectionAtIndex(int i_index)
        {
            return GenreActivityCollection[i_index];
        }

        public int CurrentGenreIndex { get
            {
                return _currentGenreIndex;
            }
            set
            {
                _currentGenreIndex = value;
            } }

        /// <summary>
        /// Refresh re-runs SearchFilter over the current view, so ChangeGenreCollection must run
        /// first; otherwise _collectionView is null and the setter throws.
        /// </summary>
        public string FilterString
        {
            set
            {
                _filterString = value;
                _collectionView.Refresh();
            }
        }

        /// <summary>
        /// Points the view at the current genre's collection. Call it after ChangeGenre or
        /// SetGenreIndex, since those only change the index. GetDefaultView returns the same view
        /// object for the same collection, so the filter is simply set again.
        /// </summary>
        public void ChangeGenreCollection()
        {
            _collectionView = CollectionViewSource.GetDefaultView(GenreActivityCollection[CurrentGenreIndex]);
            _collectionView.Filter = SearchFilter;
        }

        /// <summary>
        /// Does a case-insensitive substring match on friend name, game title and publisher name,
        /// lowercasing both sides with the current culture; a null or empty filter lets every item
        /// through. Featured and popular items have an empty friend name, so they match only on
        /// title or publisher.
        /// </summary>
        protected bool SearchFilter(object item)
        {
            ActivityItem app = item as ActivityItem;
            if (string.IsNullOrEmpty(_filterString) || app.FriendName.ToLower(CultureInfo.CurrentCulture).Contains(_filterString.ToLower(CultureInfo.CurrentCulture)) || app.GameItem.Title.ToLower(CultureInfo.CurrentCulture).Contains(_filterString.ToLower(CultureInfo.CurrentCulture)) || app.GameItem.PublisherName.ToLower(CultureInfo.CurrentCulture).Contains(_filterString.ToLower(CultureInfo.CurrentCulture)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the enum's integer value as the current index and returns the matching lowercase
        /// keyword; any unlisted value returns "all" but still becomes the index.
        /// </summary>
        public string ChangeGenre ( GenreType GenreViewType )
        {
            CurrentGenreIndex = (int)GenreViewType;
            switch (GenreViewType)
            {
                default:
                    return "all";
                case GenreType.Action:
                    return "action";
                case GenreType.Adventure:
                    return "adventure";
                case GenreType.Puzzle:
                    return "puzzle";
                case GenreType.Racing:
                    return "racing";
                case GenreType.Sports:
                    return "sports";
                case GenreType.Strategy:
                    return "strategy";
                case GenreType.All:
                    return "all";
            }
        }

        /// <summary>
        /// Inverse of ChangeGenre: maps a lowercase keyword back to its index. The match is exact
        /// and case-sensitive, and an unknown string leaves CurrentGenreIndex unchanged.
        /// </summary>
        public void SetGenreIndex(string genre)
        {
            switch (genre)
            {
                default:
                    break;
                case "action":
                    CurrentGenreIndex = (int)GenreType.Action;
                    break;
                case "adventure":
                    CurrentGenreIndex = (int)GenreType.Adventure;
                    break;
                case "puzzle":
                    CurrentGenreIndex = (int)GenreType.Puzzle;
                    break;
                case "racing":
                    CurrentGenreIndex = (int)GenreType.Racing;
                    break;
                case "sports":
                    CurrentGenreIndex = (int)GenreType.Sports;
                    break;
                case "strategy":
                    CurrentGenreIndex = (int)GenreType.Strategy;
                    break;
                case "all":
                    CurrentGenreIndex = (int)GenreType.All;
                    break;
            }
        }
    }
}
