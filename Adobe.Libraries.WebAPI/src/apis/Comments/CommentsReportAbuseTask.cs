/*
 * Reports a comment for abuse by POSTing the token, user ID, comment ID, a report type and a
 * description, and calls the success handler with null on a completed 200 reply.
 */
using RestSharp;
using System.Net;

namespace Adobe.Libraries.WebAPI.apis.Comments
{
    public class CommentsReportAbuseTask : Task<object>
    {
        public CommentsReportAbuseTask
        (
            string token,
            string userid,
            string commentid,
            string reportAbuseType,
            string reportAbuseReason,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60 
		)
            : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.CommentsReportAbuse;
            _request.Method = Method.POST;

	        _request.AddParameter( "token", token );
	        _request.AddParameter( "userid", userid );
	        _request.AddParameter( "commentid", commentid );
	        // The caller's type and reason are sent under the names reportType and reportDesc, so
	        // the constructor parameter names differ from the wire names.
	        _request.AddParameter( "reportType", reportAbuseType );
	        _request.AddParameter( "reportDesc", reportAbuseReason );
        }

        protected override void OnComplete( IRestResponse response )
        {
            base.OnComplete( response );

	        if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
	        {
		        _successHandler.Invoke( null );
	        }
        }
    }
}
