/*
 * Holds a query string and a list of suggestion strings, both as public fields.
 */
using System;
using System.Security.Permissions;
using System.Collections.Generic;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class GameSuggestItem
		{
		        public IList<String> suggestions;
		        public String query;
	}
	#pragma warning restore 1591

}
