/*
 * Sends a GET to the app log route carrying a user id and every entry of a caller-supplied
 * dictionary as request parameters, along with the clientid the base Task adds. On completion the
 * base OnComplete runs first and sends non-OK statuses to the failure handler, and this class then
 * calls the success handler with no payload on a completed 200 response.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;

namespace ACE.Core.webapis.apis.App
{
    /// <summary>
    /// Logs client errors with the server. The purpose is so they can fix bugs
    /// on their end. 
    /// </summary>
    class AppLogTask : Task<Object>
    {
        public AppLogTask(
            Dictionary<string, string> dict,
            string userid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "app/log//";
            _request.Method = Method.GET;

            // This check runs after the route is set but before any parameter is added, so an
            // empty dictionary throws from the constructor and no task is built. A null dictionary
            // also fails here, with a NullReferenceException.
            if (dict.Count == 0)
                throw new Exception("Dictionary cannot be empty.");

            //required
            this._request.AddParameter("userid", userid == null ? string.Empty : userid);
            foreach (KeyValuePair<string, string> pair in dict)
                this._request.AddParameter(pair.Key, pair.Value == null ? string.Empty : pair.Value);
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
