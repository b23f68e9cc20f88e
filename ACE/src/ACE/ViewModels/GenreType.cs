/*
 * Genre choices numbered from 0, with All as 6, followed by a trailing size marker.
 */
namespace ACE.ViewModels
{
    public enum GenreType
    {
        Action,
        Adventure,
        Puzzle,
        Racing,
        Sports,
        Strategy,
        All,
        /// <summary>
        /// Has the value 7, which equals the count of the members declared before it.
        /// </summary>
        GenreTypeSize
    }
}
