/*
 * Models friends and game reviews for data binding, with each type reporting its changes through
 * INotifyPropertyChanged. FriendCollection owns a FriendFeed. When the feed raises DataAvailable,
 * FeedHandler moves the work to the dispatcher thread, and refreshContent rebuilds the list as
 * FriendItem objects, sets FriendDataAvailable and asks for the pinned games of the first friend.
 * A default collection view over the same list filters items by FilterString. GameReview holds one
 * review and is changed in place through Update, which notifies only the properties whose values
 * differ and then raises "ReviewUpdated".
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

using ACE.Core;

namespace ACE.ViewModels
{
    /// <summary>
    /// One friend's profile data, fixed at construction, plus activity counters and a selection
    /// flag that raise a notification on every set, even when the value is unchanged.
    /// </summary>
    public class FriendItem : System.ComponentModel.INotifyPropertyChanged
    {
        public string Name
        {
            get;
            private set;
        }

        public string FirstName
        {
            get;
            private set;
        }

        public string FbId
        {
            get;
            private set;
        }

        public string FbUserName
        {
            get;
            private set;
        }

        public string ImageUrl
        {
            get;
            private set;
        }

        // Cache the Image Icon so we don't have to reload the image all the time
        private BitmapImage _imageIcon;
        /// <summary>
        /// Built on first read and reused afterwards. A null or empty ImageUrl falls back to the
        /// packaged friend icon. Any other ImageUrl must be an absolute URI, or the Uri constructor
        /// throws.
        /// </summary>
        public BitmapImage ImageIcon
        {
            get
            {
                if (_imageIcon == null)
                {
                    string url = string.IsNullOrEmpty(ImageUrl) ? @"pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/friend_image_small.png" : ImageUrl;
                    var imgSrc = new Uri(url, UriKind.Absolute);
                    _imageIcon = new BitmapImage(imgSrc);
                    _imageIcon.CacheOption = BitmapCacheOption.None;
                    _imageIcon.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                }

                return _imageIcon;
            }
        }

        public string City
        {
            get;
            private set;
        }

        public string Country
        {
            get;
            private set;
        }

        public string NoPinnedGameString
        {
            get;
            private set;
        }

        public bool IsPlayPanelUser
        {
            get;
            private set;
        }

        private int _numPlayed;
        public int NumPlayed
        {
            get
            {
                return _numPlayed;
            }
            set
            {
                _numPlayed = value;
                OnPropertyChanged("NumPlayed");
            }
        }

        private int _numRecommended;
        /// <summary>
        /// NumCommented is stored in _numRecommended and NumRated in _numReviewed, while each
        /// notification uses the property name.
        /// </summary>
        public int NumCommented
        {
            get
            {
                return _numRecommended;
            }
            set
            {
                _numRecommended = value;
                OnPropertyChanged("NumCommented");
            }
        }

        private int _numReviewed;
        public int NumRated
        {
            get
            {
                return _numReviewed;
            }
            set
            {
                _numReviewed = value;
                OnPropertyChanged("NumRated");
            }
        }

        private int _numBookmarked;
        public int NumBookmarked
        {
            get
            {
                return _numBookmarked;
            }
            set
            {
                _numBookmarked = value;
                OnPropertyChanged("NumBookmarked");
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Every parameter is optional and defaults to an empty string or false, so new
        /// FriendItem() gives a blank friend. The counters and selection are reset with
        /// notifications that reach no one, since nothing can have subscribed yet.
        /// </summary>
        public FriendItem(string i_name = "", string i_fbId = "", string i_fbUserName = "", string i_firstName = "", string i_imageUrl = "", string i_city = "", string i_country = "", bool i_isPlayPanelUser = false)
        {
            Name = i_name;
            FbId = i_fbId;
            ImageUrl = i_imageUrl;
            FbUserName = i_fbUserName;
            FirstName = i_firstName;
            IsPlayPanelUser = i_isPlayPanelUser;

            City = i_city;
            Country = i_country;

            NumPlayed = NumBookmarked = NumRated = NumCommented = 0;

            IsSelected = false;

            // Computed once from Name at construction. For Name "Sam" it is "Sam " followed by the
            // localized empty-pin text, and for an empty Name it starts with a space.
            NoPinnedGameString = Name + " " + Adobe.Libraries.UI.Localization.Strings.FriendPinnedGameEmptyString;
        }

        // Event Tracking
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// An observable friend list filled from FriendFeed and exposed to views through a filtered
    /// default collection view.
    /// </summary>
    public class FriendCollection : ObservableCollection<FriendItem>, System.ComponentModel.INotifyPropertyChanged
    {
        private FriendFeed _feed = null;
        private ICollectionView _collectionView = null;
        private string _filterString = null;

        public FriendCollection()
            : base()
        {
            // The default view is shared by every binding to this collection that uses it, so the
            // filter set here applies to all of them.
            _collectionView = CollectionViewSource.GetDefaultView(this);
            _collectionView.Filter = SearchFilter;

            FriendDataAvailable = false;

            _feed = new FriendFeed(); 
            // Feed notifications are forwarded to FeedHandler, which a subclass may override.
            _feed.DataAvailable += (feed) => FeedHandler(feed);
        }

        public ICollectionView FriendCollectionView
        {
            get { return _collectionView; }
        }

        /// <summary>
        /// Write-only. Each assignment re-runs SearchFilter over every item through Refresh, even
        /// when the string is unchanged.
        /// </summary>
        public string FilterString
        {
            set
            {
                _filterString = value;
                _collectionView.Refresh();
            }
        }

        // IPropertyChanged Handling
        public new event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event declared in this class, which carries
        /// FriendDataAvailable changes, and only when a handler is attached.
        /// </summary>
        private void OnPropertyChangedHandler(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        private bool _friendDataAvailable;
        /// <summary>
        /// Becomes true once a refresh produces at least one friend. It is set false by StopFeed
        /// and by an empty refresh.
        /// </summary>
        public bool FriendDataAvailable
        {
            get
            {
                return _friendDataAvailable;
            }
            set
            {
                _friendDataAvailable = value;
                OnPropertyChangedHandler("FriendDataAvailable");
            }
        }

        /// <summary>
        /// UserContext is stored on the feed, so it is taken from the current user before the feed
        /// starts.
        /// </summary>
        public void StartFeed()
        {
            UserContext = User.Instance.Info;
            _feed.Start(true);
        }

        /// <summary>
        /// Stops the feed before clearing its user context and reporting no data. Friends already
        /// listed stay until Erase or the next refresh.
        /// </summary>
        public void StopFeed()
        {
            _feed.Stop();
            UserContext = null;
            FriendDataAvailable = false;
        }

        /// <summary>
        /// Removes every item through ClearItems, which raises a collection reset for bound views.
        /// </summary>
        public void Erase()
        {
            this.ClearItems();
        }

        public void Disable()
        {
        }

        public void Enable()
        {
        }

        /// <summary>
        /// Reads and writes go straight to the feed; this collection keeps no copy.
        /// </summary>
        public UserItem UserContext
        {
            get
            {
                return _feed.UserContext;
            }

            set
            {
                _feed.UserContext = value;
            }
        }

        /// <summary>
        /// Replaces the whole list instead of merging: it clears, then adds one item per feed entry
        /// in feed order, reading each entry's CurrentLocation for City and Country. For example,
        /// three entries leave three items, set FriendDataAvailable true and request pinned games
        /// for the first item. An empty list leaves no items and sets it false.
        /// </summary>
        private void refreshContent(System.Collections.Generic.List<FriendFeedItem> friendFeedList)
        {
            this.ClearItems();

            FriendItem item;
            foreach (var friend in friendFeedList)
            {
                item = new FriendItem(friend.Name, friend.FbId, friend.FbUserName, friend.FirstName,
                                        friend.ImageUrl, friend.CurrentLocation.City, friend.CurrentLocation.Country, friend.IsPlayPanelUser);
                this.Add(item);
            }

            if (this.Count > 0)
            {
                FriendDataAvailable = true;
                // Now load the pinned games
                ApplicationManager.Instance.PinnedGames.getPinnedGames(this[0]);
            }
            else
                FriendDataAvailable = false;
        }

		/// <summary>
		/// Invoke runs refreshContent on the application's dispatcher thread and blocks the raising
		/// thread until it returns, so the bound collection is changed only on that thread,
		/// whichever thread raised the feed event.
		/// </summary>
		protected virtual void FeedHandler(DataAvailableEventArgs<FriendFeedItem> e)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => {
                refreshContent(e.DataItems);
            }));
        }
     
       /// <summary>
       /// Keeps every item while the filter is null or empty. Otherwise it keeps names that contain
       /// the filter text after both are lower-cased with the current culture. For example, filter
       /// "AN" keeps "Anna" because "anna" contains "an".
       /// </summary>
       protected bool SearchFilter(object item)
        {
            var friendItem = item as FriendItem;
            return string.IsNullOrEmpty(_filterString) ||
                friendItem.Name.ToLower(CultureInfo.CurrentCulture).Contains(_filterString.ToLower(CultureInfo.CurrentCulture));
        }

    }


    /// <summary>
    /// One review of a game by one author. The review is updated in place and raises a change
    /// notification for each property it sets.
    /// </summary>
    public class GameReview : DistinctItem, System.ComponentModel.INotifyPropertyChanged
    {
        public GameReview(string id, string text, float rating, DateTime timestamp, UserItem author)
        {
            Id = id;
            Timestamp = timestamp;
            Text = text;
            Rating = rating;
            Author = author;
        }

        private UserItem _author;
        public UserItem Author
        {
            get
            {
                return _author;
            }
            // Also notifies IsMyReview and Title, because both are computed from Author.
            private set
            {
                _author = value;
                OnPropertyChanged("Author");
                OnPropertyChanged("IsMyReview");
                OnPropertyChanged("Title");
            }
        }

        private string _id;
        public string Id
        {
            get
            {
                return _id;
            }
            private set
            {
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Holds Constants.EPOCH until the constructor sets the real timestamp.
        /// </summary>
        private DateTime _timestamp = Constants.EPOCH;
        public DateTime Timestamp
        {
            get
            {
                return _timestamp;
            }
            private set
            {
                _timestamp = value;
                OnPropertyChanged("Timestamp");
            }
        }

        private string _text;
        public string Text
        {
            get
            {
                return _text;
            }
            private set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        private float _rating = 0;
        public float Rating
        {
            get
            {
                return _rating;
            }
            private set
            {
                _rating = value;
                OnPropertyChanged("Rating");
            }
        }

        /// <summary>
        /// Returns the localized "your review" text when the author's Id matches the Id of
        /// User.Instance.Info, the author's name otherwise, and an empty string when there is no
        /// author.
        /// </summary>
        public string Title
        {
            get
            {
                if (Author != null)
                {
                    if (Author.Id == User.Instance.Info.Id)
                    {
                        return Adobe.Libraries.UI.Localization.Strings.GameReviewYourReview;
                    }
                    else
                    {
                        return Author.Name;
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Sets only the fields whose values differ, so listeners are notified just for real
        /// changes. "ReviewUpdated" is raised at the end in every case, even when nothing changed.
        /// </summary>
        public void Update(string id, string text, float rating, DateTime timestamp, UserItem author)
        {
            if (Id != id)
            {
                Id = id;
            }
            // CompareTo returns 0 only for equal DateTime values, so this is an inequality test.
            if (timestamp.CompareTo(Timestamp) != 0)
            {
                Timestamp = timestamp;
            }
            if (Text != text)
            {
                Text = text;
            }
            // An incoming rating of 0 is ignored. For example, an existing rating of 4 stays 4
            // when the update carries 0.
            if (rating != 0 && rating != Rating)
            {
                Rating = rating;
            }
            // Set the author, which notifies "IsMyReview" and "Title"
            if ((author == null) != (Author == null) || (!(author == null) && !(Author == null) && author.Id != Author.Id))
            {
                // Replaced when exactly one of the two authors is null or their Ids differ. A
                // different object with the same Id keeps the current author.
                Author = author;
            }
            OnPropertyChanged("ReviewUpdated");
        }

        /// <summary>
        /// Uses the same Id test as Title and is false when there is no author.
        /// </summary>
        public bool IsMyReview
        {
            get
            {
                return Author != null && Author.Id == User.Instance.Info.Id;
            }
        }

        // Event Tracking
        public new event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Sends an abuse report for this review's Id, with the session token and the current
        /// user's Id. On success any banner error is cleared, and on failure the HTTP status goes
        /// to ErrorManager.
        /// </summary>
        public void ReportAbuse(string type, string userFeedback)
        {
            var abuseTask = new ACE.Core.webapis.apis.Comments.CommentsReportAbuseTask(SessionManager.Instance.Token, 
                User.Instance.Info.Id, Id, type, userFeedback, false, 120d);

            abuseTask.Execute(param => { ErrorManager.Instance.UnsetBannerError(); }, httpStatusCode => 
            { ErrorManager.Instance.HandleHTTPError(httpStatusCode); });        
        }
    }
}
