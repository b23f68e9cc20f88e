/*
 * Posts a rating for one game along with the token and user id and reports only the outcome. A
 * completed 200 response invokes the success handler on the UI dispatcher with no payload, while
 * other statuses go to the failure handler through the base OnComplete.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.User
{
    class UserSetGameRatingTask : Task<Object>
    {
        public UserSetGameRatingTask(
            string token,
            string userid,
            string gameid,
            string rating,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "user/setGameRating//";
            _request.Method = Method.POST;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);
            this._request.AddParameter("gameid", gameid);
            // The rating is taken as a string and sent unchanged; no range or format is checked
            // here.
            this._request.AddParameter("rating", rating);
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
