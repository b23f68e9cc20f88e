/*
 * Asks user/getProfile, with a GET, for a friend's profile identified by friendid and friendtype,
 * on behalf of the caller's token and user id. A completed 200 response is parsed, and its
 * "friendProfile" object is passed to the success handler.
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
    public class UserGetProfileTask : Task<FriendProfileItem>
    {
        /// <summary>
        /// Unlike the other tasks here, platform is an argument the caller supplies, defaulting to
        /// "default". Friendtype defaults to "facebook", so callers asking about any other kind of
        /// friend must pass it explicitly.
        /// </summary>
        public UserGetProfileTask(string token, string userid, string friendid, string platform = "default", string friendtype = "facebook", bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/getProfile//";
            _request.Method = Method.GET;
            _request.AddParameter("token", token);
            _request.AddParameter("userid", userid);
            _request.AddParameter("platform", platform);
            _request.AddParameter("friendid", friendid);
            _request.AddParameter("friendtype", friendtype);
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                // Succesfull response received -> Parse response
                Dictionary<String, Object> jsonDictionary = new ResponseParser().Parse(new StringReader(response.Content));

                // Null when the value is not a FriendProfileItem, and the handler is still called
                // with it.
                FriendProfileItem friendProfile = jsonDictionary["friendProfile"] as FriendProfileItem;
                if (_successHandler != null)
                {
                    _successHandler(friendProfile);
                }
            }
        }
    }
}
