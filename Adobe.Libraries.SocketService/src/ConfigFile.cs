using System;
using System.Collections.Generic;
using System.IO;

namespace Adobe.Libraries.SocketService
{
    /// <summary>
    /// Convenience class for handling text file configs.
    /// </summary>
    internal class ConfigFile
    {
        private string FilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Creating the file truncates any existing content, so previous properties are lost on
        /// each construction. Failures are swallowed, and later writes then fail silently too.
        /// </summary>
        public ConfigFile(string filePath)
        {
            FilePath = filePath;

            // make sure file exists
            try
            {
                // ensure file exists
                var file = File.Create(FilePath);
                file.Dispose();
            }
            catch (Exception)
            {
                // swallow
            }
        }

        /// <summary>
        /// Writes or overwrites property in the txt file. This method is inefficient
        /// due to the file not being opened and closed simply in one read->modify->
        /// write step due to simplicity of the implementation, but also because
        /// this is more of a proof of concept than a standalone class. If this will be used
        /// as a standalone class, a better and more efficient implementation is called for.
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="val"></param>
        public void WriteProperty(string prop, string val)
        {
            // Every write reads the whole file and writes it back, so concurrent writers can lose
            // each other's updates.
            try
            {
                // fetch all current property lines
                var lines = File.ReadAllLines(FilePath);

                // remove existing prop lines
                List<string> newLines = new List<string>();
                foreach (var line in lines)
                {
                    // add only other prop lines
                    if (!line.StartsWith(prop, StringComparison.Ordinal))
                    {
                        newLines.Add(line);
                    }
                }

                // add new the new value line of this prop
                newLines.Add(prop + "=" + val);

                // save modified contents to file
                File.WriteAllLines(FilePath, newLines.ToArray());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes or overwrites the property with an integer value.
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="val"></param>
        public void WriteProperty(string prop, int val)
        {
            WriteProperty(prop, val.ToString());
        }

        /// <summary>
        /// Clears the config file.
        /// </summary>
        public void Clear()
        {
            try
            {
                // Clear never creates the file; it only empties an existing one.
                if (File.Exists(FilePath))
                {
                    File.WriteAllText(FilePath, "");
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
