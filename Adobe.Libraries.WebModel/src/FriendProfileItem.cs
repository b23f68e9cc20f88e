/*
 * Groups a friend's stats, pinned game items and badges in three public fields that start as null.
 */
using System.Security.Permissions;
using System.Collections.Generic;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class FriendProfileItem
		{
                public UserStatsItem friendStats;
                public List<GameFeedItem> pinnedGames;
                public List<BadgeInfo> Badges;
	}
	#pragma warning restore 1591

}
