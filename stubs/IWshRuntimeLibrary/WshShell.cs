// Stand-in for the Windows Script Host object model (IWshRuntimeLibrary), which is a COM library
// that `dotnet build` cannot reference. Only the members the program calls: a shortcut that is
// saved as a shell link (.lnk) in the published Shell Link binary format, so that Windows can
// start its target with its arguments.
using System;
using System.IO;
using System.Text;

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
            private const uint HasLinkInfo = 0x2, HasArguments = 0x20, IsUnicode = 0x80;
            private readonly string _path;

            public Shortcut(string path)
            {
                _path = path;
            }

            public string TargetPath { get; set; }
            public string Arguments { get; set; }

            public void Save()
            {
                using (var writer = new BinaryWriter(File.Create(_path)))
                {
                    // ShellLinkHeader: size, CLSID, flags, attributes, three times, file size,
                    // icon index, ShowCommand (normal window), hot key and reserved fields.
                    writer.Write(0x4C);
                    writer.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                    writer.Write(HasLinkInfo | HasArguments | IsUnicode);
                    writer.Write(0u);
                    writer.Write(new byte[24]);
                    writer.Write(0u);
                    writer.Write(0);
                    writer.Write(1u);
                    writer.Write((ushort)0);
                    writer.Write(new byte[10]);

                    // LinkInfo: a fixed-drive VolumeID with an empty label, the target as
                    // LocalBasePath and an empty CommonPathSuffix, all after a 0x1C-byte header.
                    byte[] volumeId = { 0x11, 0, 0, 0, 3, 0, 0, 0, 0, 0, 0, 0, 0x10, 0, 0, 0, 0 };
                    byte[] basePath = Encoding.Default.GetBytes(TargetPath + "\0");
                    int localBasePathOffset = 0x1C + volumeId.Length;
                    int suffixOffset = localBasePathOffset + basePath.Length;
                    writer.Write(suffixOffset + 1);
                    writer.Write(0x1C);
                    writer.Write(1u);
                    writer.Write(0x1C);
                    writer.Write(localBasePathOffset);
                    writer.Write(0);
                    writer.Write(suffixOffset);
                    writer.Write(volumeId);
                    writer.Write(basePath);
                    writer.Write((byte)0);

                    // StringData: COMMAND_LINE_ARGUMENTS as a count of UTF-16 characters and the
                    // characters; then the terminal block.
                    string arguments = Arguments ?? "";
                    writer.Write((ushort)arguments.Length);
                    writer.Write(Encoding.Unicode.GetBytes(arguments));
                    writer.Write(0);
                }
            }
        }
    }
}
