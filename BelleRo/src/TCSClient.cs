/*
 * Controls the installed TCS application from outside. It silently runs either its uninstaller or
 * the Setup.exe in the extracted package, reads values under HKLM\SOFTWARE\TCS, and holds two
 * static flags describing how this process was started. ProcessCall is the shared launcher: it
 * runs an executable hidden, optionally waits for it, and reports only whether launching threw an
 * exception, never the exit code.
 */
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;

namespace BelleRo
{
    internal class TCSClient
    {
        /// <summary>
        /// Uses the first unins*.exe that the recursive search returns. When none is found,
        /// unInsPath stays empty, File.Exists is false and nothing runs. A missing install folder
        /// makes GetFiles throw, and this method does not catch it.
        /// </summary>
        internal static void UninstallTCS(string tcsInstallPath)
        {
            Logger.Applog.Write("Uninstall TCS..");
            string unInsPath = string.Empty;
            string[] uninsPath = Directory.GetFiles(tcsInstallPath, "unins*.exe", SearchOption.AllDirectories);
            foreach (string uninsExeName in uninsPath)
            {
                unInsPath = uninsExeName; break;
            }
            if (File.Exists(unInsPath))
            {
                // The uninstaller is awaited, so TCS.exe is removed only after it exits.
                ProcessCall(unInsPath, "/VERYSILENT /SUPPRESSMSGBOXES /NORESTART /CLOSEAPPLICATIONS /LOG /UninstallUpdater=False", true);

                DownloadPackage.DeleteFile(Path.Combine(tcsInstallPath, "TCS.exe"));
            }
        }

        /// <summary>
        /// Returns true only when a Setup.exe was found and ProcessCall launched it without an
        /// exception. language is passed through as the /LANG= value.
        /// </summary>
        internal static bool IntsallTCS(string language)
        {
            Logger.Applog.Write("Install TCS..");
            var isSetupStarted = false;
            string setupPath = string.Empty;
            var packagePath = PackageDetails.ExtractPath;
            Logger.Applog.Write("Package path: " + packagePath);
            if (!string.IsNullOrEmpty(packagePath))
            {

                // GetFiles throws when ExtractPath names a folder that does not exist, and that
                // exception is not caught here.
                string[] setupExePath = Directory.GetFiles(packagePath, "Setup.exe", SearchOption.AllDirectories);
                foreach (string setupExeName in setupExePath)
                {
                    setupPath = setupExeName; break;
                }
                if (File.Exists(setupPath))
                {
                    isSetupStarted = ProcessCall(setupPath, "/VERYSILENT /SUPPRESSMSGBOXES /NORESTART /CLOSEAPPLICATIONS /LOG /LANG=" + language, true);

                    // Cleanup is requested whether or not ProcessCall succeeded.
                    DownloadPackage.DeleteFiles(PackageDetails.ExtractPath);
                    DownloadPackage.DeleteFile(PackageDetails.PackagePath);
                }
                else
                {
                    Logger.Applog.Write("Setup does not exist: " + setupPath);
                }
            }
            else
            {
                Logger.Applog.Write("Package does not exist..");
            }
            return isSetupStarted;
        }

        /// <summary>
        /// Set by TaskTrayApplicationContext.CheckUpdates only when started in install mode; this
        /// is separate from that class's own property of the same name.
        /// </summary>
        public static bool IsInstallFromTCSClient { get; set; }

        public static bool IsFromTCSClientWithoutUpdate { get; set; }

        /// <summary>
        /// Returns the value's string form, or an empty string when the key or the named value is
        /// absent.
        /// </summary>
        internal static string ReadTCSRegistry(string valueName)
        {
            Logger.Applog.Write("Read TCS Registry..");
            var regValue = string.Empty;
            string softwarePath = @"SOFTWARE\TCS";
            var regKey = Registry.LocalMachine.OpenSubKey(softwarePath, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.ExecuteKey);
            if (regKey != null)
            {
                if (regKey.GetValueNames().Contains(valueName))
                {
                    regValue = regKey.GetValue(valueName).ToString();
                    Logger.Applog.Write(valueName + ": " + regValue);
                }
            }
            return regValue;
        }

        /// <summary>
        /// With isWaitForExit false, a child still running after Start is killed at once, so
        /// callers that need it to finish must pass true, as every call shown does.
        /// </summary>
        internal static bool ProcessCall(string executeFile, string arguments,  bool isWaitForExit)
        {
            try
            {
                using (Process process = new Process())
                {
                    // The quotes keep a path containing spaces as one token on the command line.
                    process.StartInfo.FileName = "\"" + executeFile + "\"";
                    if (!string.IsNullOrEmpty(arguments))
                    {
                        process.StartInfo.Arguments = arguments;
                    }

                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;
                    process.Start();

                    if (isWaitForExit)
                    {
                        process.WaitForExit();
                    }
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                }
                // True means only that the process started and, when waited on, ended; its exit
                // code is not checked.
                return true;
            }
            catch (Exception ex)
            {
                Logger.Applog.Write("Exception: " + ex.Message);
                Logger.Applog.Write("InnerException: " + ex.InnerException?.Message);
                return false;
            }
        }
    }
}
