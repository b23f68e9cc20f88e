/*
 * Requests search suggestions by reusing the games search resource with qtype suggest, and gives
 * the success handler the GameSuggestItem parsed from the reply's suggest entry.
 */
using Adobe.Libraries.WebAPI.response;
using Adobe.Libraries.WebModel;
using System;
using System.Collections.Generic;
using System.Net;
using RestSharp;
using System.IO;

namespace Adobe.Libraries.WebAPI.apis.Games
{
	/// <summary>
	/// Used for preparing suggesting endpoint of Collab Cloud API
	/// </summary>
	public class GamesSuggestTask : Task<GameSuggestItem>
	{
		/// <summary>
		/// Defaults to five retries like GamesSearchTask; these only happen when
		/// retryIfServerUnreachable is true and the server answers with 500 or above or with no
		/// status.
		/// </summary>
		public GamesSuggestTask( string searchStr, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 2 * 60, int numRetries = 5 )
			: base( retryIfServerUnreachable, retryDurationInSeconds, numRetries )
		{
			_request.Resource = APIResources.GamesSearch;
			_request.Method = Method.GET;
			
			_request.AddParameter( "qstr", searchStr );
			_request.AddParameter( "qtype", "suggest" );
		}

		protected override void OnComplete( IRestResponse response )
		{
			base.OnComplete( response );

			if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
			{
				ResponseParser parser = new ResponseParser( );

				Dictionary<string, Object> suggestResponse = parser.Parse( new StringReader( response.Content ), null );

				// A suggest value of another type is passed on as null.
				GameSuggestItem results = suggestResponse[ "suggest" ] as GameSuggestItem;
				_successHandler.Invoke( results );
			}
		}
	}
}
