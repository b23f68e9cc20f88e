/*
 * Fetches the comments for one game with a GET and delivers them to the success handler on the UI
 * dispatcher as a list of CommentFeedItem. A null token or user id is replaced with an empty
 * string, while the game id is passed through unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.Comments
{
    class CommentsGetForGameTask : Task<IList<CommentFeedItem>>
    {
        public CommentsGetForGameTask(
            string token,            
            string userid,
            string gameid,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "comments/getForGame//";
            _request.Method = Method.GET;

            // Using ?? "" because token can be null and RestSharp doesn't handle null
            // string arguments correctly in this case :/.
            this._request.AddParameter("token", token ?? "");
            this._request.AddParameter("userid", userid ?? "");

            // Unlike token and userid, gameid is not coalesced, so a null value is handed to
            // AddParameter as null.
            this._request.AddParameter("gameid", gameid);
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);

            // Handle success.
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null)
            {
                var parser = new ResponseParser();
                var data = parser.Parse(new StringReader(response.Content));
                // The comments key must hold an IList of CommentFeedItem. Anything else, including
                // a list with another element type, is cast to null, and the handler then receives
                // null.
                IList<CommentFeedItem> comments = data["comments"] as IList<CommentFeedItem>;

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, comments);
            }
        }
    }
}
