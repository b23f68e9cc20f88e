/*
 * Base tile control that plays a hover animation only after the pointer has stayed over its grid
 * for 400 ms. Grid_MouseEnter starts a one-shot timer. Its Elapsed handler runs on a timer thread
 * and marshals StartStoryBoard to the UI thread if the pointer is still inside. Grid_MouseLeave
 * cancels the timer, stops the forward storyboard and plays the reverse one. Both storyboards are
 * looked up by the keys Storyboard_Begin and Storyboard_Reversed, so the derived tile's resources
 * must provide them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Ink;
using System.Windows.Media.Effects;
using Adobe.Libraries.UI.ViewModels;
using Adobe.Libraries.UI.Shared;
using Adobe.Libraries.Models.Services;

using Adobe.Libraries.UI.Framework;
using System.Timers;
namespace Adobe.Libraries.UI.Views
{
    public class DiscoverGameTile : UserControl
    {

        delegate void StartStoryBoardDelegate();
        /// <summary>
        /// One-shot (AutoReset is false), so each entry raises Elapsed at most once.
        /// </summary>
        System.Timers.Timer _mouseOverGridtimer; 
        /// <summary>
        /// Written on the UI thread by the mouse handlers and read on the timer thread in the
        /// Elapsed handler.
        /// </summary>
        bool _mouseInsideGrid;
        StartStoryBoardDelegate StartStoryBoardDelegateHandler;
        void StartStoryBoard()
        {
            var sb = (BeginStoryboard)this.FindResource("Storyboard_Begin");
            sb.Storyboard.Begin();
        }
        public DiscoverGameTile()
        {
            
            _mouseOverGridtimer = new System.Timers.Timer(400);
            _mouseOverGridtimer.Elapsed += new ElapsedEventHandler(_mouseOverGridtimer_Elapsed);
            _mouseOverGridtimer.AutoReset = false;
            StartStoryBoardDelegateHandler = new StartStoryBoardDelegate(StartStoryBoard);
        }
        void _mouseOverGridtimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_mouseInsideGrid)//for bad users moving avg cursor in and out
            {
                // System.Timers.Timer raises Elapsed on a thread-pool thread, while storyboards
                // must be started on the UI thread, hence the synchronous Invoke.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, StartStoryBoardDelegateHandler);
            }
        }

        public void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            _mouseInsideGrid = false;
            _mouseOverGridtimer.Stop();
            var sb = (BeginStoryboard)this.FindResource("Storyboard_Begin");
            // Stopping the forward storyboard first means a half-played forward animation is
            // replaced by the reverse one.
            sb.Storyboard.Stop();
            sb = (BeginStoryboard)this.FindResource("Storyboard_Reversed");
            sb.Storyboard.Begin();           
        }

        public void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            _mouseOverGridtimer.Start();
            _mouseInsideGrid= true;
        }
    }
}
