/*
 * Counts a user's bookmarks, plays, comments and ratings as four ints that default to zero.
 */
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class UserStatsItem
		{
		        public int Bookmarked {get;set;}
		        public int Played {get;set;}
		        public int Commented {get;set;}
		        public int Rated {get;set;}
	}
	#pragma warning restore 1591

}
