/*
 * The view model for a game's detail page. It holds the shown game, the user's own review and
 * rating, and the filtered list of other users' reviews. CommentsService pushes data through two
 * events. The review event either fills MyReview (when AddFlag is set) or replaces the whole
 * review list, and the rating event sets MyReview.Rating. SetGame must be called before the
 * rating, review and share commands, because they read Content. SetGame resets MyReview and the
 * list so that nothing from the previous game stays visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Adobe.Libraries.Models.Services.Impl;
using Adobe.Libraries.UI.Models;
using System.ComponentModel;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Adobe.Libraries.UI.Framework;
using System.Globalization;
using Adobe.Libraries.UI.Localization;

namespace Adobe.Libraries.UI.ViewModels
{
    public class GameDetailPageVM : GameModelBaseClass
    {
        private String _filterString;
        public DelegateCommand<float> SetRatingCmd;
        public DelegateCommand<String> SetReviewCmd;
        public DelegateCommand DeleteReviewCmd;
        public DelegateCommand _shareOnFBCmd;
        public DelegateCommand<String> _openBrowserCmd;
        public DelegateCommand<GameReview> _abuseReportCmd;
        private AppPropertyService _appPropertyService;

        ObservableCollection<GameReview> commentList = new ObservableCollection<GameReview>();
        /// <summary>
        /// Applies CommentFilter to the default view again on every read. commentList is replaced
        /// instead of being changed in place, so the view of a new collection gets the filter here
        /// when ReviewCollection is notified.
        /// </summary>
        public ICollectionView ReviewCollection
        {
            get
            {
                ICollectionView reviewCollection = CollectionViewSource.GetDefaultView(commentList);
                reviewCollection.Filter = CommentFilter;
                return reviewCollection;
            }
        }

        public GameDetailPageVM(UserGamesManager userGamesManager, CommentsService commentsManager, UserService UserService, AppUtilityServices appUtilityService, AppPropertyService appPropertyService, Dictionary<String, Object> viewModelMap)
            : base(userGamesManager, appUtilityService)
        {
            _appPropertyService = appPropertyService;

            commentsManager.ReviewHandler += (feed) => GameReviewFeedHandler(feed);

            commentsManager.RatingHandler += (feed) => GameRatingFeedHandler(feed);

            AbuseReportPanel = new ReportAbuseVM(commentsManager, appUtilityService);

            // Registers the report panel under "ReportAbuseVM". Dictionary.Add throws if that key
            // is already in the map.
            viewModelMap.Add("ReportAbuseVM", AbuseReportPanel);

            DeleteReviewCmd = new DelegateCommand(
                () =>
                {
                    // Deletes only after the user confirms in the dialog.
                    bool ret = UserInteractionService.Instance.ShowMessage(Strings.RemoveReviewTitle, Strings.RemoveReviewMsg, 120, 360, true, false);
                    if (ret)
                    {
                        commentsManager.DeleteReview(MyReview);
                    }
                }
                );

            SetRatingCmd = new DelegateCommand<float>(
          (o) =>
           {
               // A zero rating is sent as 1, and any other value is passed through as it is. For
               // example, 0 becomes 1 and 3.5 stays 3.5.
               float rating = o == 0 ? 1: o;
               commentsManager.SetRating(Content.Id, rating, MyReview);
               appUtilityService.TrackUIEvent("gameRated", Content.Title.ToString());
           }
           );

            SetReviewCmd = new DelegateCommand<String>(
          (o) =>
           {
               commentsManager.SetReview(Content.Id, o, MyReview);
               appUtilityService.TrackUIEvent("gameReviewed", Content.Title.ToString());
           }
           );


            _shareOnFBCmd = new DelegateCommand(
                                () =>
                                {
                                    _appPropertyService.MinimizeToSystemTrey = false;
                                    userGamesManager.ShareGameOnFBWall(Content);
                                    _appPropertyService.MinimizeToSystemTrey = true;
                                }
                                 );

            _openBrowserCmd = new DelegateCommand<String>(
                                        (o) =>
                                        {
                                            appUtilityService.OpenBrowser(o, false);
                                        }
                                     );

            _abuseReportCmd = new DelegateCommand<GameReview>(
                                 (o) =>
                                 {
                                    AbuseReportPanel.SetReview(o);
                                 }
                              );

            _appPropertyService.PropertyChanged += PropertyUpdated;

            // A placeholder review with a null Id, which makes IsReviewed false until a review of
            // the user arrives.
            MyReview = new GameReview(null, null, 0, DateTime.MinValue, null, null);
        }

        public ICommand OpenBrowserCmd
        {
            get { return _openBrowserCmd; }
        }

        public ICommand ShareOnFBCmd
        {
            get { return _shareOnFBCmd; }
        }
        public ICommand AbuseReportCmd
        {
            get { return _abuseReportCmd; }
        }
    
        protected virtual void GameReviewFeedHandler(DataAvailableEventArgs<GameReview> e)
        {
            List<GameReview> reviews = e.DataItems;

            // With AddFlag set, the first item is the user's own review. Its fields are copied
            // into the existing MyReview so that bindings keep the same object.
            if (e.AddFlag)
            {
                GameReview review = reviews[0];

                MyReview.Text = review.Text;
                MyReview.Id = review.Id;
                MyReview.UserName = review.UserName;
                MyReview.IconURL = review.IconURL;
                MyReview.Timestamp = review.Timestamp;
                Notify("MyReview");
                Notify("IsReviewed");
            }

            else
            {
                // Without AddFlag, the event carries the full review list, which replaces the
                // collection. ReviewCollection rebuilds its filtered view on the next read.
                commentList = new ObservableCollection<GameReview>(reviews);                
                Notify("ReviewCollection");
                Notify("IsReviewed");

            }
        }

       protected virtual void GameRatingFeedHandler(DataAvailableEventArgs<float> e)
        {
            List<float> myRating = e.DataItems;
            // Only the first value in the event is used.
            MyReview.Rating = myRating[0];
            Notify("MyReview");
            
        }

       private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {

                case "FBEnabled":
                case "ShowItalicFont":
                     Notify(e.PropertyName);
                    break;

                default:
                    break;
            }
        }

        public void SetGame(GameItem gameItem)
        {
            
            // Keeps a new GameItem built from the given item in Content, not the item itself.
            Content = new GameItem(gameItem);
            Notify("Content");
            // The setter stores the localized name of the genre, not the key.
            GameGenre = gameItem.Genre;
            Notify("GameGenre");
            // Resets the user's review and the comment list so that the previous game's data is
            // not shown for the new one.
            MyReview = new GameReview(null, null, 0, DateTime.MinValue, null, null);
            Notify("MyReview");
            Notify("IsReviewed");
            commentList = new ObservableCollection<GameReview>();
            Notify("ReviewCollection");

        }

        public ReportAbuseVM AbuseReportPanel { get; private set; }

        public GameReview MyReview { get; set; }

        public Boolean IsReviewed { get { return (MyReview.Id != null); } }

        public GameItem Content { get; set; }

        private String gameGenre;
        public String GameGenre
        {
            get
            {
                return gameGenre;
            }

            set
            {
                // Unknown keys give an empty string. A null value would make ContainsKey throw.
                if (Constants.GenreList.ContainsKey(value))
                    gameGenre = Constants.GenreList[value].localizedName;
                else
                    gameGenre = "";
            }
        }

        public bool FBEnabled
        {
            get { return _appPropertyService.FBEnabled; }
        }

        public bool ShowItalicFont
        {
            get { return _appPropertyService.ShowItalicFont; }
        }

        /// <summary>
        /// Matches the filter in the reviewer's name or in the review text, case-insensitive in the
        /// current culture. An empty filter shows everything.
        /// </summary>
        private bool CommentFilter(Object item)
        {
            GameReview obj = item as GameReview;
            return (string.IsNullOrEmpty(_filterString) ||
                    obj.UserName.ToLower(CultureInfo.CurrentCulture).Contains(
                    _filterString.ToLower(CultureInfo.CurrentCulture)) ||
                    obj.Text.ToLower(CultureInfo.CurrentCulture).Contains(
                    _filterString.ToLower(CultureInfo.CurrentCulture)));
        }

        public String FilterString
        {
            set { _filterString = value; ReviewCollection.Refresh(); }
        }


    }
}
