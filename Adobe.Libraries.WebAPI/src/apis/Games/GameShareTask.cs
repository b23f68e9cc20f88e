/*
 * Tells the server that the user shared a game and returns the score and badges from the reply.
 * The constructor builds a POST that the base Task sends once. The base OnComplete runs failure
 * and retry handling before this override parses a 200 reply into a ShareResponse.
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
    public class GameShareTask : Task<ShareResponse>
    {
        public GameShareTask
        (
            string token,
            string userid,
            string gameid,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60 
        ) 
        : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.GameShare;
            _request.Method = Method.POST;

            _request.AddParameter( "token", token );
            _request.AddParameter( "userid", userid );
            _request.AddParameter( "gameid", gameid );
        }
        
        protected override void OnComplete( IRestResponse response )
        {
            base.OnComplete( response );
            
            // The handler must already be non-null here, so the reply is never parsed when the
            // caller passed none.
            if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
            {
                ResponseParser parser = new ResponseParser();
                Dictionary<string, Object> jsonDictionary = parser.Parse( new StringReader( response.Content ), null );

                ShareResponse retResponse = new ShareResponse();
                // Badges become null if "badges" holds another type, but a missing key throws
                // before the score is read.
                retResponse.Badges = jsonDictionary[ "badges" ] as List<BadgeInfo>;
                // Throws if "score" is missing or is not a boxed int, and then the handler is
                // never called.
                retResponse.Score = (int)jsonDictionary[ "score" ];

                if ( _successHandler != null )
                {
                    _successHandler.Invoke( retResponse );
                }
            }
        }
    }
}
