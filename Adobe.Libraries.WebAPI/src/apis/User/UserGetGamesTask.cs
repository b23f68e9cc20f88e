/*
 * Builds a GET request to user/getGames and, once a completed 200 response arrives, passes the
 * parsed "usergames" list to the success handler. The first constructor builds the signed-in query
 * from a token, user id, field list and genre. The second sends an empty token and user id and
 * adds category, ordering, type, time-window and item-count filters. Both add the locale and
 * platform "default" and hand their retry settings to the base task. OnComplete runs the base
 * handling first.
 */
using System;
using System.IO;
using System.Net;
using RestSharp;
using System.Collections.Generic;
using Adobe.Libraries.WebAPI.response;
using Adobe.Libraries.WebModel;
using Adobe.Libraries.UI.Localization;

namespace Adobe.Libraries.WebAPI.apis.User
{
    public class UserGetGamesTask : Task<IList<GameFeedItem>>
    {
        /// <summary>
        /// A null token or user id is sent as an empty string; fields and genre are passed as
        /// given. Unlike the other user tasks here, numRetries is forwarded to the base.
        /// </summary>
        public UserGetGamesTask(string token, string userid, string fields, string genre, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0, int numRetries = 5)

            : base(retryIfServerUnreachable, retryDurationInSeconds, numRetries)
        {
            _request.Resource = "user/getGames//";
            _request.Method = Method.GET;
            _request.AddParameter("token", token == null ? "" : token);
            _request.AddParameter("userid", userid == null ? "" : userid);
            _request.AddParameter("fields", fields);
            _request.AddParameter("genre", genre);
            // The culture name is read once at construction, so changing Strings.Culture later
            // does not change this request.
            _request.AddParameter("locale", Strings.Culture.Name);
            _request.AddParameter("platform", "default");
        }

        /// <summary>
        /// The signed-out query: games of the given types (for example featured and hot) in a
        /// genre, without a token or user id.
        /// </summary>
        public UserGetGamesTask(string categoryIDList, string orderBy, string types, string Genre, bool WebGLRestriction, int numMinutesBack, int numItems, bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0, int numRetries = 5)

            : base(retryIfServerUnreachable, retryDurationInSeconds, numRetries)
        {
            _request.Resource = "user/getGames//";
            _request.Method = Method.GET;
            _request.AddParameter("token", "");
            _request.AddParameter("userid", "");
            _request.AddParameter("categoryIDList", categoryIDList);
            _request.AddParameter("orderBy", orderBy);
            _request.AddParameter("types", types);
            _request.AddParameter("genre", Genre);
            _request.AddParameter("webGLRestriction", WebGLRestriction);
            _request.AddParameter("numMinutesBack", numMinutesBack);
            _request.AddParameter("numItems", numItems);
            _request.AddParameter("locale", Strings.Culture.Name);
            _request.AddParameter("platform", "default");
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                // Succesfull response received -> Parse response
                Dictionary<String, Object> jsonDictionary = new ResponseParser().Parse(new StringReader(response.Content));

                // The as cast yields null when the value is not an IList<GameFeedItem>, and the
                // handler then receives null. A missing key throws from the dictionary indexer.
                IList<GameFeedItem> gamesCollection = jsonDictionary["usergames"] as IList<GameFeedItem>;

                if (_successHandler != null)
                {
                    _successHandler(gamesCollection);
                }
            }
        }
    }
}
