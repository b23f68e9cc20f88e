using System;
using System.Collections.Generic;
using System.Timers;
using AppLimit.NetSparkle.Net40;

namespace ACE.Core
{
    /// <summary>
    /// Event argument class for notification on new feed
    /// data item.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DataAvailableEventArgs<T> : EventArgs
    {
#pragma warning disable 1591
        public List<T> DataItems { get; set; }
#pragma warning restore
    }

    /// <summary>
    /// Event argument class for notfication of failure of
    /// datamedia item arrival.
    /// </summary>
    /// 
    public class DataErrorEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Delegate definition for notificaton of new datafeed item 
    /// availability. 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="args"></param>
#pragma warning disable 1591
    public delegate void DataAvailableEventHandler<T>(DataAvailableEventArgs<T> args);
#pragma warning restore

    /// <summary>
    /// Delegate definition for notification of a failure in obtaining
    /// datafeed item from the datasource.
    /// </summary>
    /// <param name="args"></param>
#pragma warning disable 1591
    public delegate void DataErrorEventHandler(DataErrorEventArgs args);
#pragma warning restore

    /// <summary>
    /// This class abstracts the high level notion of datafeed. 
    /// A datafeed is a stream of items typically sourced from a server. This
    /// class provides ways of schedling fetch from the server at an interval, on demand
    /// generation of item stream by explicit poll and events for item arrivals at the client side.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// 
#pragma warning disable 1591
    public abstract class DataFeed<T> : IDisposable
    {
        public event DataAvailableEventHandler<T> DataAvailable;
        public event DataErrorEventHandler DataError;

        /// <summary>
        /// Retries default to on with three attempts, and the timer starts disabled at the
        /// five-minute default until Start is called.
        /// </summary>
        public DataFeed()
        {
            RetryOnError = true;
            RetryCount = 3;
            _timer = new Timer(DefaultUpdateInterval);
            _timer.Enabled = false;
            // Elapsed is raised on a thread-pool thread, so FetchData and the events it raises may
            // run off the UI thread.
            _timer.Elapsed += new ElapsedEventHandler(OnTimerElapsed);
        }

        private Timer _timer;

        // A temporary flag used to disable timer triggered datafeed 
        // refreshes
        private bool _skipFlag;
        
        private string _genre;

        /// <summary>
        /// Default data feed refresh interval. If explicitly not set to some other value
        /// via the UpdateInterval property, this refresh interval would be used.
        /// </summary>
        
        private static double DefaultUpdateInterval = 5 * 60 * 1000; // 5 minute interval.

        /// <summary>
        /// Get/set the refresh interval in seconds.
        /// </summary>
        public double UpdateIntervalSec
        {
            get
            {
                return (_timer.Interval) / 1000;
            }
            set
            {
                _timer.Interval = value * 1000;
            }
        }

        public string Genre
        {
            get { return _genre; }
            set
            {
                _genre = value;
            }
        }

        /// <summary>
        /// Stops only the periodic timer; a fetch already in flight still delivers its result.
        /// </summary>
        public void Stop() 
        {
            _timer.Stop();
        }

        /// <summary>
        /// Start active periodic updates of the data in the feed. As data freshly
        /// is handled it is made available via the DataAvailable event.
        /// If immediate is true, an atleast one on-demand fetch is attempted before
        /// going to the periodic schedule mode.
        /// </summary>
        /// <param name="immediate"></param>
        
        public void Start(bool immediate)
        {
            // The immediate fetch runs before the timer starts, so the first periodic fetch comes
            // one full interval after this call.
            if (immediate)
            {
                FetchData();
            }

            _timer.Start();
        }

        /// <summary>
        /// Fetch data from the source of the datafeed. This can be called
        /// on-demand. The method is asynchronus so a data feed request should
        /// not cause more than momentary pause on the calling thread.
        /// Success and failure response will typically be delivered on event.
        /// </summary>
        protected abstract void FetchData();

        /// <summary>
        /// Set the flag to stop the timer-triggered updates.
        /// </summary>
        public void SetSkipFlag()
        {
            _skipFlag = true;
        }

        /// <summary>
        /// Reset the flag to resume the timer triggered update.
        /// </summary>
        public void ResetSkipFlag()
        {
            _skipFlag = false;
        }

        /// <summary>
        /// Set this true if the datafeed needs to retry on failure.
        /// </summary>
        /// 
        public bool RetryOnError  { get; set; }

        /// <summary>
        /// Externally settable maximum retry count in case of failure fetching data.
        /// </summary>
        public int RetryCount { get; set; }

        /// <summary>
        /// Timer event expiry handler. If data-fetch from server is enabled (not disbaled via
        /// the skip-flag), then a new fetch iteration is initiated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // While the skip flag is set, ticks still happen but do nothing; the timer keeps its
            // schedule.
            if (!_skipFlag)
            {
                FetchData();
            }
        }

        /// <summary>
        /// When the server responds with a set of feed items, this
        /// method is used to create an event and pass it over to the 
        /// consumers.
        /// </summary>
        /// <param name="e"></param>
        protected void OnDataAvailable(DataAvailableEventArgs<T> e)
        {
            // The handler is copied to a local first so that a subscriber removed on another
            // thread between the null check and the call cannot cause a null reference.
            DataAvailableEventHandler<T> item = DataAvailable;
            if (item != null)
                item(e);
        }

        /// <summary>
        /// When data is not available (server error or client could not initiate) 
        /// this method is invoked to generate an event to mark occurrence of the error.
        /// </summary>
        /// <param name="e"></param>
        protected void OnDataError(DataErrorEventArgs e)
        {
            DataErrorEventHandler item = DataError;
            if (item != null)
                item(e);
        }

        /// <summary>
        /// Only the timer is released; event subscribers are not cleared.
        /// </summary>
        public void Dispose()
        {
            if (_timer != null)
                _timer.Dispose();
        }
    }
    #pragma warning restore
}
