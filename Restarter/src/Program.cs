using System;
using System.Diagnostics;
using System.Globalization;

namespace Restarter
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            // validate event logging
            try
            {
                if (!EventLog.SourceExists("Restarter"))
                {
                    EventLog.CreateEventSource("Restarter", "Init");
                }
            }
            catch (Exception ex) { _ = ex.Message; }

            // args[0] must be the id of the process to stop and args[1] the program to start, so
            // fewer than two arguments ends the run.
            if (args == null || args.Length < 2)
            {
                try { EventLog.WriteEntry("Restarter", "Command line arguments are missing"); } catch (Exception ex) { _ = ex.Message; }
                return;
            }

            string path;
            try
            {
                // A non-numeric id or a process that no longer exists throws here; the error is
                // logged with the path, and the restart still goes ahead.
                Process p = Process.GetProcessById(Convert.ToInt32(args[0]));
                p.Kill();
                // This waits at most five seconds for the process to exit, then starts the program
                // even if it is still running.
                p.WaitForExit(5000);
            }
            catch (Exception ex)
            {
                try { EventLog.WriteEntry("Restarter", String.Format("{0} {1}", ex.Message, args[1])); } catch (Exception evtex) { _ = evtex.Message; }
            }

            if (args.Length <= 1) { return; }
            path = args[1].ToString(CultureInfo.InvariantCulture); // invariant
            Process.Start(new ProcessStartInfo { FileName = path });
        }
    }
}
