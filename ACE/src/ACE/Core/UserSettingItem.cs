/*
 * Holds four boolean user settings, each false until set.
 */
namespace ACE.Core
{
    class UserSettingItem
    {
        public bool AllowAutomaticAdd { get; set; }
        public bool AllowActivityShare { get; set; }
        public bool LogoutFromBrowser { get; set; }
        public bool AllowBookmarkedGameShare { get; set; }
    }
}
