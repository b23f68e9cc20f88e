/*
 * Returns the bookmark record with its timestamp, plus the badge list and score, as one reply.
 */
using System.Security.Permissions;
using System.Collections.Generic;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class UserSetBookmarkedGameResponse
		{
	    public List<BadgeInfo> Badges;
	    public int Score { get; set; }
		public BookmarkInfo Bookmark {get;set;}

	}
	#pragma warning restore 1591

}
