/*
 * Searches games by GET with the query string and qtype search, and hands the success handler the
 * list parsed from the reply's hits entry.
 */
using Adobe.Libraries.WebAPI.response;
using Adobe.Libraries.WebModel;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Adobe.Libraries.WebAPI.apis.Games
{
	/// <summary>
	/// Used for preparing searching endpoint of Collab Cloud API
	/// </summary>
	public class GamesSearchTask : Task<IList<GameObject>>
	{
		/// <summary>
		/// Unlike most tasks it defaults to five retries; when retrying is enabled and the first
		/// wait is the default two minutes, the quadrupling interval gives waits of 120, 480, 1920,
		/// 7680 and 30720 seconds.
		/// </summary>
		public GamesSearchTask
		(
            string searchStr, 
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60,
            int numRetries = 5
        ) 
        : base( retryIfServerUnreachable, retryDurationInSeconds, numRetries )
		{
			_request.Resource = APIResources.GamesSearch;
			_request.Method = Method.GET;
			
			_request.AddParameter( "qstr", searchStr );
			// GamesSuggestTask uses the same resource and differs only in this qtype.
			_request.AddParameter( "qtype", "search" );
		}

		protected override void OnComplete( IRestResponse response )
		{
			base.OnComplete( response );

			if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
			{
				ResponseParser parser = new ResponseParser();

				Dictionary<string, Object> jsonDictionary = parser.Parse( new StringReader( response.Content ), null );

				IList<GameObject> results = jsonDictionary["hits"] as IList<GameObject>;
				_successHandler.Invoke( results );
			}
		}
	}
}
