/*
 * Posts user feedback, split into category, subject and body text, together with the token and
 * user id, to the setFeedback route. The platform is fixed to default and the client assembly
 * version is attached. A completed 200 response calls the success handler with no payload.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;
using System.Reflection;

namespace ACE.Core.webapis.apis.User
{
    class UserSetFeedbackTask : Task<Object>
    {
        public UserSetFeedbackTask(
            string token,
            string userid,
            string category,
            string subject,
            string feedback,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {           
            this._request.Resource = "user/setFeedback//";
            _request.Method = Method.POST;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);
            this._request.AddParameter("category", category);
            this._request.AddParameter("subject", subject);
            this._request.AddParameter("feedback", feedback);
            this._request.AddParameter("platform", "default");
            // The data parameter carries the executing assembly's four-part version, for example
            // 1.2.3.4. It is read when the task is built, so each feedback request names the
            // client build that sent it.
            this._request.AddParameter("data", Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);

            // Handle success.
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                if (_successHandler != null)
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, null);
            }
        }
    }
}
