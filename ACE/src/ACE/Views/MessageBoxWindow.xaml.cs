/*
 * A yes/no dialog whose XAML binds to its own title, message and imagepassed properties, because
 * DataContext is set to the window itself. Each setter raises PropertyChanged. The two button
 * handlers record the choice as a localized string before closing, and the caller reads that
 * choice with getButtonValue.
 */
using System.Windows;
using Adobe.Libraries.UI.Localization;
using System.ComponentModel;
using System.Windows.Resources;
using System.Windows.Controls;

namespace ACE.Views
{
    /// <summary>
    /// Interaction logic for MessageBoxWindow.xaml
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        private bool _imagepassed = true;
        /// <summary>
        /// Starts as the No string, so closing the window without pressing a button reads as No.
        /// </summary>
        private string ButtonValue = Strings.MessageBoxNoString;

        public MessageBoxWindow(string i_title, string i_message, int i_height = 120, int i_width = 475, bool i_imagepassed = true)
        {
            // The properties are assigned before InitializeComponent and DataContext is set after
            // it, so the bindings read the values once DataContext attaches them.
            this.title = i_title;
            this.message = i_message;
            base.Title = this.title;
            this.Height = i_height;
            this.Width = i_width;
            this.imagepassed = i_imagepassed;
            InitializeComponent();
            this.DataContext = this;
        }

        //Event Handler for the Message Box Window 
        public event PropertyChangedEventHandler PropertyChanged;

        //OnPropertyChanged event handler
        private void OnPropertyChanged(string property)
        {
            // With no subscriber attached, the change is simply not raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        private string _message;
        public string message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                OnPropertyChanged("message");
            }
        }

        public bool imagepassed
        {
            get
            {
                return _imagepassed;
            }
            set
            {
                _imagepassed = value;
                OnPropertyChanged("imagepassed");
            }
        }

        private string _title;
        public string title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("title");
            }
        }


        private void YesButtonClick(object sender, RoutedEventArgs e)
        {
            this.ButtonValue = Strings.MessageBoxYesString;
            this.Close();
        }

        private void NoButtonClick(object sender, RoutedEventArgs e)
        {
            this.ButtonValue = Strings.MessageBoxNoString;
            this.Close();
        }

        /// <summary>
        /// Returns the localized Yes or No string rather than a bool, so callers compare it against
        /// Strings.MessageBoxYesString.
        /// </summary>
        public string getButtonValue()
        {
            return this.ButtonValue;
        }
    }
}
