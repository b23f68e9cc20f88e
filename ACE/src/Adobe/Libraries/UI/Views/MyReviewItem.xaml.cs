using System.Windows;
using System.Windows.Controls;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for MyReviewItem.xaml
    /// </summary>
    public partial class MyReviewItem : UserControl
    {
        /// <summary>
        /// Its buttons raise GameReviewPanel's commands, so they only work inside that panel.
        /// </summary>
        public MyReviewItem()
        {
            InitializeComponent();
        }
    }
}
