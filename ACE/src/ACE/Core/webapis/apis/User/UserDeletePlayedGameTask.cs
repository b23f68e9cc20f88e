/*
 * Posts a token, user id and game id to the deletePlayedGame route to remove a game from the
 * user's played list. It sends the same parameters as the bookmarked-game delete and differs only
 * in the route. On a completed 200 response the success handler runs on the UI dispatcher with a
 * null payload.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;

namespace ACE.Core.webapis.apis.User
{
    class UserDeletePlayedGameTask : Task<Object>
    {
        public UserDeletePlayedGameTask(
            string token,
            string userid,
            string gameid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "user/deletePlayedGame//";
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
