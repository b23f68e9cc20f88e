/*
 * Holds the server resource paths and the base class every API call derives from. A subclass
 * constructor fills in the resource, method and parameters on the shared request, then the caller
 * runs the task once, either asynchronously with handlers or synchronously for the raw response.
 * Asynchronous replies reach OnComplete, which subclasses override and chain to first, so failures
 * are reported and, for 500 or above or no status, a retry is scheduled on a timer whose interval
 * grows fourfold. Abort stops both a pending request and a scheduled retry.
 */
using RestSharp;
using System;
using System.Reflection;
using System.Timers;

namespace Adobe.Libraries.WebAPI.apis
{
    /// <summary>
    /// Paths relative to the server's versioned address; each task assigns one to its request's
    /// Resource.
    /// </summary>
    internal class APIResources
    {
        public const string AppSetClient = "app/setClient//";
		public const string AppLog = "app/log//";
		public const string AppUninstall = "app/uninstall/";
		public const string AppGetCountry = "app/getCountry//";
		public const string AppTrialModeVerifyTask = "/app/verify//";

        public const string AuthLogout = "auth/logoutIMS//";
        public const string AuthRefreshToken = "auth/refreshTokenIMS//";
        
		public const string CommentsAdd = "comments/add//";
		public const string CommentsEdit = "comments/edit//";
        public const string CommentsDelete = "comments/delete//";
        public const string CommentsReportAbuse = "comments/reportAbuse//";
        public const string CommentsGetForGame = "comments/getForGame//";

		public const string GamesAdd = "games/add//";
		public const string GamesGetStats = "games/getStats//";
		public const string GamesSetAnonymouslyPlayed = "games/setAnonymouslyPlayed//";
		public const string GameShare = "games/share/";
		public const string GamesSearch = "games/getSearchResult//";

		public const string UserGetGames = "user/getGames//";
        public const string UserGetLiveFeed = "user/getLiveFeed//";
        public const string UserGetTrendFeed = "user/getTrendingGames//";
        public const string UserGetInfo = "user/getInfo//";
        public const string UserGetStats = "user/getStats//";
        public const string UserGetGameComment = "user/getGameComment//";
		public const string UserSetFeedback = "user/setFeedback//";
		public const string UserGetGameRating = "user/getGameRating//";
		public const string UserSetGameRating = "user/setGameRating//";
        public const string UserGetSettings = "user/getSettings//";
        public const string UserSetSettings = "user/setSettings//";
        public const string UserSetBookmarkedGame = "user/setBookmarkedGame//";
        public const string UserDeleteBookmarkedGame = "user/deleteBookmarkedGame//";
    	public const string UserSetPlayedFromConnexions = "user/setPlayedFromConnexions//";
    	public const string UserSetPlayedFromBrowser = "user/setPlayedFromBrowser//";
    	public const string UserDeletePlayedGame = "user/deletePlayedGame//";
    	public const string UserGetSessionInfo = "user/getSessionInfo//";
    	public const string UserGetProfile = "user/getProfile//";
    	public const string UserInviteComplete = "user/inviteComplete//";

		/// <summary>
		/// Sent as the platform parameter by GamesAddTask.
		/// </summary>
		public const string Platform = "default";
    }

	/// <summary>
	/// Used for preparing an endpoint before execution.
	/// </summary>
	public abstract class Task<ReturnType>
	{
		/// <summary>
		/// Built on the first call of getUserAgent and reused by every task after that.
		/// </summary>
		private static string _userAgent = null;

		/// <summary>
		/// Request timeout in milliseconds, so 15 seconds.
		/// </summary>
		protected const int TIMEOUT_INTERVAL = 15 * 1000;
		/// <summary>
		/// Shared by Execute and ExecuteSync, so running either one makes any later call to both
		/// throw.
		/// </summary>
		private bool _executedOnce = false;

		protected RestClient _client;
		protected RestRequest _request;
		protected RestRequestAsyncHandle _asyncHandle;
		/// <summary>
		/// Set only by Execute; ExecuteSync leaves both handlers null.
		/// </summary>
		protected SuccessDelegate<ReturnType> _successHandler;
		protected FailureDelegate _failureHandler;

		protected bool _retryIfServerUnreachable;
		protected double _retryDurationInSeconds;
		protected Timer _retryTimer;
		/// <summary>
		/// Retries still allowed; each timer tick uses one, and OnComplete schedules none once it
		/// reaches zero.
		/// </summary>
		protected int _numberOfRetries;

		public Task( bool retryIfServerUnreachable = false, double retryDurationInSeconds= 2 * 60, int numRetries= 1 )
		{
			_retryIfServerUnreachable = retryIfServerUnreachable;
			_retryDurationInSeconds = retryDurationInSeconds;
			_numberOfRetries = numRetries;

			_client = new RestClient( ServerInfo.VersionedAddress );
			_client.Timeout = TIMEOUT_INTERVAL;
			_client.UserAgent = getUserAgent();

			_request = new RestRequest();
			// Every request carries the client ID and the UI culture before the subclass
			// constructor body adds its own parameters.
			_request.AddParameter( "clientid", ServerInfo.ClientID );

			_request.AddHeader( "Accept-Language", Adobe.Libraries.UI.Localization.Strings.Culture.Name );

			// The interval is in milliseconds, so the default 120 seconds becomes 120000; the
			// timer starts out stopped and only OnComplete starts it.
			_retryTimer = new Timer( _retryDurationInSeconds * 1000 );
			_retryTimer.Elapsed += new ElapsedEventHandler( retryTimer_Elapsed );

			_asyncHandle = null;
            _successHandler = null;
            _failureHandler = null;

			IsAborted = false;
		}


        /// <summary>
        /// Returns the executing assembly's name and version joined by a space, computing it only
        /// on the first call.
        /// </summary>
        public static string getUserAgent () {
            if ( _userAgent == null )
            {
                _userAgent = Assembly.GetExecutingAssembly().GetName().Name + " " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }

            return _userAgent;
        }

		/// <summary>
		/// Set by Abort and checked before each send, so an aborted task sends nothing more,
		/// retries included.
		/// </summary>
		public bool IsAborted { get; set; }

		/// <summary>
		/// Aborts the task. Once the task is aborted, request must be resent.
		/// </summary>
		public void Abort()
		{
			IsAborted = true;
			if ( _asyncHandle != null )
			{
				_asyncHandle.Abort();
				_asyncHandle = null;
			}

			if ( _retryTimer != null && _retryTimer.Enabled )
			{
				_retryTimer.Stop();
			}
		}

		/// <summary>
		/// Runs this task asynchrnously. Can only be executed once.
		/// </summary>
		public void Execute( SuccessDelegate<ReturnType> successHandler, FailureDelegate failureHandler )
		{
			if ( _executedOnce )
			{
				throw new Exception( "Cannot execute a task more than once." );
			}

			_executedOnce = true;
			_successHandler = successHandler;
			_failureHandler = failureHandler;

			ExecuteInternal();
		}

		/// <summary>
		/// Runs this task synchronously. Can only be executed once.
		/// </summary>
		public IRestResponse ExecuteSync()
		{
			if ( _executedOnce )
			{
				throw new Exception( "Cannot execute a task more than once." );
			}

			_executedOnce = true;
			// Does not go through OnComplete, so no handlers run and no retry is scheduled; the
			// result is null when the task was aborted.
			return ExecuteInternalSync();
		}

		/// <summary>
		/// Called when a response comes back from the server.
		/// </summary>
		protected virtual void OnComplete( IRestResponse response )
		{
			// Any status other than 200 is reported, including 0, and this runs on every attempt,
			// so a retried task can report failure more than once.
			if ( response.StatusCode != System.Net.HttpStatusCode.OK && _failureHandler != null )
			{
				_failureHandler(response.StatusCode);
			}

			// Example: with retrying on and one retry left, a 503 starts the timer; after it fires
			// the count is 0, so a second 503 is only reported.
			if ( isServerUnreachable( (int)response.StatusCode ) && _retryIfServerUnreachable && _numberOfRetries > 0 )
			{
				_retryTimer.Start();
			}
		}

		private void ExecuteInternal()
		{
			if ( !IsAborted )
			{
				// RestSharp calls OnComplete when the reply arrives; the handle is kept so Abort
				// can cancel it.
				_asyncHandle = _client.ExecuteAsync( _request, OnComplete );
			}
		}

		private IRestResponse ExecuteInternalSync()
		{
            if ( !IsAborted )
            {
            	return _client.Execute( _request );
            }

            return null;
		}

        private void retryTimer_Elapsed( object sender, ElapsedEventArgs e )
        {
            // Uses up one retry before resending, which is what keeps OnComplete from rescheduling
            // without end.
            _numberOfRetries--;

            _retryTimer.Stop();
            // The interval quadruples, so a 120 second first wait is followed by 480, then 1920
            // seconds.
            _retryTimer.Interval = _retryTimer.Interval * 4; // Exponentially increase the time between each retries
            
            ExecuteInternal();
        }

        /// <summary>
        /// A server status code of 500 and above, or no status at all, means server is unreachable.
        /// </summary>
        private bool isServerUnreachable( int status )
        {
            // Example: 503 or 0 count as unreachable and allow a retry, while 404 or 401 are only
            // reported as failures.
            if ( status >= 500 || status == 0 )
                return true;

            return false;
        }
	}
}
