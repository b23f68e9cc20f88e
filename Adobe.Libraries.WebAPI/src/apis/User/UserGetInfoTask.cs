/*
 * Fetches one user's info with a GET to user/getInfo using a token and user id. On a completed 200
 * response it passes the parsed "user" object to the success handler.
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
    public class UserGetInfoTask : Task<UserFeedItem>
    {
        /// <summary>
        /// Token and user id are added as given, with no null substitution, and no locale or
        /// platform is sent.
        /// </summary>
        public UserGetInfoTask(string token, string userid, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/getInfo//";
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

                // A value that is not a UserFeedItem becomes null through the as cast, so the
                // handler can be called with null.
                UserFeedItem user = jsonDictionary["user"] as UserFeedItem;
                if (_successHandler != null)
                {
                    _successHandler(user);
                }
            }
        }
    }
}
