using System;
using System.Runtime.InteropServices;

namespace ACE_utils
{
    /// <summary>
    /// Settings for the embedded WebBrowser of this process.
    /// </summary>
    public static class WebBrowserConfig
    {
        private const int INTERNET_OPTION_SUPPRESS_BEHAVIOR = 81;
        private const int INTERNET_SUPPRESS_COOKIE_PERSIST = 3;

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, ref int lpBuffer, int dwBufferLength);

        /// <summary>
        /// Stops the WebBrowser from persisting cookies for this process; false where that fails or off Windows.
        /// </summary>
        public static bool SuppressCookieBehaviour()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return false;
            }
            int option = INTERNET_SUPPRESS_COOKIE_PERSIST;
            return InternetSetOption(IntPtr.Zero, INTERNET_OPTION_SUPPRESS_BEHAVIOR, ref option, sizeof(int));
        }
    }
}
