/*
 * Holds one user review of a game, with its text, rating, time and author, and a bitmap of the
 * author's icon. IconURL replaces an empty, null or "None" value with a built-in default address
 * and clears the cached icon, so the next read of Icon loads from the new address. A relative or
 * malformed address falls back to the default picture.
 */
using System;
using System.Windows.Media.Imaging;

namespace Adobe.Libraries.UI.Models
{
    public class GameReview
    {
        private static string _defaultImageUrl = "http://cdn.example/default/user.png"; 
        
        /// <summary>
        /// iconURL goes through the setter, so a review built without an icon still points at the
        /// default picture.
        /// </summary>
        public GameReview(string id = null, string text = null, float rating = 0, DateTime timestamp = default(DateTime), string userName = null, string iconURL = null)
        {
            Id = id;
            Timestamp = timestamp;
            Text = text;
            Rating = rating;
            IconURL = iconURL;
            UserName = userName;
        }

        /// <summary>
        /// The copy goes through the IconURL setter, so it starts without a cached icon and loads
        /// its own on first read.
        /// </summary>
        public GameReview(GameReview gameReview)
        {
            Id = gameReview.Id;
            Timestamp = gameReview.Timestamp;
            Text = gameReview.Text;
            Rating = gameReview.Rating;
            IconURL = gameReview.IconURL;
            UserName = gameReview.UserName;
        }

        public string UserName { get; set; }
        public string Id { get; set; }
        public DateTime Timestamp { get; set; }
        public string Text { get; set; }
        public float Rating { get; set; }

        private string _iconURl = null;
        public string IconURL
        {
            get
            {
                return _iconURl;
            }
            set
            {
                _iconURl = string.IsNullOrEmpty(value) || value == "None" ? _defaultImageUrl : value;
                _icon = null;
            }
        }

        private BitmapImage _icon = null;
        public BitmapImage Icon
        {
            get
            {
                if (_icon == null)
                {
                    Uri uri;
                    try
                    {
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
    }
}
