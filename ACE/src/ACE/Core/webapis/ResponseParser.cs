/*
 * Reads one JSON response whose root is an object and turns each top-level property into a typed
 * value, stored under that property's name in a dictionary. Parse walks the token stream and, for
 * each name, looks up a reader function in the static map. That function moves the shared
 * JsonReader forward through the property's value, and the object readers call the scalar readers
 * and one another for nested fields. ParseList handles arrays by running an element reader again
 * and again until the closing bracket. An optional transform, held in an instance field while
 * Parse runs, is applied to most values at both the top level and the nested levels, and a
 * top-level property whose reading throws is left out of the result.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ACE.Core.utils;
using Newtonsoft.Json;
using ACE.Core.ace.usage;
namespace ACE.Core.webapis {
    /// <summary>
    /// One instance can parse many responses, but its Transform field is replaced at the start of
    /// each Parse call and read by every nested reader, so an instance should run one Parse at a
    /// time. The static map below is keyed by exact, case-sensitive property names. Several names
    /// share a reader; for example comment, usercomment and commented all produce a
    /// CommentFeedItem. Every entry expects the reader to sit on the property-name token, so that
    /// it can read the value itself.
    /// </summary>
    internal sealed class  ResponseParser {
        // Map JSON property names to functions to prevent immediate string deserialization.
        private static Dictionary<string, Func<ResponseParser, JsonReader, object>> _functionMap = new Dictionary<string, Func<ResponseParser, JsonReader, object>>() {
			{"avatarURL", (ResponseParser parser, JsonReader reader) => ParseString(reader)},
			{"name", (ResponseParser parser, JsonReader reader) => ParseString(reader)},
			{"id", (ResponseParser parser, JsonReader reader) => ParseString(reader)},
			{"text", (ResponseParser parser, JsonReader reader) => ParseString(reader)},
			{"count", (ResponseParser parser, JsonReader reader) => ParseInteger(reader)},
			{"rating", (ResponseParser parser, JsonReader reader) => ParseInteger(reader)},
			{"game", (ResponseParser parser, JsonReader reader) => parser.ParseGameObject(reader)},
			{"featured", (ResponseParser parser, JsonReader reader) => parser.ParseFeaturedObject(reader)},
			{"timestamp", (ResponseParser parser, JsonReader reader) => parser.ParseTimestamp(reader)},
			{"comment", (ResponseParser parser, JsonReader reader) => parser.ParseCommentObject(reader)},
			{"usercomment", (ResponseParser parser, JsonReader reader) => parser.ParseCommentObject(reader)},
			{"gamestats", (ResponseParser parser, JsonReader reader) => parser.ParseGameStats(reader)},
			{"usergame", (ResponseParser parser, JsonReader reader) => parser.ParseGameFeedItem(reader)},
			{"user", (ResponseParser parser, JsonReader reader) => parser.ParseUserObject(reader)},
			{"userRating", (ResponseParser parser, JsonReader reader) => ParseDecimal(reader)},
			{"userstats", (ResponseParser parser, JsonReader reader) => parser.ParseUserStats(reader)},
			{"usersettings", (ResponseParser parser, JsonReader reader) => parser.ParseUserSettingItem(reader)},
			{"usergames", (ResponseParser parser, JsonReader reader) => parser.ParseUserGames(reader)},
			{"comments", (ResponseParser parser, JsonReader reader) => parser.ParseComments(reader)},
			{"activities", (ResponseParser parser, JsonReader reader) => parser.ParseActivities(reader)},
			{"trendinggames", (ResponseParser parser, JsonReader reader) => parser.ParseTrending(reader)},
			{"livefeeditem", (ResponseParser parser, JsonReader reader) => parser.ParseActivityObject(reader)},
			{"trendingfeeditem", (ResponseParser parser, JsonReader reader) => parser.ParseTrendingGames(reader)},
			{"played", (ResponseParser parser, JsonReader reader) => parser.ParsePlayInfoObject(reader)},
			{"bookmarked", (ResponseParser parser, JsonReader reader) => parser.ParseBookmarkObject(reader)},
			{"popular", (ResponseParser parser, JsonReader reader) => parser.ParsePopularObject(reader)},
			{"commented", (ResponseParser parser, JsonReader reader) => parser.ParseCommentObject(reader)},
			{"session", (ResponseParser parser, JsonReader reader) => parser.ParseSessionInfoObject(reader)},
			{"friendProfile", (ResponseParser parser, JsonReader reader) => parser.ParseGetProfileInfoObject(reader)},
			{"data", (ResponseParser parser, JsonReader reader) => parser.ParseFriendListData(reader)},
			{"friendData", (ResponseParser parser, JsonReader reader) => parser.ParseFriendData(reader)},
			{"countrycode", (ResponseParser parser, JsonReader reader) => ParseString(reader)}
        };

        /// <summary>
        /// Called as Transform(key, value), and its result replaces the value. Parse sets it to an
        /// identity function when no transform is given, so the readers can call it
        /// unconditionally. The keys are property names, and for list elements the key is the
        /// element name from the map rather than the list's own name; for example, each item of
        /// usergames is passed with the key usergame.
        /// </summary>
        private Func<string, object, object> Transform;  // Transformation to apply to JSON values.

    	/// <summary>
    	/// Returns null when the input holds no object at all, for example empty text, and returns
    	/// an empty dictionary for {}. Each value is first built by the reader mapped to its name
    	/// and then passed through the transform under that name. A name that appears twice at the
    	/// root keeps the later value, because the indexer overwrites the earlier one.
    	/// </summary>
    	public Dictionary<string, object> Parse(TextReader tr, Func<string, object, object> transform = null) {
            // Initializations
            // ------------------------------------

            Dictionary<string, object> namedObjects = null;
            // The JsonTextReader wraps the caller's TextReader and is neither closed nor disposed
            // here, so tr stays open after Parse returns.
            JsonTextReader jr = new JsonTextReader(tr);
            // Timestamps stay strings for ParseTimestamp, ISO-8601 ones included.
            jr.DateParseHandling = DateParseHandling.None;
            this.Transform = transform != null ? transform : (string key, object value) => value;
            // Only the root object's closing brace sets this, so anything after that brace in the
            // input is never read.
            bool done = false;

            // Advance reader to next token.
            while (!done && jr.Read()) {
                // Any exception raised while handling one token ends up here. The rest of the
                // value that failed is skipped, so the loop goes on with the next top-level property.
                try {
                    // Only root-level tokens normally reach this switch. Nested values are
                    // consumed inside the mapped readers, and each of those readers stops on the
                    // last token of the value it read.
                    switch (jr.TokenType) {
                        case JsonToken.StartObject:  // Top-level object
                            // Runs for the root brace. Nested braces do not get here, because the
                            // mapped readers consume them.
                            namedObjects = new Dictionary<string, object>();
                            break;
                        case JsonToken.EndObject:  // End of top-level object
                            // Any EndObject seen here belongs to the root, because nested ones are
                            // read by the mapped readers. Reaching it ends the loop.
                            done = true;
                            break;
                        case JsonToken.PropertyName:  // JSON property name; should be a named object
                            var propName = jr.Value as string;
                            // The reader is still on the name token, and the mapped function reads
                            // forward through the value. For an unknown name, GetParserForProperty
                            // throws before anything is read, and the catch below then skips that
                            // value.
                            namedObjects[propName] = this.Transform(propName, GetParserForProperty(propName)(this, jr));
                            break;
                        default:
                            // Reached when the root is an array or a bare value. For [1], the
                            // StartArray, the 1 and the EndArray each throw in turn. Each is
                            // caught without further reading, and Parse returns null because no
                            // dictionary was ever created.
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }
                } catch (Exception) {
                    // If the reader is still on the name token, the failure came before the value
                    // was touched, as with an unknown property name. Skip then reads past that
                    // whole value, including any nested content.
                    if (jr.TokenType == JsonToken.PropertyName) {
                        jr.Skip();
                    }
                    // In the other case the failure happened inside the value. Reading on until
                    // the depth falls back to 1 normally leaves the reader on the closing token of
                    // the failed value, so the next outer Read continues at the root level. A
                    // failed primitive value is already at depth 1, so nothing more is read.
                    while (jr.Depth > 1 && jr.Read()) {
                    }
                }
            }

            return namedObjects;
    	}
            
    	/// <summary>
    	/// Reads the value after the current name token as an int?, and a JSON null gives null. The
    	/// guard returns null without reading when the current token carries no value, such as a
    	/// brace. The object readers turn a null result into 0 with ??, while the top-level count
    	/// and rating entries keep null.
    	/// </summary>
    	private static object ParseInteger(JsonReader jr) {
            if (jr.Value == null) {
                return null;
            }

            // ReadAsInt32 advances to the value token and converts it where it can. The check
            // below rejects any token left after the read that is neither an integer nor null.
            int? value = jr.ReadAsInt32();

            if (jr.TokenType != JsonToken.Integer && jr.TokenType != JsonToken.Null) {
                throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
            }

            return value;
    	}

    	/// <summary>
    	/// Reads the value after the current name as a string, and a JSON null gives null.
    	/// ReadAsString also accepts numbers and booleans and returns their text, so 42 comes back
    	/// as "42" and passes the String check.
    	/// </summary>
    	private static string ParseString(JsonReader jr) {
            if (jr.Value == null) {
                return null;
            }

            string value = jr.ReadAsString();

            if (jr.TokenType != JsonToken.Null && jr.TokenType != JsonToken.String) {
                throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
            }

    		return value;
    	}

        /// <summary>
        /// Reads the value after the current name as a decimal?, and a JSON null gives null. After
        /// the read the token must be Float or Null, and any other token type throws.
        /// </summary>
        private static object ParseDecimal(JsonReader jr){
            if (jr.Value == null) {
                return null;
            }

            decimal? value = jr.ReadAsDecimal();

            if (jr.TokenType != JsonToken.Null && jr.TokenType != JsonToken.Float) {
                throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
            }

            return value;
        }

    	/// <summary>
    	/// Unlike the other scalar readers, this one uses a plain Read, so only true, false or null
    	/// are accepted. A quoted "true" is a String token and is rejected by the check below.
    	/// </summary>
    	private static object ParseBool(JsonReader jr) {
            if (jr.Value == null) {
                return null;
            }

            if (jr.Read()) {
                if (jr.TokenType != JsonToken.Null && jr.TokenType != JsonToken.Boolean) {
                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }

                // A Boolean token holds a boxed bool, so the cast yields that bool. A Null token
                // has a null Value, so the result is null, and every caller turns it into false.
                return jr.Value as bool?;
            }
            // Reached only when the input ends directly after the name token.
            return null;
    	}

        // Generalized function to parse JSON arrays to Lists
        private IList<T> ParseList<T>(JsonReader jr, string propertyName) where T : class {
            // Expects the reader on the list's property name, and the next token must open an
            // array. A JSON null list therefore throws here instead of giving an empty list.
            // Elements are read with the reader mapped to propertyName. That reader has to be an
            // object reader that starts by reading one token and returns null for anything other
            // than an opening brace.
            if (!jr.Read() || jr.TokenType != JsonToken.StartArray) {
                throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
            }

            var list = new List<T>();
            Func<ResponseParser, JsonReader, object> parser = GetParserForProperty(propertyName);

            // A do-while is needed because only the element reader ever sees the closing bracket.
            // It reads the next token, finds EndArray and returns null, and the loop condition
            // then stops. For [{...},{...}] the reader runs three times: two objects are added,
            // and the third call consumes the ]. For [] it runs once and adds nothing.
            do {
                // Transform is called with the element name for each element, and also once with
                // null for the closing bracket and for each JSON null element. Results that are
                // null or not of type T are dropped, so no null ever enters the list.
                var obj = Transform(propertyName, parser(this, jr)) as T;
                if (obj != null) {
                    list.Add(obj);
                }
            } while (jr.TokenType != JsonToken.EndArray);

            // The result is a List<T> returned as IList<T>. ParseGetProfileInfoObject depends on
            // this when it casts the transformed list back to List<GameFeedItem>.
            return list;
        }

    	/// <summary>
    	/// Reads a string timestamp and returns a DateTime cut to whole seconds. When this reader
    	/// is reached through Parse's top-level timestamp entry, Transform sees the key timestamp
    	/// twice: first with the raw string, then with the finished DateTime.
    	/// </summary>
    	private object ParseTimestamp(JsonReader jr) {
            if (jr.Value == null) {
                return null;
            }

            // EPOCH survives only when the input ends before any value token is read. When
            // TryParse fails, including for a JSON null whose string is null, it writes
            // DateTime.MinValue into utc, so that is the value returned.
            DateTime utc = Constants.EPOCH;

            if (jr.Read()) {
                // A number or boolean timestamp is rejected here, because this reader uses a plain
                // Read rather than ReadAsString.
                if (jr.TokenType != JsonToken.Null && jr.TokenType != JsonToken.String) {
                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }

                // The key is always timestamp, whichever object holds the field, so a transform
                // cannot tell a comment's timestamp from a bookmark's. The transform can rewrite
                // the text before it is parsed.
                string ts_string = Transform("timestamp", jr.Value) as string;
                // A null provider means the current culture's formats are used. AdjustToUniversal
                // converts strings that carry an offset or Z to UTC, and strings without an offset
                // are left as written. The whitespace flags allow leading, trailing and inner
                // spaces.
                DateTime.TryParse(ts_string, null, System.Globalization.DateTimeStyles.AllowLeadingWhite |
                    System.Globalization.DateTimeStyles.AllowTrailingWhite | System.Globalization.DateTimeStyles.AllowInnerWhite |
                    System.Globalization.DateTimeStyles.AdjustToUniversal, out utc);
            }

            // Rebuilding the value from its parts drops the milliseconds and sets Kind to
            // Unspecified. For example, 12:30:45.750 comes back as 12:30:45, and the UTC marking
            // from AdjustToUniversal is not kept.
            return new DateTime(utc.Year, utc.Month, utc.Day, utc.Hour, utc.Minute, utc.Second);
    	}

    	/// <summary>
    	/// Reads the game object that follows the current name. Any token other than an opening
    	/// brace, including JSON null, yields null and leaves the reader on that token. Any other
    	/// token inside the object, other than a name or the closing brace, throws, which makes
    	/// Parse drop the whole enclosing top-level property.
    	/// </summary>
    	private GameObject ParseGameObject(JsonReader jr) {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }

                GameObject gameObj = new GameObject ();

                bool done = false;

                // Each case below reads exactly its own value, so the next Read lands on the
                // following name or on this object's closing brace.
                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "id":
                                    gameObj.Id = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "gameURL":
                                    gameObj.GameURL = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "iconURL":
                                    gameObj.IconURL = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "title":
                                    gameObj.Title = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "longTitle":
                                    gameObj.LongTitle = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "description":
                                    gameObj.Description = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "screenshotURL":
                                    gameObj.ScreenshotURL = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "publisherName":
                                    gameObj.PublisherName = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "publisherURL":
                                    gameObj.PublisherURL = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "publisherIconURL":
                                    gameObj.PublisherIconURL = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "publisherDescription":
                                    gameObj.PublisherDescription = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "averageRating":
                                    double avgRating = (double) Math.Round((ParseDecimal(jr) as decimal?) ?? (decimal) 0.0, 1);
                                    break;
                                case "numRatings":
                                    int numRatings = (Transform(propName, ParseInteger(jr)) as int?) ?? 0;
                                    break;
                                case "androidURL":
                                    var android = Transform(propName, ParseString(jr));
                                    break;
                                case "price":
                                    var price = Transform(propName, ParseString(jr));
                                    break;
                                case "minOS":
                                    var os = Transform(propName, ParseString(jr));
                                    break;
                                case "genre":
                                    gameObj.Genre = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "category":
                                    var category = Transform(propName, ParseString(jr));
                                    break;
                                default:
                                    // Reached for any name not listed above, for example a field
                                    // newly added to the game JSON. The exception discards the
                                    // whole top-level property that contains this game, so each
                                    // new field needs its own case here.
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);

                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return gameObj;
    	}

    	/// <summary>
    	/// Builds a UserFeedItem from a user object, or returns null when the value is not an
    	/// object. A null age becomes 0. country is stored as read, without passing through
    	/// Transform, while the other fields do pass through it. An unknown name throws.
    	/// </summary>
    	private UserFeedItem ParseUserObject(JsonReader jr) {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }


                var commentObj = new UserFeedItem ();

                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "id":
                                    commentObj.Id = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "name":
                                    commentObj.Name = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "email":
                                    commentObj.Email = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "avatarURL":
                                    commentObj.AvatarURL = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "age":
                                    commentObj.Age = (Transform(propName, ParseInteger(jr)) as int?) ?? 0;
                                    break;
                                case "country":
                                    commentObj.Country = ParseString(jr);
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return commentObj;
    	}

    	 /// <summary>
    	 /// Used for the top-level comment, usercomment and commented values and, through
    	 /// ParseComments, for each element of a comments array. The nested user object is read by
    	 /// ParseUserObject, which starts from the user name token just as a top-level entry does.
    	 /// </summary>
    	 private CommentFeedItem ParseCommentObject(JsonReader jr) {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }

                var commentObj = new CommentFeedItem ();

                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "id":
                                    commentObj.Id  = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "gameID":
                                    ParseString(jr); // This field is not used
                                    break;
                                case "user":
                                    commentObj.User = Transform(propName, ParseUserObject(jr)) as UserFeedItem;
                                    break;
                                case "userRating":
                                    // Inside a comment, the rating is read by ParseInteger, so it
                                    // must be a JSON integer or null, and null becomes 0. The
                                    // top-level userRating entry in the map is read as a decimal
                                    // instead.
                                    commentObj.Rating = (Transform(propName, ParseInteger(jr)) as int?) ?? 0;
                                    break;
                                case "text":
                                    commentObj.Text = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "timestamp":
                                    // ParseTimestamp returns null only when its guard trips, so
                                    // EPOCH here is the fallback for that case alone. A null or
                                    // unreadable timestamp string arrives as DateTime.MinValue,
                                    // and the other timestamp fields below behave the same way.
                                    commentObj.Timestamp = (ParseTimestamp(jr) as DateTime?) ?? Constants.EPOCH;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return commentObj;
    	 }

    	/// <summary>
    	/// Reads the session object into a SessionInfoItem. All six known fields are strings, and
    	/// each goes through Transform under its own name. Fields missing from the JSON stay at the
    	/// item's defaults, an unknown name throws, and a value that is not an object, including
    	/// JSON null, returns null.
    	/// </summary>
    	private SessionInfoItem ParseSessionInfoObject(JsonReader jr){
            if(!jr.Read() || jr.TokenType != JsonToken.StartObject)
                return null; // object may be null

            var sessionInfo = new SessionInfoItem();
            bool done = false;

            while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "fid":
                                    sessionInfo.fid = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "ftoken":
                                    sessionInfo.ftoken = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "gid":
                                    sessionInfo.gid = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "gtoken":
                                    sessionInfo.gtoken = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "itoken":
                                    sessionInfo.itoken = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "sessionType":
                                    sessionInfo.sessionType = Transform(propName, ParseString(jr)) as string;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }
                }

                return sessionInfo;

    	}
        /// <summary>
        /// Parses the friend's data ex:first Name, fbuid, pic, etc 
        /// </summary>
        /// <returns>The friend data.</returns>
        /// <param name="jr">Jr.</param>
        private FriendFeedItem ParseFriendData(JsonReader jr){
            // Reached for each element of the data array through ParseFriendListData, and directly
            // for a top-level friendData value. is_app_user is read with ParseBool, so it must be
            // a JSON boolean or null; null becomes false, and the value does not pass through
            // Transform.
            if(!jr.Read() || jr.TokenType != JsonToken.StartObject)
                return null; 
            
            bool done = false;
            var friendData = new FriendFeedItem();
            
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propName = jr.Value as string;
                        
                        switch (propName)
                        {
                            case "name":
                                friendData.Name = Transform(propName, ParseString(jr)) as string;
                                break;
                            case "first_name":
                                friendData.FirstName = Transform(propName, ParseString(jr)) as string;
                                break;
                            case "uid":
                                friendData.FbId= Transform(propName, ParseString(jr)) as string;
                                break;
                            case "username":
                                friendData.FbUserName = Transform(propName, ParseString(jr)) as string;
                                break;
                            case "pic":
                                friendData.ImageUrl = Transform(propName, ParseString(jr)) as string;
                                break;
                            case "is_app_user":
                                friendData.IsPlayPanelUser = (ParseBool(jr) as bool?) ?? false;
                                break;
                            case "current_location":
                                friendData.CurrentLocation = Transform(propName, ParseCurrentLocationStats(jr)) as FriendLocationFeedItem;
                                break;
                            default:
                                throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                        break;
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }
            return friendData;
        }

        /// <summary>
        /// Helps parse the location on that JSON
        /// </summary>
        /// <returns>The current location stats.</returns>
        /// <param name="jr">Jr.</param>
        private FriendLocationFeedItem ParseCurrentLocationStats(JsonReader jr){
            // Unlike the other object readers, this one never returns null. When the value is not
            // an object, including JSON null, it returns an item whose City and Country are both
            // empty strings. Null strings inside the object are also turned into empty strings, so
            // callers need no null check for keys that are present.
            var friendLocation = new FriendLocationFeedItem();

            if(!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                friendLocation.City = "";
                friendLocation.Country = "";
                return friendLocation;
            }

            bool done = false;
            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propName = jr.Value as string;
                        switch (propName)
                        {
                            case "city":
                                friendLocation.City = Transform(propName, ParseString(jr)) as string;
                                if(friendLocation.City == null)
                                    friendLocation.City = "";
                                break;
                            case "country":
                                friendLocation.Country = Transform(propName, ParseString(jr)) as string;
                                if(friendLocation.Country == null)
                                    friendLocation.Country = "";
                                break;
                            default:
                                throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                        break;
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }
            }

            return friendLocation;
        }

        /// <summary>
        /// Parses the Getinfo response
        /// </summary>
        /// <returns>The get profile info object.</returns>
        /// <param name="jr">Jr.</param>
        private FriendProfileItem ParseGetProfileInfoObject(JsonReader jr){
            // Builds a friend profile from its userstats object and its bookmarkedgames list. If
            // the input ends before any token, an empty item is returned. A JSON null value
            // reaches the default case and throws instead of giving null, so the top-level
            // friendProfile property is dropped.
            var friendProfile = new FriendProfileItem();
            bool done = false;

            while (!done && jr.Read())
            {
                switch (jr.TokenType)
                {
                    case JsonToken.PropertyName:
                        var propName = jr.Value as string;

                        switch (propName)
                        {
                            case "userstats":
                                friendProfile.friendStats = Transform(propName, ParseUserStats(jr)) as UserStatsItem;
                                break;
                            case "bookmarkedgames":
                                // bookmarkedgames is a list of usergame objects. The as cast
                                // succeeds because ParseList builds a List<GameFeedItem>, as long
                                // as the transform hands back a List<GameFeedItem>; any other
                                // result sets pinnedGames to null.
                                friendProfile.pinnedGames = Transform(propName, ParseFriendProfilePinnedGames(jr)) as List<GameFeedItem>;
                                break;
                            default:
                                throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                        }
                        break;
                    // The opening brace of the value is read inside the loop rather than before
                    // it, and it passes through here. Nested objects never reach this case,
                    // because ParseUserStats and ParseList consume them whole, so the first
                    // EndObject seen below is this object's own.
                    case JsonToken.StartObject:
                        break;
                    case JsonToken.EndObject:
                        done = true;
                        break;
                    default:
                        throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                }

            }

            return friendProfile;
        }

        /// <summary>
        /// Reads a play count and the time of play. A null count becomes 0, a value that is not an
        /// object gives null, and an unknown name throws.
        /// </summary>
        private PlayInfo ParsePlayInfoObject(JsonReader jr) {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }

                var playObj = new PlayInfo ();

                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "count":
                                    playObj.Count = (Transform(propName, ParseInteger(jr)) as int?) ?? 0;
                                    break;
                                case "timestamp":
                                    playObj.Timestamp = (ParseTimestamp(jr) as DateTime?) ?? Constants.EPOCH;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return playObj;
    	}

    	/// <summary>
    	/// Reads the rank and landing URL of a featured game. A null rank becomes 0, and a value
    	/// that is not an object gives null.
    	/// </summary>
    	private FeaturedInfo ParseFeaturedObject(JsonReader jr) {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }

            var featuredObj = new FeaturedInfo ();

                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "rank":
                                    featuredObj.Rank = (Transform(propName, ParseInteger(jr)) as int?) ?? 0;
                                    break;
                                case "landingURL":
                                    featuredObj.LandingURL = Transform(propName, ParseString(jr)) as string;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return featuredObj;
    	}

        /// <summary>
        /// Only a timestamp is accepted inside a bookmark. Any other property name throws and drops
        /// the enclosing top-level property.
        /// </summary>
        private BookmarkInfo ParseBookmarkObject(JsonReader jr) {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }


                var bookmarkObj = new BookmarkInfo ();

                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "timestamp":
                                    bookmarkObj.Timestamp = (ParseTimestamp(jr) as DateTime?) ?? Constants.EPOCH;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return bookmarkObj;
    	}

    	/// <summary>
    	/// Has the same shape as ParsePlayInfoObject: a count that goes through Transform and
    	/// defaults to 0, plus a timestamp, with any unknown name throwing.
    	/// </summary>
    	private PopularInfo ParsePopularObject(JsonReader jr) {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }


                var popularObj = new PopularInfo ();

                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "count":
                                    popularObj.Count = (Transform(propName, ParseInteger(jr)) as int?) ?? 0;
                                    break;
                                case "timestamp":
                                    popularObj.Timestamp = (ParseTimestamp(jr) as DateTime?) ?? Constants.EPOCH;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return popularObj;
    	}

    	/// <summary>
    	/// Has no entry in the property map, so it runs only as the trending field of
    	/// ParseTrendingGames. The count goes through Transform under the key count, and null
    	/// becomes 0.
    	/// </summary>
    	private TrendingInfo ParseTrendingObject(JsonReader jr){
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }

                var trendingObj = new TrendingInfo ();

                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "count":
                                    trendingObj.Count = (Transform(propName, ParseInteger(jr)) as int?) ?? 0;
                                    break;
                                case "timestamp":
                                    trendingObj.Timestamp = (ParseTimestamp(jr) as DateTime?) ?? Constants.EPOCH;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return trendingObj;
    	}

    	/// <summary>
    	/// Builds one item of the activities list and the top-level livefeeditem value. The inner
    	/// switch has no default, so an unknown name is not consumed. The next Read returns that
    	/// property's value, which the outer default then rejects, so an unknown name still ends in
    	/// an exception. count skips Transform, while the other fields go through it.
    	/// </summary>
    	private LiveFeedItem ParseActivityObject(JsonReader jr) {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }


                var liveObj = new LiveFeedItem ();

                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "timestamp":
                                    liveObj.Timestamp = (ParseTimestamp(jr) as DateTime?) ?? Constants.EPOCH;
                                    break;
                                case "game":
                                    liveObj.Game = Transform(propName, ParseGameObject(jr)) as GameObject;
                                    break;
                                case "type":
                                    liveObj.Type = Transform(propName, ParseString(jr)) as string;
                                    break;
                                case "user":
                                    liveObj.User = Transform(propName, ParseUserObject(jr)) as UserFeedItem;
                                    break;
                                case "count":
                                    liveObj.Count = (ParseInteger(jr) as int?) ?? 0;
                                    break;
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return liveObj;
    	}

    	/// <summary>
    	/// Reads rating and comment statistics for a game. None of these fields pass through
    	/// Transform, and each null becomes 0.
    	/// </summary>
    	private GameStats ParseGameStats(JsonReader jr) {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }


                var gameStatsObj = new GameStats ();

                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "minRating":
                                    gameStatsObj.MinRating = (ParseInteger(jr) as int?) ?? 0;
                                    break;
                                case "maxRating":
                                    gameStatsObj.MaxRating = (ParseInteger(jr) as int?) ?? 0;
                                    break;
                                case "numRatings":
                                    gameStatsObj.NumRatings = (ParseInteger(jr) as int?) ?? 0;
                                    break;
                                case "averageRating":
                                    // The decimal average is rounded to one place before it is
                                    // converted to double. Math.Round on a decimal rounds a
                                    // midpoint to the even digit, so 3.45 gives 3.4, 3.55 gives
                                    // 3.6 and 3.46 gives 3.5. A null average becomes 0.
                                    gameStatsObj.AvgRating = (double) Math.Round((ParseDecimal(jr) as decimal?) ?? (decimal) 0.0, 1);
                                    break;
                                case "commentCount":
                                    gameStatsObj.CommentCount = (ParseInteger(jr) as int?) ?? 0;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return gameStatsObj;
    	}

    	/// <summary>
    	/// Reads the four counters rCount, pCount, bCount and cCount into Rated, Played, Bookmarked
    	/// and Commented, with null as 0 and no Transform. ParseGetProfileInfoObject also uses this
    	/// reader for its userstats field.
    	/// </summary>
    	private UserStatsItem ParseUserStats(JsonReader jr){
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }


                var userStatsObj = new UserStatsItem ();

                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "rCount":
                                    userStatsObj.Rated = (ParseInteger(jr) as int?) ?? 0;
                                    break;
                                case "pCount":
                                    userStatsObj.Played = (ParseInteger(jr) as int?) ?? 0;
                                    break;
                                case "bCount":
                                    userStatsObj.Bookmarked = (ParseInteger(jr) as int?) ?? 0;
                                    break;
                                case "cCount":
                                    userStatsObj.Commented = (ParseInteger(jr) as int?) ?? 0;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return userStatsObj;
    	}

    	/// <summary>
    	/// Builds one entry of usergames or of a friend profile's pinned games, combining a game
    	/// with optional bookmark, play, featured and popular details. game is stored straight from
    	/// ParseGameObject without Transform. The four detail objects pass through Transform under
    	/// their property names, and a detail given as JSON null is passed as null.
    	/// </summary>
    	private GameFeedItem ParseGameFeedItem(JsonReader jr) {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }

                var gameItemObj = new GameFeedItem ();
                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "game":
                                    gameItemObj.Game = ParseGameObject(jr);
                                    break;
                                case "bookmarked":
                                    gameItemObj.Bookmark = Transform(propName, ParseBookmarkObject(jr)) as BookmarkInfo;
                                    break;
                                case "played":
                                    gameItemObj.Plays = Transform(propName, ParsePlayInfoObject(jr)) as PlayInfo;
                                    break;
                                case "featured":
                                    gameItemObj.Featured = Transform(propName, ParseFeaturedObject(jr)) as FeaturedInfo;
                                    break;
                                case "popular":
                                    gameItemObj.Popular = Transform(propName, ParsePopularObject(jr)) as PopularInfo;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }
                }

                return gameItemObj;
    	}
        
        /// <summary>
        /// Parses the friend list data.
        /// </summary>
        /// <returns>The friend list data.</returns>
        /// <param name="jr">Jr.</param>
        private IList<FriendFeedItem> ParseFriendListData(JsonReader jr){
            // Each element of the data array is read with the friendData reader, so the keys data
            // and friendData lead to the same element reader.
            return ParseList<FriendFeedItem> (jr, "friendData");
        }
        
		/// <summary>
		/// Parses the trending games.
		/// </summary>
		/// <returns>The trending games.</returns>
		/// <param name="jr">Jr.</param>
		private TrendingFeedItem ParseTrendingGames(JsonReader jr){
            // Reads one trendinggames element: the game, stored without Transform, and its
            // trending counts from ParseTrendingObject, which do go through Transform.
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }


                var trendingObj = new TrendingFeedItem ();

                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "game":
                                    trendingObj.Game = ParseGameObject(jr);
                                    break;
                                case "trending":
                                    trendingObj.Trending = Transform(propName, ParseTrendingObject(jr)) as TrendingInfo;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return trendingObj;
    	}


    	/// <summary>
    	/// All four settings are booleans read by ParseBool, with null as false and no Transform. A
    	/// quoted string value throws and drops the top-level usersettings property.
    	/// </summary>
    	private UserSettingItem ParseUserSettingItem(JsonReader jr) {
            if (!jr.Read() || jr.TokenType != JsonToken.StartObject) {
                return null;
            }


                UserSettingItem userSetsObj = new UserSettingItem();

                bool done = false;

                while (!done && jr.Read())
                {
                    switch (jr.TokenType)
                    {
                        case JsonToken.PropertyName:
                            var propName = jr.Value as string;

                            switch (propName)
                            {
                                case "allowAutomaticAdd":
                                    userSetsObj.AllowAutomaticAdd = (ParseBool(jr) as bool?) ?? false;
                                    break;
                                case "allowActivityShare":
                                    userSetsObj.AllowActivityShare = (ParseBool(jr) as bool?) ?? false;
                                    break;
                                case "logoutFromBrowser":
                                    userSetsObj.LogoutFromBrowser = (ParseBool(jr) as bool?) ?? false;
                                    break;
                                case "allowBookmarkedGameShare":
                                    userSetsObj.AllowBookmarkedGameShare = (ParseBool(jr) as bool?) ?? false;
                                    break;
                                default:
                                    throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                            }
                            break;
                        case JsonToken.EndObject:
                            done = true;
                            break;
                        default:
                            throw new InvalidDataException("Unexpected JSON token: " + jr.Value);
                    }

                }

                return userSetsObj;
    	}

    	 private IList<GameFeedItem> ParseUserGames(JsonReader jr) {
    		return ParseList<GameFeedItem> (jr, "usergame");
    	 }

        /// <summary>
        /// Both usergames and bookmarkedgames elements use the usergame reader, so a list of pinned
        /// games has the same item format as a user's game list.
        /// </summary>
        private IList<GameFeedItem> ParseFriendProfilePinnedGames(JsonReader jr) {
            return ParseList<GameFeedItem> (jr, "usergame");
        }

         /// <summary>
         /// Each activities element is read as a livefeeditem, so unknown names inside an element
         /// still end in an exception, as ParseActivityObject shows.
         /// </summary>
         private IList<LiveFeedItem> ParseActivities(JsonReader jr){
    		return ParseList<LiveFeedItem>(jr, "livefeeditem");
    	 }

        /// <summary>
        /// Each trendinggames element is read as a trendingfeeditem and becomes a TrendingFeedItem;
        /// null elements are dropped by ParseList.
        /// </summary>
        private IList<TrendingFeedItem> ParseTrending(JsonReader jr){
                return ParseList<TrendingFeedItem>(jr, "trendingfeeditem");
        }

         /// <summary>
         /// Each comments element is read with the same reader as a top-level comment value.
         /// </summary>
         private IList<CommentFeedItem> ParseComments(JsonReader jr){
                return ParseList<CommentFeedItem>(jr, "comment");
    	 }

    	/// <summary>
    	/// The lookup is exact and case-sensitive. An unknown name throws InvalidDataException
    	/// before the reader moves, and the catch in Parse then skips that name's value. The
    	/// element names that ParseList passes in all have entries in the map.
    	/// </summary>
    	private static Func<ResponseParser, JsonReader, object> GetParserForProperty(string property) {
            Func<ResponseParser, JsonReader, object> func = null;
            if (!_functionMap.TryGetValue(property, out func)) {
                throw new InvalidDataException("Unexpected JSON property: " + property);
            }
            return func;
    	}
    } // class ResponseParser
}
