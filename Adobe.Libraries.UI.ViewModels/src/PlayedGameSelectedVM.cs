/*
 * Backs the popup for a single played game. SetParameters stores the game and the screen point it
 * was picked at, and each store raises its own change notice. Visibility is not held here but in
 * the property service's ShowSelectedGame. The show and hide commands, and any other view model
 * writing that flag, therefore all drive the same value. The service's change event is re-raised
 * so the binding follows.
 */
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.Models.Services.Impl;
using System.Windows;
using Adobe.Libraries.UI.Framework;
using System.ComponentModel;

namespace Adobe.Libraries.UI.ViewModels
{
    public class PlayedGameSelectedVM : GameModelBaseClass
    {
        private AppPropertyService _appPropertyService;
        
        private Point _selectedGamePoint;
        private GameItem _item;
        
        public DelegateCommand ShowPlayedGameCmd;
        public DelegateCommand HidePlayedGameCmd;

        public PlayedGameSelectedVM(UserGamesManager userGamesManager, AppUtilityServices appUtilityService, AppPropertyService appPropertyService)
            : base(userGamesManager, appUtilityService)
        {
            _appPropertyService = appPropertyService;
            _appPropertyService.PropertyChanged += new PropertyChangedEventHandler(PropertyUpdated);

            // The view model starts hidden. This writes through to the shared service, so creating
            // the view model also hides a popup opened elsewhere.
            ShowSelectedGame = false;

            ShowPlayedGameCmd = new DelegateCommand(() =>
            {
                ShowSelectedGame = true;
            });

            HidePlayedGameCmd = new DelegateCommand(() =>
            {
                ShowSelectedGame = false;
            });
        }

        public void SetParameters(GameItem item, Point p)
        {
            Item = item;
            SelectedGamePoint = p;
        }

        private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ShowSelectedGame":
                    Notify(e.PropertyName);
                    break;
                default:
                    break;
            }
        }

        public bool ShowSelectedGame
        {
            get { return _appPropertyService.ShowSelectedGame; }
            // This setter raises nothing itself. The view learns of the change only when the
            // service raises ShowSelectedGame, which PropertyUpdated passes on.
            set { _appPropertyService.ShowSelectedGame = value; }
        }

        public Point SelectedGamePoint
        {
            get { return _selectedGamePoint; }
            set
            {
                _selectedGamePoint = value;
                Notify("SelectedGamePoint");
            }
        }

        public GameItem Item
        {
            get { return _item; }
            set 
            { 
                _item = value;
                Notify("Item");
            }
        }
    }
}
