using System;
using System.Diagnostics;
using System.IO;

namespace Enterprise.Tests
{
    /// <summary>Runs one of the suite's programs from the test output folder under Mono, as its start command does.</summary>
    public static class Programs
    {
        public static string Folder => AppDomain.CurrentDomain.BaseDirectory;

        public static int Run(string exe, string arguments, int timeoutMs = 30000)
        {
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { UseShellExecute = false };
            using (var p = Process.Start(info))
            {
                if (!p.WaitForExit(timeoutMs)) { p.Kill(); throw new TimeoutException(exe); }
                return p.ExitCode;
            }
        }

        /// <summary>A port on 127.0.0.1 that nothing listens on at the moment.</summary>
        public static int FreePort()
        {
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            var port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static string TempFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "enterprise-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
