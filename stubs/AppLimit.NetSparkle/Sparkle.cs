// Stand-in for the NetSparkle application updater, with only the members UpdateManager calls.
// The loop reads the appcast (an RSS feed whose items carry <version>, <installerSize>,
// <releaseNotesLink> and <downloadLink>), and when its newest version is above the running
// program's, downloads the installer to %temp%\<file name of the link> and raises updateDetected.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace AppLimit.NetSparkle
{
    public delegate void UpdateDetected(object sender, UpdateDetectedEventArgs e);

    public class NetSparkleAppCastItem
    {
        public Version Version;
        public long installerSize;
        public string ReleaseNotesLink;
        public string DownloadLink;
    }

    public class UpdateDetectedEventArgs : EventArgs
    {
        public NetSparkleAppCastItem LatestVersion;
    }

    public class Sparkle
    {
        public static bool IsUpdateAvailable;

        public bool isDownloadedUpdateCorrupt;
        public long lastDownloadedUpdateSize;

        private readonly string _appcastUrl;
        private readonly int _checkIntervalSeconds;
        private Version _detected;

        public Sparkle(string appcastUrl, int checkIntervalSeconds)
        {
            _appcastUrl = appcastUrl;
            _checkIntervalSeconds = checkIntervalSeconds;
        }

        public event UpdateDetected updateDetected;

        public bool TrustEverySSLConnection { get; set; }

        public string LastDownloadedVersion { get; set; }

        public void StartLoop(bool doInitialCheck)
        {
            if (TrustEverySSLConnection)
            {
                ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
            }
            new Thread(() =>
            {
                for (bool check = doInitialCheck; ; check = true)
                {
                    if (check)
                    {
                        try { CheckForUpdate(); }
                        catch (Exception ex) { Debug.WriteLine("Sparkle: " + ex.Message); }
                    }
                    Thread.Sleep(TimeSpan.FromSeconds(Math.Max(1, _checkIntervalSeconds)));
                }
            }) { IsBackground = true }.Start();
        }

        public static string DownloadPath(string downloadLink)
        {
            return Path.Combine(Path.GetTempPath(), downloadLink.Split('/').Last());
        }

        private void CheckForUpdate()
        {
            NetSparkleAppCastItem latest;
            using (var client = new WebClient())
            {
                latest = XDocument.Parse(client.DownloadString(_appcastUrl)).Descendants("item")
                    .Select(i => new NetSparkleAppCastItem
                    {
                        Version = new Version((string)i.Element("version")),
                        installerSize = (long?)i.Element("installerSize") ?? 0,
                        ReleaseNotesLink = (string)i.Element("releaseNotesLink") ?? "",
                        DownloadLink = (string)i.Element("downloadLink")
                    })
                    .OrderByDescending(i => i.Version).FirstOrDefault();
                Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                if (latest == null || latest.Version <= program.GetName().Version || latest.Version.Equals(_detected))
                {
                    return;
                }
                string path = DownloadPath(latest.DownloadLink);
                if (LastDownloadedVersion != latest.Version.ToString() || !File.Exists(path))
                {
                    client.DownloadFile(latest.DownloadLink, path);
                }
                lastDownloadedUpdateSize = new FileInfo(path).Length;
                isDownloadedUpdateCorrupt = latest.installerSize > 0 && lastDownloadedUpdateSize != latest.installerSize;
            }
            LastDownloadedVersion = latest.Version.ToString();
            _detected = latest.Version;
            IsUpdateAvailable = true;
            var handler = updateDetected;
            if (handler != null)
            {
                handler(this, new UpdateDetectedEventArgs { LatestVersion = latest });
            }
        }

        public void UpdateAndRestart(string downloadLink)
        {
            Process.Start(DownloadPath(downloadLink));
            Environment.Exit(0);
        }
    }
}
