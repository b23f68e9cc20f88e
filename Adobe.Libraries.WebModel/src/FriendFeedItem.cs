/*
 * Describes a friend with public fields for names, two identifiers, an image address and a user
 * flag, plus a nested location that stays null until it is assigned.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class FriendFeedItem
		{
		        public String Name;
		        public String FirstName;
		        public String FbId;
		        public String FbUserName;
		        public String ImageUrl;
		        public Boolean IsPlayPanelUser;
		        public FriendLocationFeedItem CurrentLocation;
	}
	#pragma warning restore 1591

}
