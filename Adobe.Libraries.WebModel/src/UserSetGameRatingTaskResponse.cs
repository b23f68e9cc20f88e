/*
 * Carries only badges and a score, so it has exactly the same members as ShareResponse.
 */
using System.Security.Permissions;
using System.Collections.Generic;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class UserSetGameRatingTaskResponse
		{
	    public List<BadgeInfo> Badges;
	    public int Score { get; set; }

	}
	#pragma warning restore 1591

}
