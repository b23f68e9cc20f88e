/*
 * Describes a badge or other award entry and turns its image address into a bitmap on first read.
 * BadgeImageIcon caches the loaded bitmap. An empty, null or "None" address leaves the icon null,
 * and so does any failure while parsing or loading. A failed load is tried again on the next read,
 * because the cache stays empty.
 */
using System;
using System.Windows.Media.Imaging;

namespace Adobe.Libraries.UI.Models
{
    public class BadgeInfoItem
    {
        public string BadgeName { get; set; }
        public int BadgeLevel { get; set; }
        public string BadgeImageUrl { get; set; }
        public string BadgeDescription { get; set; }
        public string Id { get; set; }
        public bool IsBadge { get; set; }

        private BitmapImage _badgeImageIcon;
        public BitmapImage BadgeImageIcon
        {
            get
            {
                // The cache is never cleared, so changing BadgeImageUrl after a successful load
                // does not change the icon.
                if( _badgeImageIcon == null && string.IsNullOrEmpty(BadgeImageUrl) == false && BadgeImageUrl != "None" )
                {
                    try
                    {
                        var uri = new Uri(BadgeImageUrl);
                        _badgeImageIcon = UncachedImage.Load(uri);
                    }
                    catch(Exception)
                    {}
                }
                return _badgeImageIcon;
            }
        }
        

        /// <summary>
        /// Every argument is optional, so new BadgeInfoItem() gives empty strings, level 0 and
        /// IsBadge true.
        /// </summary>
        public BadgeInfoItem(string badgeName = "", string badgeImageUrl = "", string badgeDescription = "", int badgeLevel = 0, bool isBadge = true)
        {
            BadgeName = badgeName;
            BadgeLevel = badgeLevel;
            BadgeImageUrl = badgeImageUrl;
            IsBadge = isBadge;
            BadgeDescription = badgeDescription;
        } 
    }
}
