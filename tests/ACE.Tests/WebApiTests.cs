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
                ServerInfo.ApiEndPoint = server.BaseAddress;
                server.Reply = "{\"usergames\":[{\"game\":{\"id\":\"g1\",\"title\":\"Tetra\"},\"featured\":{\"rank\":1}}]}";
                var done = new ManualResetEvent(false);
                System.Collections.Generic.IList<GameFeedItem> games = null;
                // The call as GameFeed.FetchData makes it.
                new UserGetGamesTask(categoryIDList: "", orderBy: "", types: "f,h", Genre: "all", WebGLRestriction: true, numMinutesBack: 60, numItems: 5)
                    .Execute(g => { games = g; done.Set(); }, s => done.Set());
                Assert.True(done.WaitOne(10000));
                Assert.Contains("GET /1.5/user/getGames//?clientid=&token=&userid=&categoryIDList=&orderBy=&types=f%2ch&genre=all&webGLRestriction=True&numMinutesBack=60&numItems=5", server.WaitFor());
                Assert.Equal("Tetra", games[0].Game.Title);
                Assert.NotNull(games[0].Featured);
            }
        }
    }
}
