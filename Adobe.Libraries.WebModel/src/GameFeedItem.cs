/*
 * Pairs one game with featured, play, bookmark and popularity details; any detail that is not
 * filled in stays null.
 */
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class GameFeedItem
		{
		        public GameObject Game {get;set;}
		        public FeaturedInfo Featured {get;set;}
		        public PlayInfo Plays {get;set;}
		        public BookmarkInfo Bookmark {get;set;}
		        public PopularInfo Popular {get;set;}
	}
	#pragma warning restore 1591

}
