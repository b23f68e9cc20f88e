/*
 * Fetches one user's comment on one game with a GET carrying token, userid and gameid. When the
 * reply is a completed 200, it parses the body and hands the "usercomment" entry to the success
 * handler on the WPF UI thread. Any other outcome triggers nothing in this override beyond the
 * base call.
 */
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.User
{
	internal class UserGetGameCommentTask : Task<CommentFeedItem>
	{
		#region Constructor
		public UserGetGameCommentTask(string token, string userid, string gameid, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 2 * 60.0) : base(retryIfServerUnreachable, retryDurationInSeconds, 1)
		{
			_request.Resource = "user/getGameComment//";
			_request.Method = Method.GET;

			_request.AddParameter("token", token);
			_request.AddParameter("userid", userid);
			_request.AddParameter("gameid", gameid);
		}
		#endregion

		#region Methods
		protected override void OnComplete(IRestResponse response)
		{
			base.OnComplete(response);

			if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
			{
				var responseParser = new ResponseParser();
				var dict = responseParser.Parse(new StringReader(response.Content));
				// An entry of another type becomes null rather than throwing.
				var comment = dict["usercomment"] as CommentFeedItem;
				if (_successHandler != null)
				{
					Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, comment);
				}
			}
		}
		#endregion
	}
}
