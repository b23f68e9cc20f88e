/*
 * Posts a token and user id to the auth refreshTokenIMS route and reports only success or failure.
 * The success handler gets no payload, so nothing from the response body is read here. Statuses
 * other than 200 reach the failure handler through the base OnComplete, which runs first.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;
using Adobe.Libraries.UI.Localization;


namespace ACE.Core.webapis.apis.Auth
{
    class AuthRefreshTokenTask : Task<Object>
    {
        public AuthRefreshTokenTask(
            string token,
            string userid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "auth/refreshTokenIMS//";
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
