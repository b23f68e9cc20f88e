/*
 * Reads a user's settings with a GET on token and userid. Once the reply completes with status
 * 200, it parses the body and passes the "usersettings" entry to the success handler on the UI
 * thread.
 */
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.User
{
	internal class UserGetSettingsTask : Task<UserSettingItem>
	{
		#region Constructor
		public UserGetSettingsTask(string token, string userid, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 2 * 60.0) : base(retryIfServerUnreachable, retryDurationInSeconds, 1)
		{
			_request.Resource = "user/getSettings//";
			_request.Method = Method.GET;

			_request.AddParameter("token", token);
			_request.AddParameter("userid", userid);
		}
		#endregion

		#region Methods
		protected override void OnComplete(IRestResponse response)
		{
			base.OnComplete(response);

			// Transport failures and non-200 statuses fall through here without this override
			// calling the success handler.
			if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
			{
				var responseParser = new ResponseParser();
				var dict = responseParser.Parse(new StringReader(response.Content));
				var settings = dict["usersettings"] as UserSettingItem;
				if (_successHandler != null)
				{
					Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, settings);
				}
			}
		}
		#endregion
	}
}
