/*
 * Represents one game for the signed-in user: server data and stats, lazily built images, and the
 * user's play, bookmark, rating and review state. Actions such as SetPlay, SetBookmark, SetRating
 * and SetReview start a web task and update local state only in its success callback, while each
 * failure goes to the error manager. The client-side setters (SetPlayClient, SetBookmarkClient)
 * recompute the featured and popular ranks, so a game the user has played or bookmarked can be
 * pushed down the featured list. Load must run before the user's rating, review, stats and review
 * feed are filled in; Unload undoes it so a later Load can run again.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using ACE.Core;
using ACE.Core.webapis.interfaces;
using ACE.Core.webapis.apis;
using Newtonsoft.Json;
using ACE.Core.webapis.apis.Comments;
using ACE.Core.webapis.apis.User;
using ACE.Core.webapis.apis.Games;

namespace ACE.ViewModels
{
    /*
     * A Game that is in a Playground with user-specific information
     */
    public class GameItem : DistinctItem, INotifyPropertyChanged
    {
        // Property changed event handler
        public event PropertyChangedEventHandler PropertyChanged;

        // Default icon and screen shot urls
        string _defaultIconUrl = "http://cdn.example/default/game.png";
        /// <summary>
        /// Fallback used by ScreenshotUrl when given an empty or invalid value; comparing against
        /// it is what sets the dummy-screenshot flag.
        /// </summary>
        string _defaultScreenShotUrl = "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/background1.jpg";

        // Ranks used when a game is demoted
        int _demotedFeaturedRank = 100000;
        int _demotedPopularRank;

        #region DATA MEMBERS

        // Internal private data

        GameReview _myReview = new GameReview(null, null, 0, Constants.EPOCH, null);
        /// <summary>
        /// Last review state confirmed by the server, kept apart from _myReview so edits can be
        /// rolled back by ResetReview or after a failed edit.
        /// </summary>
        GameReview _savedReview = new GameReview(null, null, 0, Constants.EPOCH, null);
        string pname;
        Uri _publisherIconUri;
        BitmapImage _publisherIcon;

        Uri _imageUri;
        BitmapImage _image;

        Uri _screenshotUrl;
        BitmapImage _screenshotIcon;
        /// <summary>
        /// True when the screenshot URL is the fallback, whether it was chosen for an empty value
        /// or after a parse failure.
        /// </summary>
        bool _isDummyScreenshot;

        /// <summary>
        /// Created on the first Load and then kept, so later Loads restart the same collection's
        /// feed instead of building a new one.
        /// </summary>
        GameReviewCollection _reviews;

        // Stats member variables
        int _minRatingCount;
        int _maxRatingCount;
        int _numRatingCount;

        // Play stat member variables
        int _playCount;

        // Bookmark stats
        DateTime _bookmarkedOn;

        // Ratings
        public float _myRating;

        #endregion

        /// <summary>
        /// Reviews is set through its property, which raises PropertyChanged; no one can be
        /// subscribed yet, so this only fixes the starting value.
        /// </summary>
        public GameItem(string gameId)
        {
            Reviews = null;
            Id = gameId;
            // The handler is attached to the one _myReview instance for the item's life, which is
            // why the MyReview setter and every other path copy values into it with Update instead
            // of replacing it.
            _myReview.PropertyChanged += new PropertyChangedEventHandler(MyReview_PropertyChanged);
        }

        private void MyReview_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only this notification is forwarded, and it is raised again under the name
            // IsReviewed, because IsReviewed is computed from MyReview.Id and has no setter of its
            // own.
            if (e.PropertyName == "ReviewUpdated")
            {
                OnPropertyChanged("IsReviewed");
            }
        }

        #region PUBLIC PROPERTIES

        // Unique id for server
        public string Id { get; set; }

        // Genre of the game
        public string Genre { get; set; }

        // Ui description
        public string Title { get; set; }
        public string LongTitle { get; set; }
        public string Description { get; set; }

        // Server-stored stats
        public double AverageRating { get; set; }
        public int CommentCount { get; set; }

        // URL that can be opened via a browser
        public string Url { get; set; }

        public string PublisherName
        {
            get { return pname; }
            set 
            {
                pname = value;
            }
        }
        public string PublisherUrl { get; set; }
        public string PublisherDescription { get; set; }
        public BitmapImage PublisherIcon
        {
            get
            {
                // Lazy loading logic
                if (_publisherIcon == null && _publisherIconUri != null)
                {
                    // Built on first read and cached in the field; Unload clears the field so the
                    // next read builds a new image from the same URI.
                    _publisherIcon = new BitmapImage(_publisherIconUri);
                    _publisherIcon.CacheOption = BitmapCacheOption.None;
                    _publisherIcon.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                }

                return _publisherIcon;
            }
        }

        public string PublisherIconUrl
        {
            get 
            {
                // Returns null until a valid absolute URL has been assigned.
                if (_publisherIconUri != null)
                {
                    return _publisherIconUri.AbsoluteUri;
                }

                return null;
            }                
            set
            {
                // An empty, relative or malformed value is ignored, leaving any earlier URI in
                // place; unlike IconUrl there is no default publisher icon.
                if (!String.IsNullOrEmpty(value))
                {
                    try
                    {
                        _publisherIconUri = new Uri(value, UriKind.Absolute);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public BitmapImage Icon
        {
            get
            {
                // Lazy loading logic
                if (_image == null)
                {
                    // Built once and cached; Unload does not clear this field, so the game icon
                    // survives an unload.
                    _image = new BitmapImage(_imageUri);
                    _image.CacheOption = BitmapCacheOption.None;
                    _image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                }

                return _image;
            }
        }
        public string IconUrl
        {
            get { return _imageUri.AbsoluteUri; }
            set
            {
                // Both an empty value and one that fails to parse as an absolute URI end up as the
                // default icon.
                string uriString = (String.IsNullOrEmpty(value)) ? _defaultIconUrl : value;
                try
                {
                    _imageUri = new Uri(uriString, UriKind.Absolute);
                }
                catch (Exception)
                {
                    // Use Default Icon instead.
                    _imageUri = new Uri(_defaultIconUrl, UriKind.Absolute);
                }
            }
        }

        public BitmapImage ScreenshotIcon
        {
            get
            {
                // Lazy loading logic
                if (_screenshotIcon == null)
                {
                    // Built on first read from whatever ScreenshotUrl last stored; cleared by
                    // Unload.
                    _screenshotIcon = new BitmapImage(_screenshotUrl);
                    _screenshotIcon.CacheOption = BitmapCacheOption.None;
                    _screenshotIcon.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                }

                return _screenshotIcon;
            }
        }

        public string ScreenshotUrl
        {
            get { return _screenshotUrl.AbsoluteUri; }
            set
            {
                string uriString = (String.IsNullOrEmpty(value)) ? _defaultScreenShotUrl : value;
                try
                {
                    // The flag is set only after the URI parses, so a bad value falls to the
                    // catch, which stores the default and sets the flag to true.
                    _screenshotUrl = new Uri(uriString, UriKind.Absolute);

                    // Flag dummy screenshot by comparing to the default screenshot url
                    _isDummyScreenshot = (uriString == _defaultScreenShotUrl);
                }
                catch (Exception)
                {
                    // Load the default value
                    _screenshotUrl = new Uri(_defaultScreenShotUrl, UriKind.Absolute);
                    _isDummyScreenshot = true;
                }
            }
        }

        public bool IsDummyScreenshot
        {
            get { return _isDummyScreenshot; }
        }

        public GameReviewCollection Reviews
        {
            get { return _reviews; }
            private set
            {
                _reviews = value;
                // Raised so bindings pick up the collection that Load creates.
                OnPropertyChanged("Reviews");
            }
        }

        #endregion

        #region Stats & Ranking Functionality

        public int MinRatingCount
        {
            get { return _minRatingCount; }
            set
            {
                // A count of zero is stored as 1 and always raises both notifications, even when
                // the stored value is already 1.
                if (value == 0)
                {
                    _minRatingCount = 1;

                    // RatingRangeString is derived from this value, so its binding must be told to
                    // refresh as well.
                    OnPropertyChanged("MinRatingCount");
                    OnPropertyChanged("RatingRangeString");
                }
                else if (value != _minRatingCount)
                {
                    _minRatingCount = value;

                    OnPropertyChanged("MinRatingCount");
                    OnPropertyChanged("RatingRangeString"); 
                }
            }
        }

        public int MaxRatingCount
        {
            get { return _maxRatingCount; }
            set
            {
                if (value != _maxRatingCount)
                {
                    // A value of 100 is stored as 99; any other changed value is stored as is.
                    if (value == 100)
                    {
                        _maxRatingCount = 99;
                    }
                    else
                    {
                        _maxRatingCount = value;
                    }

                    OnPropertyChanged("MaxRatingCount");
                    OnPropertyChanged("RatingRangeString");
                }
            }
        }

        public int NumRatingCount
        {
            get { return _numRatingCount; }
            set
            {
                // Always raises RatingRangeString, but never its own name.
                _numRatingCount = value;
                OnPropertyChanged("RatingRangeString");
            }
        }

        public string RatingRangeString
        {
            get
            {
                // An average of zero means no ratings yet and wins over every count. Otherwise
                // MinRatingCount chooses a bucket by lower bound: for example 730 falls in 500 to
                // 999 and yields "500+ " followed by the ratings keyword, while a count stored as
                // 1 yields "< 50 ".
                if (AverageRating == 0)
                {
                    return Adobe.Libraries.UI.Localization.Strings.GameItemNotYetRated;
                }
                else if (MinRatingCount < 50)
                {
                    return string.Format("< {0} {1} ", 50, Adobe.Libraries.UI.Localization.Strings.RatingsKeyword);
                }
                else if (MinRatingCount >= 50 && MinRatingCount < 100)
                {
                    return string.Format("{0}+ {1} ", 50, Adobe.Libraries.UI.Localization.Strings.RatingsKeyword);
                }
                else if (MinRatingCount >= 100 && MinRatingCount < 200)
                {
                    return string.Format("{0}+ {1} ", 100, Adobe.Libraries.UI.Localization.Strings.RatingsKeyword);
                }
                else if (MinRatingCount >= 200 && MinRatingCount < 500)
                {
                    return string.Format("{0}+ {1} ", 200, Adobe.Libraries.UI.Localization.Strings.RatingsKeyword);
                }
                else if (MinRatingCount >= 500 && MinRatingCount < 1000)
                {
                    return string.Format("{0}+ {1} ", 500, Adobe.Libraries.UI.Localization.Strings.RatingsKeyword);
                }
                else if (MinRatingCount >= 1000 && MinRatingCount < 2000)
                {
                    return string.Format("{0}+ {1} ", 1000, Adobe.Libraries.UI.Localization.Strings.RatingsKeyword);
                }
                else if (MinRatingCount >= 2000 && MinRatingCount < 5000)
                {
                    return string.Format("{0}+ {1} ", 2000, Adobe.Libraries.UI.Localization.Strings.RatingsKeyword);
                }
                else if (MinRatingCount >= 5000 && MinRatingCount < 10000)
                {
                    return string.Format("{0}+ {1} ", 5000, Adobe.Libraries.UI.Localization.Strings.RatingsKeyword);
                }
                else
                {
                    return string.Format("{0}+ {1}", 10000, Adobe.Libraries.UI.Localization.Strings.RatingsKeyword);
                }
            }
        }

        // Hash code based on the game id
        public override int GetHashCode()
        {
            // Equal ids give equal hash codes, so two GameItem objects for the same game land in
            // the same bucket of a hash-based collection.
            return (this.Id.GetHashCode());
        }

        // Featured
        public bool IsFeatured { get; private set; }
        public int FeaturedRank { get; private set; }
        public int FeaturedServerRank { get; private set; }
        public string LandingURL { get; private set; }

        /// <summary>
        /// The rank the server sent is kept in FeaturedServerRank so it can be restored; the shown
        /// rank is the demoted constant when the game already has plays at the time of the call.
        /// </summary>
        public void SetFeatured(int rank, string landingURL)
        {
            IsFeatured = true; 
            FeaturedServerRank = rank;
            FeaturedRank = IsPlayed ? _demotedFeaturedRank : FeaturedServerRank;
            LandingURL = landingURL;
        }

        /// <summary>
        /// FeaturedServerRank is left as it was; only the flag and the shown rank are reset.
        /// </summary>
        public void UnsetFeatured()
        {
            IsFeatured = false;
            FeaturedRank = 0;
        }

        /// <summary>
        /// Has no effect on games that are not featured. Called by SetPlayClient and
        /// SetBookmarkClient, each of which decides demote on its own, so the latest of those calls
        /// sets the rank.
        /// </summary>
        public void UpdateFeaturedRank(bool demote)
        {
            if (IsFeatured)
            {
                FeaturedRank = demote ? _demotedFeaturedRank : FeaturedServerRank;
            }
        }

        // Popular
        public bool IsPopular { get; private set; }
        public int PopularRank { get; private set; }
        public int PopularUserCount { get; private set; }
        /// <summary>
        /// The value passed in is stored as PopularUserCount and used directly as the rank unless
        /// the game is already played, in which case the demoted popular rank is used.
        /// </summary>
        public void SetPopular(int rank)
        {
            IsPopular = true;
            PopularUserCount = rank;
            PopularRank = IsPlayed ? _demotedPopularRank : PopularUserCount;
        }

        public void UnsetPopular()
        {
            IsPopular = false;
            PopularRank = 0;
        }

        /// <summary>
        /// Same rule as UpdateFeaturedRank: only popular games change, and demote false restores
        /// the stored user count as the rank.
        /// </summary>
        public void UpdatePopularRank(bool demote)
        {
            if (IsPopular)
            {
                PopularRank = demote ? _demotedPopularRank : PopularUserCount;
            }
        }
        #endregion

        #region Play Functionality
        public int PlayCount
        {
            get { return _playCount; }
            private set
            {
                _playCount = value;
                OnPropertyChanged("PlayCount");
            }
        }

        public DateTime LastPlay { get; private set; }
        /// <summary>
        /// Derived from the play count alone, so resetting the count to 0 also makes the game
        /// unplayed.
        /// </summary>
        public bool IsPlayed { get { return _playCount > 0; } }

        // Update the play state on the client
        public void SetPlayClient(DateTime ts, int count)
        {
            // Both flags are computed before PlayCount is assigned. Going from 2 plays to 3 gives
            // demote true; going from 3 to 0, as RemoveGame does, gives demote false and restores
            // the server ranks.
            bool playCountChanged =  _playCount != count;
            bool demote = count > _playCount;
            if (playCountChanged)
            {
                PlayCount = count;
                UpdateFeaturedRank(demote);
                UpdatePopularRank(demote);
            }

            DateTime prev = LastPlay;
            LastPlay = ts;
            DateTime current = LastPlay;
            // LastPlay is always stored, but the change is announced only when the new time
            // differs and is later than EPOCH, so a reset to EPOCH updates the value without a
            // notification.
            if (current.CompareTo(prev) != 0)
            {
                if (LastPlay.CompareTo(Constants.EPOCH) > 0)
                {
                    OnPropertyChanged("LastPlay");
                }
            }
        }

        // Update the database
        public void SetPlay()
        {
            // RESTful API to set that the user played the game
            UserSetPlayedFromConnexionsTask upadtePlayedTask = new UserSetPlayedFromConnexionsTask(SessionManager.Instance.Token, User.Instance.Info.Id, this.Id);
            // Runs later, when the server answers. The local count, the recents list and the
            // shuffle mark are updated only when the server returns a play record.
            upadtePlayedTask.Execute(play =>
            {
                ErrorManager.Instance.UnsetBannerError();
                if (play != null)
                {
                    // Uses the server's timestamp and count rather than incrementing locally, so
                    // the client matches the server total.
                    SetPlayClient(play.Timestamp, play.Count);

                    // Add this game to the Recents list
                    ApplicationManager.Instance.UserPanel.AddGame(this);

                    // Mark for current genre for shuffling
                    ApplicationManager.Instance.DiscoverPanel.GetCurrentGenreCollection().MarkForShuffle(this);
                }
            },
            httpStatusCode =>
            {
                ErrorManager.Instance.HandleHTTPError(httpStatusCode);
            });
        }

        /// <summary>
        /// Reports an anonymous play to the server without touching any local play state, ranks or
        /// panels.
        /// </summary>
        public void SetPlayAnonymous()
        {
            GamesSetAnonymouslyPlayedTask gamesSetPlayedTask = new GamesSetAnonymouslyPlayedTask(this.Id);
            gamesSetPlayedTask.Execute(
                (param) =>
                {
                    ErrorManager.Instance.UnsetBannerError();
                },
                httpStatusCode =>
                {
                    ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                }
            );
        }

        public void RemoveGame()
        {
            // Only sends the delete request for games that have plays; otherwise nothing happens.
            if (this.IsPlayed)
            {
                // RESTful API to unset that the user played the game
                UserDeletePlayedGameTask deletePlayedTask = new UserDeletePlayedGameTask(SessionManager.Instance.Token, User.Instance.Info.Id, this.Id);
                // On success the play state is reset to EPOCH and 0, which undoes any play
                // demotion of the ranks, and the game is removed from the user panel.
                deletePlayedTask.Execute((param) =>
                {
                    ErrorManager.Instance.UnsetBannerError();

                    // Update UI state
                    SetPlayClient(Constants.EPOCH, 0);

                    // Remove the game from the host grid
                    ApplicationManager.Instance.UserPanel.RemoveGame(this);
                },
                httpStatusCode =>
                {
                    ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                });
            }
        }
        #endregion

        #region Bookmark Functionality
        /// <summary>
        /// A game counts as bookmarked when its bookmark time is later than EPOCH; Unbookmark sets
        /// it back to EPOCH.
        /// </summary>
        public bool IsBookmarked { get { return (_bookmarkedOn.CompareTo(Constants.EPOCH) > 0); } }
        public DateTime BookmarkedOn {  get { return _bookmarkedOn; } }

        public void SetBookmark()
        {
            // RESTful API to set that the user bookmarked the game
            UserSetBookmarkedGameTask gamesSetBookmarkedTask = new UserSetBookmarkedGameTask(SessionManager.Instance.Token, User.Instance.Info.Id, this.Id);
            // Local state and the pinned panel change only after the server confirms and returns a
            // bookmark record.
            gamesSetBookmarkedTask.Execute(bookmark =>
            {
                ErrorManager.Instance.UnsetBannerError();
                if (bookmark != null)
                {
                    SetBookmarkClient(bookmark.Timestamp);

                    // Add game to the Pinned list
                    ApplicationManager.Instance.PinnedPanel.PinGame(this);

                    // Mark for current genre for shuffling
                    ApplicationManager.Instance.DiscoverPanel.GetCurrentGenreCollection().MarkForShuffle(this);
                }
            },
            httpStatusCode =>
            {
                ErrorManager.Instance.HandleHTTPError(httpStatusCode);
            });
        }

        public void SetBookmarkClient(DateTime ts)
        {
            _bookmarkedOn = ts;
            // Bookmarking demotes and unbookmarking restores the server ranks, even when the game
            // is still played; the most recent call decides the rank.
            bool demote = ts.CompareTo(Constants.EPOCH) > 0; // Demote the rank if bookmarked
            UpdateFeaturedRank(demote);
            UpdatePopularRank(demote);

            OnPropertyChanged("IsBookmarked");  
        }

        public void Unbookmark()
        {
            // RESTful API to unset that the user bookmarked the game
            UserDeleteBookmarkedGameTask gamesDeleteBookmarkedTask = new UserDeleteBookmarkedGameTask(SessionManager.Instance.Token, User.Instance.Info.Id, this.Id);
            // On success the bookmark time is reset to EPOCH, which restores ranks, and the game
            // is removed from the pinned panel.
            gamesDeleteBookmarkedTask.Execute(
                (param) =>
                {
                    ErrorManager.Instance.UnsetBannerError();

                    // Update UI state
                    SetBookmarkClient(Constants.EPOCH);

                    // Remove the game from the host grid
                    ApplicationManager.Instance.PinnedPanel.UnPinGame(this);
                },
                httpStatusCode =>
                {
                    ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                }
            );
        }
        #endregion

        #region Ratings Functionality
        public float MyRating
        {
            get { return _myRating; }
            set
            {
                // A zero rating is ignored, so this setter can never clear a rating back to 0, and
                // a 0 from the server in Load leaves any earlier value.
                if (value != 0 && _myRating != value)
                {
                    _myRating = value;

                    OnPropertyChanged("MyRating");

                    // Update MyReview when we change MyRating so that when
                    // we save a review, the correct Rating in review is set
                    MyReview.Update(MyReview.Id, MyReview.Text, _myRating, MyReview.Timestamp, MyReview.Author);
                }
            }
        }

        /// <summary>
        /// The local rating changes only after the server accepts the new value; a failed request
        /// leaves MyRating unchanged.
        /// </summary>
        public void SetRating(float rating)
        {
            // Only update on a re-rating
            if (rating != MyRating)
            {
                // RESTful API to set this users's star rating
                UserSetGameRatingTask gamesUpdateRatingTask = new UserSetGameRatingTask(SessionManager.Instance.Token, User.Instance.Info.Id, this.Id, rating.ToString());
                gamesUpdateRatingTask.Execute((param) =>
                {
                    ErrorManager.Instance.UnsetBannerError();

                    // Update the user facing value
                    MyRating = rating;                        
                },
                httpStatusCode =>
                {
                    ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                });
            }
        }
        #endregion
        // ======================= //
        // == Reviews == //
        // ======================= //

        public bool IsReviewed
        {
            // A review counts as present once it has a server id; text alone is not enough.
            get { return (MyReview != null && MyReview.Id != null); }
        }

        public bool IsRated
        {
            // Zero is the unrated value, matching the MyRating setter, which never stores 0.
            get { return (MyRating != 0); }
        }

        /// <summary>
        /// Values are copied into the existing instance, so the PropertyChanged subscription made
        /// in the constructor keeps working.
        /// </summary>
        public GameReview MyReview
        {
            get { return _myReview; }
            set
            {
                // Only store reviews that the user has submitted
                if (User.Instance.Info.Id == value.Author.Id)
                {
                    _myReview.Update(value.Id, value.Text, value.Rating, value.Timestamp, value.Author);
                    OnPropertyChanged("MyReview");
                }
            }
        }

        /// <summary>
        /// Restores the last saved id, text and timestamp but keeps the current MyRating and sets
        /// the current user as author.
        /// </summary>
        public void ResetReview()
        {
            MyReview.Update(_savedReview.Id, _savedReview.Text, MyRating, _savedReview.Timestamp, User.Instance.Info);
        }

        /// <summary>
        /// A new comment is added only when neither the edited nor the saved review has an id; in
        /// every other case the saved id is edited.
        /// </summary>
        public void SetReview(string text)
        {
            // If this is a new review, submit to DB, otherwise update
            if (MyReview.Id == null && _savedReview.Id == null)
            {
                CommentsAddTask commentsAddTask = new CommentsAddTask(SessionManager.Instance.Token, User.Instance.Info.Id, this.Id, text);
                commentsAddTask.Execute(commentInfo =>
                {
                    ErrorManager.Instance.UnsetBannerError();

                    if (commentInfo != null)
                    {
                        // Both copies are set to the same server id and timestamp, so later calls
                        // take the edit path and ResetReview has nothing to undo.
                        MyReview.Update(commentInfo.Id, text, MyRating, commentInfo.Timestamp, User.Instance.Info);
                        _savedReview.Update(commentInfo.Id, text, MyRating, commentInfo.Timestamp, User.Instance.Info);
                        OnPropertyChanged("MyReview");
                    }
                },
                httpStatusCode =>
                {
                    ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                });
            }
            else
            {
                // The saved id is used, not MyReview.Id, so the comment the server already knows
                // is the one that gets edited.
                CommentsEditTask commentsEditTask = new CommentsEditTask(SessionManager.Instance.Token, User.Instance.Info.Id, _savedReview.Id, text);
                commentsEditTask.Execute(commentInfo =>
                {
                    ErrorManager.Instance.UnsetBannerError();

                    if (commentInfo != null)
                    {
                        MyReview.Update(commentInfo.Id, text, MyRating, commentInfo.Timestamp, User.Instance.Info);
                        _savedReview.Update(commentInfo.Id, text, MyRating, commentInfo.Timestamp, User.Instance.Info);
                    }
                },
                httpStatusCode =>
                {
                    ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                    // On failure the id, rating, timestamp and author go back to the saved review,
                    // while the text typed by the user is kept.
                    MyReview.Update(_savedReview.Id, text, _savedReview.Rating, _savedReview.Timestamp, _savedReview.Author);
                });
            }
        }

        public void DeleteReview()
        {
            // The delete uses MyReview's id; both copies are cleared only after the server
            // confirms, which puts IsReviewed back to false.
            CommentsDeleteTask commentsDeleteTask = new CommentsDeleteTask(SessionManager.Instance.Token, User.Instance.Info.Id, MyReview.Id);
            commentsDeleteTask.Execute(commentInfo =>
            {
                ErrorManager.Instance.UnsetBannerError();

                MyReview.Update(null, null, 0, Constants.EPOCH, null);
                _savedReview.Update(null, null, 0, Constants.EPOCH, null);
            },
            httpStatusCode =>
            {
                ErrorManager.Instance.HandleHTTPError(httpStatusCode);
            });
        }

        // ========================= //
        // == End Reviews == //
        // ========================= //

        #region Helpers

        // This flag is to prevent lazy loading of sliders ever occurring more than once per instance
        public bool IsLoaded { get; private set; }
        
        /// <summary>
        /// Requests run in parallel and finish in any order; each callback updates its own
        /// properties. Calling Load again before Unload returns at once.
        /// </summary>
        public void Load()
        {                    
            // Only allow loading a game item once
            if (IsLoaded)
            {
                return;
            }

            // Set before any request starts, so a second call while requests are still pending
            // does not send them again.
            IsLoaded = true;

            // Only retrieve the rating and review if the user is logged in and opens this slider
            UserItem current = User.Instance.Info;
            // Rating and review are fetched only for a signed-in user with an id; stats and the
            // review feed are fetched for everyone.
            if (current != null && current.Id != null)
            {
                // Retrieve the rating for the game for this logged in user
                UserGetGameRatingTask getRatingTask = new UserGetGameRatingTask(SessionManager.Instance.Token, User.Instance.Info.Id, this.Id);
                getRatingTask.Execute(
                    rating =>
                    {
                        ErrorManager.Instance.UnsetBannerError();
                        MyRating = rating;
                    },
                    httpStatusCode =>
                    {
                        ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                    });

                // Retrieve the review for the game for this logged in user
                UserGetGameCommentTask getCommentTask = new UserGetGameCommentTask(SessionManager.Instance.Token, User.Instance.Info.Id, this.Id);
                getCommentTask.Execute(
                    review =>
                    {
                        ErrorManager.Instance.UnsetBannerError();

                        if (review != null)
                        {
                            // Author is set to the current user rather than the value from the
                            // server, and the saved copy gets the same values so ResetReview and
                            // SetReview's choice between add and edit start from the server state.
                            MyReview.Update(review.Id, review.Text, review.Rating, review.Timestamp, User.Instance.Info);
                            _savedReview.Update(review.Id, review.Text, review.Rating, review.Timestamp, User.Instance.Info);
                        }
                    },
                    httpStatusCode =>
                    {
                        ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                    });
            }

            // Retrieve the stats for the game for this logged in user
            GamesGetStatsTask getStatsTask = new GamesGetStatsTask(SessionManager.Instance.Token, current != null ? current.Id : null, this.Id);
            getStatsTask.Execute(
                stats =>
                {
                    ErrorManager.Instance.UnsetBannerError();

                    if (stats != null)
                    {
                        // AverageRating has a plain setter, so its change must be raised here by
                        // hand; RatingRangeString is refreshed by the MinRatingCount and
                        // NumRatingCount setters that follow.
                        AverageRating = stats.AvgRating;
                        OnPropertyChanged("AverageRating");

                        // Goes through the setter, so a zero from the server becomes 1 and a 100
                        // for the max becomes 99.
                        MinRatingCount = stats.MinRating;
                        OnPropertyChanged("MinRatingCount");

                        MaxRatingCount = stats.MaxRating;
                        OnPropertyChanged("MaxRatingCount");

                        CommentCount = stats.CommentCount;
                        OnPropertyChanged("CommentCount");

                        NumRatingCount = stats.NumRatings;
                    }
                },
                httpStatusCode =>
                {
                    ErrorManager.Instance.HandleHTTPError(httpStatusCode);
                });

            // Load the reviews
            if (Reviews == null)
            {
                Reviews = new GameReviewCollection(this.Id);            
            }
            // Restarted on every Load, including when the collection already exists from an
            // earlier Load.
            Reviews.StartFeed();    // refresh reviews feed from the DB
        }

        public void Unload()
        {
            // Only allow unloading a game item once
            if (!IsLoaded)
            {
                return;
            }

            // Cleared first, so Load can run again after this.
            IsLoaded = false;

            // Only these two images are dropped; their getters rebuild them from the stored URIs
            // on the next read.
            _screenshotIcon = null;
            _publisherIcon = null;

            // Unload the reviews
            if (Reviews != null)
            {
                // The collection is stopped and emptied but kept, so the next Load reuses it and
                // restarts its feed.
                Reviews.StopFeed();
                Reviews.Clear();
            }
        }
        #endregion

        #region OnPropertyChanged members
        protected void OnPropertyChanged(String name)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null call.
            var ph = PropertyChanged;
            if (ph != null)
                ph(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
