/*
 * Drives the report-abuse panel for one review. SetReview stores the review and opens the panel.
 * The report command sends the review's id, the user text and the details text to the comments
 * service, then closes the panel. Cancel only closes the panel, and another command opens a link
 * through the utility service.
 */
using Adobe.Libraries.Models.Services.Impl;
using Adobe.Libraries.UI.Framework;
using Adobe.Libraries.UI.Models;
using Adobe.Libraries.UI.Shared;
using System.Windows.Input;

namespace Adobe.Libraries.UI.ViewModels
{
    public class ReportAbuseVM : BaseViewModel
    {
        private bool _isReportAbusePanelVisible;
        private GameReview Content;
        
        public DelegateCommand<object> ReportAbuseCmd;
        public DelegateCommand<object> _cancelReportAbuseCmd;
        public DelegateCommand<string> _openBrowserCmd;

        public ReportAbuseVM(CommentsService commentsManager, AppUtilityServices appUtilityService)
        {
            ReportAbuseCmd = new DelegateCommand<object>(o =>
            {
                // The argument is expected to be a CommandInfo with the user as Input1 and the
                // details as Input2. With any other argument nothing is sent, but the panel still
                // closes.
                if (o is CommandInfo<object, object>)
                {
                    string User = (o as CommandInfo<object, object>).Input1 as string;
                    string Details = (o as CommandInfo<object, object>).Input2 as string;
                    // Content is the review from the most recent SetReview call.
                    commentsManager.ReportAbuse(Content.Id, User, Details);
                }
                IsReportAbusePanelVisible = false;
            });

            _cancelReportAbuseCmd = new DelegateCommand<object>(o =>
            {
                IsReportAbusePanelVisible = false;
            });

            _openBrowserCmd = new DelegateCommand<string>(o =>
            {
                appUtilityService.OpenBrowser(o, false);
            });
        }

        public ICommand OpenBrowserCmd
        {
            get { return _openBrowserCmd; }
        }

        public ICommand CancelReportAbuseCmd
        {
            get { return _cancelReportAbuseCmd; }
        }

        public bool IsReportAbusePanelVisible
        {
            get { return _isReportAbusePanelVisible; }
            set
            {
                _isReportAbusePanelVisible = value;
                Notify("IsReportAbusePanelVisible");
            }
        }

        public void SetReview(GameReview review)
        {
            Content = review;
            IsReportAbusePanelVisible = true;
        }
    }
}
