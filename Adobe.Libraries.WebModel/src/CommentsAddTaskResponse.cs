/*
 * Pairs a single comment item with a badge list and an integer score in one reply object.
 */
using System.Security.Permissions;
using System.Collections.Generic;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class CommentsAddTaskResponse
		{
		        public CommentFeedItem commentInfo {get;set;}
	            public List<BadgeInfo> Badges;
	            public int Score { get; set; }

	}
	#pragma warning restore 1591

}
