/*
 * Plain data holder for a user: id, name, avatar URL, age, country and email, with no logic.
 */
using System;

namespace ACE.Core
{
    public class UserFeedItem
    {
        public UserFeedItem()
        {
        }

        #region Public Properties

        public String Id { get; set; }
        public String Name { get; set; }
        public String AvatarURL { get; set; }
        /// <summary>
        /// Int32, so it is 0 when unset.
        /// </summary>
        public Int32 Age { get; set; }
        public String Country { get; set; }
        public String Email { get; set; }

        #endregion
    }
}
