/*
 * Fetches a friend's profile with a GET and delivers it to the success handler as a
 * FriendProfileItem. The platform defaults to default and the friend type to facebook, so callers
 * can pass only the token, their own user id and the friend id.
 */
using System.Windows;
using System.Windows.Threading;
using RestSharp;
using System.IO;
using System.Net;

namespace ACE.Core.webapis.apis.User
{
    class UserGetProfileTask : Task<FriendProfileItem>
    {
        public UserGetProfileTask(
            string token,
            string userid,
            string friendid,
            string platform = "default",
            string friendtype = "facebook",
            bool retryIfServerUnreachable = false,
            double retryDurationInSeconds = 120)
            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            this._request.Resource = "user/getProfile//";
            _request.Method = Method.GET;

            this._request.AddParameter("token", token);
            this._request.AddParameter("userid", userid);
            this._request.AddParameter("platform", platform);

            this._request.AddParameter("friendid", friendid);
            // Both the caller's user id and the friend's id are sent; the friend's id goes under
            // friendid together with its friendtype.
            this._request.AddParameter("friendtype", friendtype);
        }

        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);

            // Handle success.
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                // The body is parsed on every completed 200 response, even when no success handler
                // is set, because the handler check comes after parsing. The friendProfile value
                // is cast with as and may be null.
                var parser = new ResponseParser();
                var data = parser.Parse(new StringReader(response.Content));
                FriendProfileItem friendProfile = data["friendProfile"] as FriendProfileItem;

                if (_successHandler != null)
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, _successHandler, friendProfile);
            }
        }
    }
}
