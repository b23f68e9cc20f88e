/*
 * Records that a game was played from the browser with a POST to user/setPlayedFromBrowser, and
 * passes the reply's "played" PlayInfo to the success handler. The body is parsed only when the
 * response completed with 200 and a handler is set.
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
    public class UserSetPlayedFromBrowserTask : Task<PlayInfo>
    {
        public UserSetPlayedFromBrowserTask(string token, string userid, string gameid, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/setPlayedFromBrowser//";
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
                if (_successHandler != null)
                {
                    // Succesfull response received -> Parse response
                    Dictionary<String, Object> jsonDictionary = new ResponseParser().Parse(new StringReader(response.Content));

                    // Only the play record is returned; unlike the Connexions task, no badges or
                    // score are read. A value of another type gives the handler null.
                    PlayInfo played = jsonDictionary["played"] as PlayInfo;
                    _successHandler(played);
                }
            }
        }
    }
}
