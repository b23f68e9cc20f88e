/*
 * Drives the program's request tasks end to end against a games service started on a free loopback
 * port and loaded from games.json next to the test binaries. The constructor starts the service,
 * fixes the string culture, points the app environment at the service and signs in, so every test
 * begins with its own token and user id; Dispose stops the service. Each task goes through Run,
 * which blocks on the task's callbacks and turns any non-OK status into a WebException, so tests
 * assert on plain results and failures surface as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using Adobe.Libraries.Models.Services.Impl;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.WebAPI;
using Adobe.Libraries.WebAPI.apis;
using Adobe.Libraries.WebAPI.apis.Comments;
using Adobe.Libraries.WebAPI.apis.Games;
using Adobe.Libraries.WebAPI.apis.User;
using Adobe.Libraries.WebModel;
using Xunit;

namespace ACE.Tests
{
    /// <summary>010's tasks against the games-service stand-in, set up as BasicSetup does with a service base address.</summary>
    public class GamesServiceTests : IDisposable
    {
        private readonly GamesService.Service _service;
        private readonly string _token;
        private readonly string _userId;

        public GamesServiceTests()
        {
            // xUnit builds one instance per test, so each test gets its own service and pins,
            // plays and reviews from one test never show up in another.
            _service = new GamesService.Service("http://127.0.0.1:" + LocalServer.FreePort() + "/", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "games.json"));
            _service.Start();
            // Fixes the culture of Strings so that localized text, such as the invite message put
            // into the request dialog URL, is the same on every machine.
            Strings.Culture = new CultureInfo("en-US");
            // Must come before SignIn, which builds its URL from the AppEnvironment endpoint and
            // client id set here.
            AppEnvironment.ConfigureEnvironment("production", _service.BaseAddress);
            SignIn("AI", out _token, out _userId);
        }

        /// <summary>The sign-in page with the scope and redirect that UserService.LoginWithIMS sends for the kind, followed to the loginComplete URL it reads.</summary>
        private void SignIn(string kind, out string token, out string userId)
        {
            // The FB kind asks for facebook,openid; every other kind asks for AdobeID,openid.
            string scope = kind == "FB" ? "facebook,openid" : "AdobeID,openid";
            // The redirect ends in auth/login plus the kind, and HttpWebRequest follows redirects
            // by default, so ResponseUri ends up at the final loginComplete address.
            var signIn = (HttpWebRequest)WebRequest.Create(AppEnvironment.IMSEnvEndpoint + "ims/authorize/v1/?client_id=" + AppEnvironment.IMSClientId + "&scope=" + scope + "&locale=en_US&redirect_uri=" + ServerInfo.VersionedAddress + "auth/login" + kind + "/");
            using (var response = signIn.GetResponse())
            {
                // error=0 must open the query; any other error value or landing page fails the
                // test before a token is read.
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

        /// <summary>
        /// Waits until one of the two callbacks fires: the first stores the result, the second
        /// stores a status code. For example, a 401 sets status to Unauthorized, and the
        /// WebException's message becomes "Unauthorized", which the first test asserts.
        /// </summary>
        private static T Run<T>(Task<T> task)
        {
            T result = default(T);
            HttpStatusCode status = HttpStatusCode.OK;
            var done = new ManualResetEvent(false);
            task.Execute(r => { result = r; done.Set(); }, s => { status = s; done.Set(); });
            // Ten-second limit, so a task that never calls back fails the test instead of hanging
            // it.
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
            // An unknown token must be refused with 401, which Run reports as a WebException named
            // after the status.
            var refused = Assert.Throws<WebException>(() => Run(new UserGetInfoTask("nobody", _userId)));
            Assert.Equal("Unauthorized", refused.Message);
        }

        [Fact]
        public void APinnedGameIsListedWithItsPinAndEarnsCredits()
        {
            UserSetBookmarkedGameResponse pin = Run(new UserSetBookmarkedGameTask(_token, _userId, "g2"));
            Assert.NotNull(pin.Bookmark);
            // Pinning earns 10 credits and exactly one badge, Collector, in a session that has
            // done nothing else.
            Assert.Equal(10, pin.Score);
            Assert.Equal("Collector", pin.Badges.Single().Name);
            // The session has touched no other game, so the pinned one must be the only entry
            // listed.
            IList<GameFeedItem> games = Run(new UserGetGamesTask(_token, _userId, "p,b", "all", true));
            GameFeedItem pinned = games.Single();
            Assert.Equal("Tetra Racer", pinned.Game.Title);
            Assert.NotNull(pinned.Bookmark);
            // Plays stays null because the game was pinned but never played.
            Assert.Null(pinned.Plays);
        }

        [Fact]
        public void APlayedGameIsListedWithItsPlayCount()
        {
            Run(new UserSetPlayedFromConnexionsTask(_token, _userId, "g3"));
            // Playing the same game a second time returns a count of 2, so plays add up per game
            // instead of being replaced.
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
            // Deleting the played entry removes only the plays; the pin keeps g1 listed until it
            // is removed below.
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
            // Reporting must leave the review visible, which the next line checks by its id.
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
        public void TrendingGivesThePlayedGamesWithTheirPlayCounts()
        {
            Run(new UserSetPlayedFromConnexionsTask(_token, _userId, "g3"));
            Run(new UserSetPlayedFromConnexionsTask(_token, _userId, "g3"));
            // The start of 1970, formatted in en-US so the date text does not depend on the
            // machine's culture.
            IList<TrendingFeedItem> trending = Run(new UserGetTrendingTask(new DateTime(1970, 1, 1).ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), "all", false, 120));
            // Sorting "title count" strings makes the check independent of response order. Word
            // Hunt's 2 comes from the two plays above; the other two entries are already in the
            // service's data.
            Assert.Equal(new[] { "Castle Siege 1", "Tetra Racer 1", "Word Hunt 2" }, trending.Select(t => t.Game.Title + " " + t.Trending.Count).OrderBy(t => t));
            // Every entry must carry a real timestamp, not DateTime's default value.
            Assert.All(trending, t => Assert.NotEqual(default(DateTime), t.Trending.Timestamp));
        }

        [Fact]
        public void ARatingIsReadBackAndCountsInTheUserStats()
        {
            // The rating is sent as the string "4" and read back as the float 4.
            UserSetGameRatingTaskResponse rated = Run(new UserSetGameRatingTask(_token, _userId, "g3", "4"));
            Assert.Equal(10, rated.Score);
            Assert.Equal(4f, Run(new UserGetGameRatingTask(_token, _userId, "g3")));
            UserGetStatsResponse mine = Run(new UserGetStatsTask(_token, _userId));
            // One rating and a score of 10 show that the rating is the only credited action in
            // this session.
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
            // "tet" must match both titles that start with Tetra; sorting ignores the order the
            // service returns them in.
            Assert.Equal(new[] { "Tetra Blocks", "Tetra Racer" }, suggest.suggestions.OrderBy(s => s));
        }

        [Fact]
        public void TheLiveFeedOfAFacebookSessionShowsTheFriendsPlaysAndRecommendations()
        {
            string token, userId;
            // A separate sign-in with the FB kind; the live feed is checked against this session,
            // not the one the constructor opened.
            SignIn("FB", out token, out userId);
            // Starting at 1970 takes in every activity the service holds.
            IList<LiveFeedItem> feed = Run(new UserGetLiveFeedTask(token, userId, "1970-01-01 00:00:00", "all", false, 120));
            Assert.All(feed, a => Assert.Equal("Sam Friend", a.User.Name));
            // Each feed entry is joined as its type and game title and then sorted, so response
            // order does not matter.
            Assert.Equal(new[] { "played Castle Siege", "played Tetra Racer", "recommends Castle Siege" }, feed.Select(a => a.Type + " " + a.Game.Title).OrderBy(a => a));
        }

        [Fact]
        public void AFriendsProfileHasTheFriendsPinnedGameAndBadges()
        {
            FriendProfileItem profile = Run(new UserGetProfileTask(_token, _userId, "f2"));
            Assert.Equal("Tetra Racer", profile.pinnedGames.Single().Game.Title);
            Assert.Equal(new[] { "Collector", "Player" }, profile.Badges.Select(b => b.Name).OrderBy(n => n));
            // The friend's stats report two played games.
            Assert.Equal(2, profile.friendStats.Played);
        }

        /// <summary>Where a Facebook dialog, opened as the program opens it, sends the browser back to.</summary>
        private static string DialogRedirect(string url)
        {
            var dialog = (HttpWebRequest)WebRequest.Create(url);
            // Redirects are off, so the Location header of the first response is read instead of
            // being followed.
            dialog.AllowAutoRedirect = false;
            using (var response = dialog.GetResponse())
                return response.Headers[HttpResponseHeader.Location];
        }

        [Fact]
        public void FeedbackIsAccepted()
        {
            // A successful feedback call hands null to the result callback; a refusal would throw
            // from Run instead.
            Assert.Null(Run(new UserSetFeedbackTask(_token, _userId, "problem", "Sound", "No sound after a game.")));
        }

        [Fact]
        public void AGameSharedThroughTheFeedDialogEarnsCredits()
        {
            // The dialog URL is built with the IMS endpoint as redirect, and the test checks that
            // the dialog comes back there with a post_id.
            string back = DialogRedirect(AppEnvironment.FacebookEndPoint + "dialog/feed?display=popup&app_id=" + AppEnvironment.FBAppId + "&redirect_uri=" + AppEnvironment.IMSEnvEndpoint + "&link=http://games.test/words");
            Assert.StartsWith(AppEnvironment.IMSEnvEndpoint + "?post_id", back);
            ShareResponse shared = Run(new GameShareTask(_token, _userId, "g3"));
            // Sharing earns 10 credits and no badge.
            Assert.Equal(10, shared.Score);
            Assert.Empty(shared.Badges);
        }

        [Fact]
        public void AFriendInvitedThroughTheRequestDialogEarnsCredits()
        {
            // Eleven friends, so the redirect's indices reach two digits.
            string friends = string.Join(",", Enumerable.Range(3, 11).Select(i => "f" + i));
            string back = DialogRedirect(AppEnvironment.FacebookEndPoint + "dialog/apprequests?display=popup&app_id=" + AppEnvironment.FBAppId + "&message=" + Strings.InviteFacebookFriendCreditEarnString + "&redirect_uri=" + AppEnvironment.IMSEnvEndpoint + "&to=" + friends);
            Assert.StartsWith(AppEnvironment.IMSEnvEndpoint + "?request=", back);
            // The ids as FriendFeed's navigation handler reads them from the redirect.
            var feed = (FriendFeed)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(FriendFeed));
            // FriendFeed is made without running its constructor, and getInvitedFriendIds is
            // private, so it is reached by reflection. It must read back f3 through f13 in order,
            // the same comma-joined string that was sent.
            string invited = (string)typeof(FriendFeed).GetMethod("getInvitedFriendIds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(feed, new object[] { back });
            Assert.Equal(friends, invited);
            UserInviteCompleteResponse response = Run(new UserInviteComplete(_token, _userId, invited));
            // Completing the invite earns 10 credits.
            Assert.Equal(10, response.Score);
        }

        [Fact]
        public void AWebGameThatAddsItselfIsInThePlayedList()
        {
            GameObject added = Run(new GamesAddTask(_token, _userId, "http://games.example/pong", "http://games.example/", "http://games.example/pong", "http://games.example/pong.swf", true));
            Assert.Equal("pong", added.Title);
            // Uses the id the service assigned when the game added itself, and a first play must
            // report a count of 1.
            PlayInfo play = Run(new UserSetPlayedFromBrowserTask(_token, _userId, added.Id));
            Assert.Equal(1, play.Count);
            GameFeedItem listed = Run(new UserGetGamesTask(_token, _userId, "p,b", "all", true)).Single();
            Assert.Equal(added.Id, listed.Game.Id);
            Assert.Equal(1, listed.Plays.Count);
        }
    }
}
