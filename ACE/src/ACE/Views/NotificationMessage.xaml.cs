/*
 * A notification window shown near the top-right of the primary screen that closes itself after
 * four seconds. showNotificationMessage may play a sound, shows the window, pulses Topmost to
 * bring it forward and starts a one-shot timer. The timer's Elapsed handler marshals back to the
 * UI thread to close the window, and the clear button closes it directly through the same
 * visibility-checked method.
 */
using System;
using System.Windows;
using System.Timers;
using ACE.ViewModels;
using System.IO;
using System.Media;

namespace ACE.Views {

    /// <summary>
    /// Interaction logic for NotificationMessage.xaml
    /// </summary>
    public partial class NotificationMessage {

        private Timer _notificationMessageBartimer;
        public delegate void NotificationMessageCloseDelegate();
        NotificationMessageCloseDelegate closeHandler;

        private void playSound() {
            // The sound file is looked up under the application's base directory, and playback is
            // skipped when the file is missing.
            string audioFile = AppDomain.CurrentDomain.BaseDirectory + @"\Assets\Icons\Notify.wav";

            if (File.Exists(audioFile)) {
                SoundPlayer player = new SoundPlayer(audioFile);
                player.Play();
            }
        }

        public void showNotificationMessage() {
            // Sound plays only when both the notification setting and the app-wide sound setting
            // are on.
            if (Notification.Instance.PlaySound && ApplicationManager.Instance.AppSound == true) {
                this.playSound();
            }

            this.Show();
            // Setting Topmost on and then off raises the window above others without pinning it
            // there.
            this.Topmost = true;
            this.Topmost = false;
            _notificationMessageBartimer.Enabled = true;
        }

        public NotificationMessage() {
            this.InitializeComponent();
            // AutoReset is false, so each time the timer is enabled, Elapsed fires once after 4000
            // ms.
            _notificationMessageBartimer = new Timer(4000);
            _notificationMessageBartimer.Elapsed += _notificationMessageBar_Close_timer_Elapsed;
            _notificationMessageBartimer.AutoReset = false;
            closeHandler = new NotificationMessageCloseDelegate(CloseNotificationMessage);            
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the close is marshalled
        /// to the UI dispatcher through closeHandler.
        /// </summary>
        private void _notificationMessageBar_Close_timer_Elapsed(Object sender, ElapsedEventArgs e) {

            // No other way to access UI, GUI has been initialized in a different thread.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, closeHandler);            
        }

        private void NotificationWindow_Loaded(object sender, RoutedEventArgs e) {
            // Example: a working-area right edge of 1920 and a Width of 300 put Left at 1610, 10
            // pixels in from the edge, with Top at 10.
            this.Left = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Right - this.Width - 10;
            this.Top = 10;
        }

        /// <summary>
        /// Applies the window focus strategy to avoid showing up the NotificationMessageWindow
        /// everytime user interacts with the other popup windows or the MainWindow
        /// </summary>
        /// <param name="sender">Event origin</param>
        /// <param name="e">Event arguments</param>
        public void BringToFront(object sender, System.EventArgs e) {
            this.Topmost = true;
            this.Topmost = false;
        }

        private void CloseNotificationMessage() {
            // The visibility check lets both the timer and the clear button call this without
            // closing a window that is not visible.
            if (this.Visibility == Visibility.Visible) {
                this.Close();                
            }
        }

        private void NotificationMessagePopUpEnter(object sender, System.EventArgs e) {
            // When the pointer enters the popup, activation goes to MainWindow instead of the
            // notification.
            MainWindow.Instance.Activate();
        }

        private void ClearNotificationsMessageButton_Click(object sender, RoutedEventArgs e) {
            this.CloseNotificationMessage();
        }
    }
}
