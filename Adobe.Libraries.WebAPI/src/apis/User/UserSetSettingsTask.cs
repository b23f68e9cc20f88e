/*
 * Saves a user's sharing settings with a POST to user/setSettings. The three caller flags become
 * allowAutomaticAdd, allowActivityShare and allowBookmarkedGameShare. A completed 200 response
 * calls the success handler with null, without reading the body.
 */
using System.Net;
using RestSharp;
using Adobe.Libraries.WebAPI.response;
using Adobe.Libraries.WebModel;

namespace Adobe.Libraries.WebAPI.apis.User
{
    public class UserSetSettingsTask : Task<object>
    {
        public UserSetSettingsTask(string token, string userid, bool autoAdd, bool allowActivityShare, bool allowPinnedGamesShare,

            bool retryIfServerUnreachable = false, double retryDurationInSeconds = 120.0)

            : base(retryIfServerUnreachable, retryDurationInSeconds)
        {
            _request.Resource = "user/setSettings//";
            _request.Method = Method.POST;
            _request.AddParameter("token", token);
            _request.AddParameter("userid", userid);
            _request.AddParameter("allowAutomaticAdd", autoAdd);
            _request.AddParameter("allowActivityShare", allowActivityShare);
            // The allowPinnedGamesShare argument is sent under the name allowBookmarkedGameShare.
            _request.AddParameter("allowBookmarkedGameShare", allowPinnedGamesShare);
            // logoutFromBrowser is always sent as true; callers have no argument to change it.
            _request.AddParameter("logoutFromBrowser", true);
        }
    
        protected override void OnComplete(IRestResponse response)
        {
            base.OnComplete(response);
            if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
            {
                if (_successHandler != null)
                {
                    _successHandler(null);
                }
            }
        }        
    }
}
