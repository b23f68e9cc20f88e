using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.WebAPI;
using Adobe.Libraries.WebAPI.apis;
using Adobe.Libraries.WebAPI.apis.App;
using Adobe.Libraries.WebAPI.apis.Comments;
using Adobe.Libraries.WebAPI.apis.Games;
using Adobe.Libraries.WebAPI.apis.User;
using Adobe.Libraries.WebModel;
using Xunit;

namespace ACE.Tests
{
    /// <summary>010's tasks against the games-service stand-in, as the program reaches it through its service setting.</summary>
    public class GamesServiceTests : IDisposable
    {
        private readonly GamesService.Service _service;
        private readonly string _token;
        private readonly string _userId;

        public GamesServiceTests()
        {
            _service = new GamesService.Service("http://127.0.0.1:" + LocalServer.FreePort() + "/", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "games.json"));
            _service.Start();
            Strings.Culture = new CultureInfo("en-US");
            ServerInfo.ApiEndPoint = _service.BaseAddress;
            SignIn("AdobeID,openid", "AI", out _token, out _userId);
        }

        /// <summary>The sign-in page as UserService opens it, followed to the loginComplete URL it reads.</summary>
        private void SignIn(string scope, string kind, out string token, out string userId)
        {
            var signIn = (HttpWebRequest)WebRequest.Create(_service.BaseAddress + "ims/authorize/v1/?client_id=x&scope=" + scope + "&locale=en_US&redirect_uri=" + ServerInfo.VersionedAddress + "auth/login" + kind + "/");
            using (var response = signIn.GetResponse())
            {
                Assert.StartsWith(ServerInfo.VersionedAddress + "auth/loginComplete" + kind + "?error=0&", response.ResponseUri.ToString());
                var query = HttpUtility.ParseQueryString(response.ResponseUri.Query);
                token = query["token"];
                userId = query["userid"];
            }
        }

        public void Dispose()
        {
            _service.Stop();
        }

        private static T Run<T>(Task<T> task)
        {
            T result = default(T);
            HttpStatusCode status = HttpStatusCode.OK;
            var done = new ManualResetEvent(false);
            task.Execute(r => { result = r; done.Set(); }, s => { status = s; done.Set(); });
            Assert.True(done.WaitOne(10000));
            if (status != HttpStatusCode.OK)
                throw new WebException(status.ToString());
            return result;
        }

        [Fact]
        public void SignInGivesASessionForTheUserInfoAndAnUnknownTokenIsRefused()
        {
            UserFeedItem user = Run(new UserGetInfoTask(_token, _userId));
            Assert.Equal("Alex Player", user.Name);
            Assert.Equal(_userId, user.Id);
            var refused = Assert.Throws<WebException>(() => Run(new UserGetInfoTask("nobody", _userId)));
            Assert.Equal("Unauthorized", refused.Message);
        }

        [Fact]
        public void APinnedGameIsListedWithItsPinAndEarnsCredits()
        {
            UserSetBookmarkedGameResponse pin = Run(new UserSetBookmarkedGameTask(_token, _userId, "g2"));
            Assert.NotNull(pin.Bookmark);
            Assert.Equal(10, pin.Score);
            Assert.Equal("Collector", pin.Badges.Single().Name);
            IList<GameFeedItem> games = Run(new UserGetGamesTask(_token, _userId, "p,b", "all"));
            GameFeedItem pinned = games.Single();
            Assert.Equal("Tetra Racer", pinned.Game.Title);
            Assert.NotNull(pinned.Bookmark);
            Assert.Null(pinned.Plays);
        }

        [Fact]
        public void APlayedGameIsListedWithItsPlayCount()
        {
            Run(new UserSetPlayedFromConnexionsTask(_token, _userId, "g3"));
            UserSetPlayedFromConnexionsTaskResponse again = Run(new UserSetPlayedFromConnexionsTask(_token, _userId, "g3"));
            Assert.Equal(2, again.Play.Count);
            GameFeedItem played = Run(new UserGetGamesTask(_token, _userId, "p,b", "all", true)).Single();
            Assert.Equal("Word Hunt", played.Game.Title);
            Assert.Equal(2, played.Plays.Count);
            Assert.Null(played.Bookmark);
        }

        [Fact]
        public void ARemovedAndUnpinnedGameLeavesBothLists()
        {
            Run(new UserSetPlayedFromConnexionsTask(_token, _userId, "g1"));
            Run(new UserSetBookmarkedGameTask(_token, _userId, "g1"));
            Run(new UserDeletePlayedGameTask(_token, _userId, "g1"));
            GameFeedItem pinned = Run(new UserGetGamesTask(_token, _userId, "p,b", "all", true)).Single();
            Assert.Null(pinned.Plays);
            Assert.NotNull(pinned.Bookmark);
            Run(new UserDeleteBookmarkedGameTask(_token, _userId, "g1"));
            Assert.Empty(Run(new UserGetGamesTask(_token, _userId, "p,b", "all", true)));
        }

        [Fact]
        public void AReviewIsEditedReportedAndDeleted()
        {
            string id = Run(new CommentsAddTask(_token, _userId, "g4", "Slow")).commentInfo.Id;
            Run(new CommentsEditTask(_token, _userId, id, "Slow but deep", false));
            Assert.Equal("Slow but deep", Run(new CommentsGetForGameTask(_token, _userId, "g4")).Single().Text);
            Run(new CommentsReportAbuseTask(_token, _userId, id, "other", "spam", false));
            Assert.Equal(id, Run(new CommentsGetForGameTask(_token, _userId, "g4")).Single().Id);
            Run(new CommentsDeleteTask(_token, _userId, id, false));
            Assert.Empty(Run(new CommentsGetForGameTask(_token, _userId, "g4")));
        }

        [Fact]
        public void PreferencesSetAreReadBack()
        {
            Run(new UserSetSettingsTask(_token, _userId, false, false, true));
            UserSettingItem settings = Run(new UserGetSettingsTask(_token, _userId));
            Assert.False(settings.AllowAutomaticAdd);
            Assert.False(settings.AllowActivityShare);
            Assert.True(settings.AllowBookmarkedGameShare);
        }

        [Fact]
        public void TrendingPutsTheMostPlayedGameFirst()
        {
            Run(new UserSetPlayedFromConnexionsTask(_token, _userId, "g3"));
            Run(new UserSetPlayedFromConnexionsTask(_token, _userId, "g3"));
            IList<TrendingFeedItem> trending = Run(new UserGetTrendingTask(new DateTime(1970, 1, 1).ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), "all", false, 120));
            Assert.Equal("Word Hunt", trending[0].Game.Title);
            Assert.Equal(2, trending[0].Trending.Count);
            Assert.Equal(3, trending.Count);
        }

        [Fact]
        public void AnAddedReviewIsReadBackWithTheGamesReviews()
        {
            CommentsAddTaskResponse added = Run(new CommentsAddTask(_token, _userId, "g1", "Fast and fun"));
            Assert.Equal("Fast and fun", added.commentInfo.Text);
            IList<CommentFeedItem> reviews = Run(new CommentsGetForGameTask(_token, _userId, "g1"));
            CommentFeedItem review = reviews.Single();
            Assert.Equal("Fast and fun", review.Text);
            Assert.Equal("Alex Player", review.User.Name);
            Assert.Equal(added.commentInfo.Id, review.Id);
        }

        [Fact]
        public void ARatingCountsInTheGameAndUserStats()
        {
            Run(new UserSetGameRatingTask(_token, _userId, "g3", "4"));
            Assert.Equal(4f, Run(new UserGetGameRatingTask(_token, _userId, "g3")));
            GameStats stats = Run(new GamesGetStatsTask(_token, _userId, "g3"));
            Assert.Equal(1, stats.NumRatings);
            Assert.Equal(4.0, stats.AvgRating);
            UserGetStatsResponse mine = Run(new UserGetStatsTask(_token, _userId));
            Assert.Equal(1, mine.UserStats.Rated);
            Assert.Equal(10, mine.Score);
        }

        [Fact]
        public void SearchFindsTitlesAndSuggestMatchesTheirStart()
        {
            IList<GameObject> hits = Run(new GamesSearchTask("racer"));
            Assert.Equal("g2", hits.Single().Id);
            Assert.Equal("Tetra Racer", hits.Single().Title);
            GameSuggestItem suggest = Run(new GamesSuggestTask("tet"));
            Assert.Equal(new[] { "Tetra Blocks", "Tetra Racer" }, suggest.suggestions.OrderBy(s => s));
        }

        [Fact]
        public void TheLiveFeedOfAFacebookSessionShowsTheFriendsPlaysAndRecommendations()
        {
            string token, userId;
            SignIn("AdobeID,openid,facebook", "FB", out token, out userId);
            IList<LiveFeedItem> feed = Run(new UserGetLiveFeedTask(token, userId, "1970-01-01 00:00:00", "all", false, 120));
            Assert.All(feed, a => Assert.Equal("Sam Friend", a.User.Name));
            Assert.Equal(new[] { "played Castle Siege", "played Tetra Racer", "recommends Castle Siege" }, feed.Select(a => a.Type + " " + a.Game.Title).OrderBy(a => a));
        }

        [Fact]
        public void AFriendsProfileHasTheFriendsPinnedGameAndBadges()
        {
            FriendProfileItem profile = Run(new UserGetProfileTask(_token, _userId, "f2"));
            Assert.Equal("Tetra Racer", profile.pinnedGames.Single().Game.Title);
            Assert.Equal(new[] { "Collector", "Player" }, profile.Badges.Select(b => b.Name).OrderBy(n => n));
            Assert.Equal(2, profile.friendStats.Played);
        }
    }
}
