/*
 * Posts a game id to the setAnonymouslyPlayed route without any token or user id, so the only
 * parameter besides gameid is the clientid added by the base Task. A completed 200 response
 * invokes the success handler with no payload, and other statuses reach the failure handler
 * through the base OnComplete.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;

namespace ACE.Core.webapis.apis.Games
{
    class GamesSetAnonymouslyPlayedTask : Task<Object>
    {
        public GamesSetAnonymouslyPlayedTask(
            string gameid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "games/setAnonymouslyPlayed//";
            _request.Method = Method.POST;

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
