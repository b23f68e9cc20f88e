/*
 * Holds one reply that carries a list of earned badges, an integer score and a client token
 * string.
 */
using System;
using System.Security.Permissions;
using System.Collections.Generic;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class AppSetClientResponse
		{
	    public List<BadgeInfo> Badges;
	    public int Score { get; set; }
		public String ClientToken {get;set;}

	}
	#pragma warning restore 1591

}
