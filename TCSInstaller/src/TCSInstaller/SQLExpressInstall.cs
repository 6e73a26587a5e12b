/*
 * Drives a local SQL Server Express setup from an installer UI. It builds switch strings for the
 * bundled setup programs (install, patch, uninstall, remove patch), starts them as child
 * processes, and keeps a WPF progress bar and text block refreshed until each process exits.
 * Database work such as create, attach, detach, rename, migrate, and version or upgrade-step
 * records goes to a SQLExpressInstallDAC that first copies this object's settings through
 * Clone(this), and a non-zero int result becomes true. Several methods read the instance's SQLPath
 * under the MSSQL11.<serverName> registry key to find .mdf and _log.ldf files in its DATA folder.
 * Firewall methods either run netsh or use the Windows firewall COM objects.
 */
using welvario.logger;
using log4net;
using Microsoft.Win32;
using NetFwTypeLib;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Windows.Controls;
using Diagnostics = System.Diagnostics;

using System.Linq;

namespace TCSInstaller
{
    /// <summary>
    /// Inherits InstanceName, Password and SysAdminAccount from SQLExpressInstallInfo, and these
    /// must be set before the command builders run because they are copied into the setup switches
    /// as they stand.
    /// </summary>
    public class SQLExpressInstall: SQLExpressInstallInfo
    {
        /// <summary>
        /// The logger is obtained for typeof(InstallerHelper), so entries written from this class
        /// appear under that logger name in log4net output.
        /// </summary>
        private static ILog log = LogManager.GetLogger(typeof(InstallerHelper));

        /// <summary>
        /// Treats the instance as installed when a key named after serverName exists under HKLM
        /// Software\Microsoft\Microsoft SQL Server, opened read-only. Only the key's existence is
        /// checked and none of its values are read, so serverName "SQLEXPRESS" checks for the key
        /// ...\Microsoft SQL Server\SQLEXPRESS.
        /// </summary>
        public static bool IsExpressInstalled(string serverName)
        {
            using (RegistryKey Key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Microsoft SQL Server\" + serverName, false))
            {
                // OpenSubKey returns null for a missing key, and the using block disposes a null
                // reference without error.
                if (Key == null) return false; // Not installed
            }
            return true; // Installed
        }
        /// <summary>
        /// Builds the unattended install line, with each switch ending in a space so that the
        /// appends join into one argument string. InstanceName fills both INSTANCEID and
        /// INSTANCENAME, SQLServiceAccount runs the engine service, SysAdminAccount is granted
        /// sysadmin, and Password becomes the SA password under SQL security mode.
        /// </summary>
        string BuildInstallCommand(string SQLServiceAccount)
        {
            StringBuilder arguments = new StringBuilder();

            arguments.Append("/INSTANCEID=\"" + InstanceName + "\" ");
            arguments.Append("/ACTION=\"Install\" ");
            // FEATURES lists only SQLENGINE, and the later switches for other services only set
            // startup types and accounts.
            arguments.Append("/FEATURES=SQLENGINE ");
            arguments.Append("/QUIET=\"True\" ");
            arguments.Append("/QUIETSIMPLE=\"False\" ");
            arguments.Append("/INSTANCENAME=\"" + InstanceName + "\" ");
            arguments.Append("/AGTSVCSTARTUPTYPE=\"Manual\" ");
            arguments.Append("/ISSVCSTARTUPTYPE=\"Automatic\" ");
            arguments.Append("/ISSVCACCOUNT=\"NT AUTHORITY\\NETWORK SERVICE\" ");
            arguments.Append("/ASSVCSTARTUPTYPE=\"Automatic\" ");
            arguments.Append("/SQLSVCSTARTUPTYPE=\"Automatic\" ");
            arguments.Append("/SQLSVCACCOUNT=\"" + SQLServiceAccount + "\" ");
            arguments.Append("/SQLSYSADMINACCOUNTS=\"" + SysAdminAccount + "\" ");
            arguments.Append("/SECURITYMODE=\"SQL\" ");
            arguments.Append("/RSSVCSTARTUPTYPE=\"Automatic\" ");
            arguments.Append("/HideConsole ");
            // TCP is turned on and named pipes off, so clients reach the instance over TCP.
            arguments.Append("/TCPENABLED=\"1\" ");
            arguments.Append("/NPENABLED=\"0\" ");
            arguments.Append("/ADDCURRENTUSERASSQLADMIN=\"True\" ");
            arguments.Append("/AGTSVCACCOUNT=\"NT AUTHORITY\\NETWORK SERVICE\" ");
            // The raw password is placed in the string here, and InstallExpress masks it before
            // the arguments are logged.
            arguments.Append("/SAPWD=\"" + Password + "\" ");
            arguments.Append("/IACCEPTSQLSERVERLICENSETERMS=TRUE ");
            arguments.Append("/ROLE=\"AllFeatures_WithDefaults\" ");
            arguments.Append("/RSINSTALLMODE=\"DefaultNativeMode\" ");
            arguments.Append("/UpdateEnabled=\"False\" ");

            return arguments.ToString();
        }
        /// <summary>
        /// Starts Backend\Sql2012_Sp3\Setup.exe with the install switches and keeps the calling
        /// thread in a loop until that process exits, calling Helper.SetProgressBarValue and
        /// Helper.SetText on every pass. It returns true once the process has exited, and setup's
        /// exit code is not read. If starting or watching the process throws, the method sets
        /// Message to the exception text, resets the progress bar and returns false. wnd, _delegate
        /// and value are handed to Helper unchanged.
        /// </summary>
        public bool InstallExpress(System.Windows.Window wnd, Delegate _delegate, ProgressBar progressBar, TextBlock tb, string value, string SQLServiceAccount,out string Message)
        {
            LoggerAsync.Current.LogInfo("InstallExpress start");
            Message = "";
            Diagnostics.Process process = null;
            Diagnostics.ProcessStartInfo processInfo = new Diagnostics.ProcessStartInfo();

            processInfo.Verb = "runas";
            processInfo.CreateNoWindow = true;
            processInfo.UseShellExecute = false;
            // Standard output is redirected, and BeginOutputReadLine later reads it
            // asynchronously, which drains the pipe while setup writes to it.
            processInfo.RedirectStandardOutput = true;
            // Indeterminate mode is turned on before the launch and turned off on both the success
            // path and the failure path.
            progressBar.IsIndeterminate = true;

            // The path is built from the installer's startup folder, so the Backend folder must
            // sit beside the installer executable.
            processInfo.FileName = Path.Combine(System.Windows.Forms.Application.StartupPath, @"Backend\Sql2012_Sp3\Setup.exe");

            LoggerAsync.Current.LogInfo("Install SQL Server Express using [" + processInfo.FileName + "]");
            processInfo.WindowStyle = Diagnostics.ProcessWindowStyle.Hidden;
            processInfo.Arguments = BuildInstallCommand(SQLServiceAccount);
            
            LoggerAsync.Current.LogInfo("Install SQL Server Express using [" + processInfo.FileName + "]");
            // Before logging, every occurrence of Password in the arguments is replaced with
            // asterisks. A null or empty Password is logged as is, because String.Replace throws
            // when the search string is null or empty.
            LoggerAsync.Current.LogInfo("Command: [" + (string.IsNullOrEmpty(Password) ? processInfo.Arguments : processInfo.Arguments.Replace(Password, "********")) + "]");
            try
            {
                // Disposing the Process object at the end of the using block releases the handle
                // only, and the setup process keeps running.
                using (process = Diagnostics.Process.Start(processInfo)) // start the process
                {
                    // Raises setup's scheduling priority. Setting PriorityClass on a process that
                    // has already exited throws InvalidOperationException, which the catch below
                    // handles.
                    process.PriorityClass = Diagnostics.ProcessPriorityClass.High;
                    process.BeginOutputReadLine();
                    // This loop does not wait between passes, so it repeats as fast as the helpers
                    // return until HasExited becomes true.
                    while (!process.HasExited)
                    {
                        Helper.SetProgressBarValue(wnd, _delegate, progressBar.IsIndeterminate);
                        Helper.SetText(tb, value);
                    }
                }
            }
            catch(Exception ex)
            {
                // The message, stack trace and source are written as three separate log4net
                // entries, and the failure is then also passed with the exception to the async
                // logger.
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                LoggerAsync.Current.LogFatalError("InstallExpress end: false",ex);
                Message = ex.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }

            progressBar.IsIndeterminate = false;

            LoggerAsync.Current.LogInfo("InstallExpress end: true");
            return true;
        }
        /// <summary>
        /// Builds the Patch action for the existing instance named by InstanceName. It carries no
        /// accounts or password, so the string needs no masking when logged.
        /// </summary>
        string BuildUpdateCommand()
        {
            StringBuilder arguments = new StringBuilder();
            arguments.Append("/INSTANCEID=\"" + InstanceName + "\" ");
            arguments.Append("/ACTION=\"Patch\" ");
            arguments.Append("/QUIET=\"True\" ");
            arguments.Append("/QUIETSIMPLE=\"False\" ");
            arguments.Append("/IACCEPTSQLSERVERLICENSETERMS=\"TRUE\" ");
            arguments.Append("/HideConsole ");

            return arguments.ToString();
        }
        /// <summary>
        /// Runs the same launch-and-poll flow as InstallExpress, using the Patch switches from
        /// BuildUpdateCommand and the setup program under Backend\SqlUpdates. The return values and
        /// the error handling match InstallExpress.
        /// </summary>
        public bool InstallExpressUpdates(System.Windows.Window wnd, Delegate _delegate, ProgressBar progressBar, TextBlock tb, string value, string SQLServiceAccount,out string Message)
        {
            LoggerAsync.Current.LogInfo("InstallExpress Updates start");
            Message = "";
            Diagnostics.Process process = null;
            Diagnostics.ProcessStartInfo processInfo = new Diagnostics.ProcessStartInfo();

            processInfo.Verb = "runas";
            processInfo.CreateNoWindow = true;
            processInfo.UseShellExecute = false;
            processInfo.RedirectStandardOutput = true;
            progressBar.IsIndeterminate = true;

            // FileName is set only on an X64 platform. Otherwise it stays empty, Process.Start
            // throws, and the catch returns false with that exception's message.
            if (ComputerInfo.GetPlatform() == Platform.X64)
            {
                processInfo.FileName = Path.Combine(System.Windows.Forms.Application.StartupPath, @"Backend\SqlUpdates\setup.exe");
            }

            LoggerAsync.Current.LogInfo("Install SQL Server Express Updates using [" + processInfo.FileName + "]");
            processInfo.WindowStyle = Diagnostics.ProcessWindowStyle.Hidden;
            processInfo.Arguments = BuildUpdateCommand();
            LoggerAsync.Current.LogInfo("Install SQL Server Express Updates using [" + processInfo.FileName + "]");
            // The arguments are logged unmasked because the patch command contains no password.
            LoggerAsync.Current.LogInfo("Command: [" + processInfo.Arguments + "]");
            try
            {
                using (process = Diagnostics.Process.Start(processInfo)) // start the process
                {
                    process.PriorityClass = Diagnostics.ProcessPriorityClass.High;
                    process.BeginOutputReadLine();
                    while (!process.HasExited)
                    {
                        Helper.SetProgressBarValue(wnd, _delegate, progressBar.IsIndeterminate);
                        Helper.SetText(tb, value);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                LoggerAsync.Current.LogFatalError("InstallExpress update end: false", ex);
                Message = ex.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }

            progressBar.IsIndeterminate = false;
            LoggerAsync.Current.LogInfo("InstallExpress update end: true");
            return true;
        }
        /// <summary>
        /// Addresses the instance by INSTANCENAME alone. The last switch has no trailing space
        /// because nothing is appended after it.
        /// </summary>
        string BuildUninstallCommand()
        {
            StringBuilder arguments = new StringBuilder();
            arguments.Append("/ACTION=\"Uninstall\" ");
            arguments.Append("/FEATURES=SQLENGINE ");
            arguments.Append("/QUIET=\"True\" ");
            arguments.Append("/QUIETSIMPLE=\"False\" ");
            arguments.Append("/INSTANCENAME=\"" + InstanceName + "\" ");
            arguments.Append("/HideConsole ");
            arguments.Append("/IACCEPTSQLSERVERLICENSETERMS=TRUE");
            
            return arguments.ToString();
        }
        /// <summary>
        /// Starts the same Setup.exe through the shell (UseShellExecute true), so the runas verb
        /// can ask for elevation and no output is redirected. It polls the UI helpers like
        /// InstallExpress and returns true on exit without checking the exit code. Each catch
        /// block, specific or general, does the same logging and returns false, and failures here
        /// are not sent to LoggerAsync.
        /// </summary>
        public bool UninstallExpress(System.Windows.Window wnd, Delegate _delegate, ProgressBar progressBar, TextBlock tb, string value, out string Message)
        {
            LoggerAsync.Current.LogInfo("Uninstall Express start");
            Message = "";
            progressBar.IsIndeterminate = true;
            Diagnostics.ProcessStartInfo processInfo = new Diagnostics.ProcessStartInfo();

            processInfo.CreateNoWindow = false;
            // With shell execute, a declined elevation prompt comes back from Process.Start as a
            // Win32Exception, which is handled by the Win32Exception catch below.
            processInfo.UseShellExecute = true;
            processInfo.Verb = "runas";
            processInfo.FileName = Path.Combine(System.Windows.Forms.Application.StartupPath,@"Backend\Sql2012_Sp3\Setup.exe");
            
            LoggerAsync.Current.LogInfo("Uninstall SQL Server Express using [" + processInfo.FileName + "]");
            processInfo.WindowStyle = Diagnostics.ProcessWindowStyle.Hidden;
            processInfo.Arguments = BuildUninstallCommand();
            LoggerAsync.Current.LogInfo("Uninstall SQL Server Express using [" + processInfo.FileName + "]");
            LoggerAsync.Current.LogInfo("Command: [" + processInfo.Arguments + "]");
            try
            {
                using (Diagnostics.Process process = Diagnostics.Process.Start(processInfo)) // start the process
                {
                    process.PriorityClass = Diagnostics.ProcessPriorityClass.High;
                    while (!process.HasExited)
                    {
                        Helper.SetProgressBarValue(wnd, _delegate, progressBar.IsIndeterminate);
                        Helper.SetText(tb, value);
                    }
                }
            }
            catch (InvalidOperationException independenceException)
            {
                // Each handler in this chain logs three entries, copies the exception message to
                // Message, clears indeterminate mode and returns false.
                log.Error(independenceException.Message);
                log.Error(independenceException.StackTrace);
                log.Error(independenceException.Source);
                Message = independenceException.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (ArgumentNullException ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                Message = ex.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (Win32Exception wex)
            {
                log.Error(wex.Message);
                log.Error(wex.StackTrace);
                log.Error(wex.Source);
                Message = wex.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (FileNotFoundException fn)
            {
                log.Error(fn.Message);
                log.Error(fn.StackTrace);
                log.Error(fn.Source);
                Message = fn.Message;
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
        /// <summary>
        /// Builds the RemovePatch action for InstanceName and mirrors BuildUpdateCommand.
        /// </summary>
        string BuildUninstallUpdateCommand()
        {
            StringBuilder arguments = new StringBuilder();
            arguments.Append("/INSTANCEID=\"" + InstanceName + "\" ");
            arguments.Append("/ACTION=\"RemovePatch\" ");
            arguments.Append("/QUIET=\"True\" ");
            arguments.Append("/QUIETSIMPLE=\"False\" ");
            arguments.Append("/IACCEPTSQLSERVERLICENSETERMS=\"TRUE\" ");
            arguments.Append("/HideConsole ");

            return arguments.ToString();
        }
        /// <summary>
        /// Starts the SqlUpdates setup through the shell with elevation and RemovePatch, using the
        /// same polling and catch chain as UninstallExpress. The file path is set on every platform
        /// here, unlike in InstallExpressUpdates.
        /// </summary>
        public bool UninstallExpressUpdates(System.Windows.Window wnd, Delegate _delegate, ProgressBar progressBar, TextBlock tb, string value, out string Message)
        {
            LoggerAsync.Current.LogInfo("Uninstall Express Updates start");
            Message = "";
            progressBar.IsIndeterminate = true;
            Diagnostics.ProcessStartInfo processInfo = new Diagnostics.ProcessStartInfo();

            processInfo.CreateNoWindow = false;
            processInfo.UseShellExecute = true;
            processInfo.Verb = "runas";
            processInfo.FileName = Path.Combine(System.Windows.Forms.Application.StartupPath, @"Backend\SqlUpdates\setup.exe");

            LoggerAsync.Current.LogInfo("Uninstall SQL Server Express Updates using [" + processInfo.FileName + "]");
            processInfo.WindowStyle = Diagnostics.ProcessWindowStyle.Hidden;
            processInfo.Arguments = BuildUninstallUpdateCommand();
            LoggerAsync.Current.LogInfo("Uninstall SQL Server Express Updates using [" + processInfo.FileName + "]");
            LoggerAsync.Current.LogInfo("Command: [" + processInfo.Arguments + "]");
            try
            {
                using (Diagnostics.Process process = Diagnostics.Process.Start(processInfo)) // start the process
                {
                    process.PriorityClass = Diagnostics.ProcessPriorityClass.High;
                    while (!process.HasExited)
                    {
                        Helper.SetProgressBarValue(wnd, _delegate, progressBar.IsIndeterminate);
                        Helper.SetText(tb, value);
                    }
                }
            }
            catch (InvalidOperationException independenceException)
            {
                log.Error(independenceException.Message);
                log.Error(independenceException.StackTrace);
                log.Error(independenceException.Source);
                Message = independenceException.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (ArgumentNullException ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                Message = ex.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (Win32Exception wex)
            {
                log.Error(wex.Message);
                log.Error(wex.StackTrace);
                log.Error(wex.Source);
                Message = wex.Message;
                progressBar.IsIndeterminate = false;
                return false;
            }
            catch (FileNotFoundException fn)
            {
                log.Error(fn.Message);
                log.Error(fn.StackTrace);
                log.Error(fn.Source);
                Message = fn.Message;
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
        /// <summary>
        /// This and the wrappers below each create a fresh SQLExpressInstallDAC and call
        /// Clone(this) before the query, so the DAC works with this object's current settings. A
        /// non-zero DAC result maps to true and zero maps to false, and message carries whatever
        /// the DAC reports.
        /// </summary>
        public bool CreateTableForTCSUpgrade(out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            int rtn = objdataAccess.CreateTableForTCSUpgrade(out message);
            if (rtn != 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// no starts at 1, but as an out argument it is overwritten by the DAC. The value it
        /// reports is only written to the debug log and is not returned.
        /// </summary>
        public bool UpdateCounterNo( out string message )
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);

            int no = 1;
            int rtn = objdataAccess.UpdateTCSCounterRecord(out no, out message);

            log.Debug(string.Format("UpdateCounterNo:{0}", no ));
            
            if (rtn != 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Returns the DAC's int as it is, so the caller has to read failure from message or from
        /// the value's meaning in the DAC.
        /// </summary>
        public int getCurrentCounterNo(out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            return objdataAccess.getCurrentCounterNo(out message);
        }
        /// <summary>
        /// A zero result is logged at debug level before false is returned.
        /// </summary>
        public bool AddTCSVersionRecord(out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);

            int rtn = objdataAccess.AddTCSVersionRecord(out message);
            if (rtn != 0)
                return true;
            log.Debug("Add TCS Version Record failed!");
            return false;
        }       
        /// <summary>
        /// On failure, every argument and the DAC's message are written on one debug line, which
        /// identifies the upgrade step that failed.
        /// </summary>
        public bool AddTCSUpgradeStepRecord(string step, string name, string description, string store_value, string currentuser, out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);

            int rtn = objdataAccess.AddTCSUpgradeStepRecord(step, name, description, store_value, currentuser, out message);
            if (rtn != 0)
                return true;
            log.Debug("step:" + step + " -- name:" + name + " -- description:" + description + " -- store_value:" + store_value + " -- currentuser:" + currentuser + " -- message:" + message);
            return false;
        }
       /// <summary>
       /// Returns the DAC's string and message unchanged.
       /// </summary>
       public string GetPreviousTCSName(out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            return objdataAccess.GetPreviousTCSName(out message);
        }
        /// <summary>
        /// Deletes any leftover &lt;databasename&gt;.mdf and &lt;databasename&gt;_log.ldf in the
        /// instance's DATA folder, then asks the DAC to create the database. For serverName
        /// "SQLEXPRESS" and databasename "TCS", the files checked are SQLPath\DATA\TCS.mdf and
        /// SQLPath\DATA\TCS_log.ldf.
        /// </summary>
        public bool CreateDataBaseWithName(string serverName, string databasename, out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);

            // SQLPath is read from the MSSQL11.<serverName>\Setup key. If the read yields null,
            // Path.Combine throws ArgumentNullException, which is not caught in this method.
            string sqlpath = (string)RegistryMaintenance.ReadLocalMachineRegistryKey(@"Software\Microsoft\Microsoft SQL Server\MSSQL11." + serverName + @"\Setup", "SQLPath");
            // The extension is appended after Path.Combine, so the path ends in
            // DATA\<databasename>.mdf.
            FileInfo file = new FileInfo(System.IO.Path.Combine(sqlpath, @"DATA\" + databasename) + ".mdf");
            if(file.Exists)
                file.Delete ();

            file = new FileInfo(System.IO.Path.Combine(sqlpath, @"DATA\" + databasename) + "_log.ldf");
            if (file.Exists)
                file.Delete();

            int rtn = objdataAccess.CreateDataBase(databasename, out message);
            if (rtn != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Does the same file cleanup as CreateDataBaseWithName but uses InstanceName as the file
        /// name, then calls the DAC's parameterless CreateDataBase.
        /// </summary>
        public bool CreateDataBase(string serverName,out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);

            string sqlpath = (string)RegistryMaintenance.ReadLocalMachineRegistryKey(@"Software\Microsoft\Microsoft SQL Server\MSSQL11." + serverName + @"\Setup", "SQLPath");
            FileInfo file = new FileInfo(System.IO.Path.Combine(sqlpath, @"DATA\" + InstanceName) + ".mdf");
            if (file.Exists)
                file.Delete();

            file = new FileInfo(System.IO.Path.Combine(sqlpath, @"DATA\" + InstanceName) + "_log.ldf");
            if (file.Exists)
                file.Delete();

            int rtn = objdataAccess.CreateDataBase(out message);
            if (rtn != 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Only resolves SQLPath and passes it to the DAC, which handles the files itself.
        /// </summary>
        public bool DeleteDataBase(string serverName, out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            string sqlpath = (string)RegistryMaintenance.ReadLocalMachineRegistryKey(@"Software\Microsoft\Microsoft SQL Server\MSSQL11." + serverName + @"\Setup", "SQLPath");
            int rtn = objdataAccess.DeleteDataBase(sqlpath, out message);
            if (rtn != 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// The InstanceName parameter hides the inherited property inside this method, so the value
        /// passed in, not the property, goes to the DAC.
        /// </summary>
        public bool AttachDataBase(string serverName, string InstanceName, out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            int rtn = objdataAccess.AttachDataBase(serverName, InstanceName, out message);
            if (rtn != 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Thin DAC wrapper, where a non-zero result means true.
        /// </summary>
        public bool KillProcess(out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            int rtn = objdataAccess.KillProcess(out message);
            if (rtn != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Detaches the database named by databasename, while the overload below lets the DAC
        /// choose which database to detach.
        /// </summary>
        public bool DetachDataBase(string databasename,out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            int rtn = objdataAccess.DetachDataBase(databasename, out message);
            if (rtn != 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Parameterless detach, which relies on the settings copied by Clone(this).
        /// </summary>
        public bool DetachDataBase(out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            int rtn = objdataAccess.DetachDataBase(out message);
            if (rtn != 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Migration runs entirely in the DAC, and this method only maps its result to a bool.
        /// </summary>
        public bool MigrateDataBase(out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            int rtn = objdataAccess.MigrateDataBase(out message);
            if (rtn != 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Passes the language string to the DAC unchanged.
        /// </summary>
        public bool UpdateActiveLanguage(string language,out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            int rtn = objdataAccess.UpdateActiveLanguage(language, out message);
            if (rtn != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Unlike most wrappers it has no message out parameter. It passes SQLPath to the DAC's
        /// rename and maps a non-zero result to true.
        /// </summary>
        public bool RenameDataBase(string serverName)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            string sqlpath = (string)RegistryMaintenance.ReadLocalMachineRegistryKey(@"Software\Microsoft\Microsoft SQL Server\MSSQL11." + serverName + @"\Setup", "SQLPath");
            int rtn = objdataAccess.RenameDataBase(sqlpath);
            if (rtn != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Moves the database files in the DATA folder to oldName. The .mdf named after
        /// InstanceName is used if it exists, otherwise &lt;mdffilename&gt;.mdf, and the log file
        /// is &lt;InstanceName&gt;_log.ldf or else &lt;ldffilename&gt;.ldf, with both ending as
        /// &lt;oldName&gt;_log.ldf. Any exception, such as a missing fallback file or an existing
        /// target, is logged and returns false, and an .mdf already moved stays moved. For example,
        /// InstanceName "TCS" and oldName "TCS_OLD" turn TCS.mdf into TCS_OLD.mdf.
        /// </summary>
        public bool RenameDataBaseFiles(string serverName,string oldName, string mdffilename, string ldffilename)
        {
            try
            {
                string sqlpath = (string)RegistryMaintenance.ReadLocalMachineRegistryKey(@"Software\Microsoft\Microsoft SQL Server\MSSQL11." + serverName + @"\Setup", "SQLPath");
                FileInfo file = new FileInfo(System.IO.Path.Combine(sqlpath, @"DATA\" + InstanceName) + ".mdf");
                if (file.Exists)
                    file.MoveTo(System.IO.Path.Combine(sqlpath, @"DATA\" + oldName) + ".mdf");
                else
                {
                    file = new FileInfo(System.IO.Path.Combine(sqlpath, @"DATA\" + mdffilename) + ".mdf");
                    file.MoveTo(System.IO.Path.Combine(sqlpath, @"DATA\" + oldName) + ".mdf");
                }

                file = new FileInfo(System.IO.Path.Combine(sqlpath, @"DATA\" + InstanceName) + "_log.ldf");
                if (file.Exists)
                    file.MoveTo(System.IO.Path.Combine(sqlpath, @"DATA\" + oldName) + "_log.ldf");
                else
                {
                    // The fallback log name adds only ".ldf" and no "_log" suffix, so ldffilename
                    // must include any suffix itself.
                    file = new FileInfo(System.IO.Path.Combine(sqlpath, @"DATA\" + ldffilename) + ".ldf");
                    file.MoveTo(System.IO.Path.Combine(sqlpath, @"DATA\" + oldName) + "_log.ldf");
                }

                return true;
            }
            catch(System.Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Returns the DAC's answer as it is.
        /// </summary>
        public string SelectDatabaseOldName()
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            return objdataAccess.SelectDatabaseOldName();
        }

        /// <summary>
        /// Runs netsh firewall set opmode to turn the firewall on for all profiles, and opens no
        /// port itself. It waits for netsh to exit and returns true without reading the exit code,
        /// while exceptions from starting netsh return false with Message set.
        /// </summary>
        public static bool OpenPort(out string Message)
        {
            Message = "";
            Diagnostics.ProcessStartInfo processInfo = new Diagnostics.ProcessStartInfo();

            processInfo.CreateNoWindow = false;
            processInfo.UseShellExecute = false;
            processInfo.FileName = "netsh";
            processInfo.WindowStyle = Diagnostics.ProcessWindowStyle.Hidden;
            processInfo.Arguments = " firewall set opmode mode=enable profile=all";
            try
            {
                using (Diagnostics.Process process0 = Diagnostics.Process.Start(processInfo)) // start the process
                {
                    process0.PriorityClass = Diagnostics.ProcessPriorityClass.High;
                    // WaitForExit blocks the calling thread without refreshing the UI, unlike the
                    // polling loops above.
                    process0.WaitForExit();
                }
            }
            catch (InvalidOperationException independenceException)
            {
                log.Error(independenceException.Message);
                log.Error(independenceException.StackTrace);
                log.Error(independenceException.Source);
                Message = independenceException.Message;
                return false;
            }
            catch (ArgumentNullException ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                Message = ex.Message;
                return false;
            }
            catch (Win32Exception wex)
            {
                log.Error(wex.Message);
                log.Error(wex.StackTrace);
                log.Error(wex.Source);
                Message = wex.Message;
                return false;
            }
            catch (FileNotFoundException fn)
            {
                log.Error(fn.Message);
                log.Error(fn.StackTrace);
                log.Error(fn.Source);
                Message = fn.Message;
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
        /// Adds an inbound allow rule for one TCP port through netsh advfirewall. Double quotes are
        /// removed from name, and null becomes an empty name, so the quoted name= value stays one
        /// argument. For name "SQL" and port 1433 the arguments end with name="SQL" dir=in
        /// action=allow protocol=TCP localport=1433, and true only means that netsh ran and exited.
        /// </summary>
        public bool RegisterPort(string name, int port, out string Message)
        {
            Message = "";
            Diagnostics.ProcessStartInfo processInfo = new Diagnostics.ProcessStartInfo();

            processInfo.CreateNoWindow = false;
            processInfo.UseShellExecute = false;
            processInfo.FileName = "netsh";
            processInfo.WindowStyle = Diagnostics.ProcessWindowStyle.Hidden;
            processInfo.Arguments = " advfirewall firewall add rule name=\"" + (name ?? "").Replace("\"", "") + "\" dir=in action=allow protocol=TCP localport=" + port.ToString();
            try
            {
                using (Diagnostics.Process process0 = Diagnostics.Process.Start(processInfo)) // start the process
                {
                    process0.PriorityClass = Diagnostics.ProcessPriorityClass.High;
                    process0.WaitForExit();
                }
            }
            catch (InvalidOperationException independenceException)
            {
                log.Error(independenceException.Message);
                log.Error(independenceException.StackTrace);
                log.Error(independenceException.Source);
                Message = independenceException.Message;
                return false;
            }
            catch (ArgumentNullException ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                Message = ex.Message;
                return false;
            }
            catch (Win32Exception wex)
            {
                log.Error(wex.Message);
                log.Error(wex.StackTrace);
                log.Error(wex.Source);
                Message = wex.Message;
                return false;
            }
            catch (FileNotFoundException fn)
            {
                log.Error(fn.Message);
                log.Error(fn.StackTrace);
                log.Error(fn.Source);
                Message = fn.Message;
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
        /// Thin DAC wrapper, where a non-zero result means true.
        /// </summary>
        public bool DeleteLoginName(out string message)
        {
            SQLExpressInstallDAC objdataAccess = new SQLExpressInstallDAC();
            objdataAccess.Clone(this);
            int rtn = objdataAccess.DeleteLoginName(out message);
            if (rtn != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Opens a TCP port for all remote addresses through the HNetCfg.FwMgr COM API, in the
        /// current profile's globally open ports. Creating the manager has its own try, so a
        /// failure there returns false before anything else runs. The port is added only when
        /// PortExists reports no rule, and because PortExists also answers true on error, a failed
        /// lookup adds nothing and the method still returns true.
        /// </summary>
        public bool AddPortFirewall(string name, int port, bool enabled)
        {
            INetFwMgr fwManager = null;
            try
            {
                fwManager = (INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                return false;
            }

            try
            {
                INetFwProfile profile;

                // A new FWOpenPort object is filled in, and Name, Port and Protocol identify the
                // entry once it is added.
                INetFwOpenPort openPort = (INetFwOpenPort)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWOpenPort"));
                profile = fwManager.LocalPolicy.CurrentProfile;

                openPort.Scope = NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
                openPort.Enabled = enabled;
                openPort.Name = name;
                openPort.Port = port;
                openPort.Protocol = NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP;

                if (PortExists(port) == false)
                    profile.GloballyOpenPorts.Add(openPort);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Searches the HNetCfg.FwPolicy2 rule list for a rule whose LocalPorts text equals the
        /// port number. Any exception while creating the policy object or reading the rules is
        /// logged and reported as true.
        /// </summary>
        public bool PortExists(int port)
        {
            try
            {
                var managerType = Type.GetTypeFromProgID("HNetCfg.FwPolicy2");
                INetFwPolicy2 manager = (INetFwPolicy2)Activator.CreateInstance(managerType);
                var rules = manager.Rules;

                // The comparison is on the whole string, so a rule listing "1433,1434" or a range
                // does not match 1433, and rules whose LocalPorts is null or "*" never match.
                if (rules.Cast<INetFwRule>().Any(currentFwRule => currentFwRule.LocalPorts == port.ToString()))
                    return true;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                log.Error(ex.Source);
                return true;
            }
            return false;
        }
    }
}
