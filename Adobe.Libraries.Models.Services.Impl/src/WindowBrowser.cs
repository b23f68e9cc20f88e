using System.Windows;
using System.Windows.Forms;

namespace Adobe.Libraries.Models.Services.Impl
{
    /// <summary>
    /// Sub-class of WebBrowser specific to handle the popup login window for SSO
    /// </summary>
    public class WindowBrowser : WebBrowser
    {
        private Window rootWindow;
        private const int WM_PARENTNOTIFY = 0x210;
        private const int WM_DESTROY = 0x02;

        /// <summary>
        /// To be used to close the popup login window post logging in
        /// </summary>
        /// <param name="aWnd"></param>
        public void setRootWindow(Window aWnd)
        {
            rootWindow = aWnd;
        }

        /// <summary>
        /// Handles WM_PARENTNOTIFY from child windows of the browser control. When the page
        /// destroys its window, for example through script calling window.close, the hosting WPF
        /// window is closed too, so no empty frame is left behind.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_PARENTNOTIFY:
                    if (!DesignMode)
                    {
                        // The whole WParam is compared, so this matches only when the high word,
                        // which holds the child id, is zero.
                        if (m.WParam.ToInt32() == WM_DESTROY)
                        {
                            if (rootWindow != null)
                            {
                                rootWindow.Close();
                            }
                        }
                    }
                    // This message goes to DefWndProc rather than base.WndProc, so the control's
                    // own handling of it is bypassed. All other messages take the normal path.
                    this.DefWndProc(ref m);
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }
    }
}
