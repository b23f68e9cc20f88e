/*
 * Exercises GenreCollection's slot rules in discoverList using en-US keyword strings. GenreCleanup
 * empties only the featured and popular slots. AddNewTrendToDiscoverGameList replaces friend
 * activity older than a day with a trend, but leaves recent activity and featured items in place.
 */
using System.Globalization;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.UI.ViewModels;
using Xunit;

namespace ACE.Tests
{
    public class ViewModelRulesTests
    {
        [Fact]
        public void GenreCleanupClearsOnlyFeaturedAndPopularSlots()
        {
            // Culture is set first so every keyword comes from the same en-US resources the
            // collection compares against.
            Strings.Culture = new CultureInfo("en-US");
            var genre = new GenreCollection();
            genre.discoverList[0] = new ActivityItem { Type = Strings.FeaturedKeyword };
            genre.discoverList[1] = new ActivityItem { Type = Strings.PopularKeyword };
            genre.discoverList[2] = new ActivityItem { Type = Strings.TrendingKeyword };
            genre.discoverList[3] = new ActivityItem { Type = Strings.PlayedKeyword };
            genre.GenreCleanup();
            Assert.Null(genre.discoverList[0]);
            Assert.Null(genre.discoverList[1]);
            Assert.NotNull(genre.discoverList[2]);
            Assert.NotNull(genre.discoverList[3]);
        }
    
        [Fact]
        public void ATrendTakesTheSlotOfFriendActivityOlderThanADayOnly()
        {
            Strings.Culture = new CultureInfo("en-US");
            var genre = new GenreCollection();
            var old = new ActivityItem { Type = Strings.PlayedKeyword, Timestamp = System.DateTime.Now.AddDays(-2) };
            var recent = new ActivityItem { Type = Strings.RecommendsKeyword, Timestamp = System.DateTime.Now.AddHours(-1) };
            var featured = new ActivityItem { Type = Strings.FeaturedKeyword };
            genre.discoverList[3] = old;
            genre.discoverList[7] = recent;
            genre.discoverList[11] = featured;
            var trends = new System.Collections.Generic.List<ActivityItem>();
            // Fifty-three trends, so the supply of trends is not what stops a slot from being
            // replaced.
            for (int i = 0; i < 53; i++)
            {
                trends.Add(new ActivityItem { Type = Strings.TrendingKeyword });
            }
            genre.AddNewTrendToDiscoverGameList(trends);
            // Slot 3 held a "played" item two days old, so it is replaced by a trend.
            Assert.Equal(Strings.TrendingKeyword, genre.discoverList[3].Type);
            // A one-hour-old recommendation is within a day and is kept as the same instance.
            Assert.Same(recent, genre.discoverList[7]);
            // A featured item is not friend activity and stays in place even though it has no
            // timestamp.
            Assert.Same(featured, genre.discoverList[11]);
        }
    }
}
