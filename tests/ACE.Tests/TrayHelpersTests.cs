/*
 * Runs CheckSysTrayEntry.exe and UpdateRegEntryValue.exe under mono against a fake IconStreams
 * registry value. Record builds one 1640-byte entry: the path ROT13-encoded, as UTF-16 padded to
 * 264 characters (528 bytes), then a 32-bit preference at offset 528. WriteIconStreams puts a
 * 20-byte header before the records and saves them as Base64 in Mono's registry file, and
 * ReadIconStreams reads them back. The tests check the exit codes and that only the matching entry
 * changes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace ACE.Tests
{
    /// <summary>
    /// The tray helpers run as ACE runs them, as programs, each with a HOME of the test's own:
    /// Mono keeps HKEY_CURRENT_USER under $HOME/.mono/registry, so the user's registry stays alone.
    /// </summary>
    public class TrayHelpersTests : IDisposable
    {
        /// <summary>
        /// Random folder under temp; WriteIconStreams creates it when it writes the registry file.
        /// </summary>
        private readonly string _home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        private string ValuesFile
        {
            get { return Path.Combine(_home, ".mono/registry/CurrentUser/software/classes/local settings/software/microsoft/windows/currentversion/traynotify/values.xml"); }
        }

        public void Dispose()
        {
            Directory.Delete(_home, true);
        }

        private static byte[] Record(string path, int preference)
        {
            // Filler 0x5A bytes make any stray write outside the name and preference fields
            // visible when records are compared.
            var record = Enumerable.Repeat((byte)0x5A, 1640).ToArray();
            // ROT13 shifts letters only and keeps their case, so "ace.EXE" becomes "npr.RKR";
            // backslashes, colons and spaces pass through.
            var rot13 = path.Select(c => char.IsLetter(c) ? (char)((char.IsUpper(c) ? 'A' : 'a') + (char.ToLower(c) - 'a' + 13) % 26) : c);
            byte[] name = Encoding.Unicode.GetBytes(new string(rot13.ToArray()).PadRight(264, '\0'));
            name.CopyTo(record, 0);
            BitConverter.GetBytes(preference).CopyTo(record, 528);
            return record;
        }

        private void WriteIconStreams(params byte[][] records)
        {
            // The 20 header bytes put the first record at offset 20, so its preference is at 20 +
            // 528.
            byte[] value = Enumerable.Repeat((byte)7, 20).Concat(records.SelectMany(r => r)).ToArray();
            Directory.CreateDirectory(Path.GetDirectoryName(ValuesFile));
            new XElement("values", new XElement("value", new XAttribute("name", "IconStreams"), new XAttribute("type", "bytearray"), Convert.ToBase64String(value))).Save(ValuesFile);
        }

        private byte[] ReadIconStreams()
        {
            return Convert.FromBase64String(XElement.Load(ValuesFile).Elements("value").Single(v => (string)v.Attribute("name") == "IconStreams").Value);
        }

        private int Run(string program)
        {
            // UseShellExecute must be false for EnvironmentVariables to take effect, so HOME
            // redirects the child's registry.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program) + "\"") { UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = _home;
            using (Process process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(30000));
                return process.ExitCode;
            }
        }

        [Fact]
        public void AnEntryNotAlwaysShownIsSetToShowAndTheOtherEntriesStayAsTheyWere()
        {
            byte[] other = Record(@"C:\Windows\explorer.exe", 1);
            WriteIconStreams(Record(@"C:\Program Files\Playpanel\ace.EXE", 0), other);
            // Preference 0 on the matching entry gives exit code 1 before the update, and 2 once
            // the update has set it to 2.
            Assert.Equal(1, Run("CheckSysTrayEntry.exe"));
            Assert.Equal(1, Run("UpdateRegEntryValue.exe"));
            byte[] streams = ReadIconStreams();
            Assert.Equal(2, BitConverter.ToInt32(streams, 20 + 528));
            // The second record, at 20 + 1640, must be byte-for-byte unchanged.
            Assert.Equal(other, streams.Skip(20 + 1640).ToArray());
            Assert.Equal(2, Run("CheckSysTrayEntry.exe"));
        }

        [Fact]
        public void NoEntryForTheProgramIsReportedAsMissing()
        {
            // Neither path ends in ace.exe, so no record matches and the check exits with 0.
            WriteIconStreams(Record(@"C:\Windows\explorer.exe", 2), Record(@"C:\Tools\NotACE.exe", 2));
            Assert.Equal(0, Run("CheckSysTrayEntry.exe"));
        }
    }
}
