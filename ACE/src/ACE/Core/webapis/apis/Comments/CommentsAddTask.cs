/*
 * Posts a new comment for a game and hands the server's copy of it, parsed into a CommentFeedItem,
 * to the success handler on the UI dispatcher. The token, user id, game id and comment text are
 * sent as request parameters alongside the base clientid.
 */
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.Comments
{
    class CommentsAddTask : Task<CommentFeedItem>
    {
        public CommentsAddTask(
            string token,
            string userid,
            string gameid,
            string commentText,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "comments/add//";
            _request.Method = Method.POST;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);
            this._request.AddParameter("gameid", gameid);
            this._request.AddParameter("comment", commentText);
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);

            // Handle success.
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null)
            {
                // Parse the response.
                var parser = new ResponseParser();
                // This line is reached only when a success handler is set, so a response that no
                // one listens for is never parsed. The parsed result is looked up by key and cast
                // with as, so if the value under commented has another type, the handler receives
                // null.
                var data = parser.Parse(new StringReader(response.Content));

                // Get the new comment item.
                CommentFeedItem commented = data["commented"] as CommentFeedItem;

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, commented);
            }
        }
    }
}
