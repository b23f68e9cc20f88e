/*
 * Bundles a user's profile, settings and stats, each created new on construction. Reset passes
 * only to Info, so settings and stats keep their values.
 */
namespace Adobe.Libraries.UI.Models
{
    public class User
    {
        public User()
        {
            Info = new UserItem();
            Setting = new UserSetting();
            Stats = new UserStats();
        }

        public UserItem Info { get; set; }
        public UserSetting Setting { get; set; }
        public UserStats Stats { get; set; }

        public void Reset()
        {
            Info.Reset();
        }
    }
}
