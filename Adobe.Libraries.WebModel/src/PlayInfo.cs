/*
 * Records a play count together with the timestamp that goes with it.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class PlayInfo
		{
		        public DateTime Timestamp {get;set;}
		        public int Count {get;set;}
	}
	#pragma warning restore 1591

}
