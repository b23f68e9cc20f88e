/*
 * Sends edited text for an existing comment, picked by commentid, and passes the updated comment
 * from the reply to the success handler. The base Task sends the request once, and its OnComplete
 * handles failures and retries before this class reads the reply.
 */
using Adobe.Libraries.WebAPI.response;
using Adobe.Libraries.WebModel;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Adobe.Libraries.WebAPI.apis.Comments
{
    public class CommentsEditTask : Task<CommentFeedItem>
    {
        public CommentsEditTask
        (
            string token,
            string userid,
            string commentid,
            string commentText,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60 
		)
        : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.CommentsEdit;
            _request.Method = Method.POST;
            
            // Token and user id are added as given, without the null-to-empty fallback that the
            // read-only tasks use.
            _request.AddParameter( "token", token );
            _request.AddParameter( "userid", userid );
            _request.AddParameter( "commentid", commentid );
            _request.AddParameter( "comment", commentText );
        }

        protected override void OnComplete( IRestResponse response )
        {
            base.OnComplete( response );
			
			// Parsing is skipped entirely when no success handler was given, so a caller that only
			// wants failure reports causes no parse.
			if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
			{
                ResponseParser parser = new ResponseParser();
                Dictionary<string, Object> jsonDictionary = parser.Parse( new StringReader( response.Content ), null );

                // The handler receives null when "commented" is absent or holds another type.
                CommentFeedItem comment = jsonDictionary["commented"] as CommentFeedItem;

				_successHandler.Invoke( comment );
			}
        }
	}
}
