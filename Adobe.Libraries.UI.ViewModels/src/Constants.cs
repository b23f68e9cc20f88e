/*
 * Holds a lookup of game genres keyed by lowercase genre id. Each entry pairs a localized display
 * name, a pack URI to an icon in a resources assembly, and a flag that marks whether the genre is
 * shown to the user. DefaultGenre names one of those keys, and a "default" entry with an empty
 * name and icon is also present.
 */
using System.Collections.Generic;
using Adobe.Libraries.UI.Localization;


namespace Adobe.Libraries.UI.ViewModels
{
    public static class Constants
    {
        //Note to get the default genre to update, make sure it is added here
        //Only the highlighted genres get shown to the user.

        public const string DefaultGenre = "all";
        /// <summary>
        /// Built once, when the class is first used; a duplicate key in this initializer would make
        /// Dictionary.Add throw at that point. The first eight entries carry a true flag, while the
        /// three after the hidden games comment and "default" carry false.
        /// </summary>
        public static Dictionary<string, Genre> GenreList = new Dictionary<string, Genre>()
        {
            {"action", new Genre( Strings.GameGenreAction,"pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/arcade_action.png", true)},
            {"adventure", new Genre(Strings.GameGenreAdventure,"pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/adventure.png", true)},
            {"puzzle", new Genre(Strings.GameGenrePuzzle,"pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/puzzle.png", true)},
            {"racing", new Genre(Strings.GameGenreRacing,"pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/racing.png", true)},
            {"sports", new Genre(Strings.GameGenreSports,"pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/sports.png", true)},
            {"strategy", new Genre(Strings.GameGenreStrategy,"pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/strategy.png", true)},
            {"fun", new Genre(Strings.GameGenreFun, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/fun.png", true)},
            {"all", new Genre(Strings.GameGenreAll, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/all_game.png", true)},

            //HIDDEN GAMES
            {"nongame", new Genre("","pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/nongame.png", false)},
            {"casino", new Genre(Strings.GameGenreCasino,"pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/casino.png", false)},
            {"word", new Genre(Strings.GameGenreWord, "pack://application:,,,/Adobe.Libraries.UI.Resources;component/Icons/Genre/word.png", false)},

            //Default
            {"default", new Genre("","", false)}
        };

        public class Genre
        {
            public string localizedName;
            public string IconFilePath;
            /// <summary>
            /// Set from the constructor's third argument; false keeps the genre out of what is
            /// shown to the user.
            /// </summary>
            public bool Visibility;

            public Genre(string name, string icon, bool flag)
            {
                localizedName = name;
                IconFilePath = icon;
                Visibility = flag;
            }
        }
    }
}
