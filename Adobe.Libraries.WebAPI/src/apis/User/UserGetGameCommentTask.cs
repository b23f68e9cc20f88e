/*
 * Fetches the user's own comment on one game with a GET and passes it, or null, to the success
 * handler. The base Task sends the request once and may schedule a retry before this override
 * reads "usercomment".
 */
using Adobe.Libraries.WebAPI.response;
using Adobe.Libraries.WebModel;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Adobe.Libraries.WebAPI.apis.User
{
    public class UserGetGameCommentTask : Task<CommentFeedItem>
    {
        public UserGetGameCommentTask
        (
            string token,
            string userid,
            string gameid,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60 
		)
            : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.UserGetGameComment;
            _request.Method = Method.GET;

            // All three values go out as given; unlike the comment list and stats tasks, a null
            // token or user id is not replaced with an empty string.
            _request.AddParameter( "token", token );
            _request.AddParameter( "userid", userid );
            _request.AddParameter( "gameid", gameid );
        }

        protected override void OnComplete( IRestResponse response )
        {
            // Called before parsing, so failure reporting and retry scheduling are done even if
            // the lookup below throws on a missing key.
            base.OnComplete( response );

            // The response is parsed even when no success handler is set.
            if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK )
            {
                ResponseParser parser = new ResponseParser();
                Dictionary<string, Object> jsonDictionary = parser.Parse( new StringReader( response.Content ), null );
                
                // Null when the user has no "usercomment" entry of the expected type, and that
                // null is passed on.
                CommentFeedItem retResponse = jsonDictionary["usercomment"] as CommentFeedItem;

                if ( _successHandler != null )
                {
                    _successHandler.Invoke( retResponse );
                }
            }
        }
    }
}
