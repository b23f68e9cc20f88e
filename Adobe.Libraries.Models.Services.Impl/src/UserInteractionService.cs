using System;
using System.Windows.Input;
using Adobe.Libraries.UI.Framework;
using System.Windows.Resources;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Adobe.Libraries.Models.Services.Impl
{
    public delegate void DataAvailableEventHandler<T>(DataAvailableEventArgs<T> e);
    public delegate void MessageBarEventHandler<T>(MessageAvailableEventArgs<T> e);
    public delegate void UserEventHandler<T>(UserEventArgs<T> e);
    public delegate void DataErrorEventHandler(DataErrorEventArgs e);
    public delegate void CallbackDelegate<T>(DataAvailableEventArgs<T> data);

    /// <summary>
    /// Singleton that shows modal confirmation dialogs; the dialog binds to message, imagepassed,
    /// singleButton and ResponseHandler.
    /// </summary>
    public class UserInteractionService
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        private bool ButtonValue;

        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion

        #region PropertyChanged Methods

        private static volatile UserInteractionService _instance;
        private static object _syncRoot = new Object();

        public static UserInteractionService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new UserInteractionService();
                    }
                }

                return _instance;
            }
        }

        private string _message;
        public string message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("message");
            }
        }

        private bool _imagepassed = true;
        public bool imagepassed
        {
            get { return _imagepassed; }
            set
            {
                _imagepassed = value;
                OnPropertyChanged("imagepassed");
            }
        }

        private bool _singleButton;
        public bool singleButton
        {
            get { return _singleButton; }
            set
            {
                _singleButton = value;
                OnPropertyChanged("singleButton");
            }
        }

        #endregion

        /// <summary>
        /// Displays a message that can be dismissed by the user.
        /// </summary>
        /// <remarks>
        /// The message appears in a separate window, so it cannot be styled using its parent window's resources. Set 
        /// the message title and window size using the <paramref name="i_title"/>, 
        /// <paramref name="i_height"/> and <paramref name="i_width"/> parameters.
        /// </remarks>
        /// <param name="i_title">Heading of the message box</param>
        /// <param name="i_message">Text body of the message box</param>
        /// <param name="i_height">Height of the message box</param>
        /// <param name="i_width">Width of the message box</param>
        /// <param name="i_imagepassed">Param to show/hide application Image</param>
        /// <param name="i_singleButton">Param to show two button or a single button</param>
        public bool ShowMessage(string i_title = "", string i_message = "", double i_height = 120, double i_width = 475, bool i_imagepassed = true, bool i_singleButton = false)
        {
            double x = 0, y = 0;

            // Minimize-to-tray is switched off while the dialog is open and switched back on
            // afterwards, even if it was off before.
            AppPropertyService.Instance.MinimizeToSystemTrey = false;
            ButtonValue = false;

            var windowReference = AppPropertyService.Instance.AppWindow;
            message = i_message;
            imagepassed = i_imagepassed;
            singleButton = i_singleButton;
            if (windowReference != null)
            {
                // Centers the dialog on the main window, e.g. Width 800 and i_width 475 give Left
                // + 162.5; with no main window it opens at 0,0.
                x = windowReference.Left + ((windowReference.Width - i_width) / 2);
                y = windowReference.Top + ((windowReference.Height - i_height) / 2);
            }
            messageBox = new MessageBoxWindow(i_title, x, y, i_height, i_width);
            messageBox.ShowDialog();
            AppPropertyService.Instance.MinimizeToSystemTrey = true;
            return ButtonValue;
        }

        /// <summary>
        /// Static but set in each constructor, so the newest instance's dialog is the one the
        /// command closes.
        /// </summary>
        public static DelegateCommand<bool> _responseHandler;
        public UserInteractionService()
        {
            _responseHandler = new DelegateCommand<bool>(o =>
                {
                    this.ButtonValue = o;
                    // Stores the answer before closing so ShowMessage returns it once ShowDialog
                    // ends.
                    messageBox.Close();
                }, null);
        }

        public ICommand ResponseHandler
        {
            get { return _responseHandler; }
        }

        private MessageBoxWindow messageBox;
    }
}
