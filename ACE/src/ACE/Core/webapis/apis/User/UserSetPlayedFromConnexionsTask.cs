/*
 * Posts that the user played a game from Connexions, using the same token, user id and game id
 * parameters as the browser variant. It delivers the PlayInfo read from the played key of the
 * response to the success handler.
 */
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.User
{
    class UserSetPlayedFromConnexionsTask : Task<PlayInfo>
    {
        public UserSetPlayedFromConnexionsTask(
            string token,
            string userid,
            string gameid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            // The route is the only difference from the browser task. Both parse the response the
            // same way and pass null when the played value is not a PlayInfo.
            this._request.Resource = "user/setPlayedFromConnexions//";
            _request.Method = Method.POST;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);
            this._request.AddParameter("gameid", gameid);
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);

            // Handle success.
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null)
            {
                var parser = new ResponseParser();
                var data = parser.Parse(new StringReader(response.Content));
                PlayInfo playInfo = data["played"] as PlayInfo;

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, playInfo);
            }
        }
    }
}
