/*
 * WPF window placed at the given left and top, with a title, bound to the UserInteractionService
 * singleton as its data context. Height and width default to 120 and 475.
 */
using System.Windows;

namespace Adobe.Libraries.Models.Services.Impl
{
    public partial class MessageBoxWindow : Window
    {
                
        public MessageBoxWindow(string i_title, double i_left, double i_top, double i_height = 120, double i_width = 475)
        {
            InitializeComponent();
            this.Height = i_height;
            this.Width = i_width;
            Left = i_left;
            Top = i_top;
            Title = i_title;
            this.DataContext = UserInteractionService.Instance;
        }
    }
}
