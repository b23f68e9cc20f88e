/*
 * Turns a JSON response into a dictionary keyed by the root object's property names, holding
 * strings, numbers, dates, model objects or lists of them. Parse looks each name up in
 * _functionMap and calls the routine it finds. Object routines read their own fields and call one
 * another for nested objects, and ParseList reuses the map to parse array elements under an
 * element key. All routines share one forward-only JsonReader and must stop on the last token of
 * what they read. Many values pass through the Transform callback before being stored, and a
 * property that fails is dropped while parsing goes on.
 */
using Adobe.Libraries.WebModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Adobe.Libraries.WebAPI.response
{
    /// <summary>
    /// Its only per-instance state is Transform, which each Parse call overwrites. The dispatch
    /// table is static and shared by every instance.
    /// </summary>
    public sealed class ResponseParser
    {
        /// <summary>
        /// Maps a root property name, or an element key chosen by a list routine, to the routine
        /// that reads its value. The lookup uses the default case-sensitive string comparer, so
        /// "hits" and "Hits" are different keys. Each entry receives the parser instance so that
        /// instance routines can reach Transform; the scalar entries ignore it. Several names share
        /// one routine: "comment", "usercomment" and "commented" all read a CommentFeedItem. A
        /// routine is entered with the reader on the property name, or inside ParseList on the
        /// previous element's last token, and must read the value itself.
        /// </summary>
        private static Dictionary<string, Func<ResponseParser, JsonReader, object>> _functionMap = new Dictionary<string, Func<ResponseParser, JsonReader, object>>
        {
            { "avatarURL", (ResponseParser parser, JsonReader reader) => ParseString(reader) },
            { "name", (ResponseParser parser, JsonReader reader) => ParseString(reader) },
            { "id", (ResponseParser parser, JsonReader reader) => ParseString(reader) },
            { "text", (ResponseParser parser, JsonReader reader) => ParseString(reader) },
            { "count", (ResponseParser parser, JsonReader reader) => ParseInteger(reader) },
            { "rating", (ResponseParser parser, JsonReader reader) => ParseInteger(reader) },
            { "game", (ResponseParser parser, JsonReader reader) => parser.ParseGameObject(reader) },
            { "status", (ResponseParser parser, JsonReader reader) => parser.ParseGameSearchStatus(reader) },
            { "featured", (ResponseParser parser, JsonReader reader) => parser.ParseFeaturedObject(reader) },
            { "timestamp", (ResponseParser parser, JsonReader reader) => parser.ParseTimestamp(reader) },
            { "comment", (ResponseParser parser, JsonReader reader) => parser.ParseCommentObject(reader) },
            { "usercomment", (ResponseParser parser, JsonReader reader) => parser.ParseCommentObject(reader) },
            { "gamestats", (ResponseParser parser, JsonReader reader) => parser.ParseGameStats(reader) },
            { "usergame", (ResponseParser parser, JsonReader reader) => parser.ParseGameFeedItem(reader) },
            { "hit", (ResponseParser parser, JsonReader reader) => parser.ParseGameSearchHit(reader) },
            { "suggestions", (ResponseParser parser, JsonReader reader) => parser.ParseGameSuggestions(reader) },
            { "user", (ResponseParser parser, JsonReader reader) => parser.ParseUserObject(reader) },
            { "userRating", (ResponseParser parser, JsonReader reader) => ParseDecimal(reader) },
            { "userstats", (ResponseParser parser, JsonReader reader) => parser.ParseUserStats(reader) },
            { "usersettings", (ResponseParser parser, JsonReader reader) => parser.ParseUserSettingItem(reader) },
            { "usergames", (ResponseParser parser, JsonReader reader) => parser.ParseUserGames(reader) },
            { "hits", (ResponseParser parser, JsonReader reader) => parser.ParseGameSearchResults(reader) },
            { "suggest", (ResponseParser parser, JsonReader reader) => parser.ParseGameSuggestResults(reader) },
            { "comments", (ResponseParser parser, JsonReader reader) => parser.ParseComments(reader) },
            { "activities", (ResponseParser parser, JsonReader reader) => parser.ParseActivities(reader) },
            { "badges", (ResponseParser parser, JsonReader reader) => parser.ParseBadges(reader) },
            { "trendinggames", (ResponseParser parser, JsonReader reader) => parser.ParseTrending(reader) },
            { "livefeeditem", (ResponseParser parser, JsonReader reader) => parser.ParseActivityObject(reader) },
            { "badgeinfo", (ResponseParser parser, JsonReader reader) => parser.ParseBadgeObject(reader) },
            { "trendingfeeditem", (ResponseParser parser, JsonReader reader) => parser.ParseTrendingGames(reader) },
            { "played", (ResponseParser parser, JsonReader reader) => parser.ParsePlayInfoObject(reader) },
            { "bookmarked", (ResponseParser parser, JsonReader reader) => parser.ParseBookmarkObject(reader) },
            { "popular", (ResponseParser parser, JsonReader reader) => parser.ParsePopularObject(reader) },
            { "commented", (ResponseParser parser, JsonReader reader) => parser.ParseCommentObject(reader) },
            { "session", (ResponseParser parser, JsonReader reader) => parser.ParseSessionInfoObject(reader) },
            { "friendProfile", (ResponseParser parser, JsonReader reader) => parser.ParseGetProfileInfoObject(reader) },
            { "data", (ResponseParser parser, JsonReader reader) => parser.ParseFriendListData(reader) },
            { "friendData", (ResponseParser parser, JsonReader reader) => parser.ParseFriendData(reader) },
            { "countrycode", (ResponseParser parser, JsonReader reader) => ParseString(reader) },
            { "score", (ResponseParser parser, JsonReader reader) => ParseInteger(reader) },
            { "clientUserID", (ResponseParser parser, JsonReader reader) => ParseString(reader) },
            { "clientToken", (ResponseParser parser, JsonReader reader) => ParseString(reader) }
        };

        /// <summary>
        /// Callback applied as Transform(key, value) to parsed values before they are stored. Parse
        /// sets it on every call and the nested routines read it, so one instance can serve only
        /// one Parse at a time. Results are cast back with "as", so a callback that returns another
        /// type leaves the target field null, or 0 or false where a "??" default follows.
        /// </summary>
        private Func<string, object, object> Transform;

        /// <summary>
        /// Fallback DateTime that ParseTimestamp starts from and that callers use when
        /// ParseTimestamp returns null. It is public and static, so every instance and every caller
        /// sees the same value.
        /// </summary>
        public static DateTime EPOCH;

        /// <summary>
        /// Parses JSON using a <code>TextReader</code>.
        /// </summary>
        /// <param name="tr"> The text reader to parse JSON from. </param>
        /// <returns> A Dictionary representing the JSON document or <code>null</code> on failure. </returns>
        public Dictionary<string, object> Parse(TextReader tr, Func<string, object, object> transform = null)
        {
            // Stays null until a StartObject token arrives, so empty input, or input that never
            // opens an object, comes back as null.
            Dictionary<string, object> dictionary = null;
            JsonTextReader jsonTextReader = new JsonTextReader(tr);
            // Timestamps stay strings for ParseTimestamp, ISO-8601 ones included.
            jsonTextReader.DateParseHandling = DateParseHandling.None;
            // Defaults to identity, so without a callback every parsed value is stored unchanged.
            // It is kept on the instance because the nested routines read it instead of receiving
            // it as a parameter.
            Transform = ((transform != null) ? transform : new Func<string, object, object>((string key, object value) => value));
            bool done = false;
            // This loop only ever sees root-level tokens. Each property routine consumes its whole
            // value and leaves the reader on that value's last token, so the next Read yields
            // either the next property name or the root's EndObject. Read returns false when the
            // input ends, which also stops the loop.
            while (!done && jsonTextReader.Read())
            {
                try
                {
                    switch (jsonTextReader.TokenType)
                    {
                        case JsonToken.StartObject:
                            // A StartObject here only ever opens the root, because nested objects
                            // are consumed by the property routines before control comes back.
                            dictionary = new Dictionary<string, object>();
                            break;
                        case JsonToken.EndObject:
                            // The first EndObject this loop sees is the root's, so parsing stops
                            // there and any content after it is left unread.
                            done = true;
                            break;
                        case JsonToken.PropertyName:
                            {
                                string propertyName = jsonTextReader.Value as string;
                                // Example: for {"count": 3}, the name "count" selects
                                // ParseInteger, which reads 3 and returns it boxed.
                                // Transform("count", 3) then decides what is stored under "count".
                                // A repeated property name overwrites the earlier value. An
                                // unknown name throws from GetParserForProperty before the reader
                                // moves, and the catch below deals with that.
                                dictionary[propertyName] = Transform(propertyName, GetParserForProperty(propertyName)(this, jsonTextReader));
                                break;
                            }
                        default:
                            // Any other token at root level, such as a bare value or an array, is
                            // an error. The catch then lets the loop resume with the following
                            // token.
                            throw new InvalidDataException("Unexpected JSON token: " + jsonTextReader.Value);
                    }
                }
                catch (Exception)
                {
                    // The rest of the value that failed is skipped, so the loop goes on with the
                    // next top-level property.
                    if (jsonTextReader.TokenType == JsonToken.PropertyName)
                    {
                        // The reader is still on the property name when the failure came before
                        // the value was read, as with an unknown name. Skip then consumes that
                        // whole value, nested contents included.
                        jsonTextReader.Skip();
                    }
                    // Json.NET reports the root's property names, and the closing tokens of their
                    // values, at depth 1. When the failure happened deeper, for example on x at
                    // depth 2 in {"a":{"b":x}}, reading on stops at the inner EndObject at depth
                    // 1, which is where a successful routine would have stopped.
                    while (jsonTextReader.Depth > 1 && jsonTextReader.Read())
                    {
                    }
                }
            }
            // Contains only the properties whose routines completed. A property that threw is
            // absent, not null.
            return dictionary;
        }

        /// <summary>
        /// Entered with the reader on a property name, whose Value is the name and so is not null;
        /// ReadAsInt32 then advances onto the value. If the current token carries no Value (a
        /// start, end or null token), nothing is read and null is returned. The result is a boxed
        /// int, or null for JSON null, which callers unwrap with "as int?" and usually "?? 0".
        /// </summary>
        private static object ParseInteger(JsonReader jr)
        {
            object value = jr.Value;
            if (value == null)
            {
                return null;
            }
            int? result = jr.ReadAsInt32();
            // After the read, the token type shows what was found. Anything the reader did not
            // report as an integer or null fails the property, either inside ReadAsInt32 or here.
            if (jr.TokenType != JsonToken.Null && jr.TokenType != JsonToken.Integer)
            {
                throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
            }
            return result;
        }

        /// <summary>
        /// Same pattern as ParseInteger: it reads the value that follows the property name and
        /// returns it as a string, or null for JSON null. It returns null without reading when the
        /// current token has no Value.
        /// </summary>
        private static string ParseString(JsonReader jr)
        {
            object value = jr.Value;
            if (value == null)
            {
                return null;
            }
            string result = jr.ReadAsString();
            // A result whose token is neither String nor Null, such as an object value, fails the
            // property here or inside ReadAsString.
            if (jr.TokenType != JsonToken.Null && jr.TokenType != JsonToken.String)
            {
                throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
            }
            return result;
        }

        /// <summary>
        /// Same pattern, returning a boxed decimal or null. Most callers round it to one decimal
        /// place. The root-level "userRating" entry stores it unrounded.
        /// </summary>
        private static object ParseDecimal(JsonReader jr)
        {
            object value = jr.Value;
            if (value == null)
            {
                return null;
            }
            decimal? result = jr.ReadAsDecimal();
            // Only a token that the reader reports as Float or Null is accepted; anything else
            // fails the property.
            if (jr.TokenType != JsonToken.Null && jr.TokenType != JsonToken.Float)
            {
                throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
            }
            return result;
        }

        /// <summary>
        /// Unlike the other scalar readers, this advances with a plain Read and checks the token
        /// type itself. It returns the boolean, or null for JSON null or when the input ends, and
        /// callers turn null into false.
        /// </summary>
        private static object ParseBool(JsonReader jr)
        {
            object value = jr.Value;
            if (value == null)
            {
                return null;
            }
            if (jr.Read())
            {
                if (jr.TokenType != JsonToken.Null && jr.TokenType != JsonToken.Boolean)
                {
                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
                // For a Null token, Value is null, so the cast yields null.
                return jr.Value as bool?;
            }
            return null;
        }

        /// <summary>
        /// Reads a JSON array and parses each element with the routine registered under
        /// propertyName. That is an element key which need not match any JSON name, e.g.
        /// "livefeeditem" for the items of "activities". Each element routine reads its own
        /// StartObject; at the array's end it reads EndArray instead, returns null, and the
        /// do-while stops. Example: [{...},{...}] calls the element routine three times, keeps two
        /// items and drops the final null. An empty array gives an empty list.
        /// </summary>
        private IList<T> ParseList<T>(JsonReader jr, string propertyName) where T : class
        {
            // The value must be an array. Anything else, including JSON null, throws and fails the
            // enclosing property.
            if (!jr.Read() || jr.TokenType != JsonToken.StartArray)
            {
                throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
            }
            List<T> list = new List<T>();
            // Looked up once per array. An unknown key throws here, before any element is read.
            Func<ResponseParser, JsonReader, object> parserForProperty = GetParserForProperty(propertyName);
            do
            {
                // Each element passes through Transform under the element key. Anything that is
                // null, or is not a T after the cast, is left out, so the list can be shorter than
                // the array.
                T val = Transform(propertyName, parserForProperty(this, jr)) as T;
                if (val != null)
                {
                    list.Add(val);
                }
            }
            while (jr.TokenType != JsonToken.EndArray);
            return list;
        }

        /// <summary>
        /// Reads a string timestamp in any form DateTime.TryParse accepts under the current
        /// culture, ISO forms included. It returns a boxed DateTime adjusted to UTC, with
        /// fractional seconds removed.
        /// </summary>
        private object ParseTimestamp(JsonReader jr)
        {
            object value = jr.Value;
            if (value == null)
            {
                return null;
            }
            // This starting value survives only when no further token can be read.
            DateTime dateTime = EPOCH;
            if (jr.Read())
            {
                // A JSON null passes this check; its null Value then fails TryParse below.
                if (jr.TokenType != JsonToken.Null && jr.TokenType != JsonToken.String)
                {
                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
                // The raw text goes through Transform under the fixed key "timestamp", whatever
                // property it came from, so a callback can rewrite the string before it is parsed.
                string utcDateTimeString = Transform("timestamp", jr.Value) as string;
                // AdjustToUniversal converts a string carrying an offset to UTC: 12:00 at +02:00
                // becomes 10:00. The return value is not checked; when parsing fails, TryParse
                // sets dateTime to DateTime.MinValue, and that is what comes back.
                DateTime.TryParse(utcDateTimeString, null, DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AdjustToUniversal, out dateTime);
            }
            // Rebuilding from the parts drops the milliseconds and gives Kind Unspecified, so
            // 10:20:30.750 becomes 10:20:30.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
        }

        /// <summary>
        /// Reads a game object with camelCase field names into a GameObject. It is strict: an
        /// unrecognised name throws and fails the whole enclosing property, whether that is a root
        /// "game", a feed item or a list. If the value is not an object, for example null, it
        /// returns null and leaves the reader on that token.
        /// </summary>
        private GameObject ParseGameObject(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            GameObject gameObject = new GameObject();
            bool done = false;
            // Every nested read ends on its value's last token, so each Read here lands on the
            // next property name or on the closing EndObject.
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            switch (propertyName)
                            {
                                case "id":
                                    gameObject.Id = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "gameURL":
                                    gameObject.GameURL = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "iconURL":
                                    gameObject.IconURL = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "title":
                                    gameObject.Title = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "longTitle":
                                    gameObject.LongTitle = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "description":
                                    gameObject.Description = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "screenshotURL":
                                    gameObject.ScreenshotURL = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "publisherName":
                                    gameObject.PublisherName = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "publisherURL":
                                    gameObject.PublisherURL = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "publisherIconURL":
                                    gameObject.PublisherIconURL = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "publisherDescription":
                                    gameObject.PublisherDescription = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "averageRating":
                                    // Rounds to one decimal place using Math.Round's default
                                    // to-even rule, so 3.45 becomes 3.4 and 3.46 becomes 3.5. A
                                    // null rating becomes 0. This value is not passed through
                                    // Transform.
                                    gameObject.AverageRating = (double)Math.Round((ParseDecimal(jr) as decimal?) ?? 0m, 1);
                                    break;
                                case "numRatings":
                                    // A JSON null count becomes 0, as does a callback result that
                                    // is not an int.
                                    gameObject.NumRatings = (Transform(propertyName, ParseInteger(jr)) as int?) ?? 0;
                                    break;
                                case "androidURL":
                                    // This field, and "price", "minOS" and "category" below, are
                                    // read so that the reader moves past them and the callback
                                    // sees them, but nothing is stored on the game.
                                    Transform(propertyName, ParseString(jr));
                                    break;
                                case "price":
                                    Transform(propertyName, ParseString(jr));
                                    break;
                                case "minOS":
                                    Transform(propertyName, ParseString(jr));
                                    break;
                                case "genre":
                                    gameObject.Genre = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "category":
                                    Transform(propertyName, ParseString(jr));
                                    break;
                                default:
                                    // Any other name throws before its value is read, so Parse's
                                    // catch starts from the property-name token.
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return gameObject;
        }

        /// <summary>
        /// Reads the search status object only so that the callback sees "rid" and "time-ms"; other
        /// properties are skipped. After a full object it still returns null, so the stored
        /// "status" is whatever Transform("status", null) gives. A non-object value also returns
        /// null, without reading further.
        /// </summary>
        private StatusObject ParseGameSearchStatus(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            switch (propertyName)
                            {
                                case "rid":
                                    Transform(propertyName, ParseString(jr));
                                    break;
                                case "time-ms":
                                    Transform(propertyName, ParseInteger(jr));
                                    break;
                                default:
                                    // Skip moves past the unknown property's value, nested
                                    // contents included, and leaves the reader on its last token
                                    // as the loop expects.
                                    jr.Skip();
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return null;
        }

        /// <summary>
        /// Reads one search hit: "id" gives the game's id, and "fields" holds the details, which
        /// ParseGameSearchObject parses. A hit without "fields" yields null, which ParseList drops
        /// from the results.
        /// </summary>
        private GameObject ParseGameSearchHit(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            GameObject gameObject = null;
            bool done = false;
            // The id is copied into the game at the moment "fields" is read, so it must come
            // first. For {"fields":{...},"id":"x"} the game keeps Id "".
            string id = "";
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            switch (propertyName)
                            {
                                case "id":
                                    id = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "fields":
                                    gameObject = ParseGameSearchObject(jr);
                                    gameObject.Id = id;
                                    break;
                                default:
                                    jr.Skip();
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return gameObject;
        }

        /// <summary>
        /// Reduces one suggestion object to its "suggestion" string, or "" if it has none. "id" and
        /// "score" are only shown to Transform, and unknown names are skipped. It is the element
        /// routine for the "suggestions" array.
        /// </summary>
        private string ParseGameSuggestions(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            bool done = false;
            string result = "";
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            switch (propertyName)
                            {
                                case "id":
                                    Transform(propertyName, ParseString(jr));
                                    break;
                                case "score":
                                    Transform(propertyName, ParseInteger(jr));
                                    break;
                                case "suggestion":
                                    result = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                default:
                                    jr.Skip();
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Fills a GameObject from search-index fields, whose names are all lower case ("gameurl",
        /// "avgrating"), unlike those in ParseGameObject. Unknown fields are skipped rather than
        /// rejected. Id is not set here; ParseGameSearchHit fills it in.
        /// </summary>
        private GameObject ParseGameSearchObject(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            GameObject gameObject = new GameObject();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            switch (propertyName)
                            {
                                case "gameurl":
                                    gameObject.GameURL = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "iconurl":
                                    gameObject.IconURL = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "title":
                                    gameObject.Title = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "longtitle":
                                    gameObject.LongTitle = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "description":
                                    gameObject.Description = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "screenshoturl":
                                    gameObject.ScreenshotURL = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "publishername":
                                    gameObject.PublisherName = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "publisherurl":
                                    gameObject.PublisherURL = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "publishericonurl":
                                    gameObject.PublisherIconURL = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "publisherdescription":
                                    gameObject.PublisherDescription = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "avgrating":
                                    // Uses the same one-place, to-even rounding as
                                    // ParseGameObject, so 4.25 becomes 4.2. A null rating gives 0,
                                    // and the value bypasses Transform.
                                    gameObject.AverageRating = (double)Math.Round((ParseDecimal(jr) as decimal?) ?? 0m, 1);
                                    break;
                                case "numratings":
                                    gameObject.NumRatings = (Transform(propertyName, ParseInteger(jr)) as int?) ?? 0;
                                    break;
                                case "genre":
                                    gameObject.Genre = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "category":
                                    Transform(propertyName, ParseString(jr));
                                    break;
                                default:
                                    jr.Skip();
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return gameObject;
        }

        /// <summary>
        /// Reads a user object. Any name other than the six handled here throws. "country" bypasses
        /// Transform, and a null "age" becomes 0.
        /// </summary>
        private UserFeedItem ParseUserObject(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            UserFeedItem userFeedItem = new UserFeedItem();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            switch (propertyName)
                            {
                                case "id":
                                    userFeedItem.Id = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "name":
                                    userFeedItem.Name = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "email":
                                    userFeedItem.Email = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "avatarURL":
                                    userFeedItem.AvatarURL = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "age":
                                    userFeedItem.Age = (Transform(propertyName, ParseInteger(jr)) as int?) ?? 0;
                                    break;
                                case "country":
                                    userFeedItem.Country = ParseString(jr);
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return userFeedItem;
        }

        /// <summary>
        /// Reads a comment, with its author parsed by ParseUserObject. Any other property name
        /// throws.
        /// </summary>
        private CommentFeedItem ParseCommentObject(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            CommentFeedItem commentFeedItem = new CommentFeedItem();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            switch (propertyName)
                            {
                                case "id":
                                    commentFeedItem.Id = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "gameID":
                                    // "gameID" is read only to move the reader on; its value is
                                    // discarded and never reaches Transform.
                                    ParseString(jr);
                                    break;
                                case "user":
                                    commentFeedItem.User = (Transform(propertyName, ParseUserObject(jr)) as UserFeedItem);
                                    break;
                                case "userRating":
                                    // Read as an integer here, while the root-level "userRating"
                                    // entry reads a decimal.
                                    commentFeedItem.Rating = (Transform(propertyName, ParseInteger(jr)) as int?) ?? 0;
                                    break;
                                case "text":
                                    commentFeedItem.Text = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "timestamp":
                                    // EPOCH applies only when ParseTimestamp returns null. The
                                    // parsed DateTime itself does not pass through Transform; only
                                    // the raw string does, inside ParseTimestamp.
                                    commentFeedItem.Timestamp = (ParseTimestamp(jr) as DateTime?) ?? EPOCH;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return commentFeedItem;
        }

        /// <summary>
        /// Copies six string fields of a session object, each through Transform under its own name.
        /// Any other name throws and fails the "session" property.
        /// </summary>
        private SessionInfoItem ParseSessionInfoObject(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            SessionInfoItem sessionInfoItem = new SessionInfoItem();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            switch (propertyName)
                            {
                                case "fid":
                                    sessionInfoItem.fid = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "ftoken":
                                    sessionInfoItem.ftoken = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "gid":
                                    sessionInfoItem.gid = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "gtoken":
                                    sessionInfoItem.gtoken = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "itoken":
                                    sessionInfoItem.itoken = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "sessionType":
                                    sessionInfoItem.sessionType = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return sessionInfoItem;
        }

        /// <summary>
        /// Reads one friend entry, the element type of the "data" list. Any other name throws,
        /// which fails the whole list. "is_app_user" bypasses Transform, and a null there becomes
        /// false.
        /// </summary>
        private FriendFeedItem ParseFriendData(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            bool done = false;
            FriendFeedItem friendFeedItem = new FriendFeedItem();
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            switch (propertyName)
                            {
                                case "name":
                                    friendFeedItem.Name = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "first_name":
                                    friendFeedItem.FirstName = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "uid":
                                    friendFeedItem.FbId = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "username":
                                    friendFeedItem.FbUserName = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "pic":
                                    friendFeedItem.ImageUrl = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "is_app_user":
                                    friendFeedItem.IsPlayPanelUser = ((ParseBool(jr) as bool?) ?? false);
                                    break;
                                case "current_location":
                                    // ParseCurrentLocationStats never returns null, so
                                    // CurrentLocation holds an object even when the JSON value is
                                    // null, unless the callback replaces it.
                                    friendFeedItem.CurrentLocation = (Transform(propertyName, ParseCurrentLocationStats(jr)) as FriendLocationFeedItem);
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return friendFeedItem;
        }

        /// <summary>
        /// Always returns an item. When the value is not an object, for example null, both fields
        /// are set to "" and the reader stays on that token, which is the value's last token. A
        /// field absent from an object keeps whatever FriendLocationFeedItem starts with.
        /// </summary>
        private FriendLocationFeedItem ParseCurrentLocationStats(JsonReader jr)
        {
            FriendLocationFeedItem friendLocationFeedItem = new FriendLocationFeedItem();
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                friendLocationFeedItem.City = "";
                friendLocationFeedItem.Country = "";
                return friendLocationFeedItem;
            }
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            switch (propertyName)
                            {
                                case "city":
                                    friendLocationFeedItem.City = (Transform(propertyName, ParseString(jr)) as string);
                                    // A null city, or a callback result that is not a string, is
                                    // stored as "". The same applies to country below.
                                    if (friendLocationFeedItem.City == null)
                                    {
                                        friendLocationFeedItem.City = "";
                                    }
                                    break;
                                case "country":
                                    friendLocationFeedItem.Country = (Transform(propertyName, ParseString(jr)) as string);
                                    if (friendLocationFeedItem.Country == null)
                                    {
                                        friendLocationFeedItem.Country = "";
                                    }
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return friendLocationFeedItem;
        }

        /// <summary>
        /// Unlike the other object routines, it does not require a StartObject first. The opening
        /// brace reaches the loop and is ignored by the StartObject case, while a non-object value
        /// such as null throws in the default case. The result is never null. Each nested section
        /// goes through Transform under its JSON name before the cast.
        /// </summary>
        private FriendProfileItem ParseGetProfileInfoObject(JsonReader jr)
        {
            FriendProfileItem friendProfileItem = new FriendProfileItem();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            switch (propertyName)
                            {
                                case "userstats":
                                    friendProfileItem.friendStats = (Transform(propertyName, ParseUserStats(jr)) as UserStatsItem);
                                    break;
                                case "bookmarkedgames":
                                    // ParseList returns a List<GameFeedItem>, so this cast
                                    // succeeds unless Transform substitutes another type.
                                    friendProfileItem.pinnedGames = (Transform(propertyName, ParseFriendProfilePinnedGames(jr)) as List<GameFeedItem>);
                                    break;
                                case "badges":
                                    friendProfileItem.Badges = (Transform(propertyName, ParseBadges(jr)) as List<BadgeInfo>);
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        }
                    case JsonToken.StartObject:
                        // Entered once for the opening brace. Nested objects are consumed by the
                        // routines above and never reach this case.
                        break;
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return friendProfileItem;
        }

        /// <summary>
        /// Reads a play count and the time of the last play. Only "count" and "timestamp" are
        /// accepted.
        /// </summary>
        private PlayInfo ParsePlayInfoObject(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            PlayInfo playInfo = new PlayInfo();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName != null)
                            {
                                switch (propertyName)
                                {
                                    case "count":
                                        playInfo.Count = (Transform(propertyName, ParseInteger(jr)) as int?) ?? 0;
                                        // The continue restarts the while loop and so skips the
                                        // throw below. Only names that match none of the cases
                                        // reach that throw, and the same pattern recurs in the
                                        // routines that follow.
                                        continue;
                                    case "timestamp":
                                        // Falls back to EPOCH only when ParseTimestamp returns
                                        // null; a string that fails to parse gives
                                        // DateTime.MinValue instead.
                                        playInfo.Timestamp = (ParseTimestamp(jr) as DateTime?) ?? EPOCH;
                                        continue;
                                }
                            }
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return playInfo;
        }

        /// <summary>
        /// Reads a featured-game entry's rank and landing URL. A null rank becomes 0, and any other
        /// name throws.
        /// </summary>
        private FeaturedInfo ParseFeaturedObject(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            FeaturedInfo featuredInfo = new FeaturedInfo();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName != null)
                            {
                                switch (propertyName)
                                {
                                    case "rank":
                                        featuredInfo.Rank = (Transform(propertyName, ParseInteger(jr)) as int?) ?? 0;
                                        continue;
                                    case "landingURL":
                                        featuredInfo.LandingURL = (Transform(propertyName, ParseString(jr)) as string);
                                        continue;
                                }
                            }
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return featuredInfo;
        }

        /// <summary>
        /// A bookmark carries only a timestamp; any other name throws.
        /// </summary>
        private BookmarkInfo ParseBookmarkObject(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            BookmarkInfo bookmarkInfo = new BookmarkInfo();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName == "timestamp")
                            {
                                bookmarkInfo.Timestamp = ((ParseTimestamp(jr) as DateTime?) ?? EPOCH);
                                break;
                            }
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return bookmarkInfo;
        }

        /// <summary>
        /// Reads a popularity count and timestamp with the same rules as ParsePlayInfoObject.
        /// </summary>
        private PopularInfo ParsePopularObject(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            PopularInfo popularInfo = new PopularInfo();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName != null)
                            {
                                switch (propertyName)
                                {
                                    case "count":
                                        popularInfo.Count = (Transform(propertyName, ParseInteger(jr)) as int?) ?? 0;
                                        continue;
                                    case "timestamp":
                                        popularInfo.Timestamp = (ParseTimestamp(jr) as DateTime?) ?? EPOCH;
                                        continue;
                                }
                            }
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return popularInfo;
        }

        /// <summary>
        /// Reads the "trending" part of a trending feed item. It has no entry in the table and is
        /// reached only through ParseTrendingGames.
        /// </summary>
        private TrendingInfo ParseTrendingObject(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            TrendingInfo trendingInfo = new TrendingInfo();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName != null)
                            {
                                switch (propertyName)
                                {
                                    case "count":
                                        trendingInfo.Count = (Transform(propertyName, ParseInteger(jr)) as int?) ?? 0;
                                        continue;
                                    case "timestamp":
                                        trendingInfo.Timestamp = (ParseTimestamp(jr) as DateTime?) ?? EPOCH;
                                        continue;
                                }
                            }
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return trendingInfo;
        }

        /// <summary>
        /// Reads one live-feed entry, the element type of "activities", including a nested game and
        /// user.
        /// </summary>
        private LiveFeedItem ParseActivityObject(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            LiveFeedItem liveFeedItem = new LiveFeedItem();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName == null)
                            {
                                continue;
                            }
                            switch (propertyName)
                            {
                                case "timestamp":
                                    liveFeedItem.Timestamp = (ParseTimestamp(jr) as DateTime?) ?? EPOCH;
                                    break;
                                case "game":
                                    liveFeedItem.Game = (Transform(propertyName, ParseGameObject(jr)) as GameObject);
                                    break;
                                case "type":
                                    liveFeedItem.Type = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "user":
                                    liveFeedItem.User = (Transform(propertyName, ParseUserObject(jr)) as UserFeedItem);
                                    break;
                                case "count":
                                    // "count" bypasses Transform, and a null count becomes 0.
                                    liveFeedItem.Count = (ParseInteger(jr) as int?) ?? 0;
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return liveFeedItem;
        }

        /// <summary>
        /// Reads one badge, the element type of both the root "badges" list and a friend profile's
        /// badges.
        /// </summary>
        private BadgeInfo ParseBadgeObject(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            BadgeInfo badgeInfo = new BadgeInfo();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName == null)
                            {
                                continue;
                            }
                            switch (propertyName)
                            {
                                case "description":
                                    badgeInfo.Description = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "iconURL":
                                    badgeInfo.IconUrl = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "name":
                                    badgeInfo.Name = (Transform(propertyName, ParseString(jr)) as string);
                                    break;
                                case "level":
                                    // "level" bypasses Transform, and a null level becomes 0.
                                    badgeInfo.Level = (ParseInteger(jr) as int?) ?? 0;
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return badgeInfo;
        }

        /// <summary>
        /// Reads a game's rating statistics; none of the three values passes through Transform. Any
        /// other name throws.
        /// </summary>
        private GameStats ParseGameStats(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            GameStats gameStats = new GameStats();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName != null)
                            {
                                switch (propertyName)
                                {
                                    case "numRatings":
                                        gameStats.NumRatings = (ParseInteger(jr) as int?) ?? 0;
                                        continue;
                                    case "averageRating":
                                        // Rounded to one place as in ParseGameObject, so 2.95
                                        // becomes 3.0 because the digit before the 5 is odd.
                                        gameStats.AvgRating = (double)Math.Round((ParseDecimal(jr) as decimal?) ?? 0m, 1);
                                        continue;
                                    case "commentCount":
                                        gameStats.CommentCount = (ParseInteger(jr) as int?) ?? 0;
                                        continue;
                                }
                            }
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return gameStats;
        }

        /// <summary>
        /// Maps the four counters to Rated, Played, Bookmarked and Commented. Nulls become 0, none
        /// of them passes through Transform, and any other name throws.
        /// </summary>
        private UserStatsItem ParseUserStats(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            UserStatsItem userStatsItem = new UserStatsItem();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName != null)
                            {
                                switch (propertyName)
                                {
                                    case "rCount":
                                        userStatsItem.Rated = (ParseInteger(jr) as int?) ?? 0;
                                        continue;
                                    case "pCount":
                                        userStatsItem.Played = (ParseInteger(jr) as int?) ?? 0;
                                        continue;
                                    case "bCount":
                                        userStatsItem.Bookmarked = (ParseInteger(jr) as int?) ?? 0;
                                        continue;
                                    case "cCount":
                                        userStatsItem.Commented = (ParseInteger(jr) as int?) ?? 0;
                                        continue;
                                }
                            }
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return userStatsItem;
        }

        /// <summary>
        /// Reads a user's game entry, the element type of "usergames" and of a friend profile's
        /// "bookmarkedgames". The nested "game" is stored without Transform; the other sections go
        /// through Transform under their JSON names. Any other name throws.
        /// </summary>
        private GameFeedItem ParseGameFeedItem(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            GameFeedItem gameFeedItem = new GameFeedItem();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName != null)
                            {
                                switch (propertyName)
                                {
                                    case "game":
                                        gameFeedItem.Game = ParseGameObject(jr);
                                        continue;
                                    case "bookmarked":
                                        gameFeedItem.Bookmark = (Transform(propertyName, ParseBookmarkObject(jr)) as BookmarkInfo);
                                        continue;
                                    case "played":
                                        gameFeedItem.Plays = (Transform(propertyName, ParsePlayInfoObject(jr)) as PlayInfo);
                                        continue;
                                    case "featured":
                                        gameFeedItem.Featured = (Transform(propertyName, ParseFeaturedObject(jr)) as FeaturedInfo);
                                        continue;
                                    case "popular":
                                        gameFeedItem.Popular = (Transform(propertyName, ParsePopularObject(jr)) as PopularInfo);
                                        continue;
                                }
                            }
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return gameFeedItem;
        }

        private IList<FriendFeedItem> ParseFriendListData(JsonReader jr)
        {
            // "data" holds an array of friend entries, each read by the routine registered under
            // "friendData".
            return ParseList<FriendFeedItem>(jr, "friendData");
        }

        /// <summary>
        /// Pairs a game with its trending figures. The game is stored without Transform, and any
        /// other name throws.
        /// </summary>
        private TrendingFeedItem ParseTrendingGames(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            TrendingFeedItem trendingFeedItem = new TrendingFeedItem();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName != null)
                            {
                                switch (propertyName)
                                {
                                    case "game":
                                        trendingFeedItem.Game = ParseGameObject(jr);
                                        continue;
                                    case "trending":
                                        trendingFeedItem.Trending = (Transform(propertyName, ParseTrendingObject(jr)) as TrendingInfo);
                                        continue;
                                }
                            }
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return trendingFeedItem;
        }

        /// <summary>
        /// Reads four boolean settings. Null becomes false, none of them passes through Transform,
        /// and any other name throws.
        /// </summary>
        private UserSettingItem ParseUserSettingItem(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            UserSettingItem userSettingItem = new UserSettingItem();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName != null)
                            {
                                switch (propertyName)
                                {
                                    case "allowAutomaticAdd":
                                        userSettingItem.AllowAutomaticAdd = ((ParseBool(jr) as bool?) ?? false);
                                        continue;
                                    case "allowActivityShare":
                                        userSettingItem.AllowActivityShare = ((ParseBool(jr) as bool?) ?? false);
                                        continue;
                                    case "logoutFromBrowser":
                                        userSettingItem.LogoutFromBrowser = ((ParseBool(jr) as bool?) ?? false);
                                        continue;
                                    case "allowBookmarkedGameShare":
                                        userSettingItem.AllowBookmarkedGameShare = ((ParseBool(jr) as bool?) ?? false);
                                        continue;
                                }
                            }
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return userSettingItem;
        }

        private IList<GameFeedItem> ParseUserGames(JsonReader jr)
        {
            // Used for the root "usergames" array; each element is read as a user-game entry.
            return ParseList<GameFeedItem>(jr, "usergame");
        }

        private IList<GameFeedItem> ParseFriendProfilePinnedGames(JsonReader jr)
        {
            // Same element routine as ParseUserGames, used for a friend profile's
            // "bookmarkedgames".
            return ParseList<GameFeedItem>(jr, "usergame");
        }

        /// <summary>
        /// Search result wrapper. found and start are read and discarded, and the object is read
        /// to its end. Without "hit" it returns null.
        /// </summary>
        private IList<GameObject> ParseGameSearchResults(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            IList<GameObject> hits = null;
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName != null)
                            {
                                switch (propertyName)
                                {
                                    case "found":
                                        ParseInteger(jr);
                                        continue;
                                    case "start":
                                        ParseInteger(jr);
                                        continue;
                                    case "hit":
                                        // Each element is parsed as a search hit. A second "hit"
                                        // property would replace the list read from the first.
                                        hits = ParseList<GameObject>(jr, "hit");
                                        continue;
                                }
                            }
                            // Names that match no case are skipped together with their values, so
                            // the wrapper tolerates extra fields.
                            jr.Skip();
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return hits;
        }

        /// <summary>
        /// Reads the "suggest" wrapper. "found" is read and discarded, "query" is stored, and each
        /// object in "suggestions" is reduced to its suggestion string. Unknown names are skipped,
        /// and an item comes back even when all fields are absent.
        /// </summary>
        private GameSuggestItem ParseGameSuggestResults(JsonReader jr)
        {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject)
            {
                return null;
            }
            GameSuggestItem gameSuggestItem = new GameSuggestItem();
            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = jr.Value as string;
                            if (propertyName != null)
                            {
                                switch (propertyName)
                                {
                                    case "found":
                                        ParseInteger(jr);
                                        continue;
                                    case "query":
                                        gameSuggestItem.query = (Transform(propertyName, ParseString(jr)) as string);
                                        continue;
                                    case "suggestions":
                                        // An object with no suggestion contributes "", and it is
                                        // kept because ParseList drops only null.
                                        gameSuggestItem.suggestions = ParseList<string>(jr, "suggestions");
                                        continue;
                                }
                            }
                            jr.Skip();
                            break;
                        }
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return gameSuggestItem;
        }

        private IList<LiveFeedItem> ParseActivities(JsonReader jr)
        {
            // The root "activities" array; each element is read as a live-feed entry.
            return ParseList<LiveFeedItem>(jr, "livefeeditem");
        }

        private IList<TrendingFeedItem> ParseTrending(JsonReader jr)
        {
            // The root "trendinggames" array; each element is read as a trending feed item.
            return ParseList<TrendingFeedItem>(jr, "trendingfeeditem");
        }

        private IList<CommentFeedItem> ParseComments(JsonReader jr)
        {
            // The root "comments" array; each element is read by ParseCommentObject.
            return ParseList<CommentFeedItem>(jr, "comment");
        }

        private IList<BadgeInfo> ParseBadges(JsonReader jr)
        {
            // Badge arrays, both at root level and inside a friend profile.
            return ParseList<BadgeInfo>(jr, "badgeinfo");
        }

        /// <summary>
        /// Looks a name up in the static table. An unknown name throws InvalidDataException before
        /// the reader moves: Parse then skips that property's value, while ParseList fails its
        /// whole array.
        /// </summary>
        private static Func<ResponseParser, JsonReader, object> GetParserForProperty(string property)
        {
            Func<ResponseParser, JsonReader, object> value;
            if (_functionMap.TryGetValue(property, out value))
            {
                return value;
            }
            throw new InvalidDataException("Unexpected JSON property: " + property);
        }
    }
}
