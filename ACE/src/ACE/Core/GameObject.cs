/*
 * Plain data holder describing a game: its id, title variants, genre, description, and game, icon
 * and screenshot URLs. It also holds publisher details, all as settable string properties with no
 * logic.
 */
using System;

namespace ACE.Core
{
    public class GameObject
    {
        /// <summary>
        /// Leaves every property null until it is set.
        /// </summary>
        public GameObject()
        {
        }

        #region Public Properties

        public string Id { get; set; }
        public String GameURL { get; set; }
        public String IconURL { get; set; }
        public String Title { get; set; }
        public String Genre { get; set; }
        public String LongTitle { get; set; }
        public String Description { get; set; }
        public String PublisherName { get; set; }
        public String PublisherURL { get; set; }
        public String PublisherDescription { get; set; }
        public String PublisherIconURL { get; set; }
        public String ScreenshotURL { get; set; }

        #endregion
    }
}
