/*
 * Pairs a game with its trending count and timestamp details.
 */
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class TrendingFeedItem
		{
		        public GameObject Game {get;set;}
		        public TrendingInfo Trending {get;set;}
	}
	#pragma warning restore 1591

}
