/*
 * Groups a friend's stats counters with a list of pinned games.
 */
using System.Collections.Generic;

namespace ACE.Core
{
    public class FriendProfileItem
    {
        public UserStatsItem friendStats;
        public List<GameFeedItem> pinnedGames;
    }
}
