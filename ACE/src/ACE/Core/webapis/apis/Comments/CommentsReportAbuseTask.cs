/*
 * Posts an abuse report against one comment and signals only success, with no payload, on a
 * completed 200 response. The base OnComplete handles failure statuses and retries before the
 * success check runs.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;

namespace ACE.Core.webapis.apis.Comments
{
    class CommentsReportAbuseTask : Task<Object>
    {
        public CommentsReportAbuseTask(
            string token,
            string userid,
            string commentid,
            string reportAbuseType,
            string reportAbuseReason,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "comments/reportAbuse//";
            _request.Method = Method.POST;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);
            this._request.AddParameter("commentid", commentid);
            // The argument names differ from the names sent to the server: reportAbuseType is sent
            // as reportType and reportAbuseReason as reportDesc, next to the comment id, token and
            // user id.
            this._request.AddParameter("reportType", reportAbuseType);
            this._request.AddParameter("reportDesc", reportAbuseReason);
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
