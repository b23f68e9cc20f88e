/*
 * Code-behind for a shared control that shows details of a game, whose visibility is driven by the
 * ShowSelectedGame flag on the PlayedGameSelectedModel singleton. The constructor clears the flag,
 * showGame sets it and LeaveSelectedGame clears it again. The model, not this control, holds the
 * shown state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;
using ACE.ViewModels;


namespace ACE.Views
{
    /// <summary>
    /// Interaction logic for PlayedGameSelected.xaml
    /// </summary>
    public partial class PlayedGameSelected : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        public PlayedGameSelected()
        {
            InitializeComponent();
            PlayedGameSelectedModel.Instance.ShowSelectedGame = false;
        }

        /// <summary>
        /// Created lazily on the first read of Instance; the volatile field and the second null
        /// check inside the lock make concurrent first reads through this property build only one
        /// control.
        /// </summary>
        private static volatile PlayedGameSelected _instance;
        private static object _syncRoot = new Object(); //see http://msdn.microsoft.com/en-us/library/ms998558

        public static PlayedGameSelected Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new PlayedGameSelected();
                    }
                }
                return _instance;
            }
        }

        public void showGame() {
                PlayedGameSelectedModel.Instance.ShowSelectedGame = true;
        }
        private void LeaveSelectedGame(object sender, EventArgs e)
        {
            PlayedGameSelectedModel.Instance.ShowSelectedGame = false;
        }
    }
}
