/*
 * Posts a token, user id and game id to remove a game from the user's bookmarks, then reports only
 * the outcome. The base OnComplete runs first: it sends non-200 statuses to the failure handler
 * and, when retrying is on, starts the retry timer for 5xx or zero statuses. A completed 200 then
 * calls the success handler with no payload.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;

namespace ACE.Core.webapis.apis.User
{
    class UserDeleteBookmarkedGameTask : Task<Object>
    {
        public UserDeleteBookmarkedGameTask(
            string token,
            string userid,
            string gameid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "user/deleteBookmarkedGame//";
            _request.Method = Method.POST;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);
            this._request.AddParameter("gameid", gameid);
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
