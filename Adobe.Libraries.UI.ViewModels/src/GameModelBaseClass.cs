/*
 * Base view model that supplies play, unplay and bookmark commands for a game item. Playing marks
 * the game as played, opens its URL in a browser and records a tracking event. Unplaying asks the
 * user to confirm first. Bookmarking records an event and then marks the bookmark.
 */
using Adobe.Libraries.Models.Services.Impl;
using Adobe.Libraries.UI.Framework;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.UI.Models;
using System.Windows.Input;

namespace Adobe.Libraries.UI.ViewModels
{
    public abstract class GameModelBaseClass : BaseViewModel
    {
        /// <summary>
        /// These are static, so every derived instance shares one set of commands; each constructor
        /// call replaces them, and the services captured by the latest instance then serve them
        /// all.
        /// </summary>
        public static DelegateCommand<GameItem> _playCmd;
        public static DelegateCommand<GameItem> _unplayCmd;
        public static DelegateCommand<GameItem> _bookmarkCmd;
        public GameModelBaseClass(UserGamesManager userGamesManager, AppUtilityServices appUtilityService)
        {
            _playCmd = new DelegateCommand<GameItem>(o =>
            {
                userGamesManager.SetPlay(o.Id);
                appUtilityService.OpenBrowser(o.Url, true);
                appUtilityService.TrackUIEvent("gamePlayedFromConnexions",o.Title.ToString());
                
            });
            _unplayCmd = new DelegateCommand<GameItem>(o =>
            {
                // Only a true answer from the message box removes the game; any other answer
                // leaves it marked as played.
                bool respond = UserInteractionService.Instance.ShowMessage(Strings.MessageBoxDeleteGameString, Strings.MessageBoxRemoveGameTextStringPart1 + o.Title + Strings.MessageBoxRemoveGameTextStringPart2, 120, 475, true, false);
                if (respond)
                {
                    userGamesManager.UnsetPlay(o.Id);
                }
            });
            _bookmarkCmd = new DelegateCommand<GameItem>(o =>
            {
                appUtilityService.TrackUIEvent("manualBookmarkedFromPlaypanel",o.Title.ToString());
                userGamesManager.SetBookmark(o.Id);
            });
        }

        public ICommand PlayCmd
        {
            get { return _playCmd; }
        }

        public ICommand UnplayCmd
        {
            get { return _unplayCmd; }
        }

        public ICommand BookmarkCmd
        {
            get { return _bookmarkCmd; }
        }
    }
}
