/*
 * Entry point that lets only one copy of the app run, then builds the WPF application and its
 * view-model tree in a fixed order. A second process brings the first one's window to the front by
 * its title and exits. Otherwise Main creates App and runs BasicSetup, which may end the run for
 * uninstall arguments. It then creates the ViewModelBuilder, publishes it through the static
 * Instance fields, installs debug logging and starts the message loop.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Adobe.Libraries.UI.ViewModels;
using System.Collections.Generic;
using System.Globalization;
using Adobe.Libraries.UI.Localization;
using Adobe.Libraries.UI.Views;
using Adobe.Libraries.UI.Shared;

namespace ACE
{
    public class SingleInstanceApp 
    {
        [DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("USER32.DLL")]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Points to the same ViewModelBuilder as App.Instance; both stay null until Main assigns
        /// them.
        /// </summary>
        public static ViewModelBuilder Instance;

        

        /// <summary>
        /// WPF requires its UI thread to run in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            string currentProcessName = Process.GetCurrentProcess().ProcessName;

            var vmConfig = new Dictionary<string, Object>();

            // Sets the culture of the localized string table from the UI culture's IETF tag before
            // any view is built.
            Strings.Culture = CultureInfo.GetCultureInfo(CultureInfo.CurrentUICulture.IetfLanguageTag);

            // The running process is counted too, so more than one match means another copy is
            // already running.
            Process[] processes = Process.GetProcessesByName(currentProcessName);
            if (processes.Length > 1)
            {
                BringToFront("Playpanel");  // Playpanel is title for App window
                return;
            }

            // The App comes first: setup and the view models send requests whose replies go through its dispatcher.
            var app = new App(null);
            var basicSetup = new BasicSetup();
            // When uninstall arguments were handled, the run ends here, before the view models and
            // the window are created.
            if (basicSetup.CleanUpExitIfRequired())
                return;
            
            // Built after BasicSetup, so the settings loaded into AppPropertyService are already
            // in place when the view models are created.
            Instance = App.Instance = new ViewModelBuilder(vmConfig); // set the singleton :( 
            basicSetup.SetDebugOptions(); 

            app.InitializeComponent();
            app.Run();
        }

        /// <summary>
        /// Returns true only if the found window actually became the foreground window; Main
        /// ignores the result.
        /// </summary>
        private static bool BringToFront(string title)
        {
            IntPtr hWnd = FindWindow(null, title);
            if (hWnd == IntPtr.Zero)
                return false;
            SetForegroundWindow(hWnd);
            IntPtr foregroundWindow = GetForegroundWindow();
            if (foregroundWindow == hWnd)
                return true;
            return false;
        }
        
    }
}
