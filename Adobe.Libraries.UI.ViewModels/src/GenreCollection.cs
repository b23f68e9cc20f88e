using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.UI.Models;

namespace Adobe.Libraries.UI.ViewModels
{
    /// <summary>
    /// Represents a to-be modified Collection within ViewModel used, to handle it's observers.
    /// </summary>
    public class GenreCollection : System.Collections.ObjectModel.Collection<ActivityItem>
    {
        #region Variables

        /// <summary>
        ///  An array containing the GameItems present in the Discover View corresponding to their positions available for new updates.
        /// </summary>
        public ActivityItem[] discoverList;

        /// <summary>
        /// Maximum Game Items to be populated in the Discover View.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Reviewed.")]
        private static int MAXCOUNT = 100;

        private DateTime _timestamp;

        private readonly object syncLock = new object();

        private readonly object syncLockForCommonIndex = new object();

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

        #endregion

        #region Public - Constructors, Indexers & Destructor.

        /// <summary>
        /// Constructor to intialise size of array discoverList and Timestamp
        /// </summary>
        public GenreCollection()
        {
            // Intialised with space for more items to be added.
            discoverList = new ActivityItem[MAXCOUNT * 2];
            // The default timestamp is the Unix epoch, so any real timestamp compares as newer.
            Timestamp = new DateTime(1970, 1, 1, 0, 0, 0);
        }

        /// <summary>
        /// Set time-stamp to 01-01-1970
        /// </summary>
        public void ResetTimeStamp()
        {
            Timestamp = new DateTime(1970, 1, 1, 0, 0, 0);
        }

        /// <summary>
        /// Clears and nullify the current/old Game Items.
        /// </summary>
        public void Cleanup()
        {
            for (int index = 0; index < discoverList.Length; ++index)
            {
                discoverList[index] = null;
            }

            for (int i = 0; i < Items.Count; i++)
            {
                RemoveItem(i);
            }

            ClearItems();
        }

        public void GenreCleanup()
        {
            for (int index = 0; index < discoverList.Length; ++index)
            {
                // This targets featured and popular slots only. The other types are left in place.
                if (discoverList[index] != null && (discoverList[index].Type == Strings.FeaturedKeyword || discoverList[index].Type == Strings.PopularKeyword))
                {
                    discoverList[index] = null;
                }
            }

            for (int i = 0; i < Items.Count; i++)
            {
                RemoveItem(i);
            }

            ClearItems();
        }

        public void FeatureCleanup()
        {
            for (int index = 0; index < discoverList.Length; ++index)
            {
                // Featured and popular slots are kept. Every other slot is nulled.
                if (discoverList[index] != null && discoverList[index].Type != Strings.FeaturedKeyword && discoverList[index].Type != Strings.PopularKeyword)
                {
                    discoverList[index] = null;
                }
            }

            for (int i = 0; i < Items.Count; i++)
            {
                RemoveItem(i);
            }

            ClearItems();
        }

        /// <summary>
        /// Arranges the given featured and popular games and updates the discoverList and the viewCollection Collection in Runtime.
        /// </summary>
        /// <param name="activityList">The new set of featured and popular items sorted based on rank.</param>
        public void AddNewFeaturedAndPopularToDiscoverGameList(List<ActivityItem> activityList)
        {
            List<ActivityItem> featuredList = new List<ActivityItem>();
            List<ActivityItem> popularList = new List<ActivityItem>();

            activityList.GetEnumerator();

            for (int index = 0; index < activityList.Count; ++index)
            {
                // Split the activity list' featured and popular games
                if (activityList[index].Type == Strings.FeaturedKeyword)
                {
                    featuredList.Add(activityList[index]);
                }
                else if (activityList[index].Type == Strings.PopularKeyword)
                {
                    popularList.Add(activityList[index]);
                }
            }

            featuredList.Sort((gameItem1, gameItem2) =>
            {
                int gameRank1 = gameItem1.GameItem.FeaturedRank;
                if (gameRank1.CompareTo(gameItem2.GameItem.FeaturedRank) == 0)
                {
                    return gameItem1.GameItem.Title.CompareTo(gameItem2.GameItem.Title);
                }

                return gameItem1.GameItem.FeaturedRank.CompareTo(gameItem2.GameItem.FeaturedRank);
            });
            // FilterGames also clears the non-featured and non-popular slots and the view
            // collection, so it runs before the new featured and popular items are written.
            FilterGames(featuredList);

            // Sort them based on their ranks obtained through socket
            popularList.Sort((gameItem1, gameItem2) =>
            {
                int gameRank1 = gameItem2.GameItem.PopularRank;
                if (gameRank1.CompareTo(gameItem1.GameItem.PopularRank) == 0)
                {
                    return gameItem1.GameItem.Title.CompareTo(gameItem2.GameItem.Title);
                }

                return gameItem2.GameItem.PopularRank.CompareTo(gameItem1.GameItem.PopularRank);
            });
            FilterGames(popularList);

            // FeatureCleanup keeps the featured and popular slots, so they are emptied here: a slot
            // past this batch's count would otherwise keep a game that is no longer listed.
            for (int index = 0; index < MAXCOUNT * 2; index += 4)
            {
                discoverList[index] = null;
                discoverList[index + 1] = null;
            }

            // Featured items go to every fourth slot starting at 0 and popular items to every
            // fourth slot starting at 1. Any item past the 50th of each kind is dropped.
            for (int index = 0, inc = 0; index < featuredList.Count && inc < MAXCOUNT * 2; index++, inc += 4)
            {
                discoverList[inc] = featuredList[index];
            }

            for (int index = 0, inc = 1; index < popularList.Count && inc < MAXCOUNT * 2; index++, inc += 4)
            {
                discoverList[inc] = popularList[index];
            }

            var arr = new ActivityItem[discoverList.Length];
            discoverList.CopyTo(arr, 0);

            // RefreshViewCollection works on a shallow copy of discoverList. The ActivityItem
            // objects are still shared, so the IsVisible flags it sets also show through
            // discoverList.
            lock (syncLock)
            {
                // Start syncronising the old data.
                RefreshViewCollection(arr);
            }
        }

        #endregion

        /// <summary>
        /// Will filter the trending items already present in the Discover collection
        /// </summary>
        /// <param name="trends">Recently fetched trendingItems</param>
        private void FilterTrendingGames(List<ActivityItem> trends)
        {
            // The loop runs over a copy because trends is changed inside it.
            foreach (ActivityItem newActivityItem in trends.ToList())
            {
                // && binds tighter than ||, so the under-24-hour limit applies only to friend
                // activity. Featured, popular and trending items that are visible always count as
                // duplicates.
                var actItem = Array.Find(discoverList, element => element != null && element.IsVisible && (element.Type == Strings.FeaturedKeyword || element.Type == Strings.PopularKeyword || element.Type == Strings.TrendingKeyword || (element.Type == Strings.PlayedKeyword || element.Type == Strings.RecommendsKeyword) && (DateTime.Now - element.Timestamp).TotalHours < 24) && element.GameItem.Id == newActivityItem.GameItem.Id);
                if (actItem != null)
                {
                    trends.Remove(newActivityItem);
                }
            }
        }

        /// <summary>
        /// Will filter and remove the duplicate games.
        /// </summary>
        /// <param name="gameList">Trending/New games.</param>
        private void FilterGames(List<ActivityItem> gameList)
        {
            List<ActivityItem> localNewList = new List<ActivityItem>();
            List<ActivityItem> localTrendingList = new List<ActivityItem>();
            // discoverList is laid out in groups of four: slot 0 holds featured, 1 popular, 2 new
            // or trending, and 3 trending or friend activity. Its 200 slots make 50 groups. The
            // loop stops at MAXCOUNT * 2, so index + 1 never passes the end.
            for (int index = 2; index < MAXCOUNT * 2; index += 4)
            {
                if (discoverList[index] != null)
                {
                    localNewList.Add(discoverList[index]);
                }

                if (discoverList[index + 1] != null)
                {
                    localTrendingList.Add(discoverList[index + 1]);
                }
            }

            // Removing Duplicate Trending and New File
            foreach (ActivityItem activity in gameList)
            {
                ActivityItem returnValue = localTrendingList.Find(element => element != null && element.IsVisible && element.Type == Strings.TrendingKeyword && element.GameItem.Id == activity.GameItem.Id);
                if (returnValue != null)
                {
                    localTrendingList.Remove(returnValue);
                }

                returnValue = localNewList.Find(element => element != null && element.IsVisible && element.Type == Strings.TrendingKeyword && element.GameItem.Id == activity.GameItem.Id);
                if (returnValue != null)
                {
                    localNewList.Remove(returnValue);
                }
            }

            // FeatureCleanup nulls every slot that is not featured or popular and empties the
            // view. Because of this, slots 2 and 3 are rebuilt only from the lists gathered above.
            FeatureCleanup();

            // Populating the third slot of each group
            for (int index = 0, inc = 2; index < localNewList.Count && inc < discoverList.Length; inc += 4)
            {
                discoverList[inc] = localNewList[index++];
            }

            // Populating the fourth slot of each group
            for (int index = 0, inc = 3; index < localTrendingList.Count && inc < discoverList.Length; inc += 4)
            {
                discoverList[inc] = localTrendingList[index++];
            }
        }

        /// <summary>
        /// shuffles the currently displayed Featured and Popular Game Items and pulls the feature games out
        /// of space occupied for trending and friend's activity and rearranges them again.
        /// </summary>
        /// <returns>True - shuffling is a Success , False - otherwise</returns>
        public bool ShuffleFeatureAndPopularGames()
        {
            // This collects the current featured (slot 0) and popular (slot 1) items, then clears
            // each item's ShuffleFlag. A list is re-sorted only when at least one of its items had
            // the flag set.
            List<ActivityItem> featuredList = new List<ActivityItem>();
            List<ActivityItem> popularList = new List<ActivityItem>();
            bool modifiedFlagFeatured = false;
            bool modifiedFlagPopular = false;
            for (int index = 0; index < MAXCOUNT * 2; index += 4)
            {
                if (discoverList[index] != null)
                {
                    featuredList.Add(discoverList[index]);
                    if (discoverList[index].ShuffleFlag)
                    {
                        modifiedFlagFeatured = true;
                        discoverList[index].ShuffleFlag = false;
                    }
                }

                if (discoverList[index + 1] != null)
                {
                    popularList.Add(discoverList[index + 1]);
                    if (discoverList[index + 1].ShuffleFlag)
                    {
                        modifiedFlagPopular = true;
                        discoverList[index + 1].ShuffleFlag = false;
                    }
                }
            }

            if (modifiedFlagFeatured)
            {
                featuredList.Sort((gameItem1, gameItem2) =>
                {
                    int gameRank1 = gameItem1.GameItem.FeaturedRank;
                    if (gameRank1.CompareTo(gameItem2.GameItem.FeaturedRank) == 0)
                    {
                        return gameItem1.GameItem.Title.CompareTo(gameItem2.GameItem.Title);
                    }

                    return gameItem1.GameItem.FeaturedRank.CompareTo(gameItem2.GameItem.FeaturedRank);
                });

                // Insert back
                for (int index = 0, inc = 0; index < featuredList.Count && inc < MAXCOUNT * 2; index++, inc += 4)
                {
                    discoverList[inc] = featuredList[index];
                }
            }

            if (modifiedFlagPopular)
            {
                popularList.Sort((gameItem1, gameItem2) =>
                {
                    int gameRank1 = gameItem2.GameItem.PopularRank;
                    if (gameRank1.CompareTo(gameItem1.GameItem.PopularRank) == 0)
                    {
                        return gameItem1.GameItem.Title.CompareTo(gameItem2.GameItem.Title);
                    }

                    return gameItem2.GameItem.PopularRank.CompareTo(gameItem1.GameItem.PopularRank);
                });

                // Insert back
                for (int index = 0, inc = 1; index < popularList.Count && inc < MAXCOUNT * 2; index++, inc += 4)
                {
                    discoverList[inc] = popularList[index];
                }
            }

            // The view is refreshed, and true returned, only when something was re-sorted.
            // Otherwise discoverList is left unchanged.
            if (modifiedFlagPopular || modifiedFlagFeatured)
            {
                var arr = new ActivityItem[discoverList.Length];
                discoverList.CopyTo(arr, 0);

                lock (syncLock)
                {
                    RefreshViewCollection(arr);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Arranges the given trendingGames and updates the discoverList and the viewCollection Collection in Runtime.
        /// </summary>
        /// <param name="newTrends">The new set of trending items sorted based on rank.</param>
        public void AddNewTrendToDiscoverGameList(List<ActivityItem> newTrends)
        {
            // There are 50 groups, so at most 50 trending items are kept in total.
            int availableItems = discoverList.Length / 4;
            int index = 0;

            // Trends that are already visible are dropped first. When none are left, the method
            // returns and the layout is not touched.
            FilterTrendingGames(newTrends);
            if (newTrends.Count == 0)
            {
                return;
            }

            // Old slot-2 items are appended after the new ones, so they move toward later groups.
            // Their IsNew is cleared so they no longer show as new. Appending stops once the list
            // reaches 50.
            for (int i = 2; i < discoverList.Length && newTrends.Count < availableItems; i += 4)
            {
                if (discoverList[i] != null)
                {
                    discoverList[i].IsNew = false;
                    newTrends.Add(discoverList[i]);
                }
            }

            // Slot 2 of each group is filled first. Only the trends left over flow into slot 3
            // below.
            for (int i = 2; index < newTrends.Count && i < discoverList.Length; i += 4)
            {
                discoverList[i] = newTrends[index++];
            }

            // Slot 3 is shared with friend activity, and AddNewActivitiesToDiscoverGameList writes
            // there under the same lock.
            lock (syncLockForCommonIndex)
            {
                for (int i = 3; index < newTrends.Count && i < discoverList.Length; i += 4)
                {
                    // Slot 3 is overwritten only when it is empty, holds a trending item, or holds
                    // friend activity more than 24 hours old. Anything else keeps its place and
                    // the trend moves on to the next group.
                    if (discoverList[i] != null && discoverList[i].Type != Strings.TrendingKeyword && discoverList[i].Type != Strings.PlayedKeyword && discoverList[i].Type != Strings.RecommendsKeyword)
                    {
                        continue;
                    }
                    else if (discoverList[i] != null && (discoverList[i].Type == Strings.PlayedKeyword || discoverList[i].Type == Strings.RecommendsKeyword))
                    {
                        var timeDiff = DateTime.Now - discoverList[i].Timestamp;
                        if (timeDiff.TotalHours <= 24)
                        {
                            continue;
                        }
                    }

                    discoverList[i] = newTrends[index++];
                }
            }

            var arr = new ActivityItem[discoverList.Length];
            discoverList.CopyTo(arr, 0);

            lock (syncLock)
            {
                // Start syncronising the old data.
                RefreshViewCollection(arr);
            }
        }

        /// <summary>
        /// Arranges the given latestPlayedGames of friends and updates the discoverList and the viewCollection Collection in Runtime.
        /// </summary>
        /// <param name="newActivities">The new set of latest played games of a user based on time stamp.</param>
        public void AddNewActivitiesToDiscoverGameList(List<ActivityItem> newActivities)
        {
            // This follows the same scheme as trending, but uses slot 3 only. Old slot-3 items are
            // appended after the new activities with IsNew cleared, up to 50.
            int availableItems = discoverList.Length / 4;
            if (newActivities.Count == 0)
            {
                return;
            }

            for (int index = 3; index < discoverList.Length && newActivities.Count < availableItems; index += 4)
            {
                if (discoverList[index] != null)
                {
                    discoverList[index].IsNew = false;
                    newActivities.Add(discoverList[index]);
                }
            }

            lock (syncLockForCommonIndex)
            {
                // Friend activity takes slot 3 regardless of what is there, including trending
                // items.
                for (int index = 0, inc = 3; index < newActivities.Count && inc < discoverList.Length; inc += 4)
                {
                    discoverList[inc] = newActivities[index++];
                }
            }

            var arr = new ActivityItem[discoverList.Length];
            discoverList.CopyTo(arr, 0);
            lock (syncLock)
            {
                // Start syncronising the old data.
                RefreshViewCollection(arr);
            }
        }

        #region Private -

        /// <summary>
        /// Method used to sync data present in system.array - discList and system.collections.objectModel.collection - viewCollection if any updates present in the discover list.
        /// </summary>
        /// <param name="discList">An array containing current Game Items in the DiscoverList.</param>
        private void RefreshViewCollection(ActivityItem[] discList)
        {
            // Non-null slots are packed into view positions 0..MAXCOUNT-1 in slot order, so empty
            // slots leave no gaps in the view. Only the first 100 non-null items out of the 200
            // slots are ever shown.
            for (int index = 0, inc = 0; index < discList.Length && inc < MAXCOUNT; index++)
            {
                if (discList[index] != null)
                {
                    // The view is shorter than the packed position, so the item is inserted. The
                    // check below then finds the same reference and makes no further change.
                    if (Count < inc + 1)
                    {
                        discList[index].IsVisible = true;
                        InsertItem(inc, discList[index]);
                    }

                    // Items are compared by reference. A different object at this position
                    // replaces the old one, which is marked hidden first so FilterTrendingGames
                    // and FilterGames stop treating it as on screen.
                    if (discList[index] != Items.ElementAt(inc))
                    {
                        discList[index].IsVisible = true;
                        this[inc].IsVisible = false;
                        SetItem(inc, discList[index]);
                    }

                    ++inc;
                }
            }

            // finalCount counts the width used so far, with a double tile counting 2. A Featured,
            // Played or Recommends tile is made double only while finalCount % 3 < 2. For a run of
            // such tiles: 0 gives double (to 2), 2 gives single (to 3), 3 gives double (to 5), 5
            // gives single (to 6). Any other type always adds 1 and is reset to single width
            // below.
            int finalCount = 0;
            for (int i = 0; i < Count; ++i)
            {
                // Only these three types can ever get double width.
                if (this[i].Type == Strings.FeaturedKeyword || this[i].Type == Strings.PlayedKeyword || this[i].Type == Strings.RecommendsKeyword)
                {
                    if (finalCount % 3 < 2)
                    {
                        finalCount += 2;
                        if (this[i].IsDoubleWeight)
                        {
                            continue;
                        }

                        this[i].IsDoubleWeight = true;
                        continue;
                    }
                    else
                    {
                        finalCount += 1;
                        if (this[i].IsDoubleWeight)
                        {
                            this[i].IsDoubleWeight = false;
                        }
                        continue;
                    }
                }
                else
                {
                    finalCount += 1;
                }

                if (this[i].IsDoubleWeight)
                {
                    this[i].IsDoubleWeight = false;
                }
            }
        }

        #endregion
    }
}
