/*
 * Posts a new comment for a game and, on a 200 reply, hands the caller the score, badges and
 * posted comment. The constructor fills the request that the base Task sends on Execute. The
 * RestSharp callback then reaches OnComplete, which lets the base report failures and schedule
 * retries before the reply is parsed.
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
    public class CommentsAddTask : Task<CommentsAddTaskResponse>
	{
        /// <summary>
        /// Retries are capped at one because the base count is fixed at 1, whatever duration is
        /// given.
        /// </summary>
        public CommentsAddTask
        (
            string token,
            string userid,
            string gameid,
            string commentText,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60 
		)
            : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.CommentsAdd;
            _request.Method = Method.POST;
            
	        _request.AddParameter( "token", token );
	        _request.AddParameter( "userid", userid );
	        _request.AddParameter( "gameid", gameid );
	        _request.AddParameter( "comment", commentText );
        }

        protected override void OnComplete( IRestResponse response )
        {
            // Runs first so a non-200 reply reaches the failure handler and may start the retry
            // timer; the check below then skips that reply.
            base.OnComplete( response );

            if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
            {
                ResponseParser parser = new ResponseParser();
                Dictionary<string, Object> jsonDictionary = parser.Parse( new StringReader( response.Content ), null );
                
                CommentsAddTaskResponse retResponse = new CommentsAddTaskResponse();
                
                // "badges" and "commented" become null when they hold another type, but a missing
                // key throws. The "score" cast throws if the value is not a boxed int.
                retResponse.Badges = jsonDictionary[ "badges" ] as List<BadgeInfo>;
                retResponse.Score = (int)jsonDictionary[ "score" ];
                retResponse.commentInfo = jsonDictionary[ "commented" ] as CommentFeedItem;

                _successHandler.Invoke( retResponse );
            }
        }
	}
}
