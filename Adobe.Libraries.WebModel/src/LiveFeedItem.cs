/*
 * Describes one activity entry: the game, the user, a free-text type, comment text, a count and a
 * timestamp.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class LiveFeedItem
		{
		        public GameObject Game {get;set;}
		        public String Comment {get;set;}
		        public DateTime Timestamp {get;set;}
		        public String Type {get;set;}
		        public UserFeedItem User {get;set;}
		        public int Count {get;set;}
	}
	#pragma warning restore 1591

}
