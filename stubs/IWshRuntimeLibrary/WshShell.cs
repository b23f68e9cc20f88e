// Stand-in for the Windows Script Host object model (IWshRuntimeLibrary), which is a COM library
// that `dotnet build` cannot reference. Only the members the program calls: a shortcut that is
// saved as a small text file holding its target and arguments.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Arguments { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new Shortcut(pathLink);
        }

        private class Shortcut : IWshShortcut
        {
            private readonly string _path;

            public Shortcut(string path)
            {
                _path = path;
            }

            public string TargetPath { get; set; }
            public string Arguments { get; set; }

            public void Save()
            {
                File.WriteAllLines(_path, new[] { "[Shortcut]", "TargetPath=" + TargetPath, "Arguments=" + Arguments });
            }
        }
    }
}
