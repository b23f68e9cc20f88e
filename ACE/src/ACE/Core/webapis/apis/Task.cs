using System;
using System.Timers;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using ACE.Properties;
using Newtonsoft.Json;
using RestSharp;

namespace ACE.Core.webapis.apis
{
    /// <summary>
    /// Base class for ACE core webapis.
    /// </summary>
    abstract class Task<ReturnType>
    {
        // Time to wait for server response.
        protected const int TIMEOUT_INTERVAL = 15000;

        // Have we already executed this task.
        private bool _executedOnce;

        // Base required protected members.
        protected RestClient _client;
        /// <summary>
        /// Built once per task with the shared clientid parameter; each subclass constructor then
        /// sets resource, method and its own parameters on this same object, and every retry
        /// resends it unchanged.
        /// </summary>
        protected RestRequest _request;
        /// <summary>
        /// Null until the first asynchronous send and again after Abort; retries overwrite it, so
        /// it only ever refers to the latest attempt.
        /// </summary>
        protected RestRequestAsyncHandle _asyncHandle;

        // Optional success and failure handlers that can be set for callback.
        protected SuccessDelegate<ReturnType> _successHandler;
        /// <summary>
        /// Called on the UI dispatcher with the status code for any non-OK response, including
        /// status 0 when no response arrived.
        /// </summary>
        protected FailureDelegate _failureHandler;

        // Default members for retry related tasks.
        protected bool _retryIfServerUnreachable;
        /// <summary>
        /// Starting wait before the first retry; later waits grow by four times each attempt.
        /// </summary>
        protected double _retryDurationInSeconds;
        protected Timer _retryTimer;
        /// <summary>
        /// Counts down once per retry; retries are only scheduled while it is above zero, so the
        /// default of 1 allows one resend.
        /// </summary>
        protected int _numberOfRetries;

        public Task(
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120,
            int numRetries = 1)
        {
            _retryIfServerUnreachable = retryIfServerUnreachable;
            _retryDurationInSeconds = retryDurationInSeconds;
            _numberOfRetries = numRetries;

            // Each task owns its own client, so timeouts and retries never touch other tasks.
            _client = new RestClient(ServerInfo.VersionedAddress);
            // Fifteen seconds per attempt; a timeout comes back as status 0, which counts as
            // server unreachable.
            _client.Timeout = TIMEOUT_INTERVAL;

            _request = new RestRequest();
            // Every request carries the stored client id, added before any subclass parameters.
            _request.AddParameter("clientid", (string)Settings.Default["clientID"]);

            //convert retryDurationInSeconds to ms
            _retryTimer = new Timer(_retryDurationInSeconds * 1000);
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so retries run off the
            // UI thread.
            _retryTimer.Elapsed += new ElapsedEventHandler(retryTimer_Elapsed);

            _asyncHandle = null;
            _successHandler = null;
            _failureHandler = null;

            IsAborted = false;
        }

        /// <summary>
        /// Tells whether this task is currently aborted.
        /// </summary>
        public bool IsAborted { get; set; }

        /// <summary>
        /// We need to be able to abort a task.
        /// </summary>
        public void Abort()
        {
            // Set first so a retry timer that fires during this call still finds the task aborted
            // and sends nothing.
            IsAborted = true;

            if (_asyncHandle != null)
            {
                // RestSharp then completes the request as aborted, so OnComplete may still run and
                // report failure.
                _asyncHandle.Abort();
                _asyncHandle = null;
            }

            if (_retryTimer != null && _retryTimer.Enabled)
            {
                // Stops a pending retry; a retry already running is blocked by IsAborted instead.
                _retryTimer.Stop();
            }
        }

        /// <summary>
        /// Execute this task.  Set handlers before executing.
        /// @NOTE Make sure this function is not overridden
        /// since we're only supporting execution once.  
        /// </summary>
        public void Execute(SuccessDelegate<ReturnType> successHandler, FailureDelegate failureHandler)
        {
            // The flag is shared with ExecuteSync, so a task can run in only one mode, once.
            if (_executedOnce)
            {
                throw new Exception("Cannot execute a task more than once.");
            }

            _executedOnce = true;

            // Handlers are stored before the request starts so a fast response can never miss
            // them.
            _successHandler = successHandler;
            _failureHandler = failureHandler;

            ExecuteInternal();
        }

        /// <summary>
        /// Executes this task synchronously.
        /// </summary>
        public IRestResponse ExecuteSync()
        {
            // Synchronous runs set no handlers and never schedule retries; the caller reads the
            // returned response itself.
            if (_executedOnce)
            {
                throw new Exception("Cannot execute a task more than once.");
            }

            _executedOnce = true;

            return ExecuteInternalSync();
        }

        /// <summary>
        /// Common command for all REST requests, will parse response.
        /// Specific tasks will parse response data.
        /// </summary>
        /// <param name="response">RestSharp response object (fully parsed).</param>
        protected virtual void OnComplete(IRestResponse response)
        {
            // Error handling.
            if (response.StatusCode != HttpStatusCode.OK && _failureHandler != null)
            {
                // Runs before the retry check, so a task that will retry still reports each failed
                // attempt to the failure handler.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _failureHandler, response.StatusCode);
            }

            // Retries only on status 0 or 500 and up; 4xx responses are final.
            if (isServerUnreachable((int)response.StatusCode) && _retryIfServerUnreachable && _numberOfRetries > 0)
            {
                // The timer runs once: the Elapsed handler stops it before resending.
                _retryTimer.Start();
            }
        }

        /// <summary>
        /// Executed the actual REST request. 
        /// </summary>
        private void ExecuteInternal()
        {
            // If we aborted this task, don't call execute.
            if (!IsAborted)
            {
                _asyncHandle = _client.ExecuteAsync(_request, OnComplete);
            }
        }

        /// <summary>
        /// Executed the actual REST request.  
        /// </summary>
        private IRestResponse ExecuteInternalSync()
        {
            // If we aborted this task, don't call execute.
            if (!IsAborted)
            {
                // Blocks the calling thread for up to the timeout.
                return _client.Execute(_request);
            }

            // Null when aborted; callers must check before reading the response.
            return null;
        }

        private void retryTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // With the defaults: one retry after 120 s; with more retries the waits run 120 s, 480
            // s, 1920 s.
            _numberOfRetries--;
            _retryTimer.Stop();
            //exponentially increase timer interval to not burden server
            _retryTimer.Interval *= 4;
            // Resends the same request object, parameters unchanged; skipped if the task was
            // aborted meanwhile.
            ExecuteInternal();
        }

        private bool isServerUnreachable(int status)
        {
            // Status 0 means no HTTP response came back at all, such as a timeout or connection
            // failure.
            if (status >= (int)HttpStatusCode.InternalServerError || status == 0) //0 request: Error Internal
                return true;

            return false;
        }
    }
}
