/*
 * Fetches the rating a user gave one game with a GET of token, user ID and game ID, and passes it
 * to the success handler as a float. The reply is parsed on every completed 200 even when no
 * handler is set.
 */
using Adobe.Libraries.WebAPI.response;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Adobe.Libraries.WebAPI.apis.User
{
    public class UserGetGameRatingTask : Task<float>
    {
        public UserGetGameRatingTask
        (
            string token,
            string userid,
            string gameid,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60 
		)
            : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.UserGetGameRating;
            _request.Method = Method.GET;

	        _request.AddParameter( "token", token );
	        _request.AddParameter( "userid", userid );
	        _request.AddParameter( "gameid", gameid );
        }

        protected override void OnComplete( IRestResponse response )
        {
            base.OnComplete( response );

            if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK )
            {
                ResponseParser parser = new ResponseParser();
                Dictionary<string, Object> jsonDictionary = parser.Parse( new StringReader( response.Content ), null );

                // A userRating that is not a decimal, or is null, becomes 0; otherwise it is
                // narrowed, so a decimal 3.5 reaches the handler as 3.5f.
                float retResponse = (float)(jsonDictionary["userRating"] as decimal? ?? 0);

                if ( _successHandler != null )
                {
                    _successHandler.Invoke( retResponse );
                }
            }
        }
    }
}
