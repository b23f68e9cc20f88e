/*
 * Holds one shared notification for display. showNotificationMessage fills the heading, message,
 * image URL and sound flag, with each text property raising PropertyChanged, then raises Changed
 * once, so Changed listeners read a complete set of values. Instance creates the shared object
 * lazily under a lock.
 */
using System.ComponentModel;
using System;

namespace ACE.ViewModels
{
    class Notification : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public delegate void ChangedEventHandler(object sender, EventArgs e);
        public event ChangedEventHandler Changed;
        /// <summary>
        /// Marked volatile for the double-checked lock in Instance, so a thread that skips the lock
        /// does not read a partly built object.
        /// </summary>
        private static volatile Notification _instance;

        private string _message;
        private string _imageUrl;
        private string _heading;

        /// <summary>
        /// A plain field, so setting it raises no notification.
        /// </summary>
        public bool PlaySound;

        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        /// <summary>
        /// Checks without the lock first, then again inside it, so threads racing on first access
        /// all get the same object from Instance.
        /// </summary>
        public static Notification Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new Notification();
                        }
                    }
                }

                return _instance;
            }
        }

        public string Message
        {
            get 
            {
                return _message;
            }
            set 
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        public string ImageUrl
        {
            get
            {
                return _imageUrl;
            }
            set
            {
                _imageUrl = value;
                OnPropertyChanged("ImageUrl");
            }
        }

        public string Heading
        {
            get
            {
                return _heading;
            }
            set
            {
                _heading = value;
                OnPropertyChanged("Heading");
            }
        }

        /// <summary>
        /// All four values are assigned before Changed is raised, and Heading is set last. Changed
        /// is raised with null event args, and PlaySound defaults to true.
        /// </summary>
        public void showNotificationMessage(string i_heading, string i_message, string i_imageUrl, bool i_playSound = true)
        {
            Message = i_message;
            ImageUrl = i_imageUrl;
            PlaySound = i_playSound;
            Heading = i_heading;
            OnChanged(null);
        }

        /// <summary>
        /// Starts the three text properties as empty strings instead of null.
        /// </summary>
        public Notification()
        {
            Message = "";
            Heading = "";
            ImageUrl = "";
        }

        // Thread Sync Vars
        private static object _syncRoot = new Object();
    }
}
