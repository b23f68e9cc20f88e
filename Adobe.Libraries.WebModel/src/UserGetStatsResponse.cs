/*
 * Wraps a user's activity counts together with the badge list and score in one reply object.
 */
using System.Security.Permissions;
using System.Collections.Generic;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class UserGetStatsResponse
		{
		        public UserStatsItem UserStats {get;set;}
	            public List<BadgeInfo> Badges;
	            public int Score { get; set; }

	}
	#pragma warning restore 1591

}
