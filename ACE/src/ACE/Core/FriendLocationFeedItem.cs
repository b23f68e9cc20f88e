/*
 * Holds a friend's city and country as two plain strings.
 */
namespace ACE.Core
{
    public class FriendLocationFeedItem
    {
        public string City;
        public string Country;
    }
}
