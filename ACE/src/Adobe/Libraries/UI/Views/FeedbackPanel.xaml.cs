/*
 * Builds the feedback view and packs the report type, subject and text into a three-input command
 * for the feedback view model. It then clears the form and shows a localized acknowledgment with
 * the submission time.
 */
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.UI.Shared;
using Adobe.Libraries.UI.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for FeedbackPanel.xaml
    /// </summary>
    public partial class FeedbackPanel : UserControl
    {
        public FeedbackPanel()
        {
            InitializeComponent();
            DataContext = App.Instance.MainPanel.LoggedInPanel.SettingsPanel.FeedbackPanel;
        }

        private void Feedback_Loaded(object sender, RoutedEventArgs e)
        {
            this.textblock1.Text = Strings.FeedbackPanelFeedback;
        }

        private void SubmitButtonClick(object sender, RoutedEventArgs e)
        {
            // Defaults to a suggestion; only a checked bug-report box makes it a problem, so
            // unchecked or indeterminate (null) stays a suggestion.
            string bugType = "suggestion";
            if (this.BugReport.IsChecked == true)
            {
                bugType = "problem";
            }

            var mainVM = (FeedbackPanelVM)DataContext;
            CommandInfo<object, object, object> cmdInfo = new CommandInfo<object, object, object>();
            cmdInfo.Input1 = bugType;
            cmdInfo.Input2 = SubjectText.Text;
            cmdInfo.Input3 = FeedBackText.Text;

            //Launch Feedback
            mainVM.FeedbackCmd.Execute(cmdInfo);
            SubjectText.Text = null;
            FeedBackText.Text = null;
            BugReport.IsChecked = false;

            //Display feedback submission acknowledgment
            DateTime cur = DateTime.Now;
            var culture = System.Globalization.CultureInfo.CreateSpecificCulture(Strings.Culture.Name);
            // Formats the current time with the full-date, short-time pattern of the UI culture,
            // then strips the weekday name plus comma and space; in en-US the text loses its
            // leading "Monday, ".
            this.textblock1.Text = Strings.FeedbackSubmitAck + cur.ToString("f", culture).Replace(culture.DateTimeFormat.GetDayName(cur.DayOfWeek) + ", ", "");
        }
    }
}
