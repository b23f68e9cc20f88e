using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using ACE.Core.handlers.events;
using ACE.Core.logging;
using ACE.Core.parsing.json.concretions.response;
using Newtonsoft.Json;
using RestSharp;

namespace ACE.Core.webapis.apis.App
{
    /// <summary>
    /// Finds the user's country from the server, which uses the caller's IP address.
    /// </summary>
    class AppGetCountry : Task<Object>
    {
        /*
        * Kind of identify the users geographic location using their ip address.
        */

        /// <summary>
        /// App get country task.
        /// </summary>
        /// <param name="retryIfServerUnreachable">True, to retry the request if server is not responding.</param>
        /// <param name="retryDurationInSeconds">Retry every x seconds.</param>
        public AppGetCountry(            
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            
            // Builds "app/getCountry//", with the same doubled trailing slash as the other
            // resources.
            this._request.Resource = "app/getCountry/" + "/";
            _request.Method = Method.GET;
        }

        /// <summary>
        /// Gets the country code of the user's ip region.
        /// </summary>
        public string ExecuteSync()
        {
            // Hides the base ExecuteSync; the one-run rule still applies, and the same task can't
            // also use Execute.
            IRestResponse response = base.ExecuteSync();
            // Empty string is returned on any failure, so callers can't tell a failed request from
            // an empty country code.
            string countryCode = "";

            // Checks ResponseStatus too, because a transport failure can leave StatusCode at 0.
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                var parser = new ResponseParser();
                var data = parser.Parse(new StringReader(response.Content));
                countryCode = data["countrycode"] as string;
            }
            return countryCode;
        }   
    }
}
