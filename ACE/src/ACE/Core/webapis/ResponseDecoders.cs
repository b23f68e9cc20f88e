/*
 * Normalises one parsed response value by key. For a fixed set of text-bearing keys the value must
 * be a string, and it is HTML-decoded. Any other key, and any null value, comes back unchanged.
 */
using System;
using System.Web;

namespace ACE.Core.webapis
{
	static class ResponseDecoders
	{
		public static object DecodeValue(string key, object value)
		{
			if (value == null) return value;

			var val = value;

			// Matching is exact and case-sensitive, so keys such as "Title" or "gameId" skip
			// decoding.
			if (key == "id" ||
				key == "timestamp" ||
				key == "gameID" ||
				key == "text" ||
				key == "gameURL" ||
				key == "iconURL" ||
				key == "title" ||
				key == "longTitle" ||
				key == "description" ||
				key == "screenshotURL" ||
				key == "publisherName" ||
				key == "publisherURL" ||
				key == "publisherIconURL" ||
				key == "publisherDescription" ||
				key == "name" ||
				key == "email" ||
				key == "avatarURL" ||
				key == "country" ||
				key == "landingURL")
			{
				var s = value as string;
				if (s == null)
				{
					throw new ArgumentException("Unexpected argument type for key '" + key + "'");
				}

				// Turns encoded text such as "&amp;" into "&".
				val = HttpUtility.HtmlDecode(s);
			}

			return val;
		}
	}
}
