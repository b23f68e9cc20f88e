/*
 * Holds an rid string and a time_ms value, and time_ms is typed as DateTime.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class StatusObject
		{
		        public String rid {get;set;}
		        public DateTime time_ms {get;set;}
	}
	#pragma warning restore 1591

}
