/*
 * Holds three preferences that start false after construction and all become true after Reset.
 */
namespace Adobe.Libraries.UI.Models
{
    public class UserSetting
    {
        public UserSetting()
        {
        }

        public bool AutoAdd { get; set; }
        public bool ShareWithFriends { get; set; }
        public bool SharePinnedGames { get; set; }

        public void Reset()
        {
            AutoAdd = true;
            ShareWithFriends = true;
            SharePinnedGames = true;
        }
    }
}
