/*
 * POSTs only a game ID, with no token or user ID, to the anonymously-played resource, and calls
 * the success handler with null on a completed 200 reply.
 */
using RestSharp;
using System.Net;

namespace Adobe.Libraries.WebAPI.apis.Games
{
	/// <summary>
	/// Internal, so only code in this assembly can create it.
	/// </summary>
	internal class GamesSetAnonymouslyPlayedTask : Task<object>
	{
		public GamesSetAnonymouslyPlayedTask( string gameid, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 2 * 60 )
			: base( retryIfServerUnreachable, retryDurationInSeconds, 1 )
		{
			_request.Resource = APIResources.GamesSetAnonymouslyPlayed;
			_request.Method = Method.POST;
			
			_request.AddParameter( "gameid", gameid );
		}

		protected override void OnComplete( IRestResponse response )
		{
			base.OnComplete( response );

			if ( response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK && _successHandler != null )
			{
				_successHandler.Invoke( null );
			}
		}
	}
}
