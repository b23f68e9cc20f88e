/*
 * Holds a landing address and an integer rank for one featured entry.
 */
using System;
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class FeaturedInfo
		{
		        public String LandingURL {get;set;}
		        public int Rank {get;set;}
	}
	#pragma warning restore 1591

}
