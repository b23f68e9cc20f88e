using Adobe.Libraries.WebAPI.response;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Adobe.Libraries.WebAPI.apis.App
{
    // used to verify whether client is allowed to run as a trial user.
    // If call succeeds, the success handler is passed the user ID assigned to this client.
    public class AppTrialModeVerifyTask : Task<String>
    {
        public AppTrialModeVerifyTask(
            string token,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 2 * 60
        )
            : base(retryIfServerUnreachable, retryDurationInSeconds, 1)
        {
            _request.Resource = APIResources.AppTrialModeVerifyTask;
            _request.Method = Method.POST;

            // Sent as "clienttoken", unlike the "token" parameter that the other tasks use.
            _request.AddParameter("clienttoken", token);
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);

            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                ResponseParser parser = new ResponseParser();
                Dictionary<string, Object> jsonDictionary = parser.Parse(new StringReader(response.Content), null);

                // This direct cast throws when "clientUserID" is present but not a string, and an
                // absent key throws too.
                String retResponse = (String)jsonDictionary["clientUserID"];

                if ( _successHandler != null )
                {
                    _successHandler.Invoke( retResponse );
                }
            }
        }
    }
}
