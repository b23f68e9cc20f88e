/*
 * Adds a game on the server by POSTing the session token, user ID, three page URLs, the movie URL,
 * an auto-addition flag and the platform, then passes the GameObject parsed from the reply to the
 * success handler. Nothing is parsed unless a handler is set and the reply is a completed 200.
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
	public class GamesAddTask : Task<GameObject>
	{
		public GamesAddTask
		(
			string token,
			string userid,
			string urlTopLocation,
			string urlDocReferrer,
			string urlWindowLocation,
			string urlMovie,
            bool isAutoAddition,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60 
		)
            : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.GamesAdd;
            _request.Method = Method.POST;

	        _request.AddParameter( "token", token );
	        _request.AddParameter( "userid", userid );

	        _request.AddParameter( "url1", urlTopLocation );
	        _request.AddParameter( "url2", urlDocReferrer );
	        _request.AddParameter( "url3", urlWindowLocation );
	        // The auto-addition flag is sent under wl and the movie URL under murl, while the
	        // three page URLs map to url1, url2 and url3 in the order of the constructor
	        // parameters.
	        _request.AddParameter( "wl", isAutoAddition );
	        _request.AddParameter( "murl", urlMovie );
	        _request.AddParameter( "platform", APIResources.Platform );
        }

		protected override void OnComplete( IRestResponse response )
		{
			base.OnComplete( response );
			
			if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
			{
                ResponseParser parser = new ResponseParser();
                Dictionary<string, Object> jsonDictionary = parser.Parse( new StringReader( response.Content ), null );
				
                // A game value that is not a GameObject reaches the handler as null.
                GameObject game = jsonDictionary["game"] as GameObject;

				_successHandler.Invoke( game );
			}
		}
	}
}
