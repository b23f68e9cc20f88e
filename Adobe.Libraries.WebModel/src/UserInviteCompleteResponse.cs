/*
 * Reports an invite status string along with the badges and score; Badges is a field, while Score
 * is a property.
 */
using System;
using System.Security.Permissions;
using System.Collections.Generic;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class UserInviteCompleteResponse
		{
	    public List<BadgeInfo> Badges;
	    public int Score { get; set; }
		public String InviteStatus {get;set;}

	}
	#pragma warning restore 1591

}
