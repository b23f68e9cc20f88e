/*
 * Carries feed data: a generic event argument holds a list of items and an integer saying where
 * they came from, and GameFeedItem groups a game with its featured rank and link, play count,
 * bookmark time and popularity count.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using Newtonsoft.Json;

namespace ACE.Core
{
    public class DataAvailableEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Codes stored in Source; these three are the only ones declared here.
        /// </summary>
        public const int SourceServer = 0;
        public const int SourceFlashAuto = 1;
        public const int SourceFlashManual = 2;

        public List<T> DataItems { set; get; }

        public int Source { get; set; }

        public DataAvailableEventArgs()
        {
            // New arguments count as coming from the server until Source is set to another code.
            this.Source = DataAvailableEventArgs<T>.SourceServer;
        }
    }

    public class BookmarkInfo
    {
        public DateTime Timestamp { set; get; }
    }

    public class FeaturedInfo
    {
        public string LandingURL { set; get; }

        public int Rank { set; get; }
    }

    public class PopularInfo
    {
        public DateTime Timestamp { set; get; }

        public int Count { set; get; }
    }

    public class PlayInfo
    {
        public DateTime Timestamp { set; get; }

        public int Count { set; get; }
    }

    public class GameFeedItem
    {
        public GameObject Game { get; set; }

        public FeaturedInfo Featured { get; set; }

        public PlayInfo Plays { get; set; }

        public BookmarkInfo Bookmark { get; set; }

        public PopularInfo Popular { get; set; }
    }
}
