/*
 * Returns a play record with its count and timestamp, plus the badge list and score for the reply.
 */
using System.Security.Permissions;
using System.Collections.Generic;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class UserSetPlayedFromConnexionsTaskResponse
		{
		        public PlayInfo Play {get;set;}
	            public List<BadgeInfo> Badges;
	            public int Score { get; set; }
	}
	#pragma warning restore 1591

}
