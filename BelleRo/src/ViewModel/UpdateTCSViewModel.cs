/*
 * Runs a TCS client update from a bindable view model. The install command looks for a package
 * that is already downloaded or fetches one. It then uninstalls any existing client, installs the
 * new one and records the result in the database, all on a background task, while the caption,
 * image and status properties report progress. The close command disconnects the database and
 * either restarts this application or launches the TCS client and ends the process. The install
 * path read from the registry during the update is the state the close command uses later.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

namespace BelleRo.ViewModel
{
    public class UpdateTCSViewModel : ViewModelBase
    {
        /// <summary>
        /// Set to false while the update task runs and to true when it ends, before the final
        /// caption and image are chosen.
        /// </summary>
        private bool isCompleted;

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(int Handle, int showState);

        [DllImport("kernel32.dll", EntryPoint = "GetConsoleWindow")]
        public static extern int GetConsoleWindow();

        string installStatus = string.Empty;
        string installTcsCaption = string.Empty;
        string imageSource = string.Empty;
        /// <summary>
        /// Filled from the registry PATH value during an update and exposed as InstallPath, which
        /// RestartSetup passes to LaunchTCSClient; it stays empty if no update has run.
        /// </summary>
        string tcsInstallPath = string.Empty;

        public RelayCommand InstallTCSCommand { get; private set; }
        public RelayCommand CloseCommand { get; private set; }

        public UpdateTCSViewModel()
        {
            // Passing 0 to ShowWindow hides the window, so the console attached to this process is
            // hidden as soon as the view model is built.
            ShowWindow(GetConsoleWindow(), 0);
            InstallTCSCommand = new RelayCommand(UpdateTCSSetup);
            CloseCommand = new RelayCommand(RestartSetup);
        }

        /// <summary>
        /// Async void, so callers cannot await it; exceptions from the background work are caught
        /// and logged inside the task, and isUpdateSuccess decides which result is shown.
        /// </summary>
        internal async void UpdateTCSSetup()
        {
            InstallTCSCaption = "Please wait for update to finish..";
            ImageSource = "/Images/loading-detail.gif";
            bool isUpdateSuccess = false;

            IsCompleted = false;

            await Task.Run(() =>
             {
                 try
                 {
                     InstallStatus = "Preparing to update..";
                     string installedMinVersion = string.Empty, rowID = string.Empty;
                     // Both ref strings start empty and are filled by the call;
                     // installedMinVersion gates the download branch, and rowID names the database
                     // row removed after a successful install.
                     DownloadedPackageDetails packageDetails = BelleRoDBAccess.GetTCSPackageDetails(ref installedMinVersion, ref rowID);

                     bool isPackageExist = IsDownloadPackageExist(packageDetails.DownloadPath);

                     // A download is tried only when no Setup.exe is found under the recorded path
                     // and a minimum version is known; when a package is already on disk, its
                     // details are copied into the shared PackageDetails instead.
                     if (!isPackageExist && !string.IsNullOrEmpty(installedMinVersion))
                     {
                         Logger.Applog.Write("Installed Minimum Version: " + installedMinVersion);
                         string FileName = DownloadPackage.GetResponse(installedMinVersion, rowID);
                         if (!string.IsNullOrEmpty(FileName))
                         {
                             DownloadPackage.DownloadPackageFromAzureSQL(installedMinVersion, FileName);
                             // After the download call, the path checked next is taken from
                             // PackageDetails.ExtractPath.
                             packageDetails.DownloadPath = PackageDetails.ExtractPath;
                         }
                     }
                     else if (isPackageExist && packageDetails != null)
                     {
                         Logger.Applog.Write("Package - Build Version: " + packageDetails.BuildVersion);
                         Logger.Applog.Write("Package - Download Path: " + packageDetails.DownloadPath);
                         Logger.Applog.Write("Package - Minimum Version: " + packageDetails.MinimumVersion);

                         PackageDetails.BuildVersion = packageDetails.BuildVersion;
                         PackageDetails.ExtractPath = packageDetails.DownloadPath;
                         PackageDetails.MinimumVersion = packageDetails.MinimumVersion;
                     }

                     // Checked again because the download branch may have changed the path; if no
                     // Setup.exe is found, the update fails without touching the installed client.
                     if (IsDownloadPackageExist(packageDetails.DownloadPath))
                     {
                         tcsInstallPath = TCSClient.ReadTCSRegistry("PATH");
                         string tcsLanguage = TCSClient.ReadTCSRegistry("LANG");
                         // The registry language wins; when it is empty, "en" is used if
                         // ActiveLanguage contains "en" (for example "en-US"), otherwise "zh",
                         // including when ActiveLanguage is null or empty.
                         tcsLanguage = string.IsNullOrEmpty(tcsLanguage) ? (!string.IsNullOrEmpty(AppSettings.ActiveLanguage) && AppSettings.ActiveLanguage.Contains("en") ? "en" : "zh") : tcsLanguage;

                         // The old client is uninstalled only when the registry names an existing
                         // directory; otherwise the code goes straight to installing.
                         if (!string.IsNullOrEmpty(tcsInstallPath) && Directory.Exists(tcsInstallPath))
                         {
                             InstallStatus = "Uninstalling TCS Client..";
                             TCSClient.UninstallTCS(tcsInstallPath);
                         }

                         InstallStatus = "Installing TCS Client..";
                         if (TCSClient.IntsallTCS(tcsLanguage))
                         {
                             isUpdateSuccess = true;
                             // The database changes only after a successful install: the earlier
                             // row is removed, and the build, minimum version and path are
                             // recorded from PackageDetails.
                             BelleRoDBAccess.RemoveInstalledPackageFromDB(rowID);
                             BelleRoDBAccess.UpdateInstalledInDB(PackageDetails.BuildVersion, PackageDetails.MinimumVersion, PackageDetails.ExtractPath);
                         }
                         else
                         {
                             Logger.Applog.Write("TCS update failed..");
                         }
                     }
                     else
                     {
                         Logger.Applog.Write("Package not available in download path. TCS update failed..");
                     }
                 }
                 catch (Exception ex)
                 {
                     Logger.Applog.Write("Exception: " + ex.Message);
                     Logger.Applog.Write("InnerException: " + ex.InnerException?.Message);
                 }
             });
            // Reached after the task whether it succeeded, failed or threw.
            IsCompleted = true;

            if (isUpdateSuccess)
            {
                InstallTCSCaption = "TCS Client updated!";
                ImageSource = "/Images/installed.png";
                InstallStatus = string.Empty;
                // The tray's update entry is hidden after success and shown again after failure.
                TaskTrayApplicationContext.SetUpdateTCSVisibility(false);
            }
            else
            {
                InstallTCSCaption = "TCS Client update error!";
                ImageSource = "/Images/failed.png";
                InstallStatus = string.Empty;
                TaskTrayApplicationContext.SetUpdateTCSVisibility(true);
            }
        }

        /// <summary>
        /// The database connection is closed first in both branches; the TCS flags decide between
        /// restarting this application and launching the client before killing this process.
        /// </summary>
        internal async void RestartSetup()
        {
            Logger.Applog.Write("Start Call RestartSetup");
            BelleRoDBAccess.FBDisconnect();
            if (!TCSClient.IsInstallFromTCSClient && !TCSClient.IsFromTCSClientWithoutUpdate)
            {
                System.Windows.Forms.Application.Restart();
                System.Windows.Application.Current.Shutdown();
            }
            else
            {
                // Kill waits for the launch task, so the client has been started before this
                // process ends.
                await Task.Run(() => { LaunchTCSClient(InstallPath); });
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            Logger.Applog.Write("End Call RestartSetup");
        }

        /// <summary>
        /// Searches every subfolder for TCS.exe and starts only the first match; nothing is started
        /// when the directory is missing or holds no match.
        /// </summary>
        internal void LaunchTCSClient(string installPath)
        {
            if (Directory.Exists(installPath))
            {
                string[] applicationFiles = Directory.GetFiles(installPath, "TCS.exe", SearchOption.AllDirectories);

                foreach (string app in applicationFiles)
                {
                    Logger.Applog.Write("Launch TCS application..");
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = app,
                        Arguments = null
                    });
                    break;
                }
            }
        }

        /// <summary>
        /// True only when the path is non-empty, the directory exists and at least one Setup.exe
        /// lies anywhere beneath it.
        /// </summary>
        private static bool IsDownloadPackageExist(string downloadPath)
        {
            if (!string.IsNullOrEmpty(downloadPath))
            {
                if (Directory.Exists(downloadPath))
                {
                    if (Directory.GetFiles(downloadPath, "Setup.exe", SearchOption.AllDirectories).Length > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public string InstallStatus
        {
            get { return installStatus; }
            set { SetProperty(ref installStatus, value, nameof(InstallStatus)); }
        }

        public string InstallTCSCaption
        {
            get { return installTcsCaption; }
            set { SetProperty(ref installTcsCaption, value, nameof(InstallTCSCaption)); }
        }

        public string ImageSource
        {
            get { return imageSource; }
            set { SetProperty(ref imageSource, value, nameof(ImageSource)); }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification.
        /// </summary>
        public string InstallPath
        {
            get { return tcsInstallPath; }
            set { tcsInstallPath = value; }
        }

        public bool IsCompleted
        {
            get { return isCompleted; }
            set { SetProperty(ref isCompleted, value, nameof(IsCompleted)); }
        }
    }
}
