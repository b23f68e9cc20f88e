/*
 * Describes a user by id, name, avatar address, age, country and email; Age is an int that reads
 * zero when unset.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class UserFeedItem
		{
		        public String Id {get;set;}
		        public String Name {get;set;}
		        public String AvatarURL {get;set;}
		        public int Age {get;set;}
		        public String Country {get;set;}
		        public String Email {get;set;}
	}
	#pragma warning restore 1591

}
