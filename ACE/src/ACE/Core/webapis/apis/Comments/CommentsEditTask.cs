/*
 * Posts replacement text for an existing comment and passes the updated comment, parsed from the
 * response into a CommentFeedItem, to the success handler. Unlike the add task, it identifies the
 * target by commentid rather than by game.
 */
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.Comments
{
    class CommentsEditTask : Task<CommentFeedItem>
    {
        public CommentsEditTask(
            string token,
            string userid,
            string commentid,
            string commentText,
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "comments/edit//";
            _request.Method = Method.POST;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);
            this._request.AddParameter("commentid", commentid);
            // The new text is sent under the same comment parameter name that the add task uses.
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
                // Parsing happens only for a completed 200 response when a success handler exists.
                // The edited item is read from the commented key, and the as cast turns a value of
                // any other type into null.
                var data = parser.Parse(new StringReader(response.Content));

                // Get the edited comment.
                CommentFeedItem commented = data["commented"] as CommentFeedItem;

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, commented);
            }
        }
    }
}
