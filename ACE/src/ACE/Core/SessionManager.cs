/*
 * Keeps one shared session with a status, a token and a timer that refreshes the token on a fixed
 * interval. Setting Status to a new value updates the timer first and then raises StatusChanged.
 * The timer runs only while the status is Started. Each tick sends the current Token and the user
 * id to an auth refresh task and records the time of each successful refresh.
 */
using System;
using System.Timers;
using Newtonsoft.Json;
using ACE.Core.webapis.apis;
using ACE.Core.webapis.apis.Auth;
using ACE.ViewModels;

namespace ACE.Core
{
  class DataCache
  {
    public DataCache()
    {

    }
  }

  class StatusChangedEventArgs : EventArgs
  {
    public StatusChangedEventArgs(SessionManager.StatusCode code)
    {
      Code = code;
    }
    public SessionManager.StatusCode Code { get; set; }
  }

  class SessionManager
  {
    public enum StatusCode
    {
      NotStarted = 0,
      Started = 1,
      Ended = 2
    }

    private static double DefaultRefreshInterval = 7.2e6; // 2 hours in milliseconds

    public delegate void StatusChangedHandler(object sender, StatusChangedEventArgs e);

    public event StatusChangedHandler StatusChanged;

    public string Token { get; set; }
    /// <summary>
    /// Stays at Constants.EPOCH until the first refresh succeeds, and only the success callback
    /// writes it.
    /// </summary>
    private DateTime _lastRefresh = Constants.EPOCH;

    private SessionManager()
    {
      // The timer starts disabled, so no refresh happens until Status becomes Started.
      _refreshTimer = new System.Timers.Timer(DefaultRefreshInterval);
      _refreshTimer.Enabled = false;
      _refreshTimer.Elapsed += new ElapsedEventHandler(OnTimerElapsed);
    }

    private static volatile SessionManager _instance;
    private static object _syncRoot = new object();
    public static SessionManager Instance
    {
      get
      {
        // The outer check skips the lock once the instance exists. The inner check stops two
        // threads that both saw null from each creating an instance.
        if (_instance == null)
        {
          lock (_syncRoot)
          {
            if (_instance == null)
              _instance = new SessionManager();
          }
        }
        return _instance;
      }
    }

    private SessionManager.StatusCode _status;
    public SessionManager.StatusCode Status
    {
      get
      {
        return _status;
      }
      set
      {
        // Assigning the current status does nothing. Since the default is NotStarted (0), setting
        // NotStarted first raises no event and leaves the timer untouched.
        if (_status != value)
        {
          _status = value;
          OnStateChanged(new StatusChangedEventArgs(this._status));
        }
      }
    }


    private System.Timers.Timer _refreshTimer;

    void OnTimerElapsed(object sender, ElapsedEventArgs e)
    {
      RefreshToken();
    }

    protected virtual void OnStateChanged(StatusChangedEventArgs e)
    {
      // Switches on the already updated Status, which matches e.Code because the setter builds e
      // from _status.
      switch (Status)
      {
        case StatusCode.Started:
          {
            _refreshTimer.Enabled = true;
            _refreshTimer.Start();
            break;
          }
        case StatusCode.Ended:
        case StatusCode.NotStarted:
          {
            if (_refreshTimer.Enabled)
            {
              _refreshTimer.Stop();
            }
            _refreshTimer.Enabled = false;
            break;
          }
      }

      // Handlers run on the thread that set Status, after the timer has already been started or
      // stopped.
      if (StatusChanged != null)
      {
        StatusChanged(this, e);
      }
    }

    private void RefreshToken()
    {
      // A tick can still arrive after the status has left Started, so such a tick does nothing.
      if (Status != StatusCode.Started) return;

      var authRefreshTokenTask = new AuthRefreshTokenTask(
        Instance.Token,
        User.Instance.Info.Id,
        false,
        120d);
      authRefreshTokenTask.Execute((itemsList) =>
      {
        _lastRefresh = DateTime.Now;
      }, (httpStatusCode) =>
      {
        ErrorManager.Instance.HandleHTTPError(httpStatusCode);
      });

      // Runs for each refresh attempt that gets past the guard, not only for successful ones.
      ApplicationManager.Instance.TrackUIEvent("lastRefresh");
    }

  }
}
