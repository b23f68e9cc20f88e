/*
 * Fetches trending games with a GET to user/getTrendingGames. It sends no token or user id, only a
 * timestamp, a genre, the current locale and platform "default". A completed 200 response is
 * parsed, and its "trendinggames" list is passed to the success handler.
 */
using System;
using System.IO;
using System.Net;
using RestSharp;
using System.Collections.Generic;
using Adobe.Libraries.WebAPI.response;
using Adobe.Libraries.WebModel;
using Adobe.Libraries.UI.Localization;

namespace Adobe.Libraries.WebAPI.apis.User
{
    public class UserGetTrendingTask : Task<IList<TrendingFeedItem>>
    {
        public UserGetTrendingTask(string timestamp, string genre, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/getTrendingGames//";
            _request.Method = Method.GET;

            _request.AddParameter("timestamp", timestamp);
            // The locale is captured when the task is built, so a later change of Strings.Culture
            // does not affect this request.
            _request.AddParameter("locale", Strings.Culture.Name);
            _request.AddParameter("platform", "default");
            _request.AddParameter("genre", genre);
        }
        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                // Succesfull response received -> Parse response
                Dictionary<String, Object> jsonDictionary = new ResponseParser().Parse(new StringReader(response.Content));

                // The handler gets null if the value is not an IList<TrendingFeedItem>.
                IList<TrendingFeedItem> trendingGameCollection = jsonDictionary["trendinggames"] as IList<TrendingFeedItem>;

                if (_successHandler != null)
                {
                    _successHandler(trendingGameCollection);
                }
            }
        }
    }
}
