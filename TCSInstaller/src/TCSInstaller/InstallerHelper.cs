/*
 * Runs external installers and uninstallers and waits for each to finish. Most methods build a
 * ProcessStartInfo, log the executable and command line, start the process at high priority and
 * block until it exits. Uninstall instead calls Windows Installer through MsiInterop. Methods that
 * take a Window, delegate and ProgressBar make the bar indeterminate while they wait, call
 * Helper.SetProgressBarValue repeatedly, and clear the bar on every return path. Failures are
 * logged with message, stack trace and source and reported as false plus an out message, or as a
 * non-empty string from RunInnoInstaller; RunInnoUninstaller lets exceptions propagate.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows;
using TeltaTec;

namespace TCSInstaller
{
    public class InstallerHelper
    {
        /// <summary>
        /// Logger shared by every method of the class.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(InstallerHelper));

        /// <summary>
        /// Bit flags for the Flags argument of DriverPackagePreinstall. Each is a distinct power of
        /// two, so several can be combined with bitwise OR.
        /// </summary>
        const int DRIVER_PACKAGE_REPAIR = 0x00000001;
        const int DRIVER_PACKAGE_SILENT = 0x00000002;
        const int DRIVER_PACKAGE_FORCE = 0x00000004;
        const int DRIVER_PACKAGE_ONLY_IF_DEVICE_PRESENT = 0x00000008;
        const int DRIVER_PACKAGE_LEGACY_MODE = 0x00000010;
        const int DRIVER_PACKAGE_DELETE_FILES = 0x00000020;
        
        /// <summary>
        /// Declares DriverPackagePreinstall from DIFxAPI.dll, which takes an INF file path and flag
        /// bits and returns an int status. SetLastError lets the caller read the Win32 error code
        /// through Marshal.GetLastWin32Error after the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DIFxAPI.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern int DriverPackagePreinstall(
           [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]string DriverPackageInfPath,
            int Flags);

        #region  uninstall

        /// <summary>
        /// Removes the product packaged as appFile in appPath by passing the command line
        /// "Remove=All" to MsiInstallProduct. Any result other than MsiError.Success returns false
        /// with the enum name of that result as Message; exceptions are logged and returned the
        /// same way.
        /// </summary>
        public static bool Uninstall(string appPath, string appFile, out string Message)
        {
            Message = "";
            try
            {
                log.Info("Uninstall Start...");

                log.Info("Uninstall using [" + appPath + "\\" + appFile + "]");

                MsiError res = MsiInterop.MsiInstallProduct(Path.Combine(appPath, appFile), "Remove=All");

                if (res != MsiError.Success)
                {
                    Message = res.ToString();
                    return false;
                }
            }
            catch (System.InvalidOperationException ioEx)
            {
                // Every catch block in this class logs message, stack trace and source and hands
                // the message back. The specific clauses act the same as the final catch-all.
                log.Error(ioEx.Message);
                log.Error(ioEx.StackTrace);
                log.Error(ioEx.Source);
                Message = ioEx.Message;
                return false;
            }
            catch (ArgumentNullException aEx)
            {
                log.Error(aEx.Message);
                log.Error(aEx.StackTrace);
                log.Error(aEx.Source);
                Message = aEx.Message;
                return false;
            }
            catch (System.ComponentModel.Win32Exception wEx)
            {
                log.Error(wEx.Message);
                log.Error(wEx.StackTrace);
                log.Error(wEx.Source);
                Message = wEx.Message;
                return false;
            }
            catch (FileNotFoundException ffnEx)
            {
                log.Error(ffnEx.Message);
                log.Error(ffnEx.StackTrace);
                log.Error(ffnEx.Source);
                Message = ffnEx.Message;
                return false;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                Message = ex.Message;
                return false;
            }

            return true;
        }

        #endregion
        #region  Install

        /// <summary>
        /// Runs file from path with no arguments in a normal, visible window and waits for it to
        /// exit. True means only that the process could be started and awaited; its exit code is
        /// not read. For example, path "D:\setup" and file "drv.exe" start D:\setup\drv.exe.
        /// </summary>
        public static bool JalsaliaDriver(string path, string file, out string Message)
        {
            log.Info("Install Start...");
            Message = "";
            // With UseShellExecute false the executable is started directly. CreateNoWindow false
            // and a Normal window style leave its window visible.
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(path, file));
            info.CreateNoWindow = false;
            info.UseShellExecute = false;
            info.WindowStyle = ProcessWindowStyle.Normal;
            info.Arguments = "";
            info.Verb = "runas";
            log.Info("Install using [" + path + "\\" + file + "]");
            log.Info("Command: [" + info.Arguments + "]");
            try
            {
                using (Process p = Process.Start(info))
                {
                    p.PriorityClass = ProcessPriorityClass.High;
                    p.WaitForExit();
                }
            }
            catch (System.InvalidOperationException ioEx)
            {
                log.Error(ioEx.Message);
                log.Error(ioEx.StackTrace);
                log.Error(ioEx.Source);
                Message = ioEx.Message;
                return false;
            }
            catch (ArgumentNullException aEx)
            {
                log.Error(aEx.Message);
                log.Error(aEx.StackTrace);
                log.Error(aEx.Source);
                Message = aEx.Message;
                return false;
            }
            catch (System.ComponentModel.Win32Exception wEx)
            {
                log.Error(wEx.Message);
                log.Error(wEx.StackTrace);
                log.Error(wEx.Source);
                Message = wEx.Message;
                return false;
            }
            catch (FileNotFoundException ffnEx)
            {
                log.Error(ffnEx.Message);
                log.Error(ffnEx.StackTrace);
                log.Error(ffnEx.Source);
                Message = ffnEx.Message;
                return false;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                Message = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts file from the System32 folder, with arguments that quietly install msifile from
        /// path. For example, path "D:\setup" and msifile "rep.msi" give /quiet /i
        /// "D:\setup\rep.msi", with the package path quoted so spaces survive. The exit code is not
        /// read.
        /// </summary>
        public static bool ReportGeneratorInstall(string path, string file, string msifile, out string Message)
        {
            log.Info("Install Start...");
            Message = "";
            // Only the executable comes from the fixed folder; path is used solely to locate the
            // package.
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(@"C:\Windows\System32", file));
            info.CreateNoWindow = false;
            info.UseShellExecute = false;
            info.WindowStyle = ProcessWindowStyle.Normal;
            info.Arguments = "/quiet /i \"" + Path.Combine(path, msifile) + "\"";
            info.Verb = "runas";
            log.Info("Install using [" + path + "\\" + file + "]");
            log.Info("Command: [" + info.Arguments + "]");
            try
            {
                using (Process p = Process.Start(info))
                {
                    p.PriorityClass = ProcessPriorityClass.High;
                    p.WaitForExit();
                }
            }
            catch (System.InvalidOperationException ioEx)
            {
                log.Error(ioEx.Message);
                log.Error(ioEx.StackTrace);
                log.Error(ioEx.Source);
                Message = ioEx.Message;
                return false;
            }
            catch (ArgumentNullException aEx)
            {
                log.Error(aEx.Message);
                log.Error(aEx.StackTrace);
                log.Error(aEx.Source);
                Message = aEx.Message;
                return false;
            }
            catch (System.ComponentModel.Win32Exception wEx)
            {
                log.Error(wEx.Message);
                log.Error(wEx.StackTrace);
                log.Error(wEx.Source);
                Message = wEx.Message;
                return false;
            }
            catch (FileNotFoundException ffnEx)
            {
                log.Error(ffnEx.Message);
                log.Error(ffnEx.StackTrace);
                log.Error(ffnEx.Source);
                Message = ffnEx.Message;
                return false;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                Message = ex.Message;
                return false;
            }

            return true;
        }



        /// <summary>
        /// Same launch pattern with the switches /verysilent /supressmsgboxes passed unchanged. The
        /// result reflects only whether starting and waiting succeeded, not the program's exit
        /// code.
        /// </summary>
        public static bool JalsaliaInstall(string path, string file, out string Message)
        {
            log.Info("Install Start...");
            Message = "";
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(path, file));
            info.CreateNoWindow = false;
            info.UseShellExecute = false;
            info.WindowStyle = ProcessWindowStyle.Normal;
            info.Arguments = "/verysilent /supressmsgboxes";
            info.Verb = "runas";
            log.Info("Install using [" + path + "\\" + file + "]");
            log.Info("Command: [" + info.Arguments + "]");
            try
            {
                using (Process p = Process.Start(info))
                {
                    p.PriorityClass = ProcessPriorityClass.High;
                    p.WaitForExit();
                }
            }
            catch (System.InvalidOperationException ioEx)
            {
                log.Error(ioEx.Message);
                log.Error(ioEx.StackTrace);
                log.Error(ioEx.Source);
                Message = ioEx.Message;
                return false;
            }
            catch (ArgumentNullException aEx)
            {
                log.Error(aEx.Message);
                log.Error(aEx.StackTrace);
                log.Error(aEx.Source);
                Message = aEx.Message;
                return false;
            }
            catch (System.ComponentModel.Win32Exception wEx)
            {
                log.Error(wEx.Message);
                log.Error(wEx.StackTrace);
                log.Error(wEx.Source);
                Message = wEx.Message;
                return false;
            }
            catch (FileNotFoundException ffnEx)
            {
                log.Error(ffnEx.Message);
                log.Error(ffnEx.StackTrace);
                log.Error(ffnEx.Source);
                Message = ffnEx.Message;
                return false;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                Message = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the executable hidden, with no window, and the switches /Q /S /A /SH. As with the
        /// other launchers, true means the process started and exited, whatever its exit code.
        /// </summary>
        public static bool Install(string path, string file, out string Message)
        {
            log.Info("Install Start...");
            Message = "";
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(path, file));
            info.CreateNoWindow = true;
            info.UseShellExecute = false;
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.Arguments = "/Q /S /A /SH";
            info.Verb = "runas";
            log.Info("Install using [" + path + "\\" + file + "]");
            log.Info("Command: [" + info.Arguments + "]");
            try
            {
                using (Process p = Process.Start(info))
                {
                    p.PriorityClass = ProcessPriorityClass.High;
                    p.WaitForExit();
                }
            }
            catch (System.InvalidOperationException ioEx)
            {
                log.Error(ioEx.Message);
                log.Error(ioEx.StackTrace);
                log.Error(ioEx.Source);
                Message = ioEx.Message;
                return false;
            }
            catch (ArgumentNullException aEx)
            {
                log.Error(aEx.Message);
                log.Error(aEx.StackTrace);
                log.Error(aEx.Source);
                Message = aEx.Message;
                return false;
            }
            catch (System.ComponentModel.Win32Exception wEx)
            {
                log.Error(wEx.Message);
                log.Error(wEx.StackTrace);
                log.Error(wEx.Source);
                Message = wEx.Message;
                return false;
            }
            catch (FileNotFoundException ffnEx)
            {
                log.Error(ffnEx.Message);
                log.Error(ffnEx.StackTrace);
                log.Error(ffnEx.Source);
                Message = ffnEx.Message;
                return false;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                Message = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uninstalls the package at path\filename by running msiexec.exe /x "&lt;package&gt;"
        /// /quiet hidden, then waits without raising the priority. It returns false only when an
        /// exception is thrown; msiexec's exit code is ignored.
        /// </summary>
        public static bool UninstallMSI(string path, string filename, out string Message)
        {
            log.Info("Uninstall Start...");
            Message = "";
            try
            {
                // This Process object only carries the StartInfo; the process actually run and
                // awaited is the one Process.Start returns.
                Process myProcess = new Process();
                myProcess.StartInfo.CreateNoWindow = true;
                myProcess.StartInfo.UseShellExecute = false;
                myProcess.StartInfo.FileName = "msiexec.exe";
                myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                myProcess.StartInfo.Arguments = "/x \"" + Path.Combine(path, filename) + "\" /quiet";
                myProcess.StartInfo.Verb = "runas";
                log.Info("Uninstall using [" + myProcess.StartInfo.FileName + "]");
                log.Info("Command: [" + myProcess.StartInfo.Arguments + "]");
                using (Process p = Process.Start(myProcess.StartInfo))
                {
                    p.WaitForExit();
                }
            }
            catch (System.InvalidOperationException ioEx)
            {
                log.Error(ioEx.Message);
                log.Error(ioEx.StackTrace);
                log.Error(ioEx.Source);
                Message = ioEx.Message;
                return false;
            }
            catch (ArgumentNullException aEx)
            {
                log.Error(aEx.Message);
                log.Error(aEx.StackTrace);
                log.Error(aEx.Source);
                Message = aEx.Message;
                return false;
            }
            catch (System.ComponentModel.Win32Exception wEx)
            {
                log.Error(wEx.Message);
                log.Error(wEx.StackTrace);
                log.Error(wEx.Source);
                Message = wEx.Message;
                return false;
            }
            catch (FileNotFoundException ffnEx)
            {
                log.Error(ffnEx.Message);
                log.Error(ffnEx.StackTrace);
                log.Error(ffnEx.Source);
                Message = ffnEx.Message;
                return false;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                Message = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Installs path\filename through msiexec /i with /quiet while keeping the progress bar
        /// busy. arguments is appended straight after the closing quote of the package path, so it
        /// must begin with a space. For example, " INSTALLDIR=X" gives /i "D:\s\a.msi" INSTALLDIR=X
        /// /quiet. Returns true once the process exits, whatever its exit code.
        /// </summary>
        public static bool InstallMSI(Window wnd, Delegate _delegate, ProgressBar progressBar, string path, string filename, string arguments, out string Message)
        {
            log.Info("Install Start...");
            // Set before the try; the success path and every catch below reset it to false.
            progressBar.IsIndeterminate = true;
            Message = "";
            try
            {
                Process myProcess = new Process();
                myProcess.StartInfo.CreateNoWindow = true;
                myProcess.StartInfo.UseShellExecute = false;
                myProcess.StartInfo.FileName = "msiexec.exe";
                myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                myProcess.StartInfo.Arguments = "/i \"" + Path.Combine(path, filename) + "\"" + arguments + " /quiet";
                myProcess.StartInfo.Verb = "runas";
                log.Info("Install using [" + myProcess.StartInfo.FileName + "]");
                log.Info("Command: [" + myProcess.StartInfo.Arguments + "]");

                using (Process p = Process.Start(myProcess.StartInfo))
                {
                    p.PriorityClass = ProcessPriorityClass.High;
                    // Polls HasExited in a tight loop and calls Helper.SetProgressBarValue on each
                    // pass. It passes the current IsIndeterminate value, which stays true until
                    // the method resets it.
                    while (!p.HasExited)
                    {
                        Helper.SetProgressBarValue(wnd, _delegate, progressBar.IsIndeterminate);
                    }

                }
            }
            catch (System.InvalidOperationException ioEx)
            {
                log.Error(ioEx.Message);
                log.Error(ioEx.StackTrace);
                log.Error(ioEx.Source);
                Message = ioEx.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (ArgumentNullException aEx)
            {
                log.Error(aEx.Message);
                log.Error(aEx.StackTrace);
                log.Error(aEx.Source);
                Message = aEx.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (System.ComponentModel.Win32Exception wEx)
            {
                log.Error(wEx.Message);
                log.Error(wEx.StackTrace);
                log.Error(wEx.Source);
                Message = wEx.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (FileNotFoundException ffnEx)
            {
                log.Error(ffnEx.Message);
                log.Error(ffnEx.StackTrace);
                log.Error(ffnEx.Source);
                Message = ffnEx.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                Message = ex.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            // Success path: clear the indeterminate state set at the start.
            progressBar.IsIndeterminate = false;
            return true;
        }

        /// <summary>
        /// Runs the installer at filePath with switches for silent mode, no message boxes, no
        /// restart and the language lang. Returns an empty string on success. A nonzero exit code
        /// gives a message naming the file and code: exit code 5 for "C:\t\setup.exe" yields
        /// "Installation of C:\t\setup.exe failed with exit code 5". An exception gives its own
        /// message instead.
        /// </summary>
        public static string RunInnoInstaller(Window wnd, Delegate _delegate, ProgressBar progressBar, string filePath, string lang)
        {
            log.Info("RunInnoInstaller Start...");
            progressBar.IsIndeterminate = true;
            string err = string.Empty;
            try
            {
                // wait for the process to exit to determine success
                ProcessStartInfo processInfo = new ProcessStartInfo()
                {
                    FileName = filePath,
                    Arguments = "/VERYSILENT /SUPPRESSMSGBOXES /NORESTART /LANG="+lang,
                    Verb = "runas"
                };
                log.Info("RunInnoInstaller using [" + processInfo.FileName + "]");
                log.Info("Command: [" + processInfo.Arguments + "]");
                using (Process p = Process.Start(processInfo))
                {
                    p.PriorityClass = ProcessPriorityClass.High;
                    while (!p.HasExited)
                    {
                        Helper.SetProgressBarValue(wnd, _delegate, progressBar.IsIndeterminate);
                    }
                    // Read only after HasExited is true, because ExitCode throws
                    // InvalidOperationException while the process is still running.
                    int exitCode = p.ExitCode;
                    if (exitCode != 0)
                    {
                        err = string.Format("Installation of {0} failed with exit code {1}", filePath , exitCode);
                    }

                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                err = ex.Message; ;
                progressBar.IsIndeterminate = false;
            }
            progressBar.IsIndeterminate = false;
            return err;
        }

        /// <summary>
        /// Runs the uninstaller at filePath with the silent switches and waits for it to end. A
        /// missing file makes the call do nothing. Start failures are not caught, so they reach the
        /// caller. Nothing is returned and the exit code is not checked.
        /// </summary>
        public static void RunInnoUninstaller( string filePath)
        {
            log.Info("RunInnoUninstaller Start...");
            if (File.Exists(filePath))
            {
                // wait for the process to exit
                ProcessStartInfo processInfo = new ProcessStartInfo()
                {
                    FileName = filePath,
                    Arguments = "/VERYSILENT /SUPPRESSMSGBOXES /NORESTART",
                    Verb = "runas"
                };
                log.Info("RunInnoInstaller using [" + processInfo.FileName + "]");
                log.Info("Command: [" + processInfo.Arguments + "]");
                using (Process p = Process.Start(processInfo))
                {
                    p.PriorityClass = ProcessPriorityClass.High;

                    // Empty body: the thread spins on HasExited until the process ends, without
                    // updating any UI.
                    do
                    {
                    } while (!p.HasExited);


                }
            }
           
        }
        #endregion

        /// <summary>
        /// Runs the driver package at path\file hidden, passing /LM /SW /Q /SA and the folder
        /// through /Path. (char)34 is the double quote, so path "D:\drv" gives /LM /SW /Q /SA /Path
        /// "D:\drv". Progress-bar handling matches InstallMSI. True means the process ran to exit,
        /// not that its exit code was zero.
        /// </summary>
        public static bool InstallDriver(Window wnd, Delegate _delegate, ProgressBar progressBar, string path, string file, out string Message)
        {
            log.Info("InstallDriver Start...");
            // Set before the try so every return path below can reset it.
            progressBar.IsIndeterminate = true;
            Message = "";
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(path, file));
            info.CreateNoWindow = true;
            info.UseShellExecute = false;
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.Arguments = "/LM /SW /Q /SA "+ @"/Path " + (char)34 + path + (char)34;
            info.Verb = "runas";
            log.Info("InstallDriver using [" + info.FileName + "]");
            log.Info("Command: [" + info.Arguments + "]");

            try
            {
                using (Process p = Process.Start(info))
                {
                    p.PriorityClass = ProcessPriorityClass.High;
                    while (!p.HasExited)
                    {
                        Helper.SetProgressBarValue(wnd, _delegate, progressBar.IsIndeterminate);
                    }
                }
            }
            catch (System.InvalidOperationException ioEx)
            {
                log.Error(ioEx.Message);
                log.Error(ioEx.StackTrace);
                log.Error(ioEx.Source);
                Message = ioEx.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (ArgumentNullException aEx)
            {
                log.Error(aEx.Message);
                log.Error(aEx.StackTrace);
                log.Error(aEx.Source);
                Message = aEx.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (System.ComponentModel.Win32Exception wEx)
            {
                log.Error(wEx.Message);
                log.Error(wEx.StackTrace);
                log.Error(wEx.Source);
                Message = wEx.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (FileNotFoundException ffnEx)
            {
                log.Error(ffnEx.Message);
                log.Error(ffnEx.StackTrace);
                log.Error(ffnEx.Source);
                Message = ffnEx.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                Message = ex.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            progressBar.IsIndeterminate = false;
            return true;
        }
    }

    /// <summary>
    /// Holds two read-only one-character strings: MachineAssign is the character with code 0 and
    /// UserAssign the character with code 1. The private constructor prevents instances from being
    /// created outside the class.
    /// </summary>
    internal sealed class MsiAdvertiseProductFlag
    {
        public static readonly string MachineAssign = char.MinValue.ToString();
        public static readonly string UserAssign = ((char)1).ToString();
        private MsiAdvertiseProductFlag()
        {
        }
    }
}
