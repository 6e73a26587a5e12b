using System;
using System.IO;
using System.Reflection;

namespace UpdateCleaner
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            string location = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            if (string.IsNullOrWhiteSpace(location))
            {
                return;
            }
            var directory = new DirectoryInfo(location);
            // For example, app.dll.new replaces app.dll in the same folder.
            FileInfo[] files = directory.GetFiles("*.new");
            if (files.Length == 0)
            {
                return;
            }
            // Any exception ends the loop silently; files already moved stay replaced and the rest
            // keep their .new names.
            try
            {
                foreach (FileInfo file in files)
                {
                    string name = Path.Combine(location, file.Name.Replace(".new", ""));
                    if (File.Exists(name))
                    {
                        // FileInfo.MoveTo on .NET Framework throws if the target exists, so the
                        // old version is deleted first.
                        File.Delete(name);
                    }
                    file.MoveTo(name);
                }
            }
            catch
            {
            }
        }
    }
}
