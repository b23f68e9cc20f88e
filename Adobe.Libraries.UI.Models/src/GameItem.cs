/*
 * Models one game for the UI and keeps two display ranks, featured and popular, which switch to a
 * fixed demoted value while the user has played or bookmarked the game. SetFeatured and SetPopular
 * record the server's rank and choose the starting display rank. SetPlayClient and
 * SetBookmarkClient later update the play and bookmark state and re-run the demotion through
 * UpdateFeaturedRank and UpdatePopularRank. Rating, rating count, comment count, screenshot,
 * bookmark and played state raise change notifications.
 */
using System;
using System.Windows.Media.Imaging;

namespace Adobe.Libraries.UI.Models
{
    public class GameItem : BaseModel
    {
        /// <summary>
        /// Only the id is required; the screenshot, icon and publisher icon addresses stay null
        /// until they are assigned.
        /// </summary>
        public GameItem(string gameId)
        {
            Id = gameId;
            IsDummyScreenshot = false;
            PublisherName = null;
            NumRatingCount = 0;
            PlayCount = 0;
            IsBookmarked = false;
            IsFeatured = false;
            IsPopular = false;
            IsNew = false;
            IsDummyScreenshot = false;
        }

        /// <summary>
        /// Addresses are copied through their setters, so they are normalised again and
        /// ScreenshotUrl recomputes IsDummyScreenshot. bookmarkedOn re-derives IsBookmarked. Cached
        /// bitmaps and commentsLoadTimeStamp are not copied.
        /// </summary>
        public GameItem(GameItem game)
        {
            Id = game.Id;
            Genre = game.Genre;
            Title = game.Title;
            LongTitle = game.LongTitle;
            Description = game.Description;
            AverageRating = game.AverageRating;
            NumRatingCount = game.NumRatingCount;
            CommentCount = game.CommentCount;
            Url = game.Url;
            PublisherName = game.PublisherName;
            PublisherUrl = game.PublisherUrl;
            PublisherDescription = game.PublisherDescription;
            IsDummyScreenshot = game.IsDummyScreenshot;
            IsNew = game.IsNew;
            IsFeatured = game.IsFeatured;
            FeaturedRank = game.FeaturedRank;
            FeaturedServerRank = game.FeaturedServerRank;
            LandingURL = game.LandingURL;
            IsPopular = game.IsPopular;
            PopularRank = game.PopularRank;
            PopularUserCount = game.PopularUserCount;
            PlayCount = game.PlayCount;
            LastPlay = game.LastPlay;
            bookmarkedOn = game.bookmarkedOn;
            ScreenshotUrl = game.ScreenshotUrl;
            PublisherIconUrl = game.PublisherIconUrl;
            IconUrl = game.IconUrl;
            NumActivity = game.NumActivity;
            IsVisibleInFriendGames = game.IsVisibleInFriendGames;
        }

        public string Id { get; set; }

        public string Genre { get; set; }
        public string Title { get; set; }
        public string LongTitle { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public string PublisherName { get; set; }
        public string PublisherUrl { get; set; }
        public string PublisherDescription { get; set; }

        public bool IsDummyScreenshot { get; set; }
        public bool IsNew { get; set; }
        
        private double _averageRating;
        public double AverageRating
        {
            get { return _averageRating; }
            set
            {
                _averageRating = value;
                Notify("AverageRating");
            }
        }

        private int _numRatingCount;
        public int NumRatingCount
        {
            get { return _numRatingCount; }
            set
            {
                _numRatingCount = value;
                Notify("NumRatingCount");
            }
        }

        private int _commentCount;
        public int CommentCount
        {
            get { return _commentCount; }
            set
            {
                _commentCount = value;
                Notify("CommentCount");
            }
        }

        /// <summary>
        /// Derived from PlayCount, so a count of zero or below reads as not played.
        /// </summary>
        public bool IsPlayed { get { return PlayCount > 0; } }

        public bool IsBookmarked { get; set; }
        public int NumActivity { get; set; }
        public DateTime commentsLoadTimeStamp { get; set; }

        public bool IsVisibleInFriendGames { get; set; }

        /// <summary>
        /// Featured and popular state is set only by SetFeatured, SetPopular or the copy
        /// constructor, and nothing here sets it back to false.
        /// </summary>
        public bool IsFeatured { get; private set; }
        public int FeaturedRank { get; private set; }
        public int FeaturedServerRank { get; private set; }
        public string LandingURL { get; private set; }

        public bool IsPopular { get; private set; }
        public int PopularRank { get; private set; }
        public int PopularUserCount { get; private set; }

        public int PlayCount { get; set; }
        public DateTime LastPlay { get; private set; }
        
        private DateTime _bookmarkedOn;
        public DateTime bookmarkedOn
        {
            get { return _bookmarkedOn; }
            private set
            {
                _bookmarkedOn = value;
                // Example: a time later than Constants.EPOCH makes IsBookmarked true, and EPOCH
                // itself or any earlier time makes it false.
                IsBookmarked = value.CompareTo(Constants.EPOCH) > 0;
                Notify("IsBookmarked");
            }
        }

        /// <summary>
        /// This is the rank a featured game gets once played or bookmarked. _demotedPopularRank
        /// plays the same role for popular ranks and has no initializer, so it is zero.
        /// </summary>
        private int _demotedFeaturedRank = 100000;
        private int _demotedPopularRank;

        private string _screenshotUrl;
        private string _iconUrl;
        private string _publisherIconUrl;
        private BitmapImage _publisherIcon;

        public string ScreenshotUrl
        {
            get { return _screenshotUrl; }
            set
            {
                // Empty, null and "None" all become "", which marks the screenshot as a dummy.
                _screenshotUrl = string.IsNullOrEmpty(value) || value == "None" ? "" : value; 
                IsDummyScreenshot = _screenshotUrl == "";

                try
                {
                    // Only checks that the raw value parses as an absolute address; on failure the
                    // screenshot is marked as a dummy. A null value throws too, which the catch
                    // also absorbs.
                    new Uri(value, UriKind.Absolute);
                }
                catch (Exception) { IsDummyScreenshot = true; }
                 
                
                // Both notifications are raised on every assignment, even when the value is
                // unchanged.
                Notify("ScreenshotUrl");
                Notify("IsDummyScreenshot");
            }
        }

        public string IconUrl
        {
            get { return _iconUrl; }
            set
            {
                // Same normalisation as ScreenshotUrl, but without the dummy flag or any
                // notification.
                _iconUrl = string.IsNullOrEmpty(value) || value == "None" ? "" : value;
            }
        }

        public string PublisherIconUrl
        {
            get { return _publisherIconUrl; }
            set
            {
                // An empty, null or "None" value is ignored and the previous address is kept, so
                // this field can stay null. Changing the address does not clear a cached
                // PublisherIcon.
                if (!string.IsNullOrEmpty(value) && value != "None")
                {
                    _publisherIconUrl = string.IsNullOrEmpty(value) || value == "None" ? "" : value;
                }
            }
        }

        public BitmapImage PublisherIcon
        {
            get 
            {
                // Loads once and caches the result. With no address it returns null unless a
                // bitmap was assigned through the setter, and a failed load is tried again on the
                // next read.
                if (_publisherIcon == null && _publisherIconUrl != null)
                {
                    try
                    {
                        var uri = new Uri(_publisherIconUrl, UriKind.Absolute);
                        _publisherIcon = UncachedImage.Load(uri);
                    }
                    catch (Exception)
                    { }
                }
                return _publisherIcon;
            }
            set
            {
                _publisherIcon = value;
            }
        }

        public void SetFeatured(int rank, string landingURL)
        {
            // Calling again overwrites the server rank and landing URL and checks the demotion
            // again.
            this.IsFeatured = true;
            this.FeaturedServerRank = rank;
            // Example: server rank 3, PlayCount 2 gives FeaturedRank 100000; so does a bookmark.
            this.FeaturedRank = this.IsPlayed || this.IsBookmarked ? _demotedFeaturedRank : this.FeaturedServerRank;
            this.LandingURL = landingURL;
        }

        /// <summary>
        /// A game that was never featured keeps its FeaturedRank, so play or bookmark updates
        /// cannot give it a rank.
        /// </summary>
        private void UpdateFeaturedRank(Boolean demote)
        {
            if (this.IsFeatured)
            {
                this.FeaturedRank = demote ? _demotedFeaturedRank : this.FeaturedServerRank;
            }
        }

        /// <summary>
        /// The user count serves as the rank; a played or bookmarked game gets _demotedPopularRank
        /// instead.
        /// </summary>
        public void SetPopular(int rank)
        {
            this.IsPopular = true;
            this.PopularUserCount = rank;
            // Example: 250 users on an unplayed, unbookmarked game give PopularRank 250; once the
            // game is played, PopularRank becomes zero.
            this.PopularRank = this.IsPlayed || this.IsBookmarked ? _demotedPopularRank : this.PopularUserCount;
        }

        private void UpdatePopularRank(Boolean demote)
        {
            if (this.IsPopular)
            {
                this.PopularRank = demote ? _demotedPopularRank : this.PopularUserCount;
            }                                                                                                                     
        }

        /// <summary>
        /// A changed count demotes while the game is played or bookmarked and restores the server
        /// ranks otherwise; an equal count changes no rank, yet LastPlay is still updated.
        /// </summary>
        public void SetPlayClient(DateTime ts, int count)
        {
            if (PlayCount != count)
            {
                PlayCount = count;
                // Example: a count going from 1 to 0 on an unbookmarked game gives demote false,
                // so FeaturedRank goes back to FeaturedServerRank.
                bool demote = this.IsPlayed || this.IsBookmarked;
                this.UpdateFeaturedRank(demote);
                this.UpdatePopularRank(demote);
                this.Notify("IsPlayed");
            }
            this.LastPlay = ts;
        }

        /// <summary>
        /// A time after EPOCH demotes, and EPOCH or earlier restores the server ranks unless the
        /// game is played.
        /// </summary>
        public void SetBookmarkClient(DateTime ts)
        {
            // The bookmarkedOn setter must run first so that demote reads the new IsBookmarked,
            // not the old one.
            this.bookmarkedOn = ts;
            bool demote = this.IsBookmarked || this.IsPlayed;
            this.UpdateFeaturedRank(demote);
            this.UpdatePopularRank(demote);
        }

        public override int GetHashCode()
        {
            // Only Id is hashed, so a null Id throws here, and Id should not change while the item
            // is in a hashed collection.
            return Id.GetHashCode();
        }
    }
}
