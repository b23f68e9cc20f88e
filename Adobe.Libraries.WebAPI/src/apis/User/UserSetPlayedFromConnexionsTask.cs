/*
 * Records a play from Connexions with a POST to user/setPlayedFromConnexions. When a completed 200
 * response arrives and a success handler is set, it builds a
 * UserSetPlayedFromConnexionsTaskResponse from the reply's "played", "badges" and "score" entries.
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
    public class UserSetPlayedFromConnexionsTask : Task<UserSetPlayedFromConnexionsTaskResponse>
    {
        public UserSetPlayedFromConnexionsTask(string token, string userid, string gameid, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/setPlayedFromConnexions//";
            _request.Method = Method.POST;
            _request.AddParameter("token", token);
            _request.AddParameter("userid", userid);
            _request.AddParameter("gameid", gameid);
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                // Checking for a handler first means the body is left unparsed when none is set.
                if (_successHandler != null)
                {
                    // Succesfull response received -> Parse response
                    Dictionary<String, Object> jsonDictionary = new ResponseParser().Parse(new StringReader(response.Content));
            
                    UserSetPlayedFromConnexionsTaskResponse parsedResponse = new UserSetPlayedFromConnexionsTaskResponse();
                    // Play and Badges are null when their values have other types, and the
                    // response object is still handed on.
                    parsedResponse.Play = jsonDictionary["played"] as PlayInfo;
                    parsedResponse.Badges = jsonDictionary["badges"] as List<BadgeInfo>;
                    // Throws if "score" is missing, null or not a boxed int, and the handler is
                    // then not called.
                    parsedResponse.Score = (int)jsonDictionary["score"];
                    _successHandler(parsedResponse);
                }
            }
        }
    }
}
