/*
 * Models a friend entry with names, place, activity counters and a selection flag, and supplies a
 * bitmap of the friend's picture. ImageUrl replaces an empty, null or "None" value with a built-in
 * default address. Image loads from that address on first read and keeps the bitmap. IsSelected is
 * the only property that raises a change notification.
 */
using System;
using System.Windows.Media.Imaging;

namespace Adobe.Libraries.UI.Models
{
    public class FriendItem : BaseModel
    {
        /// <summary>
        /// This resource address is used whenever the given image address is missing or cannot be
        /// parsed as an absolute one.
        /// </summary>
        private static string _defaultImageUrl = "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/friend_image_small.png";
        private string _imageUrl;
        private BitmapImage _image;
        private bool _isSelected;

        public string Name { get; set; }
        public string FirstName { get; set; }
        public string FbId { get; set; }
        public string FbUserName { get; set; }

        public string ImageUrl {
            get { return _imageUrl; }
            set
            {
                // "None" is treated like a missing address, so after assignment through this
                // setter ImageUrl is never null or empty.
                _imageUrl = string.IsNullOrEmpty(value) || value == "None" ? _defaultImageUrl : value;
            }
        }

        public BitmapImage Image
        {
            get
            {
                // The bitmap is cached after the first read, and setting ImageUrl later does not
                // reload it, unlike GameReview.IconURL, which clears its cache.
                if (_image == null)
                {
                    Uri uri;
                    try
                    {
                        // A relative or malformed address, for example "photos/me.png", throws
                        // UriFormatException, and the default picture is loaded instead.
                        uri = new Uri(_imageUrl, UriKind.Absolute);
                    }
                    catch (UriFormatException)
                    {
                        uri = new Uri(_defaultImageUrl, UriKind.Absolute);
                    }
                    _image = UncachedImage.Load(uri);
                }
                return _image;
            }
        }

        public string City { get; set; }
        public string Country { get; set; }

        public bool IsPlayPanelUser { get; set; }
        public bool IsInvited { get; set; }

        public int NumPlayed { get; set; }
        public int NumCommented { get; set; }
        public int NumRated { get; set; }
        public int NumBookmarked { get; set; }

        public bool IsSelected {
            get { return _isSelected;  }
            set{
                _isSelected = value;
                Notify("IsSelected");
            }
        }

        /// <summary>
        /// Every argument is optional, and an empty i_imageUrl becomes the default picture address
        /// through the ImageUrl setter.
        /// </summary>
        public FriendItem(string i_name = "", string i_fbId = "", string i_fbUserName = "",
            string i_firstName = "", string i_imageUrl = "", string i_city = "", string i_country = "", 
            bool i_isPlayPanelUser = false)
        {
            Name = i_name;
            FbId = i_fbId;
            ImageUrl = i_imageUrl;
            FbUserName = i_fbUserName;
            FirstName = i_firstName;
            IsPlayPanelUser = i_isPlayPanelUser;
            City = i_city;
            Country = i_country;
            NumPlayed = 0;
            NumBookmarked = 0;
            NumRated = 0;
            NumCommented = 0;
            IsSelected = false;
            IsInvited = false;
        }
    }
}
