// Stand-in for the PowerShell host API of System.Management.Automation (PowerShellStandard.Library
// lacks Pipeline and Runspace.CreatePipeline): a pipeline's commands are joined with "|" and run
// by a powershell process; a failing or missing powershell throws.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace System.Management.Automation.Runspaces
{
    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace()
        {
            return new Runspace();
        }
    }

    public class Runspace : IDisposable
    {
        public bool IsOpen { get; private set; }

        public void Open() { IsOpen = true; }

        public void Close() { IsOpen = false; }

        public void Dispose() { Close(); }

        public Pipeline CreatePipeline()
        {
            if (!IsOpen) throw new InvalidOperationException("The runspace is not open.");
            return new Pipeline();
        }
    }

    public class CommandCollection : List<string>
    {
        public void AddScript(string scriptContents)
        {
            Add("& {" + scriptContents + "}");
        }
    }

    public class Pipeline
    {
        public CommandCollection Commands { get; } = new CommandCollection();

        /// <summary>
        /// All output comes back as one string, while real PowerShell gives one PSObject per output
        /// object and keeps session state between pipelines.
        /// </summary>
        public ICollection<string> Invoke()
        {
            var start = new ProcessStartInfo(Environment.OSVersion.Platform == PlatformID.Win32NT ? "powershell.exe" : "pwsh",
                "-NoProfile -NonInteractive -Command -")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                process.StandardInput.WriteLine(string.Join(" | ", Commands));
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(error);
                return new List<string> { output };
            }
        }
    }
}
