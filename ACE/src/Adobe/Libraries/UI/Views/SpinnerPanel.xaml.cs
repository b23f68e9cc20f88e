using System.Windows.Controls;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for SpinnerPanel.xaml
    /// </summary>
    public partial class SpinnerPanel : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the spinner image has no logic behind it.
        /// </summary>
        public SpinnerPanel()
        {
            InitializeComponent();
        }
    }
}
