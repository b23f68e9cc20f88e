/*
 * Sends user feedback with a POST to user/setFeedback, carrying a category, subject and text along
 * with platform "default". A completed 200 response calls the success handler with null; the reply
 * body is not read.
 */
using System;
using System.Net;
using RestSharp;
using System.Reflection;

namespace Adobe.Libraries.WebAPI.apis.User
{
    public class UserSetFeedbackTask : Task<Object>
    {
        public UserSetFeedbackTask(string token, string userid, string category, string subject,
            string feedback, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/setFeedback//";
            _request.Method = Method.POST;
            _request.AddParameter("token", token);
            _request.AddParameter("userid", userid);
            _request.AddParameter("category", category);
            _request.AddParameter("subject", subject);
            _request.AddParameter("feedback", feedback);
            _request.AddParameter("platform", "default");
            // The data field carries the version of the assembly running this code, formatted by
            // Version.ToString() as dotted numbers such as 1.2.0.0.
            _request.AddParameter("data", Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                if (_successHandler != null)
                {
                    _successHandler(null);
                }
            }
        }
    }
}
