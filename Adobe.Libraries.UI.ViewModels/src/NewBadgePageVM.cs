/*
 * Shows newly earned badges one at a time. Each non-empty batch from the badge service replaces
 * the list, points the index at the first badge and makes the badge grid visible. ShowNextBadge
 * steps through the batch. Past the last badge, it hides the grid and resets to an empty list with
 * index -1, where Content returns a blank placeholder badge. A share command posts the current
 * badge through the badge service, and FBEnabled changes from the property service are passed on
 * to the view.
 */
using System.Collections.Generic;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.UI.Framework;
using Adobe.Libraries.Models.Services.Impl;
using System.ComponentModel;
using System.Windows.Input;

namespace Adobe.Libraries.UI.ViewModels
{
    public class NewBadgePageVM : BaseViewModel
    {
        /// <summary>
        /// -1 means no badge is shown. Otherwise the index points into NewBadges and stays below
        /// its count.
        /// </summary>
        private int _currentBadgeIndex = -1;
        private List<BadgeInfoItem> NewBadges = new List<BadgeInfoItem>();
        private bool _isBadgesGridVisible;
        
        private DelegateCommand _showNextBadgesCmd;
        private DelegateCommand _shareBadgeOnFBCmd;
        public DelegateCommand _viewBadgesCmd;

        private AppPropertyService _appPropertyService;
        
        public NewBadgePageVM(NewBadgesService newBadgesService, AppPropertyService appPropertyService)
        {
            newBadgesService.DataAvailable += new DataAvailableEventHandler<BadgeInfoItem>(feed => { FeedHandler(feed); });            
            
            _appPropertyService = appPropertyService;
            _appPropertyService.PropertyChanged += new PropertyChangedEventHandler(PropertyUpdated);

            _showNextBadgesCmd = new DelegateCommand(() =>
            {
                ShowNextBadge();
            });

            _viewBadgesCmd = new DelegateCommand(() =>
            {
                IsBadgesGridVisible = false;
            });

            _shareBadgeOnFBCmd = new DelegateCommand(() =>
            {
                //share it
                if (_currentBadgeIndex >= 0)
                {
                    // Minimize-to-tray is turned off while sharing and set back to the user's
                    // value after.
                    bool minimizeToSystemTrey = appPropertyService.MinimizeToSystemTrey;
                    appPropertyService.MinimizeToSystemTrey = false;
                    // The finally block puts the user's setting back even when sharing throws, so
                    // a failed share cannot leave minimize-to-tray turned off.
                    try
                    {
                        newBadgesService.ShareBadgeOnFBWall(NewBadges[_currentBadgeIndex]);
                    }
                    finally
                    {
                        appPropertyService.MinimizeToSystemTrey = minimizeToSystemTrey;
                    }
                }
            });
        }

        private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "FBEnabled":
                    Notify(e.PropertyName);
                    break;
                default:
                    break;
            }
        }

        public bool FBEnabled
        {
            // This reads the shared singleton rather than the injected service, although the
            // change notice comes from the injected instance.
            get { return AppPropertyService.Instance.FBEnabled; }
        }

        public ICommand ShareBadgeOnFB
        {
            get { return _shareBadgeOnFBCmd; }
        }

        public ICommand ViewBadgesCmd
        {
            get { return _viewBadgesCmd; }
        }

        public ICommand ShowNextBadgeCmd
        {
            get { return _showNextBadgesCmd; }
        }

        protected virtual void FeedHandler(DataAvailableEventArgs<BadgeInfoItem> e)
        {
            // An empty batch is ignored, so a badge already on screen stays where it is.
            if (e.DataItems.Count > 0)
            {
                NewBadges = e.DataItems;
                _currentBadgeIndex = 0;
                Notify("Content");
                IsBadgesGridVisible = true;
            }
        }

        public BadgeInfoItem Content
        {
            get
            {
                // With no badge selected, bindings get a placeholder built from empty strings and
                // zero instead of indexing an empty list.
                if (_currentBadgeIndex < 0)
                    return new BadgeInfoItem("", "", "", 0, true);

                return NewBadges[_currentBadgeIndex];
            }
        }

        public bool IsBadgesGridVisible
        {
            get { return _isBadgesGridVisible; }
            set
            {
                _isBadgesGridVisible = value;
                Notify("IsBadgesGridVisible");
            }
        }
     
        public void ShowNextBadge()
        {
            // Example: with 3 badges, index 0 moves to 1 and then to 2. A call at index 2 fails
            // the test (2 < 2), so the grid hides and the state resets.
            if (_currentBadgeIndex < NewBadges.Count - 1)
            {
                _currentBadgeIndex++;
                Notify("Content");
            }
            else
            {
                IsBadgesGridVisible = false;
                NewBadges = new List<BadgeInfoItem>();
                _currentBadgeIndex = -1;
            }
        }
    }
}
