/*
 * Code-behind for the abuse-report form, bound to the report view model in the shared tree. On
 * submit it packs the chosen category and the typed text into a CommandInfo and runs the view
 * model's ReportAbuseCmd. Whenever the DataContext changes, the form is cleared.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Adobe.Libraries.UI.Shared;
using Adobe.Libraries.UI.ViewModels;
using Adobe.Libraries.UI.Views;

namespace Adobe.Libraries.UI.Views
{
    public partial class AbuseReportingPanel : UserControl
    {
        string _type;

        public AbuseReportingPanel()
        {
            InitializeComponent();
            this.DataContext = App.Instance.MainPanel.LoggedInPanel.GameDetailPanel.AbuseReportPanel;
            // Subscribed after the assignment above, so the initial DataContext does not trigger a
            // reset.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(ReportAbuse_DataContextChanged);
        }

        /// <summary>
        /// If several boxes are checked, the last one tested wins. With none checked, _type is null.
        /// </summary>
        private void ReportButtonClick(object sender, RoutedEventArgs e)
        {
            _type = null;
            // IsChecked is a nullable bool, hence the comparison with true. For example, with Hate
            // and Other both checked, _type ends as "other".
            if (Defamation.IsChecked == true)
                _type = "defamation";
            if (Offensive.IsChecked == true)
                _type = "abuse";
            if (Hate.IsChecked == true)
                _type = "hate";
            if (Sexually.IsChecked == true)
                _type = "pornography";
            if (Other.IsChecked == true)
                _type = "other";
            var userdata = ReportText.Text;
            
            var abuseReportingVm = (ReportAbuseVM)this.DataContext;
            CommandInfo<object, object> input = new CommandInfo<object, object>();
            // Input1 carries the category key and Input2 the free text, which may be empty.
            input.Input1 = _type;
            input.Input2 = userdata;
            

            abuseReportingVm.ReportAbuseCmd.Execute(input);

        }
        /// <summary>
        /// Clears the text and every checkbox, so each new DataContext starts with a blank form.
        /// </summary>
        private void ReportAbuse_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ReportText.Text = "";
            Defamation.IsChecked = false;
            Offensive.IsChecked = false;
            Hate.IsChecked = false;
            Sexually.IsChecked = false;
            Other.IsChecked = false;
        }
    }
}
