/*
 * Fetches the comments for one game with a GET carrying token, user ID and game ID, and hands the
 * success handler the parsed list of CommentFeedItem objects. The reply is only parsed when a
 * handler is set.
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
    public class CommentsGetForGameTask : Task<IList<CommentFeedItem>>
    {
        public CommentsGetForGameTask
        (
            string token,
            string userid,
            string gameid,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60 
        ) 
        : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.CommentsGetForGame;
            _request.Method = Method.GET;
            
            // Null token and user ID are sent as empty strings, while the game ID is passed as
            // given.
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
                
                // If comments is missing from the parse result the indexer throws, and if its
                // value is not an IList of CommentFeedItem the handler receives null.
                IList<CommentFeedItem> httpResponse = jsonDictionary[ "comments" ] as IList<CommentFeedItem>;

                _successHandler.Invoke( httpResponse );
            }
        }
    }
}
