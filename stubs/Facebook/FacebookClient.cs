// Stand-in for the Facebook SDK's graph client (a sign-in/social service that is not rebuilt
// here). Only the members FriendFeed calls: GetAsync asks the graph base address over HTTP for
// the path with the parameters and raises GetCompleted with the decoded JSON reply or the error.
using System;
using System.ComponentModel;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Facebook
{
    public class FacebookApiEventArgs : AsyncCompletedEventArgs
    {
        private readonly object _result;

        public FacebookApiEventArgs(Exception error, object result)
            : base(error, false, null)
        {
            _result = result;
        }

        public object GetResultData()
        {
            RaiseExceptionIfNecessary();
            return _result;
        }
    }

    public class FacebookClient
    {
        /// <summary>Where graph queries go; the program's service setting points it elsewhere.</summary>
        public static string GraphBaseAddress = "https://graph.facebook.com/";

        private readonly string _accessToken;

        public FacebookClient(string accessToken)
        {
            _accessToken = accessToken;
        }

        public event EventHandler<FacebookApiEventArgs> GetCompleted;

        public void GetAsync(string path, object parameters)
        {
            var query = new StringBuilder("access_token=" + Uri.EscapeDataString(_accessToken ?? ""));
            if (parameters != null)
            {
                foreach (var property in parameters.GetType().GetProperties())
                {
                    query.Append("&" + Uri.EscapeDataString(property.Name) + "=" + Uri.EscapeDataString(Convert.ToString(property.GetValue(parameters, null))));
                }
            }
            var client = new WebClient { Encoding = Encoding.UTF8 };
            client.DownloadStringCompleted += (sender, e) =>
            {
                object result = null;
                Exception error = e.Error;
                if (error == null)
                {
                    try { result = JToken.Parse(e.Result); }
                    catch (Exception ex) { error = ex; }
                }
                var handler = GetCompleted;
                if (handler != null)
                {
                    handler(this, new FacebookApiEventArgs(error, result));
                }
                client.Dispose();
            };
            client.DownloadStringAsync(new Uri(GraphBaseAddress + path + "?" + query));
        }
    }
}
