using System;
using CheckSysTrayEntry;

// Set this program's entries in the tray's icon list to always show

namespace UpdateRegEntryValue
{
    static class Program
    {
        /// <summary>
        /// Exit code 1: an entry was changed (Explorer must be restarted to take it); 0: there was
        /// nothing to change; 3: an error. Every other byte of the value stays as it was.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                byte[] streams = TrayIconStreams.Read();
                bool changed = false;
                if (streams != null)
                {
                    byte[] always = BitConverter.GetBytes(TrayIconStreams.ShowIconAndNotifications);
                    foreach (int offset in TrayIconStreams.ProgramPreferences(streams))
                    {
                        if (BitConverter.ToInt32(streams, offset) == TrayIconStreams.ShowIconAndNotifications)
                        {
                            continue;
                        }
                        Array.Copy(always, 0, streams, offset, always.Length);
                        changed = true;
                    }
                }
                if (changed)
                {
                    TrayIconStreams.Write(streams);
                }
                Environment.Exit(changed ? 1 : 0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Environment.Exit(3);
            }
        }
    } // end Program class

}
