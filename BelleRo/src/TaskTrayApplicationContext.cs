/*
 * Runs the app from a tray icon. The constructor hides the console window, builds a menu with an
 * update item and an about item, and starts two background tasks: one calls
 * DownloadPackage.TriggerReceiver and one checks for updates. The check uses the local package
 * database first and otherwise asks DownloadPackage for a newer build and downloads it; a found
 * package raises a balloon and enables the update item. Clicking the balloon or the item offers to
 * end running TCS processes, then shows the UpdateTCS window. The icon, menu item and install flag
 * are static, so other code can reach ShowBalloonTip and SetUpdateTCSVisibility without an
 * instance.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BelleRo.View;

namespace BelleRo
{
    internal class TaskTrayApplicationContext : ApplicationContext
    {
        /// <summary>
        /// Static so the static ShowBalloonTip can reach it; it is created when the type is first
        /// used.
        /// </summary>
        static NotifyIcon notifyIcon = new NotifyIcon();
        /// <summary>
        /// Backs IsInstallFromTCSClient; while it is true, SetUpdateTCSVisibility stops enabling
        /// the update item because of pending database rows.
        /// </summary>
        private static bool isinstallfromtcsclient = false;

        /// <summary>
        /// Called with 0 (SW_HIDE) and the console window's handle to hide the console.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int ShowWindow(int Handle, int showState);
        [DllImport("kernel32.dll")]
        public static extern int GetConsoleWindow();

        private static MenuItem tcsUpdateMenuItem;
        private static MenuItem tcsAboutMenuItem;
        private static bool _isFromTCSClientWithoutUpdate = false;
        /// <summary>
        /// Kept across clicks, so a window that is still open is shown again instead of a second
        /// one being created.
        /// </summary>
        UpdateTCS updateTCS = new UpdateTCS();

        /// <summary>
        /// The install flag is stored before SetUpdateTCSVisibility runs, because that call reads
        /// it. The menu item must exist before the call for Enabled to be set. That call queries
        /// the database synchronously on the constructing thread.
        /// </summary>
        public TaskTrayApplicationContext(bool isInstallFromTCS, bool isFromTCSClientWithoutUpdate)
        {
            isinstallfromtcsclient = isInstallFromTCS;
            _isFromTCSClientWithoutUpdate = isFromTCSClientWithoutUpdate;
            ShowWindow(GetConsoleWindow(), 0);
            tcsUpdateMenuItem = new MenuItem(TeltaTec.Resources.Strings.BelleRo_UpdateTCS_Button, UpdateTCS);
            // Passing false leaves the item enabled only when not in install mode and
            // GetPackageDetails returns pending rows.
            SetUpdateTCSVisibility(false);
            tcsAboutMenuItem = new MenuItem(TeltaTec.Resources.Strings.BelleRo_About_Button, ShowAbout);
            notifyIcon.Icon = Properties.Resources.favicon;
            notifyIcon.ContextMenu = new ContextMenu(new MenuItem[] { tcsUpdateMenuItem, tcsAboutMenuItem });
            notifyIcon.Visible = true;
            // The balloon click uses the same handler as the update menu item.
            notifyIcon.BalloonTipClicked += UpdateTCS;
            // Both methods are async void and return at their first await, so the constructor
            // finishes before either task completes.
            StarReceiver();
            CheckUpdates(isInstallFromTCS, isFromTCSClientWithoutUpdate);
        }

        /// <summary>
        /// async void returns to the caller immediately; the update check runs in the background
        /// and any exception it throws is only logged.
        /// </summary>
        private async void CheckUpdates(bool isInstallFromTCS, bool isFromTCSClientWithoutUpdate)
        {
            try
            {
            // The lambda runs on a thread-pool thread, so CheckForUpdates and any ShowBalloonTip
            // it reaches run there rather than on the UI thread.
            await System.Threading.Tasks.Task.Run(() =>
            {
                TCSClient.IsFromTCSClientWithoutUpdate = isFromTCSClientWithoutUpdate;
                if (!isInstallFromTCS)
                {
                    CheckForUpdates();
                }
                else
                {
                    // Sets only TCSClient's flag; this class's flag was already set in the
                    // constructor.
                    TCSClient.IsInstallFromTCSClient = isInstallFromTCS;
                }
            });
            }
            catch (Exception ex)
            {
                Logger.Applog.Write("Exception: " + ex.Message);
                Logger.Applog.Write("InnerException: " + ex.InnerException?.Message);
            }
        }

        private async void StarReceiver()
        {
            // Exceptions are caught inside the task, so this await never faults.
            await System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    DownloadPackage.TriggerReceiver();
                }
                catch (Exception ex)
                {
                    Logger.Applog.Write("Exception: " + ex.Message);
                    Logger.Applog.Write("InnerException: " + ex.InnerException?.Message);
                }
            });
        }

        /// <summary>
        /// When a process named TCS is running, asks Yes/No; No cancels everything. Yes runs
        /// taskkill for each instance found. The update window is then shown, with a new instance
        /// created only when the kept one reports neither visible nor active. An exception while
        /// ending processes is logged and the window is still shown.
        /// </summary>
        private void UpdateTCS(object sender, EventArgs e)
        {
            var result = true;
            var processName = "TCS";
            // If TCS is running then stop it
            if (Process.GetProcessesByName(processName).Length > 0)
            {
                // A zero-size, topmost form made transparent through its white transparency key
                // gives the MessageBox an owner, so the question appears above other windows; the
                // using block disposes the form.
                using (var dialog = new Form())
                {
                    dialog.Icon = Properties.Resources.favicon;
                    dialog.TopMost = true;
                    dialog.FormBorderStyle = FormBorderStyle.None;
                    dialog.Size = new Size(0, 0);
                    dialog.BackColor = Color.White;
                    dialog.TransparencyKey = Color.White;
                    dialog.Show();
                    if (MessageBox.Show(dialog, TeltaTec.Resources.Strings.BelleRo_UpdateTCS_Message, TeltaTec.Resources.Strings.BelleRo_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        result = false;
                    }
                    else
                    {
                        try
                        {
                            Logger.Applog.Write("Close running TCS application..");
                            Logger.Applog.Write("Before Start Kill TCS application..");
                            var p = Process.GetProcessesByName(processName);
                            Logger.Applog.Write($"Count:{p.Count()}");
                            foreach (Process previousProcess in p)
                            {
                                Logger.Applog.Write($"Start Kill TCS application..");
                                Logger.Applog.Write($"Process Name:{previousProcess.ProcessName}");
                                Process runFlashProcess = new Process();
                                Logger.Applog.Write($"Create Process...");
                                runFlashProcess.StartInfo.FileName = "cmd.exe";
                                // Because /IM ends every process with that image name, the first
                                // run ends them all and later iterations find nothing left.
                                runFlashProcess.StartInfo.Arguments = "/c taskkill /F /IM " + previousProcess.ProcessName + ".exe";
                                // Run the external process & wait for it to finish
                                runFlashProcess.StartInfo.Verb = "runas";
                                Logger.Applog.Write($"start run kill Process...");
                                // The runas verb asks Windows to start cmd elevated, which can
                                // show a consent prompt; declining makes Start throw, which leaves
                                // the loop through the catch.
                                runFlashProcess.Start();
                                runFlashProcess.WaitForExit();
                                Logger.Applog.Write($"End Kill TCS application..");
                                Logger.Applog.Write($"End Sleep 1000ms TCS application..");
                            }
                            Logger.Applog.Write($"End For Each..");
                        }
                        catch (Exception ex)
                        {
                            Logger.Applog.Write(ex.Message);
                            Logger.Applog.Write(ex.StackTrace);
                        }
                    }
                }
            }
            Logger.Applog.Write($"start isInstallUpdate");
            // False only when the user answered No.
            if (result)
            {
                Logger.Applog.Write($"start isInstallUpdate 1");
                if (!updateTCS.IsVisible && !updateTCS.IsActive)
                {
                    Logger.Applog.Write($"start isInstallUpdate 2");
                    updateTCS = new UpdateTCS();
                    Logger.Applog.Write($"start isInstallUpdate 3");
                }
                Logger.Applog.Write($"start isInstallUpdate 4");
                updateTCS.Show();
                Logger.Applog.Write($"start isInstallUpdate 5");
            }
            
        }

        /// <summary>
        /// Creates a new AboutBox on every click, so several can be open at once.
        /// </summary>
        private void ShowAbout(object sender, EventArgs e)
        {
            AboutBox aboutBox = new AboutBox();
            Logger.Applog.Write("Show About..");
            aboutBox.Show();
        }

        /// <summary>
        /// Enables the update item first, then shows the balloon, asking for a timeout of 10 * 1000
        /// ms, that is 10 seconds.
        /// </summary>
        internal static void ShowBalloonTip()
        {
            SetUpdateTCSVisibility(true);
            // Display a balloon window with Software Update Details.
            notifyIcon.BalloonTipTitle = "TCS Update Available";
            notifyIcon.BalloonTipText = string.Format("TCS Client is available. Click here to update!");
            notifyIcon.ShowBalloonTip(10 * 1000);
        }

        private static void CheckForUpdates()
        {
            var packages = BelleRoDBAccess.GetPackageDetails();
            if (packages.Count > 0)
            {
                ShowBalloonTip();
            }
            else
            {
                // Assign current localserver version
                var buildVersion = AboutBox.AssemblyVersion;
                // Throws when AssemblyVersion is not a parseable version string; the caller runs
                // on a pool thread and only logs the exception.
                Version currentServerVersion = new Version(buildVersion);
                // Check for new Update
                var response = DownloadPackage.GetResponse(currentServerVersion.Major + "." + currentServerVersion.Minor, buildVersion);
                if (!string.IsNullOrEmpty(response))
                {
                    var isSuccess = DownloadPackage.DownloadPackageFromAzureSQL(currentServerVersion.Major + "." + currentServerVersion.Minor, response);
                    if (isSuccess)
                    {
                        ShowBalloonTip();
                    }
                }
            }
        }

        /// <summary>
        /// true always enables the item. false becomes true when not in install mode and pending
        /// database rows exist; in install mode, short-circuit evaluation skips that database
        /// query. The null check covers calls made before the constructor has created the item.
        /// </summary>
        internal static void SetUpdateTCSVisibility(bool isShow)
        {
            if (!isShow && !IsInstallFromTCSClient && BelleRoDBAccess.GetPackageDetails().Count > 0)
            {
                isShow = true;
            }
            if (tcsUpdateMenuItem != null)
            {
                tcsUpdateMenuItem.Enabled = isShow;
            }
        }

        /// <summary>
        /// Wraps the static field that the constructor sets and SetUpdateTCSVisibility reads.
        /// </summary>
        public static bool IsInstallFromTCSClient
        {
            get
            {
                return isinstallfromtcsclient;
            }
            set
            {
                isinstallfromtcsclient = value;
            }
        }
    }
}
