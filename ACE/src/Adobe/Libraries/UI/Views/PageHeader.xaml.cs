/*
 * Header control with no behavior beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Adobe.Libraries.UI.Shared;
using Adobe.Libraries.UI.ViewModels;

namespace Adobe.Libraries.UI.Views
{
    public partial class PageHeader : UserControl
    {
        public PageHeader()
        {
            InitializeComponent();
        }
    }
}
