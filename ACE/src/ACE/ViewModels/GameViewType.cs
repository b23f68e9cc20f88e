/*
 * Five view kinds, with underlying values running from Activity at 0 to AllGames at 4.
 */
namespace ACE.ViewModels
{
    public enum GameViewType
    {
        Activity,
        Trending,
        Featured,
        Popular,
        AllGames

    }

}
