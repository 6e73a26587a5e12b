/*
 * Checks for a pending package update. If one exists and the user agrees, it hands over to an
 * external installer and closes this application. CheckForUpdate reads the installer folder from
 * the registry and asks IsUpdateAvailable, which is true when BelleRoDAC.GetPackageDetails returns
 * any rows. On a Yes answer it stops running BelleRo processes, starts BelleRo.exe elevated with
 * the INSTALLTCS argument and shuts the application down.
 */
using LicenseManager.Interfaces;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace OBDAVIO.Classes.Common
{
    public class BelleRo
    {
        /// <summary>
        /// Returns the folder read from the PATH value, or an empty string when the key or the
        /// value is absent. isUpdateAvailable is set true whenever packages were found, even if the
        /// user then answers No.
        /// </summary>
        internal static string CheckForUpdate(string updateInformation,out bool isUpdateAvailable)
        {
            string belleRoFolder = string.Empty;
            isUpdateAvailable = false;

            Microsoft.Win32.RegistryKey key;
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\BelleRo",
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree,
                System.Security.AccessControl.RegistryRights.ExecuteKey);

            if (key != null && key.GetValueNames().Contains("PATH"))
            {
                belleRoFolder = key.GetValue("PATH").ToString();
            }
            if (IsUpdateAvailable())
            {
                isUpdateAvailable = true;
                if (MessageBox.Show(updateInformation, @"MELROREL Client", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    // Running copies are stopped before the installer starts; processes that have
                    // already exited are skipped.
                    foreach (var _process in Process.GetProcessesByName("BelleRo"))
                    {
                        if (!_process.HasExited)
                        {
                            _process.Kill();
                        }
                    }

                    // If the executable is not in that folder, nothing is started and the
                    // application keeps running.
                    if (File.Exists(Path.Combine(belleRoFolder, "BelleRo.exe")))
                    {
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = Path.Combine(belleRoFolder, "BelleRo.exe"),
                            Arguments = "INSTALLTCS",
                            UseShellExecute = true,
                            Verb = "runas",
                            CreateNoWindow = true
                        });

                        Model.AppSettings.PromptOnExit = false;
                        System.Windows.Application.Current.Shutdown();
                    }
                }
            }
            return belleRoFolder;
        }

        internal static bool IsUpdateAvailable()
        {
            var dts = BelleRoDAC.GetPackageDetails();
            if (dts != null && dts.Count > 0 )
            {
                // Update available
                return true;
            }
            // No Update found.
            return false;
        }
    }
}
