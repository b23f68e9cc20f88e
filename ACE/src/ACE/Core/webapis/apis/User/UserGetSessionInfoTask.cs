/*
 * Requests the current session for a token and user id with a GET and delivers it to the success
 * handler on the UI dispatcher as a SessionInfoItem. Non-200 statuses go to the failure handler
 * through the base OnComplete, which runs before this class looks at the response.
 */
using System.IO;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;
using Adobe.Libraries.UI.Localization;

namespace ACE.Core.webapis.apis.User
{
    /// <summary>
    /// Returns session info.
    /// </summary>
    class UserGetSessionInfoTask : Task<SessionInfoItem>
    {
        public UserGetSessionInfoTask(
            string token,
            string userid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "user/getSessionInfo//";
            _request.Method = Method.GET;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);

            // Handle success.
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                var parser = new ResponseParser();
                var data = parser.Parse(new StringReader(response.Content));
                // The session key is cast with as, so a value of another type reaches the handler
                // as null. Parsing runs on every completed 200 response, even when no handler is
                // set.
                SessionInfoItem sessionInfo = data["session"] as SessionInfoItem;

                if (_successHandler != null)
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, sessionInfo);
            }
        }
    }
}
