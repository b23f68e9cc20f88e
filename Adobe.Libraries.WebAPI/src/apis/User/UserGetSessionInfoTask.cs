/*
 * Requests session info for a token and user id with a GET to user/getSessionInfo. For a completed
 * 200 response it parses the body and passes its "session" object to the success handler.
 * Responses that are not 200 or did not complete stop after the base handling.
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
    public class UserGetSessionInfoTask : Task<SessionInfoItem>
    {
        public UserGetSessionInfoTask(string token, string userid, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/getSessionInfo//";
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

                // The as cast gives null for a value of another type, and the handler is still
                // called with it. A missing "session" key throws instead.
                SessionInfoItem sessionInfoItem = jsonDictionary["session"] as SessionInfoItem;
                if (_successHandler != null)
                {
                    _successHandler(sessionInfoItem);
                }
            }
        }
    }
}
