/*
 * Saves a user's three sharing and auto-add preferences with a POST. When the reply completes with
 * status 200 and a success handler is set, it invokes that handler on the UI thread with null,
 * since no result is read from the body.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.User
{
	internal class UserSetSettingsTask : Task<Object>
	{
		#region Constructor
		public UserSetSettingsTask(	string token,
									string userid,
									bool autoAdd,
									bool allowActivityShare,
									bool allowPinnedGamesShare,
									bool retryIfServerUnreachable = false,
									double retryDurationInSeconds = 2 * 60.0) : base(retryIfServerUnreachable, retryDurationInSeconds, 1)
		{
			_request.Resource = "user/setSettings//";
			_request.Method = Method.POST;
			_request.AddParameter("token", token);
			_request.AddParameter("userid", userid);
			_request.AddParameter("allowAutomaticAdd", autoAdd);
			_request.AddParameter("allowActivityShare", allowActivityShare);
			// The allowPinnedGamesShare argument goes out under the name allowBookmarkedGameShare.
			_request.AddParameter("allowBookmarkedGameShare", allowPinnedGamesShare);
			// Every request also sends logoutFromBrowser as true, and callers cannot change it.
			_request.AddParameter("logoutFromBrowser", true);
		}
		#endregion

		#region Methods
		protected override void OnComplete(IRestResponse response)
		{
			base.OnComplete(response);

			if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null)
			{
				Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, null);
			}
		}
		#endregion
	}
}
