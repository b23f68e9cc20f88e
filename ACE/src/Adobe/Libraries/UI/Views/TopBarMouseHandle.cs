/*
 * Base control whose grid acts as a handle for moving the main window. Pressing the left button
 * drags the window, and the cursor becomes a move cursor while over the grid and an arrow again on
 * leave.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Adobe.Libraries.UI.Views
{
    public class TopBarMouseHandle : UserControl
    {       
        protected void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove returns only after the mouse button is released, so the pin check below
            // sees the window's final position.
            Application.Current.MainWindow.DragMove();
            MainWindow.CheckToPinAppToInitialPositionCmd.Execute(null);
        }

        protected void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.SizeAll;
        }

        protected void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
    }

}
