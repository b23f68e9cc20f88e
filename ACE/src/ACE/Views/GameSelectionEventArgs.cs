/*
 * Event arguments carrying a selected GameItem, fixed at construction because the setter is
 * private.
 */
using System;
using ACE.ViewModels;

namespace ACE.Views
{
    public class GameSelectionEventArgs : EventArgs
    {
        public GameSelectionEventArgs(GameItem item)
        {
            SelectedGame = item;
        }

        public GameItem SelectedGame { get; private set; }
    }
}
