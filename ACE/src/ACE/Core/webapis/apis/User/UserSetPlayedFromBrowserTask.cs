/*
 * Posts that the user played a game from the browser and passes back the PlayInfo parsed from the
 * response. Parsing and the success callback happen only for a completed 200 response when a
 * success handler is set.
 */
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.User
{
    class UserSetPlayedFromBrowserTask : Task<PlayInfo>
    {
        public UserSetPlayedFromBrowserTask(
            string token,
            string userid,
            string gameid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "user/setPlayedFromBrowser//";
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
                // The value is read from the played key, and the as cast gives null for a value of
                // any other type. The Connexions variant reads the same key.
                PlayInfo playInfo = data["played"] as PlayInfo;

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, playInfo);
            }
        }
    }
}
