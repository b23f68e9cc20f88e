/*
 * Describes one badge by name, description and icon address, plus a whole-number level; it holds
 * data only and has no behavior.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class BadgeInfo
		{
		        public String Name {get;set;}
		        public String Description {get;set;}
		        public String IconUrl {get;set;}
		        public int Level {get;set;}
	}
	#pragma warning restore 1591

}
