/*
 * Holds three sharing flags for binding. All three are true at start and again after Reset, and
 * each raises PropertyChanged whenever it is set.
 */
using System.ComponentModel;


namespace ACE.ViewModels
{
    public class UserSetting : INotifyPropertyChanged
    {
        private bool _autoadd = true;
        private bool _shareWithFriends = true;
        private bool _sharePinnedGames = true;

        /// <summary>
        /// Repeats the field defaults, but through the setters, whose notifications reach no one
        /// during construction.
        /// </summary>
        public UserSetting()
        {
            AutoAdd = true;
            ShareWithFriends = true;
            SharePinnedGames = true;

        }

        public bool AutoAdd
        {
            get {
                return _autoadd;
            } set {
                _autoadd = value;
                OnPropertyChanged("AutoAdd");
            }
        }

        public bool ShareWithFriends
        {
            get
            {
                return _shareWithFriends;
            }
            set
            {
                _shareWithFriends = value;
                OnPropertyChanged("ShareWithFriends");
            }
        }

        public bool SharePinnedGames
        {
            get
            {
                return _sharePinnedGames;
            }
            set
            {
                _sharePinnedGames = value;
                OnPropertyChanged("SharePinnedGames");
            }
        }

        /// <summary>
        /// Restores the constructor's defaults and notifies bound views of all three flags, even
        /// when they were already true.
        /// </summary>
        public void Reset()
        {
            AutoAdd = true;
            ShareWithFriends = true;
            SharePinnedGames = true;
        }

        // Event Tracking
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
