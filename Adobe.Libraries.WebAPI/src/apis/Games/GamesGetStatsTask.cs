/*
 * Requests the statistics for one game with a GET and gives the success handler the GameStats
 * object parsed from the reply's gamestats entry.
 */
using Adobe.Libraries.WebModel;
using RestSharp;
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using Adobe.Libraries.WebAPI.response;

namespace Adobe.Libraries.WebAPI.apis.Games
{
	/// <summary>
	/// Used for preparing game stats endpoint of Collab Cloud API
	/// </summary>
	public class GamesGetStatsTask : Task<GameStats>
	{
		public GamesGetStatsTask
		(
			string token,
			string userid,
			string gameid,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60
		)
            : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.GamesGetStats;
            _request.Method = Method.GET;
			
			// Null token and user ID become empty strings so the request still goes out; gameid is
			// added as given.
			_request.AddParameter( "token", token ?? "" );
			_request.AddParameter( "userid", userid ?? "" );
			_request.AddParameter( "gameid", gameid );
		}
		
		protected override void OnComplete( IRestResponse response )
		{
			base.OnComplete( response );
			
			if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
			{
                ResponseParser parser = new ResponseParser();
                Dictionary<string, Object> jsonDictionary = parser.Parse( new StringReader( response.Content ), null );

                // A value of another type under gamestats reaches the handler as null, while a
                // missing key throws from the indexer inside the response callback.
                GameStats retResponse = jsonDictionary["gamestats"] as GameStats;

				_successHandler.Invoke( retResponse );
			}
		}
	}
}
