/*
 * Fetches a user's stats with a GET to user/getStats. It combines three entries of the parsed
 * reply, "userstats", "badges" and "score", into one UserGetStatsResponse for the success handler.
 * Parsing runs only for a completed 200 response.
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
    public class UserGetStatsTask : Task<UserGetStatsResponse>
    {
        public UserGetStatsTask(string token, string userid, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/getStats//";
            _request.Method = Method.GET;
            _request.AddParameter("token", token);
            _request.AddParameter("userid", userid);
        }
        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                // Succesfull response received -> Parse response
                Dictionary<String, Object> jsonDictionary = new ResponseParser().Parse(new StringReader(response.Content));

                UserGetStatsResponse parsedResponse = new UserGetStatsResponse();
                parsedResponse.UserStats = jsonDictionary["userstats"] as UserStatsItem;
                // Badges is null unless the value is a List<BadgeInfo>.
                parsedResponse.Badges = jsonDictionary["badges"] as List<BadgeInfo>;
                // Unlike the as casts above, this unboxing cast throws when the score is missing,
                // null or not a boxed int; a boxed long also fails. In those cases the handler is
                // never called.
                parsedResponse.Score = (int)jsonDictionary["score"];

                if (_successHandler != null)
                {
                    _successHandler(parsedResponse);
                }
            }
        }
    }
}
