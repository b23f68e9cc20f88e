using System;
using System.IO;

namespace Adobe.Libraries.SocketService
{
    /// <summary>
    /// A utility class that handles the flash configuration file
    /// that contains PlaypanelPort and PlaypanelSecret
    /// properties. Why .cfg? TrustManager only reads *.cfg files.
    /// </summary>
    public class FlashConfigFile
    {
        #region Properties
        /// <summary>
        /// The name of the port property in the config file.
        /// </summary>
        public const string PlaypanelPortProperty = "PlaypanelPort";

        /// <summary>
        /// The name of the secret property in the config file.
        /// </summary>
        public const string PlaypanelSecretProperty = "PlaypanelSecret";
        #endregion

        #region Private variables

        /// <summary>
        /// Name of the config file.
        /// </summary>
        private const string _configFileName = "playpanel.cfg";
        /// <summary>
        /// The file is placed only where Firefox's and Chrome's plugin data folders already exist;
        /// it is skipped in any browser whose folder is missing.
        /// </summary>
        private static string _firefoxConfigDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Macromedia\Flash Player\";
        private static string _firefoxConfigFilePath = _firefoxConfigDirectory + @"playpanel.cfg";
        private static string _chromeConfigDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Google\Chrome\User Data\Default\Pepper Data\Shockwave Flash\WritableRoot\";
        private static string _chromeConfigFilePath = _chromeConfigDirectory + @"playpanel.cfg";
        /// <summary>
        /// These stay null when the matching directory is absent, and every caller checks for that.
        /// </summary>
        private ConfigFile _firefoxConfigFile;
        private ConfigFile _chromeConfigFile;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FlashConfigFile" /> class.
        /// </summary>
        public FlashConfigFile()
        {
            // The directories are checked only now. A browser installed later is picked up only if
            // CreateConfigFiles is called again.
            CreateConfigFiles();
        }
        #endregion

        #region Connection state management routines

        /// <summary>
        /// Creates a playpanel.cfg file under Firefox and Chrome directory.
        /// </summary>
        public void CreateConfigFiles()
        {
            CreateFirefoxConfigFile();
            CreateChromeConfigFile();
        }

        /// <summary>
        /// Writes or overwrites config file property.
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="val"></param>
        public void WriteProperty(ConfigProperty prop, string val)
        {
            // An unknown enum value gives a null name; that then throws inside ConfigFile, where
            // the error is swallowed.
            string propString = GetPropertyString(prop);

            if (_firefoxConfigFile != null)
            {
                _firefoxConfigFile.WriteProperty(propString, val);
            }

            if (_chromeConfigFile != null)
            {
                _chromeConfigFile.WriteProperty(propString, val);
            }
        }

        /// <summary>
        /// Writes or overwrites config file property.
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="val"></param>
        public void WriteProperty(ConfigProperty prop, int val)
        {
            WriteProperty(prop, val.ToString());
        }

        /// <summary>
        /// Clears the config file.
        /// </summary>
        public void Clear()
        {
            if (_firefoxConfigFile != null)
            {
                _firefoxConfigFile.Clear();
            }

            if (_chromeConfigFile != null)
            {
                _chromeConfigFile.Clear();
            }
        }
        #endregion

        #region Helper routines
        /// <summary>
        /// Creates the firefox playpanel.cfg file.
        /// </summary>
        internal void CreateFirefoxConfigFile()
        {
            // The null check keeps a repeat call from building a new ConfigFile, which would
            // truncate the file again.
            if (Directory.Exists(_firefoxConfigDirectory) && _firefoxConfigFile == null)
            {
                _firefoxConfigFile = new ConfigFile(_firefoxConfigFilePath);
            }
        }

        /// <summary>
        /// Creates the google chrome playpanel.cfg file.
        /// </summary>
        internal void CreateChromeConfigFile()
        {
            // The same one-time guard as the Firefox file, for the same reason.
            if (Directory.Exists(_chromeConfigDirectory) && _chromeConfigFile == null)
            {
                _chromeConfigFile = new ConfigFile(_chromeConfigFilePath);
            }
        }

        /// <summary>
        /// Converts the given <see cref="ConfigProperty" /> value to the
        /// corresponding string value.
        /// </summary>
        /// <returns>The converted value.</returns>
        /// <param name="prop">The <see cref="ConfigProperty" /> to convert to a string.</param>
        internal string GetPropertyString(ConfigProperty prop)
        {
            switch (prop)
            {
                case ConfigProperty.PORT:
                    return PlaypanelPortProperty;
                case ConfigProperty.SECRET:
                    return PlaypanelSecretProperty;
                default:
                    return null;
            }
        }
        #endregion
    }
}
