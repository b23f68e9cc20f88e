/*
 * Holds four on/off user preferences covering automatic adds, activity sharing, browser logout and
 * bookmark sharing; each one defaults to false.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class UserSettingItem
		{
		        public Boolean AllowAutomaticAdd {get;set;}
		        public Boolean AllowActivityShare {get;set;}
		        public Boolean LogoutFromBrowser {get;set;}
		        public Boolean AllowBookmarkedGameShare {get;set;}
	}
	#pragma warning restore 1591

}
