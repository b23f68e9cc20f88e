/*
 * Posts the user's token and id to the auth logoutIMS route. On a completed 200 response the
 * success handler is invoked on the application dispatcher with no payload. Any other status goes
 * to the failure handler through the base OnComplete, which also starts the retry timer for 5xx or
 * zero statuses when retrying was requested.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;

namespace ACE.Core.webapis.apis.Auth
{
    /// <summary>
    /// Lets server know that user has logged out.
    /// </summary>
    class AuthLogoutTask : Task<Object>
    {
        public AuthLogoutTask(
            string token,
            string userid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "auth/logoutIMS//";
            _request.Method = Method.POST;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);

            // Handle success.
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                if (_successHandler != null)
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, null);
            }
        }
    }
}
