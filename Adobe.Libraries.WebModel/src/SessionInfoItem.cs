/*
 * Carries session data as six strings: fid, ftoken, gid, gtoken, itoken and a session type, all
 * null until set.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class SessionInfoItem
		{
		        public String fid {get;set;}
		        public String ftoken {get;set;}
		        public String gid {get;set;}
		        public String gtoken {get;set;}
		        public String itoken {get;set;}
		        public String sessionType {get;set;}
	}
	#pragma warning restore 1591

}
