/*
 * Fetches a user's activity feed with a GET to user/getLiveFeed, filtered by genre and a timestamp
 * string that is passed through unchanged, with platform "default". OnComplete runs the base
 * handling. Only for a completed 200 response does it parse the body and pass its "activities"
 * list to the success handler; other outcomes never reach the handler from here.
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
    public class UserGetLiveFeedTask : Task<IList<LiveFeedItem>>
    {
        public UserGetLiveFeedTask(string token, string userid, string timestamp, string genre, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/getLiveFeed//";
            _request.Method = Method.GET;
            _request.AddParameter("token", token);
            _request.AddParameter("userid", userid);
            _request.AddParameter("genre", genre);
            _request.AddParameter("timestamp", timestamp);
            _request.AddParameter("platform", "default");
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                // Succesfull response received -> Parse response
                Dictionary<String, Object> jsonDictionary = new ResponseParser().Parse(new StringReader(response.Content));

                // A missing "activities" key throws from the dictionary indexer, and a value of
                // another type gives the handler null.
                IList<LiveFeedItem> liveFeedCollection = jsonDictionary["activities"] as IList<LiveFeedItem>;
                if (_successHandler != null)
                {
                    _successHandler(liveFeedCollection);
                }
            }
        }
    }
}
