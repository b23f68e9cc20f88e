/*
 * Removes a game from the user's bookmarks by POSTing token, user ID and game ID, and calls the
 * success handler with null once a completed 200 reply arrives.
 */
using RestSharp;
using System;
using System.Net;

namespace Adobe.Libraries.WebAPI.apis.User
{
    public class UserDeleteBookmarkedGameTask : Task<Object>
    {
        public UserDeleteBookmarkedGameTask
        (
            string token,
            string userid,
            string gameid,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60 
		)
            : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.UserDeleteBookmarkedGame;
            _request.Method = Method.POST;

	        _request.AddParameter( "token", token );
	        _request.AddParameter( "userid", userid );
            _request.AddParameter( "gameid", gameid );
        }

        protected override void OnComplete( IRestResponse response )
        {
            base.OnComplete( response );

	        // The reply body is not read; failure reporting and any retry are left to the base
	        // call that runs first.
	        if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
	        {
		        _successHandler.Invoke( null );
	        }
        }
    }
}
