/*
 * Fetches trending games with a GET and delivers the list of TrendingFeedItem to the success
 * handler. The request is filtered by the caller's timestamp and genre, the current UI locale and
 * a fixed default platform. No token or user id is sent.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;
using Adobe.Libraries.UI.Localization;

namespace ACE.Core.webapis.apis.User
{
    /// <summary>
    /// Returns trending games.
    /// </summary>
    class UserGetTrendingTask : Task<IList<TrendingFeedItem>>
    {
        public UserGetTrendingTask(
            string timestamp,
            string genre,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "user/getTrendingGames//";
            _request.Method = Method.GET;

            this._request.AddParameter("timestamp", timestamp);
            // The locale comes from the culture name of the localization Strings class at
            // construction, so it follows the UI language rather than an argument.
            this._request.AddParameter("locale", Strings.Culture.Name);
            this._request.AddParameter("platform", "default");
            this._request.AddParameter("genre", genre);
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);

            // Handle success.
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                var parser = new ResponseParser();
                var data = parser.Parse(new StringReader(response.Content));
                // The trendinggames key must hold an IList of TrendingFeedItem; otherwise the as
                // cast yields null and the handler receives null.
                IList<TrendingFeedItem> trendingGames = data["trendinggames"] as IList<TrendingFeedItem>;

                if (_successHandler != null)
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, trendingGames);
            }
        }
    }
}
