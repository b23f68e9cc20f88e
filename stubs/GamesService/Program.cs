// Stand-in for the games web service that ACE talks to, and for the sign-in pages, the friends'
// graph query and the update feed that it also reaches; none of them can be had here. It serves
// every end point that Adobe.Libraries.WebAPI's tasks call, from games.json beside it and from
// in-memory state that the requests change, on the address given on its command line
// (127.0.0.1 only). The trial-mode check (app/verify) is always refused. It also stands in for
// Facebook's share and invite dialogs and for the redirect that games are played through.
//   GamesService http://127.0.0.1:8080/
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GamesService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var service = new Service(args.Length > 0 ? args[0] : "http://127.0.0.1:8080/",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "games.json"));
            service.Start();
            Console.WriteLine("Games service stand-in on " + service.BaseAddress + " (Enter stops it)");
            if (Console.IsInputRedirected)
                Thread.Sleep(Timeout.Infinite);
            Console.ReadLine();
            service.Stop();
        }
    }

    public class Service
    {
        private class Refused : Exception
        {
            public readonly int Status;
            public Refused(int status) { Status = status; }
        }

        private class Reply
        {
            public int Status = 200;
            public string Body = "{}";
            public string ContentType = "application/json";
            public string Location;
            public byte[] Bytes;
        }

        private class UserState
        {
            public JObject Info;
            public readonly Dictionary<string, Play> Played = new Dictionary<string, Play>();
            public readonly Dictionary<string, DateTime> Pinned = new Dictionary<string, DateTime>();
            public readonly Dictionary<string, int> Ratings = new Dictionary<string, int>();
            public readonly Dictionary<string, int> Counts = new Dictionary<string, int>();
            public readonly Dictionary<string, int> Badges = new Dictionary<string, int>();
            public readonly JObject Settings = new JObject { ["allowAutomaticAdd"] = true, ["allowActivityShare"] = true, ["allowBookmarkedGameShare"] = true, ["logoutFromBrowser"] = false };
            public int Score;
            public bool SignedInBefore;
        }

        private class Play
        {
            public int Count;
            public DateTime Last;
        }

        private class Activity
        {
            public string UserId, GameId, Type;
            public DateTime Time;
            public int Count;
        }

        private class Review
        {
            public string Id, GameId, UserId, Text;
            public DateTime Time;
            public readonly List<string> Reports = new List<string>();
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private readonly JObject _data;
        private readonly Dictionary<string, JObject> _games = new Dictionary<string, JObject>();
        private readonly Dictionary<string, UserState> _users = new Dictionary<string, UserState>();
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _sessionTypes = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _codes = new Dictionary<string, string>();
        private readonly Dictionary<string, Review> _reviews = new Dictionary<string, Review>();
        private readonly Dictionary<string, int> _anonymousPlays = new Dictionary<string, int>();
        private readonly List<Activity> _activities = new List<Activity>();
        private int _nextId;

        public string BaseAddress { get; private set; }

        public Service(string baseAddress, string dataFile)
        {
            var uri = new Uri(baseAddress);
            if (uri.Host != "127.0.0.1" && uri.Host != "localhost")
                throw new ArgumentException("The stand-in listens on 127.0.0.1 only.");
            BaseAddress = uri.GetLeftPart(UriPartial.Authority) + "/";
            _data = JObject.Parse(File.ReadAllText(dataFile));
            foreach (JObject game in _data["games"])
                _games[(string)game["id"]] = game;
            foreach (JObject user in _data["users"])
                _users[(string)user["id"]] = new UserState { Info = user };
            // A user's plays, pins and ratings in games.json are made at start, as the requests make them.
            foreach (UserState user in _users.Values)
            {
                foreach (var id in user.Info["played"] ?? new JArray())
                    SetPlayed(user, (string)id);
                foreach (var id in user.Info["pinned"] ?? new JArray())
                    Pin(user, (string)id);
                foreach (JProperty rating in user.Info["ratings"] ?? new JObject())
                    Rate(user, rating.Name, (int)rating.Value);
            }
            _listener.Prefixes.Add(BaseAddress);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                NameValueCollection q = new NameValueCollection(context.Request.QueryString);
                if (context.Request.HasEntityBody)
                    q.Add(HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd()));
                string path = Regex.Replace(context.Request.Url.AbsolutePath, "/+", "/").Trim('/');
                if (path.StartsWith("1.5/"))
                    path = path.Substring(4);
                lock (_lock)
                    reply = Route(path, q);
            }
            catch (Refused e)
            {
                reply = new Reply { Status = e.Status, Body = "{\"error\":" + e.Status + "}" };
            }
            catch (Exception e)
            {
                reply = new Reply { Status = 400, Body = JsonConvert.SerializeObject(new { error = e.Message }) };
            }
            try
            {
                HttpListenerResponse response = context.Response;
                if (reply.Location != null)
                {
                    response.Redirect(reply.Location);
                }
                else
                {
                    response.StatusCode = reply.Status;
                    response.ContentType = reply.ContentType;
                    byte[] bytes = reply.Bytes ?? Encoding.UTF8.GetBytes(reply.Body);
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private static Reply Json(JObject body)
        {
            return new Reply { Body = body.ToString(Formatting.None) };
        }

        private static Reply Page(string text)
        {
            return new Reply { ContentType = "text/html", Body = "<html><body><p>" + HttpUtility.HtmlEncode(text) + "</p></body></html>" };
        }

        private static string Ts(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static DateTime Since(string timestamp)
        {
            DateTime since;
            return DateTime.TryParseExact(timestamp, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out since) ? since : DateTime.MinValue;
        }

        private string NewId(string prefix)
        {
            return prefix + (++_nextId) + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private UserState User(NameValueCollection q)
        {
            string userId;
            if (q["token"] == null || !_sessions.TryGetValue(q["token"], out userId) || userId != q["userid"])
                throw new Refused(401);
            return _users[userId];
        }

        private UserState OptionalUser(NameValueCollection q)
        {
            return string.IsNullOrEmpty(q["token"]) && string.IsNullOrEmpty(q["userid"]) ? null : User(q);
        }

        private JObject Game(string id)
        {
            JObject game;
            if (id == null || !_games.TryGetValue(id, out game))
                throw new Refused(404);
            return game;
        }

        private bool InGenre(JObject game, string genre)
        {
            return string.IsNullOrEmpty(genre) || genre == "all" || (string)game["genre"] == genre;
        }

        private IEnumerable<int> RatingsOf(string gameId)
        {
            return _users.Values.Where(u => u.Ratings.ContainsKey(gameId)).Select(u => u.Ratings[gameId]);
        }

        private double AverageRating(string gameId)
        {
            var ratings = RatingsOf(gameId).ToList();
            return ratings.Count == 0 ? 0.0 : Math.Round(ratings.Average(), 1);
        }

        private JObject GameJson(JObject game)
        {
            var json = (JObject)game.DeepClone();
            json["averageRating"] = AverageRating((string)game["id"]);
            json["numRatings"] = RatingsOf((string)game["id"]).Count();
            return json;
        }

        private static JObject UserJson(UserState user)
        {
            return new JObject { ["id"] = user.Info["id"], ["name"] = user.Info["name"], ["avatarURL"] = user.Info["avatarURL"] };
        }

        private JObject CommentJson(Review review)
        {
            UserState author = _users[review.UserId];
            int rating;
            author.Ratings.TryGetValue(review.GameId, out rating);
            return new JObject { ["id"] = review.Id, ["gameID"] = review.GameId, ["user"] = UserJson(author), ["userRating"] = rating, ["text"] = review.Text, ["timestamp"] = Ts(review.Time) };
        }

        private int TotalPlays(string gameId)
        {
            int anonymous;
            _anonymousPlays.TryGetValue(gameId, out anonymous);
            return anonymous + _users.Values.Where(u => u.Played.ContainsKey(gameId)).Sum(u => u.Played[gameId].Count);
        }

        /// <summary>Credits an action: the points it earns and the badge levels it reaches.</summary>
        private JObject Earn(UserState user, string stat)
        {
            int count;
            user.Counts.TryGetValue(stat, out count);
            user.Counts[stat] = ++count;
            int points = (int?)_data["credits"][stat] ?? 0;
            user.Score += points;
            var badges = new JArray();
            foreach (JObject badge in _data["badges"].Where(b => (string)b["stat"] == stat))
            {
                int level = badge["levels"].Count(l => (int)l <= count), had;
                user.Badges.TryGetValue((string)badge["name"], out had);
                if (level > had)
                {
                    user.Badges[(string)badge["name"]] = level;
                    badges.Add(BadgeJson(badge, level));
                }
            }
            return new JObject { ["badges"] = badges, ["score"] = points };
        }

        private static JObject NoCredit()
        {
            return new JObject { ["badges"] = new JArray(), ["score"] = 0 };
        }

        private static JObject BadgeJson(JObject badge, int level)
        {
            return new JObject { ["name"] = badge["name"], ["description"] = badge["description"], ["iconURL"] = badge["iconURL"], ["level"] = level };
        }

        private JArray BadgesOf(UserState user)
        {
            return new JArray(_data["badges"].Where(b => user.Badges.ContainsKey((string)b["name"])).Select(b => BadgeJson((JObject)b, user.Badges[(string)b["name"]])));
        }

        private JObject StatsJson(UserState user)
        {
            string id = (string)user.Info["id"];
            return new JObject { ["rCount"] = user.Ratings.Count, ["pCount"] = user.Played.Count, ["bCount"] = user.Pinned.Count, ["cCount"] = _reviews.Values.Count(r => r.UserId == id) };
        }

        private JObject UserGameJson(UserState user, string gameId, bool played, bool pinned)
        {
            var item = new JObject { ["game"] = GameJson(Game(gameId)) };
            if (played && user.Played.ContainsKey(gameId))
                item["played"] = PlayJson(user.Played[gameId]);
            if (pinned && user.Pinned.ContainsKey(gameId))
                item["bookmarked"] = new JObject { ["timestamp"] = Ts(user.Pinned[gameId]) };
            return item;
        }

        private static JObject PlayJson(Play play)
        {
            return new JObject { ["count"] = play.Count, ["timestamp"] = Ts(play.Last) };
        }

        private JObject SetPlayed(UserState user, string gameId)
        {
            Game(gameId);
            Play play;
            bool first = !user.Played.TryGetValue(gameId, out play);
            if (first)
                user.Played[gameId] = play = new Play();
            play.Count++;
            play.Last = DateTime.UtcNow;
            _activities.Add(new Activity { UserId = (string)user.Info["id"], GameId = gameId, Type = "played", Time = play.Last, Count = play.Count });
            JObject reply = first ? Earn(user, "played") : NoCredit();
            reply["played"] = PlayJson(play);
            return reply;
        }

        private JObject Pin(UserState user, string gameId)
        {
            gameId = (string)Game(gameId)["id"];
            bool first = !user.Pinned.ContainsKey(gameId);
            if (first)
                user.Pinned[gameId] = DateTime.UtcNow;
            JObject reply = first ? Earn(user, "pinned") : NoCredit();
            reply["bookmarked"] = new JObject { ["timestamp"] = Ts(user.Pinned[gameId]) };
            return reply;
        }

        private JObject Rate(UserState user, string gameId, int rating)
        {
            gameId = (string)Game(gameId)["id"];
            bool first = !user.Ratings.ContainsKey(gameId);
            user.Ratings[gameId] = rating;
            if (rating >= 4)
                _activities.Add(new Activity { UserId = (string)user.Info["id"], GameId = gameId, Type = "recommends", Time = DateTime.UtcNow, Count = 1 });
            return first ? Earn(user, "rated") : NoCredit();
        }

        private Reply Route(string path, NameValueCollection q)
        {
            UserState user;
            JObject game;
            switch (path)
            {
                case "app/setClient":
                    return Json(new JObject { ["badges"] = new JArray(), ["score"] = 0, ["clientToken"] = NewId("c") });
                case "app/log":
                case "app/uninstall":
                    return Json(new JObject());
                case "user/setFeedback":
                    User(q);
                    return Json(new JObject());
                case "app/getCountry":
                    return Json(new JObject { ["countrycode"] = _data["country"] });
                case "app/verify":
                    // The trial-mode check: this stand-in grants no trial.
                    throw new Refused(403);
                case "auth/refreshTokenIMS":
                    User(q);
                    return Json(new JObject());
                case "auth/logoutIMS":
                    User(q);
                    _sessions.Remove(q["token"]);
                    return Json(new JObject());

                case "comments/add":
                {
                    user = User(q);
                    game = Game(q["gameid"]);
                    var review = new Review { Id = NewId("r"), GameId = (string)game["id"], UserId = (string)user.Info["id"], Text = q["comment"], Time = DateTime.UtcNow };
                    _reviews[review.Id] = review;
                    JObject reply = Earn(user, "reviewed");
                    reply["commented"] = CommentJson(review);
                    return Json(reply);
                }
                case "comments/edit":
                case "comments/delete":
                {
                    user = User(q);
                    Review review;
                    if (!_reviews.TryGetValue(q["commentid"] ?? "", out review) || review.UserId != (string)user.Info["id"])
                        throw new Refused(404);
                    if (path == "comments/delete")
                    {
                        _reviews.Remove(review.Id);
                        return Json(new JObject());
                    }
                    review.Text = q["comment"];
                    review.Time = DateTime.UtcNow;
                    return Json(new JObject { ["commented"] = CommentJson(review) });
                }
                case "comments/reportAbuse":
                {
                    User(q);
                    Review review;
                    if (!_reviews.TryGetValue(q["commentid"] ?? "", out review))
                        throw new Refused(404);
                    review.Reports.Add(q["reportType"] + ": " + q["reportDesc"]);
                    return Json(new JObject());
                }
                case "comments/getForGame":
                    OptionalUser(q);
                    game = Game(q["gameid"]);
                    return Json(new JObject { ["comments"] = new JArray(_reviews.Values.Where(r => r.GameId == (string)game["id"]).OrderByDescending(r => r.Time).Select(CommentJson)) });

                case "games/add":
                {
                    user = User(q);
                    var urls = new[] { q["url1"], q["url2"], q["url3"], q["murl"] }.Where(u => !string.IsNullOrEmpty(u)).Select(u => u.TrimEnd('/')).ToList();
                    if (urls.Count == 0)
                        throw new Refused(400);
                    game = _games.Values.FirstOrDefault(g => urls.Contains(((string)g["gameURL"]).TrimEnd('/'), StringComparer.OrdinalIgnoreCase));
                    if (game == null)
                    {
                        // A game the catalogue does not know yet is added under its page's address.
                        var page = new Uri(urls[0]);
                        string title = page.Segments.Last().Trim('/');
                        game = new JObject { ["id"] = NewId("g"), ["title"] = title.Length > 0 ? title : page.Host, ["longTitle"] = page.Host, ["genre"] = "fun", ["gameURL"] = urls[0], ["iconURL"] = "", ["screenshotURL"] = "", ["description"] = "", ["publisherName"] = page.Host, ["publisherURL"] = page.GetLeftPart(UriPartial.Authority), ["publisherIconURL"] = "", ["publisherDescription"] = "" };
                        _games[(string)game["id"]] = game;
                    }
                    return Json(new JObject { ["game"] = GameJson(game) });
                }
                case "games/getStats":
                    OptionalUser(q);
                    game = Game(q["gameid"]);
                    return Json(new JObject { ["gamestats"] = new JObject { ["numRatings"] = RatingsOf((string)game["id"]).Count(), ["averageRating"] = AverageRating((string)game["id"]), ["commentCount"] = _reviews.Values.Count(r => r.GameId == (string)game["id"]) } });
                case "games/setAnonymouslyPlayed":
                {
                    game = Game(q["gameid"]);
                    int plays;
                    _anonymousPlays.TryGetValue((string)game["id"], out plays);
                    _anonymousPlays[(string)game["id"]] = plays + 1;
                    return Json(new JObject());
                }
                case "games/share":
                    user = User(q);
                    Game(q["gameid"]);
                    return Json(Earn(user, "shared"));
                case "games/getSearchResult":
                {
                    string text = (q["qstr"] ?? "").Trim();
                    if (q["qtype"] == "suggest")
                    {
                        var titles = _games.Values.Where(g => text.Length > 0 && ((string)g["title"]).StartsWith(text, StringComparison.OrdinalIgnoreCase)).ToList();
                        return Json(new JObject { ["suggest"] = new JObject { ["query"] = q["qstr"] ?? "", ["found"] = titles.Count, ["suggestions"] = new JArray(titles.Select(g => new JObject { ["suggestion"] = g["title"], ["id"] = g["id"], ["score"] = TotalPlays((string)g["id"]) })) } });
                    }
                    var hits = _games.Values.Where(g => text.Length > 0 && ((string)g["title"]).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                    return Json(new JObject { ["hits"] = new JObject { ["found"] = hits.Count, ["start"] = 0, ["hit"] = new JArray(hits.Select(g => new JObject { ["id"] = g["id"], ["fields"] = new JObject { ["gameurl"] = g["gameURL"], ["iconurl"] = g["iconURL"], ["title"] = g["title"], ["longtitle"] = g["longTitle"], ["description"] = g["description"], ["screenshoturl"] = g["screenshotURL"], ["publishername"] = g["publisherName"], ["publisherurl"] = g["publisherURL"], ["publishericonurl"] = g["publisherIconURL"], ["publisherdescription"] = g["publisherDescription"], ["avgrating"] = AverageRating((string)g["id"]), ["numratings"] = RatingsOf((string)g["id"]).Count(), ["genre"] = g["genre"] } })) } });
                }

                case "user/getGames":
                {
                    user = OptionalUser(q);
                    string genre = q["genre"];
                    var items = new JArray();
                    if (user == null)
                    {
                        // The signed-out query: featured ("f") and hot ("h") games.
                        var types = (q["types"] ?? "").Split(',');
                        int numItems;
                        if (!int.TryParse(q["numItems"], out numItems))
                            numItems = 5;
                        if (types.Contains("f"))
                        {
                            int rank = 0;
                            foreach (var id in _data["featured"].Select(f => (string)f).Where(id => _games.ContainsKey(id) && InGenre(_games[id], genre)))
                                items.Add(new JObject { ["game"] = GameJson(_games[id]), ["featured"] = new JObject { ["rank"] = ++rank, ["landingURL"] = _games[id]["gameURL"] } });
                        }
                        if (types.Contains("h"))
                        {
                            foreach (var g in _games.Values.Where(g => InGenre(g, genre) && TotalPlays((string)g["id"]) > 0).OrderByDescending(g => TotalPlays((string)g["id"])).Take(numItems))
                            {
                                var last = _activities.Where(a => a.GameId == (string)g["id"]).Select(a => a.Time).DefaultIfEmpty(DateTime.UtcNow).Max();
                                items.Add(new JObject { ["game"] = GameJson(g), ["popular"] = new JObject { ["count"] = TotalPlays((string)g["id"]), ["timestamp"] = Ts(last) } });
                            }
                        }
                    }
                    else
                    {
                        var fields = (q["fields"] ?? "p,b").Split(',');
                        bool played = fields.Contains("p"), pinned = fields.Contains("b");
                        var ids = (played ? user.Played.Keys : Enumerable.Empty<string>()).Union(pinned ? user.Pinned.Keys : Enumerable.Empty<string>());
                        foreach (var id in ids.Where(id => InGenre(_games[id], genre)))
                            items.Add(UserGameJson(user, id, played, pinned));
                    }
                    return Json(new JObject { ["usergames"] = items });
                }
                case "user/getLiveFeed":
                {
                    user = User(q);
                    DateTime since = Since(q["timestamp"]);
                    var feed = _activities.Where(a => a.UserId != (string)user.Info["id"] && Since(Ts(a.Time)) > since && InGenre(_games[a.GameId], q["genre"]) && (bool)_users[a.UserId].Settings["allowActivityShare"])
                        .OrderByDescending(a => a.Time)
                        .Select(a => new JObject { ["timestamp"] = Ts(a.Time), ["game"] = GameJson(_games[a.GameId]), ["type"] = a.Type, ["user"] = UserJson(_users[a.UserId]), ["count"] = a.Count });
                    return Json(new JObject { ["activities"] = new JArray(feed) });
                }
                case "user/getTrendingGames":
                {
                    DateTime since = Since(q["timestamp"]);
                    // Newest first: the program polls next from the first game's timestamp.
                    var trends = _activities.Where(a => a.Type == "played" && Since(Ts(a.Time)) > since && InGenre(_games[a.GameId], q["genre"]))
                        .GroupBy(a => a.GameId).OrderByDescending(g => g.Max(a => a.Time))
                        .Select(g => new JObject { ["game"] = GameJson(_games[g.Key]), ["trending"] = new JObject { ["count"] = g.Count(), ["timestamp"] = Ts(g.Max(a => a.Time)) } });
                    return Json(new JObject { ["trendinggames"] = new JArray(trends) });
                }
                case "user/getInfo":
                    user = User(q);
                    return Json(new JObject { ["user"] = new JObject { ["id"] = user.Info["id"], ["name"] = user.Info["name"], ["email"] = user.Info["email"], ["avatarURL"] = user.Info["avatarURL"], ["age"] = user.Info["age"], ["country"] = user.Info["country"] } });
                case "user/getStats":
                    user = User(q);
                    return Json(new JObject { ["userstats"] = StatsJson(user), ["badges"] = BadgesOf(user), ["score"] = user.Score });
                case "user/getGameComment":
                {
                    user = User(q);
                    game = Game(q["gameid"]);
                    var mine = _reviews.Values.Where(r => r.GameId == (string)game["id"] && r.UserId == (string)user.Info["id"]).OrderByDescending(r => r.Time).FirstOrDefault();
                    return Json(new JObject { ["usercomment"] = mine == null ? null : CommentJson(mine) });
                }
                case "user/getGameRating":
                {
                    user = User(q);
                    game = Game(q["gameid"]);
                    int rating;
                    return Json(new JObject { ["userRating"] = user.Ratings.TryGetValue((string)game["id"], out rating) ? (JToken)(double)rating : JValue.CreateNull() });
                }
                case "user/setGameRating":
                    user = User(q);
                    return Json(Rate(user, q["gameid"], (int)Math.Round(double.Parse(q["rating"], CultureInfo.InvariantCulture))));
                case "user/getSettings":
                    user = User(q);
                    return Json(new JObject { ["usersettings"] = user.Settings.DeepClone() });
                case "user/setSettings":
                    user = User(q);
                    foreach (var key in new[] { "allowAutomaticAdd", "allowActivityShare", "allowBookmarkedGameShare", "logoutFromBrowser" })
                    {
                        bool value;
                        if (bool.TryParse(q[key], out value))
                            user.Settings[key] = value;
                    }
                    return Json(new JObject());
                case "user/setBookmarkedGame":
                    user = User(q);
                    return Json(Pin(user, q["gameid"]));
                case "user/deleteBookmarkedGame":
                    user = User(q);
                    user.Pinned.Remove((string)Game(q["gameid"])["id"]);
                    return Json(new JObject());
                case "user/setPlayedFromConnexions":
                case "user/setPlayedFromBrowser":
                    user = User(q);
                    return Json(SetPlayed(user, q["gameid"]));
                case "user/deletePlayedGame":
                    user = User(q);
                    user.Played.Remove((string)Game(q["gameid"])["id"]);
                    return Json(new JObject());
                case "user/getSessionInfo":
                {
                    user = User(q);
                    string type = _sessionTypes[q["token"]];
                    return Json(new JObject { ["session"] = new JObject { ["sessionType"] = type, ["fid"] = user.Info["fid"], ["ftoken"] = type == "FB" ? q["token"] : null } });
                }
                case "user/getProfile":
                {
                    User(q);
                    UserState friend = _users.Values.FirstOrDefault(u => (string)u.Info["fid"] == q["friendid"]);
                    // A friend who isn't a user has nothing played, pinned, rated or earned.
                    if (friend == null && _data["friends"].Any(f => (string)f["uid"] == q["friendid"]))
                        friend = new UserState { Info = new JObject() };
                    if (friend == null)
                        throw new Refused(404);
                    var pinned = new JArray(friend.Pinned.Keys.Select(id => UserGameJson(friend, id, false, true)));
                    return Json(new JObject { ["friendProfile"] = new JObject { ["userstats"] = StatsJson(friend), ["bookmarkedgames"] = (bool)friend.Settings["allowBookmarkedGameShare"] ? pinned : new JArray(), ["badges"] = BadgesOf(friend) } });
                }
                case "user/inviteComplete":
                    user = User(q);
                    return Json((q["friendlist"] ?? "").Length > 0 ? Earn(user, "invited") : NoCredit());

                // The sign-in pages: authorize redirects with a code, the service's login URL
                // turns it into a session of the stand-in user and redirects to loginComplete.
                case "ims/authorize/v1":
                {
                    // No sign-in page is shown and no credentials are checked: a code is issued at
                    // once, where Adobe's sign-in service first asks the person to sign in.
                    string code = NewId("code");
                    _codes[code] = (q["scope"] ?? "").Contains("facebook") ? "FB" : "AI";
                    return new Reply { Location = q["redirect_uri"] + "?code=" + code };
                }
                case "auth/loginAI":
                case "auth/loginFB":
                {
                    string kind = path.Substring(path.Length - 2), type;
                    string complete = BaseAddress + "1.5/auth/loginComplete" + kind;
                    if (q["code"] == null || !_codes.TryGetValue(q["code"], out type))
                        return new Reply { Location = complete + "?error=1" };
                    _codes.Remove(q["code"]);
                    user = _users.Values.First();
                    string token = NewId("t");
                    _sessions[token] = (string)user.Info["id"];
                    _sessionTypes[token] = type;
                    bool firstLogin = !user.SignedInBefore;
                    user.SignedInBefore = true;
                    return new Reply { Location = complete + "?error=0&token=" + token + "&userid=" + user.Info["id"] + "&firstLogin=" + firstLogin };
                }
                case "auth/loginCompleteAI":
                case "auth/loginCompleteFB":
                    return Page("Signed in.");
                case "ims/logout/v1":
                    // Only a redirect happens here; no session is ended, unlike Adobe's sign-out,
                    // and a token stays valid until auth/logoutIMS removes it.
                    return new Reply { Location = q["redirect_uri"] };
                case "auth/logoutComplete":
                case "auth/logoutCompleteFB":
                    return Page("Signed out.");

                // The friends' graph of the stand-in user, for the Facebook stand-in.
                case "graph/fql":
                {
                    string type;
                    if (q["access_token"] == null || !_sessionTypes.TryGetValue(q["access_token"], out type) || type != "FB")
                        throw new Refused(401);
                    // The query text the caller sends is ignored, and every friend in games.json
                    // is returned whatever is asked, whereas Facebook's FQL end point returns only
                    // the rows and fields the query selects.
                    return Json(new JObject { ["data"] = _data["friends"].DeepClone() });
                }

                // The update feed that the updater reads, and the installer it names.
                case "update/versioninfo.xml":
                {
                    var update = _data["update"];
                    string item = "<item><title>" + update["version"] + "</title><version>" + update["version"] + "</version><installerSize>" + Installer().Length
                        + "</installerSize><releaseNotesLink>" + BaseAddress + "update/releasenotes.html</releaseNotesLink><downloadLink>" + BaseAddress + "update/" + update["file"] + "</downloadLink></item>";
                    return new Reply { ContentType = "application/rss+xml", Body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><rss version=\"2.0\"><channel><title>Updates</title>" + item + "</channel></rss>" };
                }
                case "update/releasenotes.html":
                    return Page("Version " + _data["update"]["version"]);

                // Facebook's share and invite dialogs: each is sent at once and redirects back
                // to the base address, which answers a page.
                case "":
                    return Page("Done.");
                case "facebook/dialog/feed":
                    return new Reply { Location = q["redirect_uri"] + "?post_id=" + NewId("p") };
                case "facebook/dialog/apprequests":
                {
                    var to = string.IsNullOrEmpty(q["to"]) ? _data["friends"].Where(f => !(bool)f["is_app_user"]).Select(f => (string)f["uid"]) : q["to"].Split(',');
                    return new Reply { Location = q["redirect_uri"] + "?request=" + NewId("q") + string.Concat(to.Select((id, i) => "&to[" + i + "]=" + id)) + "#_=_" };
                }

                // The redirect a game is played through.
                case "playpanelredirect":
                    return new Reply { Location = q["gameURL"] };
            }
            if (path == "update/" + _data["update"]["file"])
                return new Reply { ContentType = "application/octet-stream", Bytes = Installer() };
            throw new Refused(404);
        }

        private byte[] Installer()
        {
            // A command file that only says which version it stands for: nothing is installed.
            return Encoding.UTF8.GetBytes("@echo Stand-in installer of version " + _data["update"]["version"] + "\r\n");
        }
    }
}
