/*
 * POSTs a token and user ID to the refresh-token resource and signals success by calling the
 * handler with null; the reply body is never read here.
 */
using RestSharp;
using System.Net;
using Adobe.Libraries.WebAPI.response;
using Adobe.Libraries.WebModel;

namespace Adobe.Libraries.WebAPI.apis.Auth
{
    public class AuthRefreshTokenTask : Task<object>
    {
        public AuthRefreshTokenTask
        (
	        string token,
            string userid,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60 
		)
            : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.AuthRefreshToken;
            _request.Method = Method.POST;

	        _request.AddParameter( "token", token );
            _request.AddParameter("userid", userid);
        }

        protected override void OnComplete( IRestResponse response )
        {
            base.OnComplete( response );

	        // Success needs a completed transfer, status 200 and a set handler; every other
	        // outcome is left to the base class's failure and retry handling.
	        if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
	        {
		        _successHandler.Invoke( null );
	        }
        }
    }
}
