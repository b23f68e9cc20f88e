/*
 * Loads, posts, edits, deletes and reports game reviews and ratings through web API tasks, and
 * passes results to UI listeners. Each public method builds a task from the AuthInfo token and
 * user id, calls Execute with a success lambda and an error lambda, and sends every HTTP error to
 * MessageBarService. Success lambdas wrap results in a DataAvailableEventArgs list and call
 * ReviewUpdated or RatingUpdated. Those two methods marshal to the UI thread and raise
 * ReviewHandler or RatingHandler there. The game is looked up through GameCollection before each
 * call that needs its Id or Title.
 */
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.WebAPI.apis;
using Adobe.Libraries.WebAPI.apis.Comments;
using Adobe.Libraries.WebAPI.apis.User;
using Adobe.Libraries.WebModel;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Adobe.Libraries.Models.Services.Impl
{
    public class CommentsService
    {
        /// <summary>
        /// Delegate shape that lets ReviewUpdated pass both the event arguments and a handler
        /// snapshot through Dispatcher.Invoke as two arguments.
        /// </summary>
        public delegate void ReviewCallbackDelegate<GameReview>(DataAvailableEventArgs<GameReview> data, DataAvailableEventHandler<GameReview> h);

        /// <summary>
        /// Raised on the UI thread with reviews. AddFlag is true for a single review of the current
        /// user (fetched, added, edited or cleared) and false for the list of other users' reviews.
        /// </summary>
        public event DataAvailableEventHandler<GameReview> ReviewHandler;

        public delegate void RatingCallbackDelegate<GameReview>(DataAvailableEventArgs<float> data, DataAvailableEventHandler<float> h);

        /// <summary>
        /// Raised on the UI thread with a one-item list holding the current user's rating.
        /// </summary>
        public event DataAvailableEventHandler<float> RatingHandler;

        /// <summary>
        /// Runs on the UI thread. The null check covers the case where no handler was subscribed
        /// when the snapshot was taken.
        /// </summary>
        private void ReviewCallback(DataAvailableEventArgs<GameReview> data, DataAvailableEventHandler<GameReview> h)
        {
            if (h != null)
            {
                h(data);
            }
        }

        private void RatingCallback(DataAvailableEventArgs<float> data, DataAvailableEventHandler<float> h)
        {
            if (h != null)
            {
                h(data);
            }
        }
        protected void ReviewUpdated(DataAvailableEventArgs<GameReview> e)
        {
            // The handler is copied before marshaling, so subscriptions made after this point are
            // not seen by this call.
            var h = this.ReviewHandler;
            var cb = new ReviewCallbackDelegate<GameReview>(ReviewCallback);
            // Dispatcher.Invoke blocks the calling thread until the handlers finish on the UI
            // thread, and it needs Application.Current to exist.
            Application.Current.Dispatcher.Invoke(cb, e, h);
        }

        protected void RatingUpdated(DataAvailableEventArgs<float> e)
        {
            var h = this.RatingHandler;
            var cb = new RatingCallbackDelegate<GameReview>(RatingCallback);
            Application.Current.Dispatcher.Invoke(cb, e, h);
        }

        /// <summary>
        /// Can start up to three requests: the user's rating and own comment when signed in, and
        /// the other users' comments in every case. Each request reports back separately, so
        /// listeners may get events in any order.
        /// </summary>
        public void LoadReviews(string gameId)
        {
            bool isNew = false;
            GameItem game = GameCollection.Instance.GetOrAddGame(gameId, out isNew, false);
            // Continues only when GetOrAddGame sets isNew to true; otherwise nothing is requested.
            if (!isNew) return;
            // The reviews are loaded again only when the interval (in seconds) has passed.
            if ((DateTime.Now - game.commentsLoadTimeStamp).TotalSeconds < AppEnvironment.CommentsFeedUpdateInterval)
                return;
            // Stamped before any request is sent, so a failed fetch still waits out the full
            // interval before another try.
            game.commentsLoadTimeStamp = DateTime.Now;
            // if user is logged in fetch ratings
            UserItem currentUser = AuthInfo.Instance.UserInfo;
            // Both the user and the user's Id must be present. Without them, only the shared
            // comment list below is fetched.
            if (currentUser != null && currentUser.Id != null)
            {
                UserGetGameRatingTask getRating = new UserGetGameRatingTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, game.Id, false);
                getRating.Execute((float rating) =>
                {
                    var items = new List<float>();
                    items.Add(rating);
                    var eventArgs = new DataAvailableEventArgs<float>(true);
                    eventArgs.DataItems = items;
                    RatingUpdated(eventArgs);
                }, httpStatusCode =>
                {
                    MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                }
                );
                UserGetGameCommentTask getComments = new UserGetGameCommentTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, game.Id, false);
                getComments.Execute((CommentFeedItem review) =>
                {
                    if (review != null)
                    {
                        // Name and icon come from the current user info because this comment is
                        // the user's own. A null result means the user has no comment, and no
                        // event is raised.
                        GameReview newReview = new GameReview(review.Id, review.Text, (float)review.Rating, review.Timestamp, AuthInfo.Instance.UserInfo.Name, AuthInfo.Instance.UserInfo.IconURL);
                        var items = new List<GameReview>();
                        items.Add(newReview);
                        var eventArgs = new DataAvailableEventArgs<GameReview>(true);
                        eventArgs.DataItems = items;
                        ReviewUpdated(eventArgs);
                    }
                }, httpStatusCode =>
                {
                    MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                }
                );

            }
            // fetch other comments
            CommentsGetForGameTask commentsTask = new CommentsGetForGameTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, game.Id, false);
            // Comments by the current UserID are left out because the own comment arrives through
            // its own request. Example: three items with one by the current user give two reviews.
            // This event keeps AddFlag false.
            commentsTask.Execute((IList<CommentFeedItem> itemsList) =>
            {
                var items = new List<GameReview>();
                foreach (var item in itemsList)
                {
                    if (AuthInfo.Instance.UserID != item.User.Id)
                        items.Add(new GameReview(item.Id, item.Text, (float)item.Rating, item.Timestamp, item.User.Name, item.User.AvatarURL));
                }
                var eventArgs = new DataAvailableEventArgs<GameReview>();
                eventArgs.DataItems = items;
                ReviewUpdated(eventArgs);
            }, httpStatusCode =>
            {
                MessageBarService.Instance.HandleHTTPError(httpStatusCode);
            }
            );
        }

        /// <summary>
        /// Sends the rating, then on success raises RatingUpdated with the value that was sent, not
        /// one read back from the server.
        /// </summary>
        public void SetRating(string gameId, float rating, GameReview review)
        {
            bool isNew = false;
            GameItem game = GameCollection.Instance.GetOrAddGame(gameId, out isNew, false);
            if (!isNew) return;
            // The rating is sent as text with a decimal point whatever the culture, for example 4.5.
            UserSetGameRatingTask setRating = new UserSetGameRatingTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, game.Id, rating.ToString(System.Globalization.CultureInfo.InvariantCulture), false);
            setRating.Execute((UserSetGameRatingTaskResponse setGameRatingTaskResponse) =>
            {
                var items = new List<float>();
                items.Add(rating);
                var eventArgs = new DataAvailableEventArgs<float>(true);
                eventArgs.DataItems = items;
                RatingUpdated(eventArgs);

                // Badges take precedence: the credits banner shows only when no badges came back
                // and Score is above zero.
                if (setGameRatingTaskResponse.Badges.Count > 0)
                {
                    NewBadgesService.Instance.SetNewBadges(setGameRatingTaskResponse.Badges);
                }
                else if (setGameRatingTaskResponse.Score > 0)
                {
                    MessageBarService.Instance.SetBannerNotificationMessage(string.Format(Strings.CreditsRatingString, setGameRatingTaskResponse.Score.ToString()));
                }
            }, httpStatusCode =>
            {
                MessageBarService.Instance.HandleHTTPError(httpStatusCode);
            }
           );
        }

        /// <summary>
        /// A review with a null Id is added as a new comment; one with an Id is edited in place.
        /// Both paths keep the rating from the passed review and take the timestamp from the server
        /// reply.
        /// </summary>
        public void SetReview(string gameId, string text, GameReview review)
        {
            bool isNew = false;
            GameItem game = GameCollection.Instance.GetOrAddGame(gameId, out isNew, false);
            if (!isNew) return;
            if (review.Id == null)
            {
                CommentsAddTask addComment = new CommentsAddTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, game.Id, text, false);
                addComment.Execute((CommentsAddTaskResponse commentAddResponse) =>
                {
                    if (commentAddResponse.commentInfo != null)
                    {
                        GameReview newReview = new GameReview(commentAddResponse.commentInfo.Id, text, review.Rating, commentAddResponse.commentInfo.Timestamp, AuthInfo.Instance.UserInfo.Name, AuthInfo.Instance.UserInfo.IconURL);
                        var items = new List<GameReview>();
                        items.Add(newReview);
                        var eventArgs = new DataAvailableEventArgs<GameReview>(true);
                        eventArgs.DataItems = items;
                        ReviewUpdated(eventArgs);
                    }
                    if (commentAddResponse.Badges.Count > 0)
                    {
                        NewBadgesService.Instance.SetNewBadges(commentAddResponse.Badges);
                    }
                    else if (commentAddResponse.Score > 0)
                    {
                        // The game title is cut to 25 characters for the banner text.
                        MessageBarService.Instance.SetBannerNotificationMessage(string.Format(Strings.CreditsReviewString, commentAddResponse.Score.ToString(), compressString(game.Title, 25)));
                    }
                }, httpStatusCode =>
                {
                    MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                }
                );
            }
            else
            {
                // Editing addresses the comment by its own Id, not by the game.
                CommentsEditTask editComment = new CommentsEditTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, review.Id, text, false);
                editComment.Execute((CommentFeedItem commentInfo) =>
                {
                    if (commentInfo != null)
                    {
                        GameReview newReview = new GameReview(commentInfo.Id, text, review.Rating, commentInfo.Timestamp, AuthInfo.Instance.UserInfo.Name, AuthInfo.Instance.UserInfo.IconURL);
                        var items = new List<GameReview>();
                        items.Add(newReview);
                        var eventArgs = new DataAvailableEventArgs<GameReview>(true);
                        eventArgs.DataItems = items;
                        ReviewUpdated(eventArgs);
                    }
                }, (httpStatusCode) =>
                {
                    // On a failed edit, the review is still raised with the new text but with its
                    // old Id and timestamp, after the error message is shown.
                    MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                    GameReview newReview = new GameReview(review.Id, text, review.Rating, review.Timestamp, AuthInfo.Instance.UserInfo.Name, AuthInfo.Instance.UserInfo.IconURL);
                    var items = new List<GameReview>();
                    items.Add(newReview);
                    var eventArgs = new DataAvailableEventArgs<GameReview>(true);
                    eventArgs.DataItems = items;
                    ReviewUpdated(eventArgs);
                }
                );
            }
        }

        /// <summary>
        /// Deletes the comment by review.Id. On success it raises a blanked review rather than an
        /// empty list.
        /// </summary>
        public void DeleteReview(GameReview review)
        {
            CommentsDeleteTask deleteComment = new CommentsDeleteTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, review.Id, false);
            deleteComment.Execute((object commentInfo) =>
            {
                // The blanked review keeps only the rating and the EPOCH timestamp. Its null Id
                // makes a later SetReview add a new comment instead of editing.
                GameReview newReview = new GameReview(null, null, review.Rating, Constants.EPOCH, null, null);
                var items = new List<GameReview>();
                items.Add(newReview);
                var eventArgs = new DataAvailableEventArgs<GameReview>(true);
                eventArgs.DataItems = items;
                ReviewUpdated(eventArgs);
            }, (httpStatusCode) =>
            {
                MessageBarService.Instance.HandleHTTPError(httpStatusCode);
            }
            );
        }

        public void ReportAbuse(string Id, string type, string userFeedback)
        {
            CommentsReportAbuseTask reportAbuse = new CommentsReportAbuseTask(AuthInfo.Instance.Token, AuthInfo.Instance.UserID, Id, type, userFeedback, false);
            // Success needs no follow-up; only failures reach the user, through the message bar.
            reportAbuse.Execute((object param) =>
            {
            }, httpStatusCode =>
                {
                    MessageBarService.Instance.HandleHTTPError(httpStatusCode);
                });
        }

        /// <summary>
        /// Example: a 30-character title with length 25 becomes its first 22 characters plus three
        /// dots, 25 in all. compressLength must be at least 3 or Substring throws, and a null
        /// string throws on Length.
        /// </summary>
        string compressString(string i_string, int compressLength)
        {
            if (i_string.Length <= compressLength)
            {
                return i_string;
            }
            return i_string.Substring(0, compressLength - 3) + "...";
        }
    }
}
