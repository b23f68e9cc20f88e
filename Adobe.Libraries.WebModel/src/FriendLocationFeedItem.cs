/*
 * Holds a city and a country as two public string fields, both null by default.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class FriendLocationFeedItem
		{
		        public String City;
		        public String Country;
	}
	#pragma warning restore 1591

}
