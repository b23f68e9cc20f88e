/*
 * Posts a description of the client machine to the setClient route, then calls the success handler
 * with no payload once the server answers 200. Every descriptive field is a constructor argument
 * that defaults to an empty string, except the client version and the locale, which are read when
 * the task is built. The base Task adds clientid and handles failure reporting and retries.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.Reflection;
using System.Net;
using Adobe.Libraries.UI.Localization;

namespace ACE.Core.webapis.apis.App
{
    /// <summary>
    /// Sends client system info to the server. We need information on their
    /// .net version, operating system version, architecture, flash player version,
    /// manufacturer.
    /// </summary>
    class AppSetClientTask : Task<Object>
    {
        public AppSetClientTask(
            string osName = "",
            string osVersion = "",
            string dotNetVersion = "",
            string architecture = "",
            string fpVersion = "",
            string manufacturer = "",
            string userid = "",
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds =
                120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "app/setClient//";
            _request.Method = Method.POST;

            this._request.AddParameter("clientv", Assembly.GetExecutingAssembly().GetName().Version.ToString());
            this._request.AddParameter("os", osName);
            this._request.AddParameter("osv", osVersion);
            this._request.AddParameter("netv", dotNetVersion);
            this._request.AddParameter("arch", architecture);
            this._request.AddParameter("fpv", fpVersion);
            // The locale comes from the culture name of the localization Strings class when the
            // task is constructed, not from an argument, so a later culture change does not alter
            // a task that is already built.
            this._request.AddParameter("locale", Strings.Culture.Name);
            this._request.AddParameter("manuf", manufacturer);

            this._request.AddParameter("userid", userid);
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
