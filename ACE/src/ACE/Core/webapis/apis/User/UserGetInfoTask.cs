/*
 * Fetches a user's profile with a GET carrying token and userid. When the reply completes with
 * status 200, the body is parsed and its "user" entry is sent to the success handler through the
 * WPF dispatcher.
 */
using System.IO;
using System.Net;
using Newtonsoft.Json;
using RestSharp;
using System.Windows;
using System.Windows.Threading;

namespace ACE.Core.webapis.apis.User
{
	internal class UserGetInfoTask : Task<UserFeedItem>
	{
		#region Constructor
		public UserGetInfoTask(string token, string userid, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 2 * 60.0) : base(retryIfServerUnreachable, retryDurationInSeconds, 1)
		{
			_request.Resource = "user/getInfo//";
			_request.Method = Method.GET;
			_request.AddParameter("token", token);
			_request.AddParameter("userid", userid);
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
				var user = dict["user"] as UserFeedItem;
				if (_successHandler != null)
				{
					// Dispatcher.Invoke blocks the calling thread until the handler has run on the
					// UI thread.
					Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, user);
				}
			}
		}
		#endregion
	}
}
