using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Diagnostics;

// Watch for Explorer registry key change, and restart Explorer

namespace CreateRegEntry
{
    class CreateRegEntry
    {
        // https://docs.microsoft.com/en-gb/windows/win32/api
        private const int WM_QUIT = 0x0012; // https://docs.microsoft.com/en-gb/windows/win32/winmsg/wm-quit

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool PostMessage(IntPtr hWnd, [MarshalAs(UnmanagedType.U4)]uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        public CreateRegEntry() { }

        //https://devblogs.microsoft.com/oldnewthing/20130129-00/?p=5423
        private void RestartExplorer()
        {
            try
            {
                // Get handle to Program Manager Window.
                IntPtr hWnd = FindWindow("Progman", null);
                // Posting WM_QUIT to the Progman window asks Explorer to shut down cleanly instead
                // of being killed.
                PostMessage(hWnd, WM_QUIT, IntPtr.Zero, IntPtr.Zero);

                // Give sufficient time for Explorer to close if running.
                var timeoutCounter = 0;
                do
                {
                    hWnd = FindWindow("Progman", null);
                    timeoutCounter++;
                    if (hWnd == IntPtr.Zero)
                    {
                        // The loop polls at most 60 times at 500 ms each, which is about 30
                        // seconds before it gives up and starts Explorer anyway.
                        break;
                    }
                    Thread.Sleep(500);
                } while (timeoutCounter < 60);

                // Explorer is launched from the Windows directory rather than looked up on PATH.
                var explorerCommand = string.Format(@"{0}\{1}", Environment.GetEnvironmentVariable("WINDIR"), "explorer.exe");
                Process myProcess = new Process();
                myProcess.StartInfo.FileName = explorerCommand;
                myProcess.StartInfo.UseShellExecute = true;
                myProcess.Start();

                // Needs time for Explorer to load up, otherwise NotifyIcons cannot be created.
                timeoutCounter = 0;
                do
                {
                    // Any running process named explorer ends the wait, including one that was
                    // already running.
                    Process[] retProcs = Process.GetProcessesByName("explorer");
                    timeoutCounter++;
                    if (retProcs.Length > 0){
                        break;
                    }
                    Thread.Sleep(500);
                } while (timeoutCounter < 60);
                // Needs a little timer for the taskbar to load as well
                Thread.Sleep(3000);

            }
            catch (Exception ex)
            {
                // A failure anywhere in the restart is only printed, and detection continues.
                Console.WriteLine(ex.Message);
            }
        }

        private ManagementEventWatcher watcher;

        private void RegistryChangeDetect()
        {
            try
            {
                WindowsIdentity current = WindowsIdentity.GetCurrent();
                string valueName = "IconStreams";
                string subKey = @"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\TrayNotify";
                // WQL string literals need backslashes doubled, so both the SID separator and
                // every backslash in the subkey are escaped. The value is watched under
                // HKEY_USERS\<current SID> because RegistryValueChangeEvent cannot watch
                // HKEY_CURRENT_USER.
                WqlEventQuery wqlEventQuery = new WqlEventQuery($"SELECT * FROM RegistryValueChangeEvent WHERE Hive='HKEY_USERS' AND KeyPath='{current.User.Value}\\\\{subKey.Replace(@"\", @"\\" )}' AND ValueName='{valueName}'");              

                // Initialize an event watcher and subscribe to events that match this query
                watcher = new ManagementEventWatcher(wqlEventQuery);

                // Set up the delegate that will handle events
                watcher.EventArrived += new EventArrivedEventHandler(HandleEvent);

                // Stop watching if it has not generated any events within five seconds.
                watcher.Options.Timeout = new TimeSpan(0, 0, 5);

                // Start listening for events
                watcher.Start();
            }
            catch (ManagementException ex)
            {
                Console.WriteLine("An Management Event error occurred: " + ex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred: " + ex.Message);
            }
        }

        // Handle the events here
        private void HandleEvent(object sender, EventArrivedEventArgs e)
        {
            // Stop listening for events
            watcher.Stop();

            // Change detected, now exit the application
            Environment.Exit(1);            
        }

        public void startUpdate()
        {
            // Start registry change detection first
            RegistryChangeDetect();

            // The watcher is started before the restart so that a change Explorer writes while
            // starting up is not missed.
            RestartExplorer();           

            try
            {
                // Wait for the change, limited by the watcher timeout (in case the Explorer creates lingering TrayNotify values)
                ManagementBaseObject e = watcher.WaitForNextEvent();

                // Reached when the event is returned here before HandleEvent ends the process: a
                // change was seen all the same.
                e.Dispose();
                Environment.Exit(1);
            }
            catch (ManagementException ex)
            {
                // Other management errors are ignored and the program still exits with 0.
                if (ex.ErrorCode == ManagementStatus.Timedout)
                {
                    Console.WriteLine("Timed out: " + ex.Message);
                }
            }
        }

    }

    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {   
            CreateRegEntry createRegEntryInstance = new CreateRegEntry();

            createRegEntryInstance.startUpdate();

            // Exit code 0 means no change was seen. HandleEvent exits with 1 when a change
            // arrives.
            Environment.Exit(0);
        }
    } // end Program class

}
