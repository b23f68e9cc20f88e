/*
 * Holds a trending count and a timestamp; when unset, they read zero and DateTime.MinValue.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class TrendingInfo
		{
		        public DateTime Timestamp {get;set;}
		        public int Count {get;set;}
	}
	#pragma warning restore 1591

}
