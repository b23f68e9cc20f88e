/*
 * POSTs a token and user ID to the logout resource and, on a completed 200 reply, calls the
 * success handler with null without reading the reply body.
 */
using RestSharp;
using System.Net;

namespace Adobe.Libraries.WebAPI.apis.Auth
{
    public class AuthLogoutTask : Task<object>
    {
        public AuthLogoutTask
        (
            string token,
            string userid,
            bool retryIfServerUnreachable = false, 
            double retryDurationInSeconds = 2 * 60
		)
            : base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
        {
            _request.Resource = APIResources.AuthLogout;
            _request.Method = Method.POST;

            _request.AddParameter( "token", token );
            _request.AddParameter("userid", userid);
        }

        protected override void OnComplete( IRestResponse response )
        {
            base.OnComplete( response );

	        // Failure reporting and any retry are already handled by the base call above, so this
	        // only adds the success path.
	        if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
	        {
		        _successHandler.Invoke( null );
	        }
        }
	}
}
