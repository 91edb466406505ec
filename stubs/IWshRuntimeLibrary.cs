// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary), which does not exist
// here. A shortcut's Save writes its values as a small text file at the shortcut's path.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Arguments { get; set; }
        string Description { get; set; }
        string WorkingDirectory { get; set; }
        int WindowStyle { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }

        private class WshShortcut : IWshShortcut
        {
            private readonly string fullName;

            public WshShortcut(string pathLink)
            {
                fullName = pathLink;
            }

            public string TargetPath { get; set; }
            public string Arguments { get; set; }
            public string Description { get; set; }
            public string WorkingDirectory { get; set; }
            public int WindowStyle { get; set; }

            public void Save()
            {
                File.WriteAllLines(fullName, new[]
                {
                    "TargetPath=" + TargetPath,
                    "Arguments=" + Arguments,
                    "Description=" + Description,
                    "WorkingDirectory=" + WorkingDirectory,
                    "WindowStyle=" + WindowStyle
                });
            }
        }
    }
}
