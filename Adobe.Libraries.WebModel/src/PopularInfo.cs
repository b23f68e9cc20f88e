/*
 * Holds a popularity count and a timestamp, with the same shape as the play record.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class PopularInfo
		{
		        public DateTime Timestamp {get;set;}
		        public int Count {get;set;}
	}
	#pragma warning restore 1591

}
