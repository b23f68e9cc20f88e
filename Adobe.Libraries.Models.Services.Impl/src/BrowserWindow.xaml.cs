/*
 * WPF window with a Status flag that callers can set and read; it holds no other logic.
 */
using System.Windows;

namespace Adobe.Libraries.Models.Services.Impl
{
    public partial class BrowserWindow : Window
    {
        public bool Status { set; get; }
        
        public BrowserWindow()
        {
            InitializeComponent();
        }
    }
}
