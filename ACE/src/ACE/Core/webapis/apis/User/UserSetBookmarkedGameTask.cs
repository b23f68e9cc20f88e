/*
 * Marks a game as bookmarked for a user through a POST carrying token, userid and gameid. On a
 * completed 200 reply it parses the body and passes the "bookmarked" entry to the success handler
 * on the UI thread.
 */
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.User
{
	internal class UserSetBookmarkedGameTask : Task<BookmarkInfo>
	{
		#region Constructor
		public UserSetBookmarkedGameTask(string token, string userid, string gameid, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 2 * 60.0) : base(retryIfServerUnreachable, retryDurationInSeconds, 1)
		{
			_request.Resource = "user/setBookmarkedGame//";
			_request.Method = Method.POST;
			_request.AddParameter("token", token);
			_request.AddParameter("userid", userid);
			_request.AddParameter("gameid", gameid);
		}
		#endregion

		#region Methods
		protected override void OnComplete(IRestResponse response)
		{
			base.OnComplete(response);

			// The handler check sits in this condition, so with no handler set the body is never
			// parsed.
			if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null)
			{
				var responseParser = new ResponseParser();
				var dict = responseParser.Parse(new StringReader(response.Content));
				var bookmarkInfo = dict["bookmarked"] as BookmarkInfo;
				Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, bookmarkInfo);
			}
		}
		#endregion
	}
}
