/*
 * Posts an invitation for a friend, identified by a name, a friendsfbid value and a friendsmailid
 * value, along with the inviting user's token and id. Unlike most tasks here, the response body is
 * not parsed.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.User
{
    class UserSendInvite : Task<String>
    {
        public UserSendInvite(
            string token,
            string userid,
            string friendsname,
            string friendsfbid,
            string friendsmailid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "user/sendInvite//";
            _request.Method = Method.POST;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);
            this._request.AddParameter("friendsname", friendsname);
            this._request.AddParameter("friendsfbid", friendsfbid);
            this._request.AddParameter("friendsmailid", friendsmailid);
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);

            // Handle success.
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                // Content is already a string, so the handler receives the body text unchanged,
                // and any parsing is left to the handler.
                String responseData = response.Content.ToString();
                if (_successHandler != null)
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, responseData);
            }
        }
    }
}
