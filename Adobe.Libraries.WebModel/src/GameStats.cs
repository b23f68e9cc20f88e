/*
 * Summarizes a game's rating count, average rating and comment count; all three numbers default to
 * zero.
 */
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class GameStats
		{
		        public int NumRatings {get;set;}
		        public double AvgRating {get;set;}
		        public int CommentCount {get;set;}
	}
	#pragma warning restore 1591

}
