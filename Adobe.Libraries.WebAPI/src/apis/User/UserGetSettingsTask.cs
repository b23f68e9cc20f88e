/*
 * Reads a user's settings with a GET to user/getSettings using a token and user id. Once a
 * completed 200 response arrives, it hands the parsed "usersettings" object to the success
 * handler.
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
    public class UserGetSettingsTask : Task<UserSettingItem>
    {
        public UserGetSettingsTask(string token, string userid, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/getSettings//";
            _request.Method = Method.GET;
            _request.AddParameter("token", token);
            _request.AddParameter("userid", userid);
        }
        /// <summary>
        /// The base handling runs before the status check, so it also receives the failed and
        /// non-OK responses that this override ignores.
        /// </summary>
        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                // Succesfull response received -> Parse response
                Dictionary<String, Object> jsonDictionary = new ResponseParser().Parse(new StringReader(response.Content));

                // Null when the value is not a UserSettingItem.
                UserSettingItem settings = jsonDictionary["usersettings"] as UserSettingItem;
                if (_successHandler != null)
                {
                    _successHandler(settings);
                }
            }
        }
    }
}
