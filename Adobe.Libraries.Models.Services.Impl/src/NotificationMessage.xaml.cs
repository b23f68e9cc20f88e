/*
 * Code-behind for a notification popup bound to the shared NotificationService instance. On load
 * it docks near the top-right of the primary screen, the clear button closes it, and mouse entry
 * runs the service's popup-enter command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Adobe.Libraries.Models.Services.Impl
{
    /// <summary>
    /// Interaction logic for NotificationMessage.xaml
    /// </summary>
    public partial class NotificationMessage : Window
    {
        public NotificationMessage()
        {
            InitializeComponent();
            // The XAML bindings and NotificationMessagePopUpEnter both rely on this, and the cast
            // there fails if DataContext is replaced with another type.
            this.DataContext = NotificationService.Instance;
        }
        private void NotificationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Right edge of the working area minus the width and a 10-pixel margin: Right 1920 and
            // Width 300 give Left 1610.
            Left = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Right - this.Width - 10;
            Top = 10;
        }
        /// <summary>
        /// To bring the pop up to front of all other applications.
        /// </summary>
        public void BringToFront(object sender, EventArgs e)
        {
            // To bring the popup to front of all other applications
            Topmost = true;
            // Setting Topmost raises the window above the others, and clearing it again lets later
            // windows cover it.
            Topmost = false;
        }
        /// <summary>
        /// To close the Message Popup when it loses focus.
        /// </summary>
        private void ClearNotificationsMessageButton_Click(object sender, RoutedEventArgs e)
        {
            // To close the Message Popup 
            Close();
        }
        /// <summary>
        /// Runs the pop-up enter command of the notification service when the mouse enters the popup.
        /// </summary>
        private void NotificationMessagePopUpEnter(object sender, RoutedEventArgs e)
        {
            NotificationService notificationService = (NotificationService)this.DataContext;
            notificationService.NotificationMessagePopUpEnter.Execute(null);
        }
    }
}
