/*
 * Drives periodic data fetching and carries its results to listeners. A timer calls the subclass's
 * FetchData at a set interval, and a skip flag can suppress fetches while ticks go on. Subclasses
 * report results through OnDataAvailable, which raises DataAvailable on the UI thread, or through
 * OnDataError.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;

namespace Adobe.Libraries.Models.Services.Impl
{
    public class DataAvailableEventArgs<T> : EventArgs
    {
        /// <summary>
        /// AddFlag and Source are set only through the constructor defaults unless a caller assigns
        /// them later.
        /// </summary>
        public List<T> DataItems { set; get; }

        public bool AddFlag { get; set; }

        public int Source { get; set; }

        public const int SourceServer = 0;
        public const int SourceFlashAuto = 1;
        public const int SourceFlashManual = 2;

        public string metaData { set; get; }

        public DataAvailableEventArgs(bool addFlag = false, int source = SourceServer)
            : base()
        {
            this.AddFlag = addFlag;
            this.Source = source;
        }
    }
    public class DataErrorEventArgs : EventArgs
    {
        public DataErrorEventArgs()
            : base()
        {
        }
    }

    public abstract class DataFeed<T> : IDisposable
    {
        private Timer _timer;
        private bool _skipFlag;

        protected int _feedCount;

        protected bool feedDisable;

        /// <summary>
        /// 300000 ms is five minutes. The timer is created disabled and runs only after Start.
        /// </summary>
        private static double DefaultUpdateInterval = 300000;

        protected abstract void FetchData();

        public event DataAvailableEventHandler<T> DataAvailable;

        public event DataErrorEventHandler DataError;

        public void Callback(DataAvailableEventArgs<T> data)
        {
            if (DataAvailable != null)
            {
                DataAvailable(data);
            }
        }

        public DataFeed()
        {
            RetryOnError = true;
            RetryCount = 3;
            _timer = new Timer(DefaultUpdateInterval);
            _timer.Enabled = false;
            _timer.Elapsed += OnTimerElapsed;
        }

        /// <summary>
        /// Converts between seconds and the timer's milliseconds; for example, 60 gives 60000.
        /// </summary>
        public double UpdateIntervalSec
        {
            get
            {
                return _timer.Interval/1000;
            }

            set
            {
                _timer.Interval = value * 1000;
            }
        }

        public void Stop()
        {
            _timer.Stop();
        }

        /// <summary>
        /// With immediate true, FetchData runs on the calling thread before the timer starts.
        /// _feedCount is reset after that.
        /// </summary>
        public void Start(bool immediate)
        {
            feedDisable = false;
            if (immediate)
            {
                FetchData();
            }
            _timer.Start();
            _feedCount = 0;
        }

        public void SetSkipFlag()
        {
            _skipFlag = true;
        }

        public void ResetSkipFlag()
        {
            _skipFlag = false;
        }

        public bool RetryOnError { get; set; }

        public int RetryCount { get; set; }

        /// <summary>
        /// Ticks arrive on a thread-pool thread. _feedCount counts every tick, including skipped
        /// ones.
        /// </summary>
        private void OnTimerElapsed(Object sender, ElapsedEventArgs e)
        {
            _feedCount++;
            if (!_skipFlag)
            {
                FetchData();
            }
        }

        /// <summary>
        /// Marshals to the UI thread so handlers can touch UI objects. OnDataError instead raises
        /// its event on the calling thread.
        /// </summary>
        protected void OnDataAvailable(DataAvailableEventArgs<T> e)
        {
            var cb = new CallbackDelegate<T>(Callback);
            Application.Current.Dispatcher.Invoke(cb, e);
        }

        protected void OnDataError(DataErrorEventArgs e)
        {
            if (DataError != null)
            {
                DataError(e);
            }
        }

        public void Dispose()
        {
            if (_timer != null) _timer.Dispose();
        }
    }
}
