using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;

// The tray's list of notification icons, as Explorer keeps it in the registry

namespace CheckSysTrayEntry
{
    /// <summary>
    /// The IconStreams value: a 20-byte header, then records of 1640 bytes. A record starts with
    /// the executable's full path, 528 bytes of UTF-16 with its letters ROT13-encoded, followed by
    /// a 4-byte preference (0 only notifications, 1 hide icon and notifications, 2 show icon and
    /// notifications).
    /// </summary>
    public static class TrayIconStreams
    {
        private const string SubKey = @"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\TrayNotify";
        private const string ValueName = "IconStreams";
        private const string ProgramName = "ACE.exe";
        private const int HeaderSize = 20, RecordSize = 1640, PathSize = 528;
        public const int ShowIconAndNotifications = 2;

        /// <summary>
        /// The value as it is, or null when it doesn't exist yet.
        /// </summary>
        public static byte[] Read()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SubKey))
            {
                return key == null ? null : key.GetValue(ValueName) as byte[];
            }
        }

        public static void Write(byte[] streams)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SubKey))
            {
                key.SetValue(ValueName, streams, RegistryValueKind.Binary);
            }
        }

        /// <summary>
        /// The offsets of the preferences of the program's records: those whose path ends in
        /// \ACE.exe, compared without case. The part after the last backslash is taken by hand,
        /// since Mono's Path does not split on a backslash.
        /// </summary>
        public static List<int> ProgramPreferences(byte[] streams)
        {
            var offsets = new List<int>();
            for (int record = HeaderSize; record + RecordSize <= streams.Length; record += RecordSize)
            {
                string path = Rot13(Encoding.Unicode.GetString(streams, record, PathSize).Split('\0')[0]);
                string name = path.Substring(path.LastIndexOf('\\') + 1);
                if (string.Equals(name, ProgramName, StringComparison.OrdinalIgnoreCase))
                {
                    offsets.Add(record + PathSize);
                }
            }
            return offsets;
        }

        private static string Rot13(string text)
        {
            var letters = text.ToCharArray();
            for (int i = 0; i < letters.Length; i++)
            {
                char c = letters[i];
                if (c >= 'a' && c <= 'z')
                {
                    letters[i] = (char)('a' + (c - 'a' + 13) % 26);
                }
                else if (c >= 'A' && c <= 'Z')
                {
                    letters[i] = (char)('A' + (c - 'A' + 13) % 26);
                }
            }
            return new string(letters);
        }
    }
}
