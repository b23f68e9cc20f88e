/*
 * Fetches one user's rating of one game with a GET. On a completed 200 reply it parses the body,
 * turns the "userRating" entry into a float and passes it to the success handler on the UI thread.
 */
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;

using RestSharp;

namespace ACE.Core.webapis.apis.User
{
	internal class UserGetGameRatingTask : Task<float>
	{
		#region Constructor
		public UserGetGameRatingTask(	string token,
										string userid,
										string gameid,
										bool retryIfServerUnreachable = false,
										double retryDurationInSeconds = 2 * 60.0) : base(retryIfServerUnreachable, retryDurationInSeconds, 1)
		{
			_request.Resource = "user/getGameRating//";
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
				// Only a boxed decimal survives the as-cast: 4.5m gives 4.5f, while null or a
				// value of any other numeric type gives 0f.
				var rating = (float)((dict["userRating"] as decimal?) ?? 0);
				if (_successHandler != null)
				{
					Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, rating);
				}
			}
		}
		#endregion
	}
}
