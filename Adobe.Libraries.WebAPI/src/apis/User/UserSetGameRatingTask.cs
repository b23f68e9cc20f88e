/*
 * Rates a game with a POST to user/setGameRating. For a completed 200 response it wraps the
 * reply's badges and score in a UserSetGameRatingTaskResponse and passes it to the success
 * handler.
 */
using System;
using System.IO;
using System.Net;
using RestSharp;
using System.Collections.Generic;
using Adobe.Libraries.WebAPI.response;
using Adobe.Libraries.WebModel;

namespace Adobe.Libraries.WebAPI.apis.User
{
    public class UserSetGameRatingTask : Task<UserSetGameRatingTaskResponse>
    {
        public UserSetGameRatingTask(string token, string userid, string gameid, string rating,

            bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/setGameRating//";
            _request.Method = Method.POST;
            _request.AddParameter("token", token);
            _request.AddParameter("userid", userid);
            _request.AddParameter("gameid", gameid);
            // The rating is a string sent as given; no range or format is checked here.
            _request.AddParameter("rating", rating);
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                // Succesfull response received -> Parse response
                Dictionary<String, Object> jsonDictionary = new ResponseParser().Parse(new StringReader(response.Content));

                // Unlike the bookmark and play tasks, the reply is parsed even when no success
                // handler is set, so a bad score can throw with no handler involved.
                UserSetGameRatingTaskResponse parsedResponse = new UserSetGameRatingTaskResponse();
                parsedResponse.Badges = jsonDictionary["badges"] as List<BadgeInfo>;
                // Throws if "score" is missing, null or not a boxed int.
                parsedResponse.Score = (int)jsonDictionary["score"];

                if (_successHandler != null)
                {
                    _successHandler(parsedResponse);
                }
            }
        }
    }
}
