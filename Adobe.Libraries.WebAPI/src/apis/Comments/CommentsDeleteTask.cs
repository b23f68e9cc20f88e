/*
 * Deletes one comment by POSTing the token, user ID and comment ID, then calls the success handler
 * with null on a completed 200 reply.
 */
using RestSharp;
using System.Net;

namespace Adobe.Libraries.WebAPI.apis.Comments
{
    public class CommentsDeleteTask : Task<object>
    {
        public CommentsDeleteTask
        (
            string token,
            string userid,
            string commentid,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60 
		)
        : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.CommentsDelete;
            _request.Method = Method.POST;
            
            _request.AddParameter( "token", token );
            _request.AddParameter( "userid", userid );
            _request.AddParameter( "commentid", commentid );
        }

        protected override void OnComplete( IRestResponse response )
        {
            base.OnComplete( response );
			
			// The base call has already passed any non-200 status to the failure handler and may
			// have started the retry timer, so this branch only handles success.
			if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
			{
				_successHandler.Invoke( null );
			}
        }
	}
}
