/*
 * Code-behind for a panel that reports abuse on the GameReview in its DataContext. The report
 * button turns the checked category into a keyword and passes it, with the typed text, to
 * ReportAbuse before returning to the main content.
 */
using System.Windows;
using System.Windows.Controls;
using ACE.ViewModels;

namespace ACE.Views
{
    public partial class AbuseReportingPanel
    {
        private GameReview Review { get { return DataContext as GameReview; } }

        private string _type;

        public AbuseReportingPanel()
        {
            InitializeComponent();
            // Each time the panel is bound to another review, the text and every category box are
            // reset, so no earlier choice carries over.
            DataContextChanged += ReportAbuse_DataContextChanged;
        }

        private void ReportButtonClick(object sender, RoutedEventArgs e)
        {
            // Each check below overwrites _type, so if several boxes are checked the one lowest in
            // the list wins; with none checked, null goes to ReportAbuse.
            _type = null;
            if (Deflamation.IsChecked != null && (bool)Deflamation.IsChecked) _type = "defamation";
            if (Offensive.IsChecked != null && (bool)Offensive.IsChecked) _type = "hate";
            if (Racist.IsChecked != null && (bool)Racist.IsChecked) _type = "abuse";
            if (Sexually.IsChecked != null && (bool)Sexually.IsChecked) _type = "pornography";
            if (Other.IsChecked != null && (bool)Other.IsChecked) _type = "other";

            string report = ReportText.Text;
            Review.ReportAbuse(_type, report);

            MainWindow.ShowMainContent.Execute(null, MainWindow.Instance);
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.ShowMainContent.Execute(null, MainWindow.Instance);
        }

        private void ReportAbuse_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ReportText.Text = "";
            Deflamation.IsChecked = false;
            Offensive.IsChecked = false;
            Racist.IsChecked = false;
            Sexually.IsChecked = false;
            Other.IsChecked = false;
        }
    }
}
