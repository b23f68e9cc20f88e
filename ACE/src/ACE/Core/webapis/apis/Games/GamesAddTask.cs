/*
 * Posts the URLs that describe where a game was found to the games add route and passes the
 * resulting GameObject, parsed from the response, to the success handler. The request also states
 * whether the addition was automatic, and it fixes the platform to default.
 */
using System.IO;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;

namespace ACE.Core.webapis.apis.Games
{
    class GamesAddTask : Task<GameObject>
    {
        public GamesAddTask(
            string token,
            string userid,
            string urlTopLocation,
            string urlDocReferrer,
            string urlWindowLocation,
            string urlMovie,
            bool isAutoAddition,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "games/add//";
            _request.Method = Method.POST;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);

            // The three page locations are sent as url1, url2 and url3, in the order top location,
            // document referrer, window location. The movie URL is sent separately as murl.
            this._request.AddParameter("url1", urlTopLocation);
            this._request.AddParameter("url2", urlDocReferrer);
            this._request.AddParameter("url3", urlWindowLocation);
            // isAutoAddition is sent under the short name wl.
            this._request.AddParameter("wl", isAutoAddition);
            this._request.AddParameter("murl", urlMovie);

            this._request.AddParameter("platform", "default");
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);

            // Handle success.
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null)
            {
                var parser = new ResponseParser();
                var data = parser.Parse(new StringReader(response.Content));
                // The value is read from the game key. If that value is not a GameObject,
                // gameObject is null, and the handler still receives it.
                GameObject gameObject = data["game"] as GameObject;

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, gameObject);
            }
        }
    }
}
