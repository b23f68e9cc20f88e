/*
 * Carries one comment: its id, the user who posted it, a numeric rating, the text and a timestamp.
 * Rating reads zero unless it is set.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class CommentFeedItem
		{
		        public String Id {get;set;}
		        public UserFeedItem User {get;set;}
		        public int Rating {get;set;}
		        public String Text {get;set;}
		        public DateTime Timestamp {get;set;}
	}
	#pragma warning restore 1591

}
