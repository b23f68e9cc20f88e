/*
 * Shows a short-lived notification pop-up on the WPF UI thread and closes it after four seconds.
 * showNotificationMessage stores the heading, message, image URL and sound flag in shared fields,
 * then runs Callback synchronously on the dispatcher. Callback replaces any visible pop-up with a
 * new NotificationMessage and starts a one-shot timer, whose Elapsed handler sends Close back to
 * the UI thread.
 */
using System;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.UI.Framework;
using System.Windows;

namespace Adobe.Libraries.Models.Services.Impl
{
    /// <summary>
    /// Handles data input from the server, and feeds the UI.
    /// </summary>
    public class NotificationService
    {
        //Define the callback Delegate type
        public delegate void CallbackDelegate();        

        #region singleton instance
        private static volatile NotificationService _instance;
        private static object _syncRoot = new Object();

        /// <summary>
        /// The most recently shown pop-up. It stays set after being closed, and Close acts on
        /// whatever it holds.
        /// </summary>
        NotificationMessage notificationPopUp;


        public static NotificationService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new NotificationService();
                    }
                }
                return _instance;
            }
        }
        #endregion

        System.Timers.Timer _notificationMessageBartimer;

        /// <summary>
        /// Command that sets the application's WindowState to Normal through AppPropertyService, so
        /// listeners of that property can react.
        /// </summary>
        public DelegateCommand NotificationMessagePopUpEnter;
        private NotificationService()
        {
            Message = "";
            Heading = "";
            ImageUrl = "";

            NotificationMessagePopUpEnter = new DelegateCommand(() =>
            {
                AppPropertyService.Instance.WindowState = WindowState.Normal;
            });
        }


        public string Message { set; get; }
        public string ImageUrl { set; get; }
        public string Heading { set; get; }
        bool sound;
        /// <summary>
        /// Does nothing when the ShowNotificationMessage setting is off. The values are stored
        /// before the dispatcher call because Callback reads the sound flag from the field, not
        /// from a parameter.
        /// </summary>
        public void showNotificationMessage(string i_heading, string i_message, string i_imageUrl, bool i_playSound=true)
        {
            if (!AppPropertyService.Instance.ShowNotificationMessage)
                return;

            Message = i_message;
            ImageUrl = i_imageUrl;
            Heading = i_heading;
            sound = i_playSound;

            CallbackDelegate theCallback = this.Callback;
            Application.Current.Dispatcher.Invoke(theCallback); //make sure all the event handlers are called on the UI thread to prevent threading issues
            
        }

        private void Callback()
        {
            if (notificationPopUp != null)
            {
                if (notificationPopUp.Visibility == Visibility.Visible)
                    notificationPopUp.Close();
            }
            
            notificationPopUp = new NotificationMessage();
            notificationPopUp.Show();
            // Setting Topmost to true and then back to false raises the pop-up above other windows
            // without pinning it there.
            notificationPopUp.Topmost = true;
            notificationPopUp.Topmost = false;
            notificationPopUp.Focusable = false;

            // Sound plays only when the caller asked for it and the application sound setting is
            // also on.
            if (sound && AppPropertyService.Instance.AppSound)
            {
                playSound();
            }
            // Each pop-up gets its own one-shot 4000 ms timer. The older one is disposed, so it
            // can't close the newer pop-up early.
            if (_notificationMessageBartimer != null)
            {
                _notificationMessageBartimer.Dispose();
            }
            _notificationMessageBartimer = new System.Timers.Timer(4000);
            _notificationMessageBartimer.Enabled = true;
            _notificationMessageBartimer.Elapsed +=
                                new System.Timers.ElapsedEventHandler(CloseNotificationMessage);

            // With AutoReset false the timer fires once, so each pop-up is closed a single time.
            _notificationMessageBartimer.AutoReset = false;

        }

        /// <summary>
        /// Elapsed fires on a thread-pool thread, so the close is sent through the dispatcher
        /// instead of touching the window directly.
        /// </summary>
        private void CloseNotificationMessage(object sender, System.Timers.ElapsedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(new CallbackDelegate(Close)); //make sure all the event handlers are called on the UI thread to prevent threading issues
        }
        public void Close()
        {
            if (notificationPopUp != null)
            {
                notificationPopUp.Close();
            }
        }

        private void playSound()
        {
            // The wave file is looked up under Assets\Icons in the application base directory. If
            // it is missing, nothing plays and no error is raised. SoundPlayer.Play returns
            // without waiting for playback to finish.
            string soundpath = System.AppDomain.CurrentDomain.BaseDirectory + "\\Assets\\Icons\\Notify.wav";
            if (System.IO.File.Exists(soundpath))
            {
                System.Media.SoundPlayer sndPlay = new System.Media.SoundPlayer(soundpath);
                sndPlay.Play();
            }  
        }
    }
}
