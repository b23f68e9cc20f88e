/*
 * Loads the signed-in user's Facebook friends with an FQL query, publishes them as FriendItem data
 * and keeps them in FriendCollection, keyed by Facebook id. FetchData first asks the web API for
 * the session type, and it queries Facebook only for an "FB" session that has a token. The invite
 * methods open a browser window on Facebook's request dialog. WebBrowser_Navigated watches for the
 * redirect and records the outcome and the invited ids; the invite method then reports the invite
 * to the web API and shows new badges or a credit banner. getPinnedGames loads a friend's profile,
 * fills the shared GameCollection cache, and passes badges and games to listeners on the UI
 * thread.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;

using Facebook;

using Adobe.Libraries.WebAPI.apis;
using Adobe.Libraries.WebAPI.response;
using Adobe.Libraries.UI.Localization;

using Adobe.Libraries.WebModel;
using Adobe.Libraries.UI.Models;
using System.Linq;
using System.Text.RegularExpressions;

namespace Adobe.Libraries.Models.Services.Impl
{
    public class FriendFeed : DataFeed<FriendItem>
    {
        /// <summary>
        /// FriendCollection is created here, so the Clear call in FetchData always has a dictionary
        /// to work on.
        /// </summary>
        public FriendFeed()
        {
            UpdateIntervalSec = AppEnvironment.FriendFeedUpdateInterval;
            RetryOnError = false;
            FriendCollection = new Dictionary<string, FriendItem>();
        }
        public DateTime Timestamp { get; set; }

        protected override void FetchData()
        {
            // Without a signed-in user id nothing happens: the collection is not cleared and no
            // data or error event is raised.
            if (AuthInfo.Instance.UserID != null)
            {
                // Clear friend collections to track if our friend have login from FB or PP
                FriendCollection.Clear();
                // Get Session info to see if we want to use FB api or not
                if (AppPropertyService.Instance.SessionType == "TM" || AppPropertyService.Instance.SessionType == "AI")
                {
                    // SessionType is written by the session-info callback below. Once a fetch has
                    // stored "TM" or "AI", each later fetch returns here with FriendCollection
                    // just emptied, and no data event is raised.
                    return;
                }

                (new Adobe.Libraries.WebAPI.apis.User.UserGetSessionInfoTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID)).Execute(sessionInfoItem =>
                {
                    // The type is stored before it is checked, so the early return above can use
                    // it on the next fetch.
                    AppPropertyService.Instance.SessionType = sessionInfoItem.sessionType;
                    // Any other session type, or an "FB" session without a token, ends the fetch
                    // here with neither a data event nor an error event.
                    if (sessionInfoItem.sessionType == "FB"
                        && sessionInfoItem.ftoken != null)
                    {
                        var fb = new FacebookClient(sessionInfoItem.ftoken);

                        // The handler is attached before GetAsync is called because the query
                        // result comes back only through this event.
                        fb.GetCompleted += (obj, args) =>
                        {
                            try
                            {
                                // Each row of "data" becomes one FriendItem. FbId is the
                                // dictionary key, so a repeated id keeps the last row. A reply that
                                // can't be read raises DataError.
                                var responseObj = args.GetResultData();
                                var result = new ResponseParser().Parse(new StringReader(responseObj.ToString()));
                                List<FriendFeedItem> friendFeedItemList = result["data"] as List<FriendFeedItem>;

                                var friendList = new List<FriendItem>();
                                foreach (var friendFeed in friendFeedItemList)
                                {
                                    // A row without a location gets no city or country.
                                    FriendItem friendItem = new FriendItem(friendFeed.Name, friendFeed.FbId, friendFeed.FbUserName, friendFeed.FirstName,
                                        friendFeed.ImageUrl, friendFeed.CurrentLocation == null ? null : friendFeed.CurrentLocation.City, friendFeed.CurrentLocation == null ? null : friendFeed.CurrentLocation.Country, friendFeed.IsPlayPanelUser);
                                    friendList.Add(friendItem);
                                    // FBId - key

                                    FriendCollection[friendItem.FbId] = friendItem;

                                }

                                // friendList keeps every row in reply order, including repeated
                                // ids, while FriendCollection keeps one item per id.
                                var dae = new DataAvailableEventArgs<FriendItem>(false);
                                dae.DataItems = friendList;
                                OnDataAvailable(dae);
                            }
                            catch (Exception)
                            {
                                OnDataError(new DataErrorEventArgs());
                            }
                        };

                        // Selects the current user's friends with name, picture, location and
                        // app-user flag, and sorts users of the app to the top.
                        var query = "SELECT uid, name,first_name, username,pic,current_location.city, current_location.country, is_app_user FROM user" +
                        " where  uid IN (SELECT uid2 FROM friend WHERE uid1  =  me() )" +
                        "order by is_app_user DESC ";
                        fb.GetAsync("fql", new { q = query });
                    }

                }, (httpStatusCode) =>
                {
                    MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                });
            }
        }

        /// <summary>
        /// Filled by FetchData and read by getNameOfInvitedFriend to turn invited ids back into
        /// first names; an id missing from it is skipped there.
        /// </summary>
        public Dictionary<string, FriendItem> FriendCollection;

        /// <summary>
        /// Holds the invite window only while an invite method is running, because
        /// WebBrowser_Navigated must reach the same window to set its status and close it.
        /// </summary>
        private WindowService _windowService;
        private static string URLFacebook { get { return AppEnvironment.FacebookEndPoint; } }
        private const string URLFacebookPost = "https://www.facebook.com/dialog/feed";
        /// <summary>
        /// These three suffixes are matched against the URL after the IMS endpoint prefix: a sent
        /// request, a cancelled dialog, and a dialog closed with no recipient.
        /// </summary>
        private const string URLIMSSendInvitePath = "?request=";
        private const string URLIMSNotSendInvitePath = "?error_code=";
        private const string URLIMSNorSendInviteToAnyFriend = "#_=_";
        /// <summary>
        /// Comma-separated Facebook ids from the last successful redirect; it keeps that value
        /// until another invite succeeds.
        /// </summary>
        private string InvitedFriendIds;

        public event DataAvailableEventHandler<GameItem> GameDataAvailable;
        public event DataAvailableEventHandler<BadgeInfoItem> BadgeDataAvailable;

        public delegate void GamesCallbackDelegate<GameItem>(DataAvailableEventArgs<GameItem> data, DataAvailableEventHandler<GameItem> h);

        public delegate void BadgeCallbackDelegate<BadgeInfoItem>(DataAvailableEventArgs<BadgeInfoItem> data, DataAvailableEventHandler<BadgeInfoItem> h);

        /// <summary>
        /// The two Callback overloads let a dispatched delegate skip the call when no listener is
        /// subscribed; the delegate type at each call site picks the overload.
        /// </summary>
        private void Callback(DataAvailableEventArgs<GameItem> data, DataAvailableEventHandler<GameItem> h)
        {
            if (h != null)
                h(data);
        }

        private void Callback(DataAvailableEventArgs<BadgeInfoItem> data, DataAvailableEventHandler<BadgeInfoItem> h)
        {
            if (h != null)
                h(data);
        }

        protected void GamesData(DataAvailableEventArgs<GameItem> e)
        {
            // The event is copied to a local before dispatch, so the handlers run are the ones
            // subscribed at this moment.
            DataAvailableEventHandler<GameItem> h = GameDataAvailable;
            GamesCallbackDelegate<GameItem> writeGameItem = Callback;
            // Dispatcher.Invoke runs Callback on the UI thread and waits for it to finish, so the
            // game listeners have returned before this method returns.
            Application.Current.Dispatcher.Invoke(writeGameItem, e, h);
        }
        protected void BadgesData(DataAvailableEventArgs<BadgeInfoItem> e)
        {
            DataAvailableEventHandler<BadgeInfoItem> h = BadgeDataAvailable;
            BadgeCallbackDelegate<BadgeInfoItem> writeBadgeItem = Callback;
            Application.Current.Dispatcher.Invoke(writeBadgeItem, e, h);
        }

        public void InviteFriendToPlaypanel(FriendItem friend)
        {
            _windowService = new WindowService(WebBrowser_Navigating, WebBrowser_Navigated);
            _windowService.SetWindowTitle(Strings.InviteFriendString);
            // The "to" parameter limits the dialog to this one friend. The redirect_uri is the IMS
            // endpoint whose redirects WebBrowser_Navigated inspects.
            Uri url = new Uri(URLFacebook + "dialog/apprequests?display=popup&app_id=" + AppEnvironment.FBAppId + "&message=" + Strings.InviteFacebookFriendCreditEarnString + "&redirect_uri=" + AppEnvironment.IMSEnvEndpoint + "&to=" + friend.FbId);
            _windowService.Navigate(url);
            _windowService.ShowWindow();
            // The status is read after ShowWindow returns. WebBrowser_Navigated sets it to true
            // only on the "?request=" redirect, so the invite is reported only after a sent
            // request.
            if (_windowService.GetStatus())
            {
                new Adobe.Libraries.WebAPI.apis.User.UserInviteComplete(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, InvitedFriendIds).Execute(inviteFriendResponse =>
                {
                    // New badges take precedence. When badges are returned, no credit banner is
                    // shown even if Score is above zero, and a null response does nothing.
                    if (inviteFriendResponse!=null && inviteFriendResponse.Badges.Count > 0 )
                    {
                            NewBadgesService.Instance.SetNewBadges(inviteFriendResponse.Badges);
                    }
                    else if(inviteFriendResponse!=null && inviteFriendResponse.Score > 0 ){
                        // The friend's first name is cut to 15 characters for the banner, e.g. a
                        // 20-character name becomes its first 12 characters plus "...".
                        MessageBarService.Instance.SetBannerNotificationMessage(string.Format(Strings.CreditsInviteString, inviteFriendResponse.Score, compressString(friend.FirstName,15,true)),true,4000,false);
                    }
                },
                (httpStatusCode) =>
                {
                    MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                });
            }
            _windowService = null;
        }

        public void InviteAllFriendsToPlaypanel()
        {
            _windowService = new WindowService(WebBrowser_Navigating, WebBrowser_Navigated);
            _windowService.SetWindowTitle(Strings.InviteFriendsStrings);
            _windowService.SetHeight(490);
            // No "to" parameter is sent, so the user picks the recipients in the dialog; the
            // filters set which friend lists it offers.
            Uri url = new Uri(URLFacebook + "dialog/apprequests?display=popup&filters=['app_non_users','all']&app_id=" + AppEnvironment.FBAppId + "&message=" + Strings.InviteFacebookFriendCreditEarnString + "&redirect_uri=" + AppEnvironment.IMSEnvEndpoint);
            _windowService.Navigate(url);
            _windowService.ShowWindow();
            if (_windowService.GetStatus())
            {
                new Adobe.Libraries.WebAPI.apis.User.UserInviteComplete(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, InvitedFriendIds).Execute(inviteFriendsResponse =>
                {
                    if (inviteFriendsResponse!=null && inviteFriendsResponse.Badges.Count > 0 )
                    {
                            NewBadgesService.Instance.SetNewBadges(inviteFriendsResponse.Badges);
                    }
                    else if(inviteFriendsResponse!=null && inviteFriendsResponse.Score > 0 ){
                        bool moreThanOneFriendInvited = false;
                        string invitedFriendName = getNameOfInvitedFriend(ref moreThanOneFriendInvited);
                        // When more than one invited friend was not yet an app user, the name gets
                        // a ",..." suffix to show that others were invited too.
                        if (moreThanOneFriendInvited)
                         MessageBarService.Instance.SetBannerNotificationMessage(string.Format(Strings.CreditsInviteString, inviteFriendsResponse.Score, compressString(invitedFriendName, 15, false)), true, 4000, false);
                        else
                        MessageBarService.Instance.SetBannerNotificationMessage(string.Format(Strings.CreditsInviteString, inviteFriendsResponse.Score, compressString(invitedFriendName, 15, true)), true, 4000, false);
                    }
                },
                (httpStatusCode) =>
                {
                    MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                });
            }
            _windowService = null;
        }

        private string getNameOfInvitedFriend(ref bool moreThanOneFriendInvited){
            // Splitting on a plain comma; the pattern has no regex metacharacters, so it acts like
            // string.Split.
            string[] invitedFriendArray = System.Text.RegularExpressions.Regex.Split(InvitedFriendIds, ",");
            string invitedFriendName = string.Empty;
            int friendsInvited = 0;
            for (var i = 0; i < invitedFriendArray.Count(); i++)
            {
             // Only ids found in FriendCollection whose owner is not an app user count. The last
             // such id gives the returned name. Example: "111,222,333" where 222 is an app user
             // returns 333's first name with a count of 2, which sets the flag. When nothing
             // matches, an empty string is returned.
             if(FriendCollection.ContainsKey(invitedFriendArray[i]))
             {
              var fi=FriendCollection[invitedFriendArray[i]];
                   if(!fi.IsPlayPanelUser)
                   {
                    invitedFriendName=fi.FirstName;
                    friendsInvited++;
                   }
              }
            }
            if(friendsInvited > 1){
            moreThanOneFriendInvited=true;
            }
            return invitedFriendName;
        }

        public void getPinnedGames(FriendItem item)
        {
            List<GameItem> pinnedGames = new List<GameItem>();
            // The profile requested is the friend's, identified by FbId, and it is fetched with
            // the signed-in user's token.
            new Adobe.Libraries.WebAPI.apis.User.UserGetProfileTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, item.FbId).Execute(friendProfile =>
            {
                // A null profile ends the call without a badge or game event.
                if (friendProfile != null)
                {
                    // set values to friendItem
                    item.NumBookmarked = friendProfile.friendStats.Bookmarked;
                    item.NumPlayed = friendProfile.friendStats.Played;
                    item.NumCommented = friendProfile.friendStats.Commented;
                    item.NumRated = friendProfile.friendStats.Rated;
                    bool gameCacheExist;
                    foreach (GameFeedItem eachGame in friendProfile.pinnedGames)
                    {
                        gameCacheExist = false;
                        // A null game id is mapped to "" because a Dictionary key cannot be null.
                        GameItem game = GameCollection.Instance.GetOrAddGame(eachGame.Game.Id == null ? "" : eachGame.Game.Id, out gameCacheExist);
                        // Only a newly created cache entry is filled. A game already in
                        // GameCollection keeps its existing values, and the same instance is added
                        // to the list.
                        if (!gameCacheExist)
                        {
                            game.Title = eachGame.Game.Title == null ? "" : eachGame.Game.Title;
                            game.LongTitle = eachGame.Game.LongTitle == null ? "" : eachGame.Game.LongTitle;
                            game.Url = eachGame.Game.GameURL == null ? "" : eachGame.Game.GameURL;
                            game.Description = eachGame.Game.Description == null ? "" : eachGame.Game.Description;
                            game.IconUrl = eachGame.Game.IconURL == null ? "" : eachGame.Game.IconURL;
                            game.PublisherName = eachGame.Game.PublisherName == null ? "" : eachGame.Game.PublisherName;
                            game.PublisherUrl = eachGame.Game.PublisherURL == null ? "" : eachGame.Game.PublisherURL;
                            game.PublisherDescription = eachGame.Game.PublisherDescription == null ? "" : eachGame.Game.PublisherDescription;
                            game.PublisherIconUrl = eachGame.Game.PublisherIconURL == null ? "" : eachGame.Game.PublisherIconURL;
                            game.ScreenshotUrl = eachGame.Game.ScreenshotURL == null ? "" : eachGame.Game.ScreenshotURL;
                            // Genre and the rating values are copied as they are, without the
                            // empty-string replacement used for the text fields.
                            game.Genre = eachGame.Game.Genre;
                            game.AverageRating = eachGame.Game.AverageRating;
                            game.NumRatingCount = eachGame.Game.NumRatings;
                        }
                        pinnedGames.Add(game);
                    }

                    List<BadgeInfoItem> badgeList = new List<BadgeInfoItem>();
                    foreach (BadgeInfo badge in friendProfile.Badges)
                    {
                        // The constructor values are placeholders; the four badge fields are
                        // overwritten from the profile right after.
                        var badgeItem = new BadgeInfoItem("", "", "", 0, true);
                        badgeItem.BadgeDescription = badge.Description;
                        badgeItem.BadgeImageUrl = badge.IconUrl;
                        badgeItem.BadgeLevel = badge.Level;
                        badgeItem.BadgeName = badge.Name;
                        badgeList.Add(badgeItem);
                    }

                    DataAvailableEventArgs<BadgeInfoItem> dae2 = new DataAvailableEventArgs<BadgeInfoItem>(false);
                    dae2.DataItems = badgeList;

                    // Badges are dispatched before games, and each dispatch waits on the UI
                    // thread, so badge listeners finish before game listeners start.
                    BadgesData(dae2);


                    DataAvailableEventArgs<GameItem> dae = new DataAvailableEventArgs<GameItem>(false);
                    dae.DataItems = pinnedGames;
                    GamesData(dae);
                }

            }, (httpStatusCode) =>
                {
                    MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                });
        }

        private string compressString(string i_string, int compressLength, bool singleInvite = true)
        {
            // Lengths up to compressLength are kept. A longer string keeps compressLength minus 3
            // characters, so compressLength must be at least 3 or Substring throws. With 15, a
            // 16-character name keeps 12 characters plus "...".
            if(singleInvite){//string without comma
            if (i_string.Length <= compressLength)
             {
            return i_string;
            }
            else
            {
             return i_string.Substring(0, compressLength - 3) + "...";
            }
            }
            else{//string with coma
            // This branch always adds ",...". Example: "Ann" gives "Ann,..." and a 16-character
            // name gives its first 12 characters plus ",...".
            if (i_string.Length <= compressLength)
             {
            return i_string+",...";
            }
            else
            {
             return i_string.Substring(0, compressLength - 3) + ",...";
            }
            }
        }

        private void WebBrowser_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
        }
        private void WebBrowser_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            // URLs that match none of the three prefixes, such as the dialog's own Facebook pages,
            // are ignored and the window stays open.
            if (e.Url.ToString().StartsWith(AppEnvironment.IMSEnvEndpoint + URLIMSSendInvitePath))
            {
                AppUtilityServices.Instance.TrackUIEvent("InviteFriend", "success");
                _windowService.SetStatus(true);
                // The invited ids are taken from the redirect URL before the window closes, so the
                // invite method can read them once ShowWindow returns.
                InvitedFriendIds = getInvitedFriendIds(e.Url.ToString());
                _windowService.CloseWindow();
            }
            else if (e.Url.ToString().StartsWith(AppEnvironment.IMSEnvEndpoint + URLIMSNotSendInvitePath))
            {
            AppUtilityServices.Instance.TrackUIEvent("InviteFriend", "cancel");
                _windowService.SetStatus(false);
                _windowService.CloseWindow();
            }
            else if (e.Url.ToString().StartsWith(AppEnvironment.IMSEnvEndpoint + URLIMSNorSendInviteToAnyFriend))
            {
                // Closing the dialog without choosing a friend is not tracked as an event; the
                // status is just set to false.
                _windowService.SetStatus(false);
                _windowService.CloseWindow();
             }
        }

        /// <summary>
        /// Splits the redirect on "]=". Middle pieces lose their "&amp;to[N" from the last "&amp;"
        /// on, and the last piece loses 4 ("#_=_"). Example: "...&amp;to[0]=111&amp;to[1]=222#_=_"
        /// gives "111,222".
        /// </summary>
        private string getInvitedFriendIds(string str)
        {
            string qString = "]=";
            string result = string.Empty;
            string[] tempArray = System.Text.RegularExpressions.Regex.Split(str, qString);
            // Index 0 is the URL before the first "]=" and is skipped. With one recipient,
            // "...&to[0]=111#_=_" splits into two pieces, the loop does not run, and only the
            // last-piece step gives "111".
            for (int i = 1; i < tempArray.Count() - 1; i++)
             {
             result = result + tempArray[i].Substring(0, tempArray[i].LastIndexOf('&')) + ",";
            }
            result = result + tempArray[tempArray.Count() - 1].Substring(0, tempArray[tempArray.Count() - 1].Length - 4 );

            return result;
        }
    }
}
