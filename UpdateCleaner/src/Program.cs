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
            // A file that cannot be replaced is reported and keeps its .new name; the old version
            // stays in place and the remaining files are still processed.
            foreach (FileInfo file in files)
            {
                string name = Path.Combine(location, file.Name.Replace(".new", ""));
                try
                {
                    if (File.Exists(name))
                    {
                        // FileInfo.MoveTo on .NET Framework throws if the target exists, so the
                        // new version is copied over the old one and then removed.
                        File.Copy(file.FullName, name, true);
                        file.Delete();
                    }
                    else
                    {
                        file.MoveTo(name);
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Could not replace " + name + ": " + ex.Message);
                    Environment.ExitCode = 1;
                }
            }
        }
    }
}
