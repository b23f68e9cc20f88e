/*
 * Tests two WebAPI tasks. UserGetGamesTask is pointed at a local server and its request query and
 * parsed reply are checked. An aborted AppGetCountry task is checked to return an empty code from
 * ExecuteSync.
 */
using System.Globalization;
using System.Threading;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.WebAPI;
using Adobe.Libraries.WebAPI.apis.User;
using Adobe.Libraries.WebModel;
using Xunit;

namespace ACE.Tests
{
    public class WebApiTests
    {
        [Fact]
        public void SignedOutGamesQueryCarriesGameFeedsParameters()
        {
            using (var server = new LocalServer())
            {
                Strings.Culture = new CultureInfo("en-US");
                // Every request in this test goes to the local server.
                ServerInfo.ApiEndPoint = server.BaseAddress;
                // An object the parser has no entry for, before the list, and an ISO-8601 timestamp.
                server.Reply = "{\"notice\":{\"text\":\"x\"},\"usergames\":[{\"game\":{\"id\":\"g1\",\"title\":\"Tetra\"},\"featured\":{\"rank\":1},\"bookmarked\":{\"timestamp\":\"2026-12-15T10:20:30Z\"}}]}";
                // Success and failure both set the event, so a failed request fails the wait
                // assertion instead of hanging.
                var done = new ManualResetEvent(false);
                System.Collections.Generic.IList<GameFeedItem> games = null;
                // The call as GameFeed.FetchData makes it.
                new UserGetGamesTask(categoryIDList: "", orderBy: "", types: "f,h", Genre: "all", WebGLRestriction: true, numMinutesBack: 60, numItems: 5)
                    .Execute(g => { games = g; done.Set(); }, s => done.Set());
                Assert.True(done.WaitOne(10000));
                // Empty client, token and user values still appear as empty parameters; the comma
                // in "f,h" is percent-encoded as %2c.
                Assert.Contains("GET /1.5/user/getGames//?clientid=&token=&userid=&categoryIDList=&orderBy=&types=f%2ch&genre=all&webGLRestriction=True&numMinutesBack=60&numItems=5", server.WaitFor());
                Assert.Equal("Tetra", games[0].Game.Title);
                Assert.NotNull(games[0].Featured);
                // DateTime equality compares ticks only, ignoring Kind, so the parsed UTC time
                // matches a DateTime built from the same date and time fields.
                Assert.Equal(new System.DateTime(2026, 12, 15, 10, 20, 30), games[0].Bookmark.Timestamp);
            }
        }

        [Fact]
        public void AnAbortedCountryQueryGivesAnEmptyCode()
        {
            Strings.Culture = new CultureInfo("en-US");
            var task = new Adobe.Libraries.WebAPI.apis.App.AppGetCountry();
            // Abort runs before ExecuteSync, so the task has no country to report and the expected
            // result is the empty string.
            task.Abort();
            Assert.Equal("", task.ExecuteSync());
        }
    }
}
