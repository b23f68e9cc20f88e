/*
 * Records only when a bookmark was made, as a single timestamp.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class BookmarkInfo
		{
		        public DateTime Timestamp {get;set;}
	}
	#pragma warning restore 1591

}
