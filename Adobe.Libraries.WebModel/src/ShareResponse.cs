/*
 * Returns only the badges and the score; Badges is a field and starts as null.
 */
using System.Security.Permissions;
using System.Collections.Generic;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class ShareResponse
		{
	            public List<BadgeInfo> Badges;
	            public int Score { get; set; }

	}
	#pragma warning restore 1591

}
