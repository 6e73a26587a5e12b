using System.IO;
using Xunit;

namespace Enterprise.Tests
{
    public class UpdateCleanerTests
    {
        [Fact]
        public void EachNewFileReplacesItsOriginalInTheProgramFolder()
        {
            string dir = Programs.TempFolder();
            string exe = Path.Combine(dir, "UpdateCleaner.exe");
            // The copy is run from a temporary folder so that the folder holding the executable is
            // the one it cleans.
            File.Copy(Path.Combine(Programs.Folder, "UpdateCleaner.exe"), exe);
            File.WriteAllText(Path.Combine(dir, "TCS.exe"), "old");
            File.WriteAllText(Path.Combine(dir, "TCS.exe.new"), "new");
            // This .new file has no original, yet it must still end up under the name without the
            // suffix.
            File.WriteAllText(Path.Combine(dir, "Data.dll.new"), "added");

            Assert.Equal(0, Programs.Run(exe, ""));

            Assert.Equal("new", File.ReadAllText(Path.Combine(dir, "TCS.exe")));
            Assert.Equal("added", File.ReadAllText(Path.Combine(dir, "Data.dll")));
            Assert.Empty(Directory.GetFiles(dir, "*.new"));
        }
    }
}
