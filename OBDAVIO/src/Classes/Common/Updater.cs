/*
 * Compares a server-side version list with versions recorded on this machine and applies database,
 * resource or software updates, plus a separate product inventory update. CheckUpdates loads both
 * lists and sends each entry, by its Type, to a check method. Dispatch stops once a check method
 * sets the current target. Database and resource updates run as background tasks that download
 * files, apply them and record applied versions locally and remotely. Progress, start and finish
 * are reported through the constructor's callbacks, and completion handlers reset the target to
 * NoTarget. A successful database update chains into the software check, which can launch an
 * external updater and close the application.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Facade;
using Model;
using OBDAVIO.Dialogs.Common;
using OBDAVIO.Properties;
using TCSAppBase;
using TeltaTec.Resources;
using TCSServices.Infrastructure;
using ElveVan;
using Application = System.Windows.Application;
using ComputerInfo = welvario.system.ComputerInfo;
using MessageBox = System.Windows.MessageBox;
using VersionInfo = ElveVan.VersionInfo;
using welvario.logger;
using welvario.system;
using TCSServices.Contracts;
using obdavio.webapi.client;
using obdavio.webapi.client.Services.Inventory;

namespace OBDAVIO.Classes.Common
{
    /// <summary>
    /// Members after Product number on from 1. CheckUpdates parses each server entry's Type text
    /// into this enum, so those types must match member names such as Database.
    /// </summary>
    public enum UpdateTarget
    {
        NoTarget = 0,
        Product = 1,
        Resource,
        Database,
        Software
    }

    public class Updater
    {
        public UpdateTarget CurrentUpdateTarget
        {
            get
            {
                return _currentUpdateTarget;
            }
        }

        /// <summary>
        /// Set when an update begins and reset to NoTarget by each completion handler; CheckUpdates
        /// stops dispatching once it holds anything other than NoTarget.
        /// </summary>
        private UpdateTarget _currentUpdateTarget = UpdateTarget.NoTarget;
        /// <summary>
        /// Launched from the application's base directory when the user accepts a software update.
        /// </summary>
        private const string SOFTWARE_UPDATER_FILE_NAME = "BelleRoEx.exe";
        private readonly Action<string> _onUpdateLable;
        private readonly Action<double> _onUpdateProgerssBar;
        private readonly Action<UpdateTarget> _onUpdateStart;
        private readonly Action<UpdateTarget> _onUpdateFinish;
        /// <summary>
        /// These two lists hold server versions newer than the local ones; CheckResourceUpdate and
        /// CheckDatabaseUpdate fill them, and the matching background work methods consume them.
        /// </summary>
        private readonly List<string> _resourcesVersionMelrorel;
        private readonly List<string> _databaseVersionMelrorel;
        /// <summary>
        /// Server rows of the type last checked; GetVersionInfo reads it, so the work methods
        /// depend on it still holding their own type's rows while they run.
        /// </summary>
        private DataTable _dtVersionMelrorel;
        private DataTable _dtMelrorelAllVersions; //all version in MELROREL
        private DataTable _dtClientAllVersions; //all version in client computer
        /// <summary>
        /// Once the user declines a software update, later software checks on this instance return
        /// true without prompting again.
        /// </summary>
        private bool _isSelectedNo = false;
        /// <summary>
        /// Filled on the database worker and read by its completion handler to choose between the
        /// success and error messages.
        /// </summary>
        private readonly List<string> _dbUpdateErrorsList;

        /// <summary>
        /// Any callback may be null; the class's own calls to them are null-checked.
        /// </summary>
        public Updater(Action<string> updateLable, Action<double> updateProgerssBar, 
            Action<UpdateTarget> updateStart, Action<UpdateTarget> updateFinish)
        {
            _resourcesVersionMelrorel = new List<string>();
            _databaseVersionMelrorel = new List<string>();
            _dbUpdateErrorsList = new List<string>();
            _onUpdateLable = updateLable;
            _onUpdateProgerssBar = updateProgerssBar;
            _onUpdateStart = updateStart;
            _onUpdateFinish = updateFinish;
        }

        /// <summary>
        ///     Go to data base to get available version for client update
        /// </summary>
        public bool CheckUpdates()
        {
            List<VersionInfo> versions = VersionTraecker.GetVersionList();

            if (versions == null || !versions.Any()) { return false; }

            // The server list is sorted by creation time before it becomes a table, so the
            // combined server table is in that order.
            versions = versions.OrderBy(v => v.CreatedOn).ToList();

            _dtMelrorelAllVersions = Helper.ToDataTable(versions);

            var facadeVersion = new Facade.Version();
            // Versions already recorded on this computer, taken from the first table of the local
            // load.
            _dtClientAllVersions = facadeVersion.LoadAll().Tables[0];

            foreach (VersionInfo version in versions)
            {
                // Each entry of a given type calls the same check again until one sets a target;
                // after that every remaining entry is skipped.
                if (_currentUpdateTarget != UpdateTarget.NoTarget) continue;
                // A Type that doesn't parse leaves the default NoTarget, which matches no case
                // below.
                Enum.TryParse(version.Type,
                    out UpdateTarget applicationsType);
                switch (applicationsType)
                {
                    case UpdateTarget.Database:
                        CheckDatabaseUpdate();
                        break;

                    case UpdateTarget.Resource:
                        CheckResourceUpdate();
                        break;

                    case UpdateTarget.Software:
                        CheckSoftwareUpdate();
                        break;
                }
            }

            // True only when a check started an update; a declined prompt leaves NoTarget and
            // gives false.
            return _currentUpdateTarget != UpdateTarget.NoTarget;
        }

        public void CheckProductUpdate()
        {
            // Without a connection the finished message is sent right away, so listeners get a
            // finished message either way.
            if (NetworkingHelper.IsInternetConnected)
            {
                MessengerWrapper.NotifyColleagues(MessageTokens.MSG_PRODUCT_STATUS_UPDATE_STARTED);

                // Runs the inventory update on a lowest-priority background thread, with
                // UpdateProductsComplete as its completion step.
                BackgroundThreadTask thread = new BackgroundThreadTask("ProductUpdateThread", UpdateProductsPerform, UpdateProductsComplete, ThreadPriority.Lowest);

                thread.Run();
            }
            else
                MessengerWrapper.NotifyColleagues(MessageTokens.MSG_PRODUCT_STATUS_UPDATE_FINISHED);
        }

        private void UpdateProductsPerform(object sender, PreformActionEventArg e)
        {
            try
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();

                // The global state is set to Running here and to Completed in
                // UpdateProductsComplete.
                Data.Globals.ProductUpdateState = Data.Enum.ProductUpdateState.Running;

                // The web API client and the inventory helper are initialized before RunUpate20 is
                // called.
                Bootstrapper.Init(Properties.Settings.Default.WebApiHost);
                InventoryHelper.Init(AppSettings.GetEFConnectionString(), NetworkingHelper.GetIsInternetConnected, AppSettings.ActiveLanguage);
                InventoryHelper.RunUpate20();

                var timeElapsed = stopwatch.Elapsed;

                LoggerAsync.Current.LogInfo($"Product update done in: {stopwatch.Elapsed}");
            }
            catch (Exception ex)
            {
                // Failures are logged as fatal and not rethrown.
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        private void UpdateProductsComplete(object sender, CompleteEventArg e)
        {
            Data.Globals.ProductUpdateState = Data.Enum.ProductUpdateState.Completed;
            _onUpdateFinish?.Invoke(UpdateTarget.Product);
            _currentUpdateTarget = UpdateTarget.NoTarget;
            MessengerWrapper.NotifyColleagues(MessageTokens.MSG_PRODUCT_STATUS_UPDATE_FINISHED);
        }

        /// <summary>
        /// Same steps as UpdateProductsPerform in a DoWorkEventArgs signature, without the timing
        /// log.
        /// </summary>
        private void DoWork_UpdateProducts(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                Data.Globals.ProductUpdateState = Data.Enum.ProductUpdateState.Running;

                Bootstrapper.Init(Properties.Settings.Default.WebApiHost);
                InventoryHelper.Init(AppSettings.GetEFConnectionString(), NetworkingHelper.GetIsInternetConnected, AppSettings.ActiveLanguage);
                InventoryHelper.RunUpate20();
            }
            catch (Exception g)
            {
                LoggerAsync.Current.LogFatalError(g);
            }
        }

        /// <summary>
        /// Counterpart of UpdateProductsComplete that does not send the finished message.
        /// </summary>
        private void RunWorkerCompleted_UpdateProducts(object sender,
            System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            Data.Globals.ProductUpdateState = Data.Enum.ProductUpdateState.Completed;
            _onUpdateFinish?.Invoke(UpdateTarget.Product);
            _currentUpdateTarget = UpdateTarget.NoTarget;
        }

        private bool CheckSoftwareUpdate()
        {
            // After a decline, skip prompting; returning true still reports the check as handled.
            if (_isSelectedNo) return true;

            AppSettings.SoftwareUpdateHasHighSeverity = false;
            var checkingMessage = "";
            // Only the computer name is used; the out message is overwritten on the next line.
            var computerName = ComputerInfo.GetComputerName(out checkingMessage);
            checkingMessage = $"{Strings.TCS_Updater_MessageBox_SoftwareUpdate}\r\n\r\n";
            var currentVersion = "2.0.0.0";
            var versionSentMessage = "2.0.0.0";

            // Local software versions are matched by computer name as well as type, unlike the
            // database and resource checks.
            DataTable dtVersion = Facade.Helper.FilteredParentTable(_dtClientAllVersions,
                $"(Type = 'Software') and (ComputerName = '{computerName}')");

            _dtVersionMelrorel = Facade.Helper.FilteredParentTable(_dtMelrorelAllVersions, "Type = 'Software'");

            if (_dtVersionMelrorel.Rows.Count == 0)
                return false;

            // Highest server software version, shown to the user as the new version.
            versionSentMessage = VersionTraecker.GetLatestVersions(_dtVersionMelrorel, "VersionString");

            //using existing versions on the remote computer
            if (dtVersion.Rows.Count > 0)
                currentVersion = VersionTraecker.GetLatestVersions(dtVersion, "Version");

            // If the local records gave no version, or their latest equals the marker, the running
            // executable's version is used instead.
            if (currentVersion == "2.0.0.0")
                currentVersion = AppBaseSettings.GetCurrentExecutableVersion().ToString();

            // Nothing is offered when the newest server version is not greater than the current
            // one; here a positive CompareVersions result is taken to mean the first is newer.
            if (VersionTraecker.CompareVersions(versionSentMessage, currentVersion) <= 0)
                return false;

            foreach (DataRow row in _dtVersionMelrorel.Rows)
            {
                if (VersionTraecker.CompareVersions(row["VersionString"].ToString().Trim(), currentVersion) <= 0
                    || row["Severity"].ToString().Trim().ToLower() != "h")
                    continue;

                AppSettings.SoftwareUpdateHasHighSeverity = true;

                checkingMessage = $"{Strings.TCS_Updater_MessageBox_CriticalSoftwareUpdate}\r\n\r\n";

                break;
            }

            // The dialog text ends with the new and current versions after the normal or critical
            // heading.
            checkingMessage += $"{string.Format(Strings.TCS_Updater_MessageBox_CriticalSoftware_NewVersion, versionSentMessage)}\r\n";
            checkingMessage += $"{string.Format(Strings.TCS_Updater_MessageBox_CriticalSoftware_CurrentVersion, currentVersion)}\r\n";


            if (MessageBox.Show(checkingMessage, Strings.TCS_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Question)
                == MessageBoxResult.Yes)
            {
                _onUpdateStart?.Invoke(UpdateTarget.Software);

                _currentUpdateTarget = UpdateTarget.Software;

                // The external updater gets the user's account number and this PC's identifier as
                // space-separated arguments; the exit prompt setting is then turned off before
                // instances are closed.
                Process.Start(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SOFTWARE_UPDATER_FILE_NAME),
                    $"{((Model.UserInfo)Data.Globals.User).AccountNumber} {PcIdFetcher.GetPcIdentifier()}");

                AppSettings.PromptOnExit = false;

                Helper.CloseInstances();
            }
            else
            {
                //if has high severity software, exit TCS
                _isSelectedNo = true;

                // A declined critical update ends the process with exit code 0.
                if (AppSettings.SoftwareUpdateHasHighSeverity)
                    Environment.Exit(0);
            }

            // True whenever the prompt was shown, whatever the answer.
            return true;
        }

        private bool CheckDatabaseUpdate()
        {
            _dbUpdateErrorsList.Clear();
            // The severity flag is recomputed from the pending database rows; it is not used to
            // prompt here.
            AppSettings.SoftwareUpdateHasHighSeverity = false;
            _databaseVersionMelrorel.Clear();
            // Default used when no local database version is recorded.
            string currentVersion = "1.2.0.3";

            _dtVersionMelrorel = Facade.Helper.FilteredParentTable(_dtMelrorelAllVersions, "Type = 'Database'");
            DataTable dtVersion = Facade.Helper.FilteredParentTable(_dtClientAllVersions, "Type = 'Database'");

            //using this registry key to force to update database
            var dbCheckRequired =
                RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS", "DbCheckRequired");

            // True when the registry value is missing or empty, which turns on the forced path
            // below; the database completion handler writes 0 after a successful run.
            bool isDbCheckRequired = string.IsNullOrEmpty(dbCheckRequired);

            if (dtVersion.Rows.Count > 0)
                currentVersion = VersionTraecker.GetLatestVersions(dtVersion, "Version");


            if (_dtVersionMelrorel.Rows.Count > 0)
            {
                foreach (DataRow row in _dtVersionMelrorel.Rows)
                {
                    if (VersionTraecker.CompareVersions(row["VersionString"].ToString().Trim(), currentVersion) > 0
                        || (currentVersion == "1.2.0.0") & isDbCheckRequired)
                    {
                        _databaseVersionMelrorel.Add(row["VersionString"].ToString().Trim());

                        if (row["Severity"].ToString().Trim().ToLower() == "h")
                            AppSettings.SoftwareUpdateHasHighSeverity = true;
                    }
                }
            }

            // Unlike resources, database updates start without asking the user.
            if (_databaseVersionMelrorel.Count > 0)
            {
                _currentUpdateTarget = UpdateTarget.Database;
                _onUpdateStart?.Invoke(UpdateTarget.Database);
                // The worker and completion handler are registered under UpdateDatabase and then
                // run.
                Facade.AppContext.TaskPerfomer.AddTask(BackgroundTaskType.UpdateDatabase, DoWork_UpdateDatabase,
                    RunWorkerCompleted_UpdateDatabase);
                Facade.AppContext.TaskPerfomer.RunTask(BackgroundTaskType.UpdateDatabase);

                return true;
            }

            return false;
        }

        private void DoWork_UpdateDatabase(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var transferSvc = new TransferServiceClient(TCSServices.Controllers.WellKnownEndpointNames.TRANSFER_SERVICE_ENDPOINT);
            // Cleared once per run and not between versions, so after the first failure no later
            // version is recorded locally or remotely, though its script still runs.
            _dbUpdateErrorsList.Clear();
            foreach (string version in _databaseVersionMelrorel)
            {
                // Reads _dtVersionMelrorel, which must still hold the database rows set by
                // CheckDatabaseUpdate.
                Facade.Version ver = GetVersionInfo(version);

                try
                {
                    string path = ver.FileName;
                    System.IO.Stream retVal = null;
                    long length;
                    var file = transferSvc.DownloadFile(new ElveVan.DownloadRequestInfo { FileName = path });
                    length = file.Length; retVal = file.FileByteStream;

                    // Over 1 MiB the size is shown in whole megabytes, else in whole kilobytes,
                    // both by integer division; 3,500,000 bytes shows as 3.0 Mb and 500,000 as
                    // 488.0 Kb.
                    long size = length > 1024 * 1024 ? length / 1024 / 1024 : length / 1024;
                    string text = length > 1024 * 1024 ? "Mb" : "Kb";

                    SetLabelValue(string.Format("Updating database ({0:0.0} {1})...", size, text));
                    // The script stream is run with the row's security code and reports progress
                    // through the progress callback; any returned errors join the shared list.
                    List<string> errors = VersionTraecker.RunDatabaseScript(retVal, ver.SecurityCode, _onUpdateProgerssBar);
                    if (errors.Count > 0)
                    {
                        _dbUpdateErrorsList.AddRange(errors);
                    }
                    if (retVal != null)
                    {
                        retVal.Close();
                        retVal = null;
                    }

                }
                catch (Exception ex)
                {
                    _dbUpdateErrorsList.Add(ex.Message);
                    LoggerAsync.Current.LogError(ex);
                }
                // A version is added to the local version table and to the remote tracker only
                // while the error list is still empty.
                if (_dbUpdateErrorsList.Count == 0)
                {
                    ver.Add();

                    AddUpdateTrack(UpdateTarget.Database, version);
                }

            }

        }

        private void RunWorkerCompleted_UpdateDatabase(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) 
        {
            _onUpdateFinish?.Invoke(UpdateTarget.Database);
            _currentUpdateTarget = UpdateTarget.NoTarget;
            // Success writes 0 to the registry key if it was missing or empty, which turns off the
            // forced path in CheckDatabaseUpdate.
            if (_dbUpdateErrorsList.Count == 0)
            {
                var dbCheckRequired =
                    RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS", "DbCheckRequired");
                if (string.IsNullOrEmpty(dbCheckRequired))
                {
                    RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS", "DbCheckRequired", "0");
                }

                MessageBox.Show(Strings.TCS_Updater_MessageBox_DatebaseUpdatedSuccess,
                    Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                // On failure the errors are listed one per line and the method returns, skipping
                // the please-wait close and the software check.
                MessageBox.Show(Strings.TCS_Updater_MessageBox_AnErrorOccured + string.Join("\n", _dbUpdateErrorsList.ToArray()), Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return ;
            }
            Helper.ClosePleaseWait();

            // A successful database update chains into the software check, which rebinds
            // _dtVersionMelrorel to software rows.
            CheckSoftwareUpdate();
        }

        private void CheckResourceUpdate()
        {
            _resourcesVersionMelrorel.Clear();
            // Default used when no local resource version is recorded.
            string currentVersion = "1.3.0.0";

            _dtVersionMelrorel = Facade.Helper.FilteredParentTable(_dtMelrorelAllVersions, "Type = 'Resource'");
            DataTable dtVersion = Facade.Helper.FilteredParentTable(_dtClientAllVersions, "Type = 'Resource'");

            if (dtVersion.Rows.Count > 0)
                currentVersion = VersionTraecker.GetLatestVersions(dtVersion, "Version");

            if (_dtVersionMelrorel.Rows.Count > 0)
            {
                foreach (DataRow row in _dtVersionMelrorel.Rows)
                {
                    // Only server versions newer than the latest local one are queued.
                    if (VersionTraecker.CompareVersions(row["VersionString"].ToString().Trim(), currentVersion) > 0)
                        _resourcesVersionMelrorel.Add(row["VersionString"].ToString().Trim());
                }
            }

            if (_resourcesVersionMelrorel.Count > 0)
            {
                MessageBoxResult result = MessageBox.Show(Strings.TCS_Updater_MessageBox_ResourceUpdate,
                    Strings.TCS_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                // A No leaves the target at NoTarget, so CheckUpdates goes on to later entries.
                if (result == MessageBoxResult.Yes)
                {
                    _onUpdateStart?.Invoke(UpdateTarget.Resource);
                    _currentUpdateTarget = UpdateTarget.Resource;
                    Facade.AppContext.TaskPerfomer.AddTask(BackgroundTaskType.UpdateResources, DoWork_UpdateResources,
                        RunWorkerCompleted_UpdateResources);
                    Facade.AppContext.TaskPerfomer.RunTask(BackgroundTaskType.UpdateResources);
                }
            }
        }

        private void DoWork_UpdateResources(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var transferSvc = new TransferServiceClient(TCSServices.Controllers.WellKnownEndpointNames.TRANSFER_SERVICE_ENDPOINT);
            System.IO.Stream retVal = null;
            // Not reset between versions, so after one failed file no later version is recorded.
            bool resourceUpdateFailed = false;
            // Download resource.
            foreach (string version in _resourcesVersionMelrorel)
            {
                Facade.Version ver = GetVersionInfo(version);

                // Each version is split into FilesCount files named from FileName plus a
                // three-digit index: FileName res with FilesCount 3 gives res_000.tcs, res_001.tcs
                // and res_002.tcs. A count of zero downloads nothing and still reaches the
                // recording step.
                for (int i = 0; i < ver.FilesCount; i++)
                {
                    try
                    {
                        long length;
                        string path = "";
                        string fileName = ver.FileName + $"_{i:000}.tcs";
                        path = fileName;

                        var file = transferSvc.DownloadFile(new ElveVan.DownloadRequestInfo { FileName = path });
                        length = file.Length; retVal = file.FileByteStream;

                        SetProgressBarValue(50);
                        // Megabytes come from integer division, so a file under 1 MiB shows as 0.0
                        // Mb.
                        SetLabelValue(string.Format("Updating Resources ({0:0.0} Mb)...", length / 1024 / 1024));

                        VersionTraecker.DecryptResources(retVal, ver.SecurityCode, _onUpdateProgerssBar);
                    }
                    catch (Exception ex)
                    {
                        LoggerAsync.Current.LogError(ex);
                        resourceUpdateFailed = true;
                    }
                    finally
                    {
                        // The stream is closed after each file, whether or not decryption
                        // succeeded.
                        if (retVal != null)
                        {
                            retVal.Close();
                            retVal = null;
                        }
                    }
                }

                // The version is tracked remotely only if no file failed and the local Add returns
                // true.
                if (!resourceUpdateFailed && ver.Add())
                {
                    AddUpdateTrack(UpdateTarget.Resource, ver.Version);
                }
            }
        }
        private void RunWorkerCompleted_UpdateResources(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {

            SetProgressBarValue(100);
            // The resource cache is reloaded after decryption.
            Data.DataCache.RefreshResourceTable();

            _onUpdateFinish?.Invoke(UpdateTarget.Resource);

            MessageBox.Show(Strings.TCS_Updater_MessageBox_UpdatingResourcesFinished,
                Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
            // The target stays Resource until the message box is closed.
            _currentUpdateTarget = UpdateTarget.NoTarget;
        }

        /// <summary>
        /// Sends a tracking record with the update type name, the current user's account number,
        /// this PC's identifier, the local time and the version.
        /// </summary>
        private static void AddUpdateTrack(UpdateTarget target, string versionString)
        {
            VersionTraecker.AddVersionTrackerRecord(new VersionTrackerRecord()
            {
                UpdateType = target.ToString(),
                AccountNumber = ((Model.UserInfo)Data.Globals.User).AccountNumber,
                SystemId = PcIdFetcher.GetPcIdentifier(),
                UpdateDate = DateTime.Now,
                VersionString = versionString
            });
        }
        /// <summary>
        /// Label and progress updates are skipped when no callback was given.
        /// </summary>
        private void SetLabelValue(string text)
        {
            if (_onUpdateLable != null)
                _onUpdateLable(text);
        }
        private void SetProgressBarValue(double value)
        {
            if (_onUpdateProgerssBar != null)
                _onUpdateProgerssBar(value);
        }

        /// <summary>
        ///     Get version infor from version sent from MELROREL
        /// </summary>
        private Facade.Version GetVersionInfo(string filter)
        {
            // Looks up the server row for a version in _dtVersionMelrorel, the table of the type
            // last checked, and uses the first matching row.
            DataTable dt = Facade.Helper.FilteredParentTable(_dtVersionMelrorel, $"VersionString = '{filter}'");
            DataRow dr = dt.Rows[0];

            // Computer name and user come from local settings; the rest comes from the server row,
            // with SecurityCode trimmed and FileCount converted to FilesCount.
            var ver = new Facade.Version
            {
                ComputerName = AppBaseSettings.ComputerName,
                ComputerUser = AppBaseSettings.ComputerUser,
                Version = dr["VersionString"].ToString(),
                FileName = dr["FileName"].ToString(),
                Severity = dr["Severity"].ToString(),
                Type = dr["Type"].ToString(),
                ActivedOn = Convert.ToDateTime(dr["ActivedOn"]),
                SecurityCode = dr["SecurityCode"].ToString().Trim(),
                FilesCount = Convert.ToInt32(dr["FileCount"])
            };
            return ver;
        }
    }
}
