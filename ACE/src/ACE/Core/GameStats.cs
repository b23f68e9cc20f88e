/*
 * Two plain data holders: rating figures and a comment count for a game, and per-user counters of
 * bookmarks, plays, comments and ratings.
 */
using System;

namespace ACE.Core
{
    public class GameStats
    {
        public Int32 MinRating { get; set; }
        public Int32 MaxRating { get; set; }
        public Int32 NumRatings { get; set; }
        /// <summary>
        /// Double, so a fractional average such as 3.5 is not truncated.
        /// </summary>
        public Double AvgRating { get; set; }
        public Int32 CommentCount { get; set; }
    }

    public class UserStatsItem
    {
        public Int32 Bookmarked { get; set; }
        public Int32 Played { get; set; }
        public Int32 Commented { get; set; }
        public Int32 Rated { get; set; }
    }
}
