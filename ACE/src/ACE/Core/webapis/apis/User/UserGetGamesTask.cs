/*
 * Requests the list of games tied to a user, filtered by genre and the current Strings.Culture
 * name. On a completed 200 reply it parses the body and delivers the "usergames" list to the
 * success handler on the UI thread. Unlike the sibling tasks, it lets callers set the retry count,
 * which defaults to 5.
 */
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

using Newtonsoft.Json;

using Adobe.Libraries.UI.Localization;
using RestSharp;

namespace ACE.Core.webapis.apis.User
{
	internal class UserGetGamesTask : Task<IList<GameFeedItem>>
	{
		#region Constructor
		public UserGetGamesTask(	string token,
									string userid,
									string fields,
									string genre = "all",
									bool retryIfServerUnreachable = false,
									double retryDurationInSeconds = 2 * 60.0,
									int numRetries = 5) : base(retryIfServerUnreachable, retryDurationInSeconds, numRetries)
		{
			_request.Resource = "user/getGames//";
			_request.Method = Method.GET;

			// A null token or userid is sent as an empty string rather than passed on as null.
			_request.AddParameter("token", token ?? "");
			_request.AddParameter("userid", userid ?? "");
			_request.AddParameter("fields", fields);
			_request.AddParameter("genre", genre);
			_request.AddParameter("locale", Strings.Culture.Name);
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
				// Yields null if the entry is not an IList<GameFeedItem>, and that null still
				// reaches the handler.
				var feeditems = dict["usergames"] as IList<GameFeedItem>;

				if (_successHandler != null)
				{
					Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, feeditems);
				}
			}
		}
		#endregion
	}
}
