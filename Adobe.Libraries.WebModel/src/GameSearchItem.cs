/*
 * Pairs a game with a status object to form one search result.
 */
using System.Security.Permissions;

namespace Adobe.Libraries.WebModel
{
	#pragma warning disable 1591
	public class GameSearchItem
		{
		        public GameObject gameObject;

		        public StatusObject statusObject;
	}
	#pragma warning restore 1591

}
