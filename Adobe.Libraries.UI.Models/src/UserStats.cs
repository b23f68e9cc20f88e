/*
 * Holds a user's activity counters and badge list. Reset zeroes the four counters but leaves
 * UserBadges unchanged.
 */
using System.Collections.Generic;

namespace Adobe.Libraries.UI.Models
{
    public class UserStats
    {
        public int NumPlayed { get; set; }
        public int NumRecommended { get; set; }
        public int NumReviewed { get; set; }
        public int NumBookmarked { get; set; }
        public List<BadgeInfoItem> UserBadges = new List<BadgeInfoItem>();

        public void Reset()
        {
            NumBookmarked = 0;
            NumPlayed = 0;
            NumRecommended = 0;
            NumReviewed = 0;
        }
    }
}
