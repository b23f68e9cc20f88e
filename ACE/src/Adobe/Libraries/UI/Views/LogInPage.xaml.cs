/*
 * Code-behind for the login view: it loads the XAML layout, then binds the view to the
 * application's LogInPanel view model.
 */
using System.Windows.Controls;
using Adobe.Libraries.UI.ViewModels;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for LogInPage.xaml
    /// </summary>
    public partial class LogInPage : TopBarMouseHandle
    {
        public LogInPage()
        {
            InitializeComponent();
            DataContext = App.Instance.MainPanel.LogInPanel;
        }

    }
}
