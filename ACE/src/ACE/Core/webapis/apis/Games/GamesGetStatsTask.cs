/*
 * Requests statistics for one game with a GET. When the answer is a completed 200 and a success
 * handler is set, it parses the body and delivers a GameStats object on the UI dispatcher. A null
 * token or user id is sent as an empty string.
 */
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.Games
{
    class GamesGetStatsTask : Task<GameStats>
    {
        public GamesGetStatsTask(
            string token,
            string userid,
            string gameid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "games/getStats//";
            _request.Method = Method.GET;

            // Using ?? "" because token can be null and RestSharp doesn't handle null
            // string arguments correctly in this case :/.
            this._request.AddParameter("token", token ?? "");
            this._request.AddParameter("userid", userid ?? "");

            // gameid is passed as given, without the empty-string substitution applied above.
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
                // The gamestats key is cast with as, so the handler gets null instead of an
                // exception when the value is not a GameStats. Parsing is skipped entirely when no
                // success handler is set.
                GameStats gameStats = data["gamestats"] as GameStats;
            
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, gameStats);                
            }
        }
    }
}
