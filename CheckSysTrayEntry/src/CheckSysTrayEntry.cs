using System;

// Tell whether the tray's icon list holds this program's entry and whether it is always shown

namespace CheckSysTrayEntry
{
    static class Program
    {
        /// <summary>
        /// Exit code 0: no entry for the program (also when the list doesn't exist yet); 1: an
        /// entry that is not set to always show; 2: set to always show; 3: an error.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                byte[] streams = TrayIconStreams.Read();
                if (streams == null)
                {
                    Environment.Exit(0);
                }
                var preferences = TrayIconStreams.ProgramPreferences(streams);
                if (preferences.Count == 0)
                {
                    Environment.Exit(0);
                }
                // Every entry of the program must be set to always show.
                Environment.Exit(preferences.TrueForAll(offset => BitConverter.ToInt32(streams, offset) == TrayIconStreams.ShowIconAndNotifications) ? 2 : 1);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Environment.Exit(3);
            }
        }
    } // end Program class

}
