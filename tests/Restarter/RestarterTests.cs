using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Enterprise.Tests
{
    public class RestarterTests
    {
        [Fact]
        public void EndsTheProcessAndStartsTheProgramAgain()
        {
            string dir = Programs.TempFolder();
            string marker = Path.Combine(dir, "started");
            string script = Path.Combine(dir, "start.sh");
            // The script only creates the marker, which shows the program was started.
            File.WriteAllText(script, "#!/bin/sh\ntouch '" + marker + "'\n");
            Process.Start("chmod", "+x '" + script + "'").WaitForExit();
            using (var running = Process.Start(new ProcessStartInfo("sleep", "300") { UseShellExecute = false }))
            {
                // Arguments: the process id to end, then the program to start.
                Programs.Run(Path.Combine(Programs.Folder, "Restarter.exe"), running.Id + " '" + script + "'");
                Assert.True(running.WaitForExit(5000));
            }
            // Starting happens after the process ends, so the marker is polled for up to 5 s (50 ×
            // 100 ms).
            for (int i = 0; i < 50 && !File.Exists(marker); i++) Thread.Sleep(100);
            Assert.True(File.Exists(marker));
        }

        [Fact]
        public void WithoutBothArgumentsNothingIsStarted()
        {
            using (var running = Process.Start(new ProcessStartInfo("sleep", "300") { UseShellExecute = false }))
            {
                // Only the process id is given, so the process must be left running.
                Programs.Run(Path.Combine(Programs.Folder, "Restarter.exe"), running.Id.ToString());
                Assert.False(running.HasExited);
                running.Kill();
            }
        }
    }
}
