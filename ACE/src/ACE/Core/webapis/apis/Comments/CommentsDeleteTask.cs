/*
 * Posts a request to delete one comment, identified by commentid together with the user's token
 * and id. Only the outcome matters: a completed 200 response calls the success handler with no
 * payload. Other statuses go to the failure handler through the base OnComplete, which may also
 * schedule a single retry for 5xx or zero statuses.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;

namespace ACE.Core.webapis.apis.Comments
{
    class CommentsDeleteTask : Task<Object>
    {
        public CommentsDeleteTask(
            string token,
            string userid,
            string commentid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "comments/delete//";
            _request.Method = Method.POST;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);
            this._request.AddParameter("commentid", commentid);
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
