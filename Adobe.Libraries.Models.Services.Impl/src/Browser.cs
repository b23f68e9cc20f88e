/*
 * Hosts a WinForms WebBrowser that closes an assigned WPF Window when it receives a parent-notify
 * message whose low word reports a child window being destroyed. setRootWindow must be called
 * first; otherwise the message is passed on and nothing is closed.
 */
using System.Windows;
using System.Windows.Forms;

namespace Adobe.Libraries.Models.Services.Impl
{
    public class Browser : WebBrowser
    {
        const int WM_PARENTNOTIFY = 0x210;
        const int WM_DESTROY = 0x2;
        Window rootWindow;

        public void setRootWindow(Window aWnd)
        {
            rootWindow = aWnd;
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_PARENTNOTIFY:

                    if (!this.DesignMode)
                        if ((m.WParam.ToInt32() & 0xFFFF) == WM_DESTROY)
                            if (rootWindow != null)
                                rootWindow.Close(); //close the browser window once user close the browser control

                    // This message goes to the default window procedure and returns early, so
                    // base.WndProc never sees it.
                    DefWndProc(ref m);
                    return;

            }
            base.WndProc(ref m);
        }
    }
}
