/*
 * Reads a user's statistics with a GET on token and userid. A completed 200 reply is parsed, and
 * its "userstats" entry is handed to the success handler on the UI thread.
 */
using System.IO;
using System.Net;
using Newtonsoft.Json;
using RestSharp;
using System.Windows;
using System.Windows.Threading;

namespace ACE.Core.webapis.apis.User
{
	internal class UserGetStatsTask : Task<UserStatsItem>
	{
		#region Constructor
		/// <summary>
		/// Passes 1 as the base's third argument, the slot that UserGetGamesTask fills from its
		/// numRetries.
		/// </summary>
		public UserGetStatsTask(string token, string userid, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 2 * 60.0) : base(retryIfServerUnreachable, retryDurationInSeconds, 1)
		{
			_request.Resource = "user/getStats//";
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
				// The as-cast turns an entry of any other type into null, which the handler then
				// receives.
				var userstats = dict["userstats"] as UserStatsItem;
				if (_successHandler != null)
				{
					Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, userstats);
				}
			}
		}
		#endregion
	}
}
