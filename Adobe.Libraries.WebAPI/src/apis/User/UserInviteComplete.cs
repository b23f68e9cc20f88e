/*
 * Reports invited friends with a POST to user/inviteComplete. It passes the badges and score from
 * the reply to the success handler inside a UserInviteCompleteResponse. Parsing and the handler
 * call happen only for a completed 200 response.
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
    public class UserInviteComplete : Task<UserInviteCompleteResponse>
    {
        public UserInviteComplete(string token, string userid, string invitedFriendIds, bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/inviteComplete//";
            _request.Method = Method.POST;
            _request.AddParameter("token", token);
            _request.AddParameter("userid", userid);
            // The friend ids go out as one string under "friendlist", so any joining of several
            // ids is up to the caller.
            _request.AddParameter("friendlist", invitedFriendIds);
        }
        
        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                // Succesfull response received -> Parse response
                Dictionary<String, Object> jsonDictionary = new ResponseParser().Parse(new StringReader(response.Content));

                UserInviteCompleteResponse parsedResponse = new UserInviteCompleteResponse();
                parsedResponse.Badges = jsonDictionary["badges"] as List<BadgeInfo>;
                // This unboxing cast throws if "score" is missing, null or not a boxed int, and
                // the handler is then skipped.
                parsedResponse.Score = (int)jsonDictionary["score"];

                if (_successHandler != null)
                {
                    _successHandler(parsedResponse);
                }
            }
        }
    }
}
