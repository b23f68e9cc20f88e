/*
 * Posts an empty notice to the app uninstall route; the only parameter is the clientid the base
 * Task adds. After the base OnComplete has reported any non-OK status or scheduled a retry, a
 * completed 200 response invokes the success handler on the UI dispatcher with no payload.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Net;

namespace ACE.Core.webapis.apis.App
{
    /// <summary>
    /// Lets server know that app as been uninstalled.
    /// </summary>
    class AppUninstallTask : Task<Object>
    {
        public AppUninstallTask(
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "app/uninstall/";
            _request.Method = Method.POST;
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
