/*
 * Requests a user's activity feed with a GET keyed by token, userid, genre, a timestamp string and
 * a fixed platform. On a completed 200 reply it parses the body and hands the "activities" list to
 * the success handler on the UI thread.
 */
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

using Newtonsoft.Json;

using RestSharp;

namespace ACE.Core.webapis.apis.User
{
	internal class UserGetLiveFeedTask : Task<IList<LiveFeedItem>>
	{
		#region Constructor
		public UserGetLiveFeedTask(	string token,
									string userid,
									string timestamp,
									string genre = "all",
									bool retryIfServerUnreachable = false,
									double retryDurationInSeconds = 2 * 60.0) : base(retryIfServerUnreachable, retryDurationInSeconds, 1)
		{
			_request.Resource = "user/getLiveFeed//";
			_request.Method = Method.GET;

			_request.AddParameter("token", token);
			_request.AddParameter("userid", userid);
			_request.AddParameter("genre", genre);
			// The timestamp is forwarded as given, and no format is checked here.
			_request.AddParameter("timestamp", timestamp);
			_request.AddParameter("platform", "default");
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
				// If the entry is not an IList<LiveFeedItem>, the cast gives null, and that null
				// is still passed to the handler.
				var feeditems = dict["activities"] as IList<LiveFeedItem>;
				if (_successHandler != null)
				{
					Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, feeditems);
				}
			}
		}
		#endregion
	}
}
