/*
 * Holds a user's profile as plain properties, with no change notifications. Setting Name also
 * derives FirstName. Setting IconURL turns blank or "None" into a default address and drops the
 * cached bitmap, which Icon then rebuilds lazily from the current address.
 */
using System;
using System.Windows.Media.Imaging;

namespace Adobe.Libraries.UI.Models
{
    /// <summary>
    /// Profile of the signed-in user.
    /// </summary>
    public class UserItem
    {
        private static string _defaultImageUrl = "http://cdn.example/default/user.png"; 
        private string _name;
        private string _iconURl;
        private BitmapImage _icon;

        /// <summary>
        /// Id starts as "" here, but Reset sets it to null. Name = null runs the setter, so
        /// FirstName is null too.
        /// </summary>
        public UserItem()
        {
            Id = "";
            Name = null;
            Email = null;
            Age = 0;
            Country = null;
            IconURL = "";
            Status = "Newbie gamer";
        }

        public string Id { get; set; }
        public string Name { 
            get {
                return _name;
            }
            set{
                _name = value;
                // FirstName is everything before the last space: "Ann Marie Lee" gives "Ann
                // Marie"; a single word is used whole.
                if (Name == null)
                {
                    FirstName = null;
                } else 
                {
                    int pos = Name.LastIndexOf(' ');
                    if (pos == -1)
                    {
                        FirstName = Name;
                    } else
                    {
                        FirstName = Name.Substring(0, pos);
                    }
                }
            }
        }
        /// <summary>
        /// It has a public setter, but each Name assignment overwrites whatever was set here.
        /// </summary>
        public string FirstName { get; set; }    
        public string Email { get; set; }
        public int Age { get; set; }
        public string Country { get; set; }
        public string Status { get; set; }

        public string IconURL
        {
            get
            {
                return _iconURl;
            }
            set
            {
                _iconURl = string.IsNullOrEmpty(value) || value == "None" ? _defaultImageUrl : value;
                // Clearing the cached bitmap makes the next Icon read load the new address instead
                // of returning the old image.
                _icon = null;
            }
        }

        public BitmapImage Icon
        {
            get
            {
                // Cached after the first read until the IconURL setter (Reset included) clears it.
                if (_icon == null)
                {
                    Uri uri;
                    try
                    {
                        // After construction the setter never leaves _iconURl null, so only a
                        // relative or malformed address fails here, and it falls back to the
                        // default.
                        uri = new Uri(_iconURl, UriKind.Absolute);
                    }
                    catch (UriFormatException)
                    {
                        uri = new Uri(_defaultImageUrl, UriKind.Absolute);
                    }
                    _icon = UncachedImage.Load(uri);
                }
                return _icon;
            }
        }

        public void Reset()
        {
            Id = null;
            Name = null;
            Email = null;
            Age = 0;
            Country = null;
            // Status becomes null here, not the starting text the constructor sets.
            Status = null;
            // Through the setter this restores the default avatar address.
            IconURL = "";
        }
    }
}
