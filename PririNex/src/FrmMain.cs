/*
 * Provides a window that finds a SQL Server database, loads its scans and hands them to parallel
 * report workers. On load, `Run` checks on a background thread that the database exists, reads its
 * version and the space an export needs, and compares that with free space on the export drive. It
 * then loads every account, user, patient and scan row into `ScanInfo` lists, one list per worker
 * slot. When the user confirms, one `ReportGenerateWorker` starts per slot and reports progress
 * through `UpdateCount`. A second thread polls the per-worker counters every 100 ms to update the
 * progress display, and writes `ExportSummary.txt` once every scan has been counted.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PririNex.Helper;
using PririNex.Workers;

namespace PririNex
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Shared with `TCSSQLHelper` and every worker, so all log output goes to the logger named
        /// after this form's type.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Created in `FrmMain_Load` before the `Run` thread starts, so the background thread
        /// always finds it assigned.
        /// </summary>
        private TCSSQLHelper _tcsSQLHelper;
        /// <summary>
        /// Free space in megabytes (1,000,000 bytes each) on the export path's drive, set by
        /// `DisplayAvailableSpace` and compared with `_spaceRequired` in both `Run` and
        /// `DisplayAvailableSpace`.
        /// </summary>
        private int _spaceAvailable;
        /// <summary>
        /// Megabytes the export needs, taken from `GetSpaceRequired` in `Run`; it stays 0 until
        /// that call returns.
        /// </summary>
        private int _spaceRequired;
        /// <summary>
        /// Margin in megabytes from the `SpaceLeft` setting. If free space after the export would
        /// be at or below it, a warning is shown but generation stays possible. For example, 5000
        /// available minus 4200 required leaves 800, which is at or below a margin of 1000, so the
        /// warning appears.
        /// </summary>
        private int _spaceLeft;
        private string _tcsConnectionString = string.Empty;
        /// <summary>
        /// The `AveragePDFFileSize` setting replaces this default in `FrmMain_Load` before the
        /// value is passed to `TCSSQLHelper`.
        /// </summary>
        private decimal _averagePDFFileSize = 650;
        /// <summary>
        /// Set by `Run`. It decides whether `PopulateScans` reads the `ActiveLanguage` column and
        /// is passed to `GetUsers` and to each worker.
        /// </summary>
        private TCSDBVersionEnum _tcsVersion;
        
        /// <summary>
        /// Display text filled in by `IsValidTCSDB`; while it is empty, `PopulateScans` skips its
        /// "no scan" summary message.
        /// </summary>
        private string _sTCSVersion = string.Empty;
        /// <summary>
        /// Sizes `_workers`, `_scansArray` and `_numberOfScanProcessed` in `FrmMain_Load`; all
        /// three are indexed by the same worker id.
        /// </summary>
        private int _numberOfWorker = 1;
        private ReportGenerateWorker[] _workers;
        /// <summary>
        /// One scan list per worker slot. `PopulateScans` replaces the entries with slices of the
        /// full list, and `FrmMain_UpdateCount` and `ExportSummary` read them back.
        /// </summary>
        private List<ScanInfo>[] _scansArray;
        /// <summary>
        /// Latest processed count reported by each worker, written by `FrmMain_UpdateCount` and
        /// summed by `UpdateGUI`.
        /// </summary>
        private int[] _numberOfScanProcessed;
        /// <summary>
        /// Stays -1 until `PopulateScans` finds at least one scan; `Run` and `UpdateGUI` treat a
        /// value above 0 as "scans are loaded".
        /// </summary>
        private int _totalScans = -1;

        /// <summary>
        /// Reference point for the elapsed and projected times; it is reset after scans are loaded
        /// and again when the workers start.
        /// </summary>
        private DateTime _generateStartTime;
        private DateTime _generateEndTime;
        /// <summary>
        /// Set once the processed count reaches the total, which stops further updates of the time
        /// label.
        /// </summary>
        private bool _isGeneratingDone = false;

        /// <summary>
        /// Keeps `UpdateGUI` from writing the summary more than once; `ExportSummary` sets it
        /// itself.
        /// </summary>
        private bool _isExportSummaryGenerated = false;
        /// <summary>
        /// Settings rows loaded once by `PopulateScans` and handed to each worker. It stays null if
        /// the query fails or returns no rows.
        /// </summary>
        private List<DataRow> _tcsSettings;
        /// <summary>
        /// Set only after the user confirms generation. Until then `ExportSummary` returns without
        /// writing, so closing the form before a run writes no file.
        /// </summary>
        private bool everConfirmedToGenerateReport = false;
        /// <summary>
        /// Set by `FrmMain_FormClosing`. It ends the `UpdateGUI` loop and makes the next closing
        /// pass skip the exit prompt.
        /// </summary>
        bool _isStopping = false;
        /// <summary>
        /// True while the `UpdateGUI` loop runs. `FrmMain_FormClosing` waits for it to turn false
        /// before closing the form.
        /// </summary>
        private bool _isInvokeInProgress = false;
        /// <summary>
        /// Marked volatile because `Run` and `PopulateScans` write it on the background thread,
        /// while `DisplayAvailableSpace` reads it on the UI thread. While it is false,
        /// `DisplayAvailableSpace` updates only the free-space label and leaves the buttons alone.
        /// </summary>
        private volatile bool _canGenerate = false;
        public FrmMain()
        {
            // Controls must exist before the logging banner, since later steps in `FrmMain_Load`
            // read them.
            InitializeComponent();
            _logger.Info("=========================================================================================");
            _logger.Info("==========================   Start Patient Scan Report Generator   ======================");
            _logger.Info("=========================================================================================");
        }

        /// <summary>
        /// Opens the folder picker seeded with the current path and copies its result back. A
        /// changed path raises `txtExportPath_TextChanged`, which recomputes the free space.
        /// </summary>
        private void btnSelectExportPath_Click(object sender, EventArgs e)
        {
            fbdExportPath.SelectedPath = txtExportPath.Text;
            fbdExportPath.ShowDialog();
            txtExportPath.Text = fbdExportPath.SelectedPath;
        }

        private void FrmMain_Load(object sender, EventArgs e)
        {
            // Gives `UpdateGUI` a start time even before any run is confirmed.
            _generateStartTime = DateTime.Now;
            // `int.Parse` throws if the `SpaceLeft` setting is missing or not a whole number,
            // which ends loading before any thread starts.
            _spaceLeft = int.Parse(ConfigurationManager.AppSettings["SpaceLeft"]);
            _averagePDFFileSize = decimal.Parse(ConfigurationManager.AppSettings["AveragePDFFileSize"]);
            // Any value other than "true" (trimmed, any case) falls back to the fixed
            // `NumberOfWorker` setting.
            if (ConfigurationManager.AppSettings["AutoCalculateNumberOfWorker"].Trim().ToLower() == "true")
            {
                // Uses one worker per logical processor, and the next line keeps at least one.
                _numberOfWorker = Environment.ProcessorCount;
                _numberOfWorker = _numberOfWorker < 1 ? 1 : _numberOfWorker;
            }
            else
            {
                _numberOfWorker = int.Parse(ConfigurationManager.AppSettings["NumberOfWorker"]);
            }

            _logger.Info($"Number of workers: {_numberOfWorker}");
            _workers = new ReportGenerateWorker[_numberOfWorker];
            _numberOfScanProcessed = new int[_numberOfWorker];
            _scansArray = new List<ScanInfo>[_numberOfWorker];
            // Every slot starts with an empty list, so `FrmMain_UpdateCount` and `ExportSummary`
            // can visit all slots even when `PopulateScans` fills fewer of them.
            for (var i = 0; i < _numberOfWorker; i++)
            {
                _scansArray[i] = new List<ScanInfo>();
            }

            // Runs before the `Run` thread starts so that `_spaceAvailable` already holds the
            // default path's free space when `Run` compares it with the required space.
            DisplayAvailableSpace();
            _tcsConnectionString = ConfigurationManager.ConnectionStrings["TCS"].ToString();
            // The `TCS` connection string must be configured; `ToString` on a missing entry throws
            // here.
            _tcsSQLHelper = new TCSSQLHelper(_logger, _tcsConnectionString, _averagePDFFileSize);

            // `Run` probes the database and loads scans off the UI thread; it reaches controls
            // only through `Invoke`.
            var populateScansThread = new Thread(Run);
            populateScansThread.Start();

            // The polling thread runs for the life of the form, whether or not a run is ever
            // started.
            var updateGUI = new Thread(UpdateGUI);
            updateGUI.Start();
        }

        private void txtExportPath_TextChanged(object sender, EventArgs e)
        {
            // Recomputes free space and button state on every edit of the path.
            DisplayAvailableSpace();
        }

        private void btnGenerateReports_Click(object sender, EventArgs e)
        {
            _logger.Info("Generate Reports button clicked. ");
            // Inputs are disabled first, so a second click cannot start another set of workers
            // while the dialogs below are open.
            btnGenerateReports.Enabled = false;
            txtExportPath.Enabled = false;
            btnSelectExportPath.Enabled = false;
            
            // Offers to create a missing folder. If the user declines, the next check finds it
            // still missing.
            if (!Directory.Exists(txtExportPath.Text)
                && MessageBox.Show("Folder " + txtExportPath.Text + " doesn't exist, please confirm to create it?", "Create folder", MessageBoxButtons.YesNo) ==
                DialogResult.Yes)
            {
                Directory.CreateDirectory(txtExportPath.Text);
            }

            // Restores the inputs and stops when the folder still does not exist.
            if(!Directory.Exists(txtExportPath.Text))
            {
                btnGenerateReports.Enabled = true;
                txtExportPath.Enabled = true;
                btnSelectExportPath.Enabled = true;
                return;
            }

            if (MessageBox.Show("Are you sure to generate reports into Folder \n" + txtExportPath.Text + "?", "Generate Reports", MessageBoxButtons.YesNo) ==
                DialogResult.Yes)
            {
                if (!Directory.Exists(txtExportPath.Text))
                {
                    return;
                }
                // Allows `ExportSummary` to write its file from now on.
                everConfirmedToGenerateReport = true;
                _logger.Info("Start populate scans. ");
                // Reloads the scans on the UI thread so each `ScanInfo.Path` uses the path now in
                // the text box. `_tcsSettings` is already loaded by then, so only the rows are
                // queried again.
                PopulateScans();
                // Reset after loading, so the elapsed time counts only report generation.
                _generateStartTime = DateTime.Now;
                for (var iWorker = 0; iWorker < _numberOfWorker; iWorker++)
                {
                    // The worker id passed here is the index `FrmMain_UpdateCount` later uses for
                    // the counter array and the scan list.
                    _workers[iWorker] = new ReportGenerateWorker(_logger, _tcsSQLHelper, iWorker, _scansArray[iWorker], _tcsVersion, _tcsSettings);
                    // Subscribed before `Start` so that no progress report is missed.
                    _workers[iWorker].UpdateCount += FrmMain_UpdateCount;
                    _workers[iWorker].Start();
                }
            }
            else
            {
                btnGenerateReports.Enabled = true;
                txtExportPath.Enabled = true;
                btnSelectExportPath.Enabled = true;
            }
        }

        /// <summary>
        /// Replaces each listed punctuation mark and line break with a space rather than removing
        /// it, so the length is unchanged. For example, "O'Neil, Jr." becomes "O Neil  Jr ". The
        /// result is used as a folder name in the export path. Characters not in the list pass
        /// through unchanged.
        /// </summary>
        private string RemoveSpecialChars(string patientName)
        {
            var characters = new char[]
            { '!', '@', '$', '%', '^', '&', '*', '(', ')', ',', '.', ';', '\'', ':', '"', '/', '?', '\\', '{', '}', '[', ']', '-', '+', '=', '|', '\n', '\r'};
            foreach (var c in characters)
            {
                patientName = patientName.Replace(c, ' ');
            }

            return patientName;
        }

        /// <summary>
        /// Joins accounts to users on the account number, users to patients on `DoctorId`, and
        /// patients to gait and flatbed scans on `PatientId`, giving one flat `ScanInfo` list that
        /// is then split into worker slices. It is called from both the `Run` thread and the UI
        /// thread. Any exception is logged as a warning and swallowed, which leaves `_totalScans`
        /// and the slices as they were.
        /// </summary>
        private void PopulateScans()
        {
            try
            {
                using (var sqlConnection = new SqlConnection(_tcsConnectionString))
                {
                    // Settings are queried only on the first call; later calls reuse the loaded
                    // rows.
                    if(_tcsSettings == null)
                    {
                        var tcsSettingResult = _tcsSQLHelper.GetTCSSettings(sqlConnection);
                        if(tcsSettingResult.ResultCode==TCSSQLHelperResultCode.Succeeded)
                        {
                            if(tcsSettingResult.Rows.Count() > 0)
                            {
                                _tcsSettings = tcsSettingResult.Rows;
                                _logger.Info("PopulateScans: Application settings are loaded.");
                            }
                        }
                    }

                    // Missing settings are only logged; scan loading continues, and the workers
                    // receive null.
                    if(_tcsSettings == null)
                    {
                        _logger.Error("PopulateScans: Error: No settings found.");
                    }

                    var scansList = new List<ScanInfo>();
                    var accountsResult = _tcsSQLHelper.GetAccounts(sqlConnection);
                    var usersResult = _tcsSQLHelper.GetUsers(sqlConnection, _tcsVersion);
                    var patientsResult = _tcsSQLHelper.GetPatients(sqlConnection);
                    var scanSummariesResult = _tcsSQLHelper.GetScanSummaries(sqlConnection);
                    var flatbedSummariesResult = _tcsSQLHelper.GetFlatbedSummaries(sqlConnection);
                    // Accounts, users and patients must all load, plus at least one of the two
                    // scan queries. Otherwise `scansList` stays empty and the code falls into the
                    // "No scan found" branch.
                    if (accountsResult.ResultCode == TCSSQLHelperResultCode.Succeeded
                        && usersResult.ResultCode == TCSSQLHelperResultCode.Succeeded
                        && patientsResult.ResultCode == TCSSQLHelperResultCode.Succeeded
                        && (scanSummariesResult.ResultCode == TCSSQLHelperResultCode.Succeeded
                            || flatbedSummariesResult.ResultCode == TCSSQLHelperResultCode.Succeeded))
                    {
                        
                        foreach (var account in accountsResult.Rows)
                        {
                            var accountNumber = account.Field<string>("AccountNo").Trim();
                            // Account numbers are trimmed on both sides before comparing. Each
                            // parent row scans the full child row list, so the work grows with the
                            // product of the row counts.
                            foreach (var user in usersResult.Rows.Where(u => u.Field<string>("AccountNumber").Trim() == accountNumber))
                            {
                                var userId = user.Field<Guid>("UserId");
                                // The name is cleaned because it becomes part of the "user-"
                                // folder name.
                                var userName = $"{user.Field<string>("FirstName")} {user.Field<string>("LastName")}";
                                    userName = RemoveSpecialChars(userName);
                                // Only `V20` databases supply a per-user language; every other
                                // version keeps "en-US".
                                var lang = "en-US";
                                if (_tcsVersion == TCSDBVersionEnum.V20)
                                {
                                    lang = user.Field<string>("ActiveLanguage");
                                }

                                foreach (var userPatient in patientsResult.Rows.Where(p => p.Field<Guid>("DoctorId") == userId))
                                {
                                    var patientId = userPatient.Field<Guid>("PatientId");
                                    var sPatientName = $"{userPatient.Field<string>("FirstName")} {userPatient.Field<string>("LastName")}";
                                    sPatientName = RemoveSpecialChars(sPatientName);
                                    if (scanSummariesResult.ResultCode == TCSSQLHelperResultCode.Succeeded)
                                    {
                                        // Rows from the scan summaries are gait scans
                                        // (`IsGaitScan` true).
                                        foreach (var scan in scanSummariesResult.Rows.Where(s => s.Field<Guid>("PatientId") == patientId))
                                        {
                                            var scanInfo = new ScanInfo();
                                            scanInfo.ScanId = scan.Field<Guid>("ScanId").ToString();
                                            scanInfo.Password = user.Field<string>("Password");
                                            scanInfo.Path = Path.Combine(
                                                txtExportPath.Text.Trim(),
                                                "TCSPatientReport",
                                                "Acct-" + accountNumber,
                                                "user-" + userName,
                                                sPatientName);
                                            scanInfo.AccountNumber = accountNumber;
                                            scanInfo.UserId = userId;
                                            scanInfo.UserName = userName;
                                            scanInfo.PatientName = sPatientName;
                                            scanInfo.IsGaitScan = true;
                                            scanInfo.CreatedDate = scan.Field<DateTime>("CreatedDate");
                                            scanInfo.Lang = lang;
                                            scansList.Add(scanInfo);
                                        }
                                    }

                                    if (flatbedSummariesResult.ResultCode == TCSSQLHelperResultCode.Succeeded)
                                    {
                                        // Rows from the flatbed summaries go into the same folder
                                        // as gait scans but with `IsGaitScan` false.
                                        foreach (var scan in flatbedSummariesResult.Rows.Where(s => s.Field<Guid>("PatientId") == patientId))
                                        {
                                            var scanInfo = new ScanInfo();
                                            scanInfo.ScanId = scan.Field<Guid>("ScanId").ToString();
                                            scanInfo.Password = user.Field<string>("Password");
                                            scanInfo.Path = Path.Combine(
                                                txtExportPath.Text.Trim(),
                                                "TCSPatientReport",
                                                "Acct-" + accountNumber,
                                                "user-" + userName,
                                                sPatientName);
                                            scanInfo.AccountNumber = accountNumber;
                                            scanInfo.UserId = userId;
                                            scanInfo.UserName = userName;
                                            scanInfo.PatientName = sPatientName;
                                            scanInfo.IsGaitScan = false;
                                            scanInfo.CreatedDate = scan.Field<DateTime>("CreatedDate");
                                            scanInfo.Lang = lang;
                                            scansList.Add(scanInfo);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (scansList.Count > 0)
                    {
                        _totalScans = scansList.Count;
                        // Adding 1 to the integer quotient ensures the slices never need more
                        // slots than there are workers. For example, 10 scans and 4 workers give 3
                        // per slice, split 3, 3, 3, 1. With 8 scans and 4 workers the size is also
                        // 3, split 3, 3, 2, and the fourth slot keeps the list it had before.
                        var numberOfScanPerWorker = scansList.Count / _numberOfWorker + 1;
                        var scans = scansList;
                        var index = 0;
                        while (scans.Any())
                        {
                            if (scans.Count <= numberOfScanPerWorker)
                            {
                                // The last slice is the remaining list itself rather than a copy.
                                _scansArray[index] = scans;
                                break;
                            }

                            _scansArray[index] = scans.Take(numberOfScanPerWorker).ToList();
                            scans = scans.Skip(numberOfScanPerWorker).ToList();
                            index++;
                        }
                    }
                    else
                    {
                        // Each control is reached through `Invoke` because this branch may run on
                        // the `Run` thread.
                        _canGenerate = false;
                        lblProcessed.Invoke((MethodInvoker)delegate 
                        {
                            lblProcessed.Text = "No scan found";
                        });

                        // The summary message is shown only when the version was recognised.
                        if (!string.IsNullOrEmpty(_sTCSVersion))
                        {
                            lblSummary.Invoke((MethodInvoker)delegate
                            {
                                lblSummary.Text = "Found TCS " + _sTCSVersion + ", but didn't find any scan. ";
                            });
                        }

                        btnGenerateReports.Invoke((MethodInvoker)delegate
                        {
                            btnGenerateReports.Enabled = false;
                        });

                        txtExportPath.Invoke((MethodInvoker)delegate
                        {
                            txtExportPath.Enabled = false;
                        });

                        btnSelectExportPath.Invoke((MethodInvoker)delegate
                        {
                            btnSelectExportPath.Enabled = false;
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with their stack trace, and nothing is rethrown to the
                // caller.
                _logger.Warn($"PopulateScans: Error: Message: {ex.Message}, Stack: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Handler for each worker's `UpdateCount` event; `id` is the worker index. `count`
        /// replaces the slot's value, so it must be that worker's running total. The `ScanInfo` is
        /// found by `ScanId` in that worker's own list; an unknown id only updates the counter. The
        /// outcome fields set here are what `ExportSummary` later classifies.
        /// </summary>
        private void FrmMain_UpdateCount(int id, int count, string scanId, bool succeeded, string failedReason)
        {
            _numberOfScanProcessed[id] = count;
            var scanInfo = _scansArray[id].FirstOrDefault(s => s.ScanId == scanId);
            if (scanInfo != null)
            {
                scanInfo.PDFGenerated = succeeded;
                scanInfo.ScanProcessed = true;
                scanInfo.FailedReason = failedReason;
            }
        }
        private void UpdateGUI()
        {
            // Tells `FrmMain_FormClosing` that the loop is running and must finish before the form
            // closes.
            _isInvokeInProgress = true;
            while (!_isStopping)
            {
                var totalScanProcessed = 0;
                foreach (var scanProcessed in _numberOfScanProcessed)
                {
                    totalScanProcessed += scanProcessed;
                }
                // Integer percent: 37 processed of 120 gives 3700 / 120 = 30.
                var percent = (totalScanProcessed * 100) / _totalScans;
                pbGenerateReport.Invoke((MethodInvoker)delegate
                {
                    pbGenerateReport.Value = percent;
                });
                pbGenerateReport.Invoke((MethodInvoker)delegate
                {
                    pbGenerateReport.Value = percent;
                });
                lblProgressPercent.Invoke((MethodInvoker)delegate
                {
                    lblProgressPercent.Text = percent + "%";
                });

                // Once any scan has been processed, the loop shows "processed of total" and
                // projects the total time as elapsed × total ÷ processed. For example, 60 s
                // elapsed after 30 of 120 gives 240 s, shown as about "00.00:01:00.00 of
                // 00.00:04:00.00".
                if (totalScanProcessed > 0 && totalScanProcessed <= _totalScans)
                {
                    lblProcessed.Invoke((MethodInvoker)delegate
                    {
                        lblProcessed.Text = totalScanProcessed + " of " + _totalScans;
                    });
                    if (!_isGeneratingDone)
                    {
                        _generateEndTime = DateTime.Now;
                        var timePassed = _generateEndTime - _generateStartTime;
                        var totalTime = new TimeSpan(0, 0, (int)(timePassed.TotalSeconds * _totalScans / totalScanProcessed));
                        lblTimeElapsed.Invoke((MethodInvoker)delegate
                        {
                            lblTimeElapsed.Text = timePassed.ToString(@"dd\.hh\:mm\:ss\.ff") + " of " + totalTime.ToString(@"dd\.hh\:mm\:ss\.ff");
                        });
                    }
                    // When every scan has been counted, the time label freezes and the summary is
                    // written once.
                    if (totalScanProcessed == _totalScans)
                    {
                        _isGeneratingDone = true;
                        if(!_isExportSummaryGenerated)
                           ExportSummary();
                    }
                }
                else if (_totalScans > 0)
                {
                    // Before any scan is processed, the loop shows "0 of total" and a fixed
                    // estimate of 12 s per scan spread across the workers. For example, 120 scans
                    // and 4 workers give 360 s, shown as "00.00:06:00.00".
                    lblProcessed.Invoke((MethodInvoker)delegate
                    {
                        lblProcessed.Text = totalScanProcessed + " of " + _totalScans;
                    });
                    if (!_isGeneratingDone)
                    {
                        _generateEndTime = DateTime.Now;
                        var totalTime = new TimeSpan(0, 0, 12 * _totalScans/ _numberOfWorker);
                        lblTimeElapsed.Invoke((MethodInvoker)delegate
                        {
                            lblTimeElapsed.Text = "Estimate Time (dd.hh:mm:ss.ff): " + totalTime.ToString(@"dd\.hh\:mm\:ss\.ff");
                        });
                    }
                }
                // Polling interval; this is also the longest `FrmMain_FormClosing` waits for the
                // loop to notice `_isStopping`.
                Thread.Sleep(100);
            }
            // Releases the wait in `FrmMain_FormClosing`.
            _isInvokeInProgress = false;
        }

        /// <summary>
        /// Sorts every slot's scans into failed (processed with no PDF) and unprocessed (never
        /// reported), and derives the succeeded count from the total. For example, 100 scans with 3
        /// failed and 5 unprocessed give 92 generated. It writes a fixed-width text report into the
        /// export folder and appends the counts to `lblSummary`. It is called from `UpdateGUI` and
        /// from `FrmMain_FormClosing`.
        /// </summary>
        private void ExportSummary()
        {
            if (!everConfirmedToGenerateReport)
            {
                return;
            }
            // Set before any work, so the next `UpdateGUI` pass does not call this again.
            _isExportSummaryGenerated = true;
            var failedScans = new List<ScanInfo>();
            var unprocessedScans = new List<ScanInfo>();
            foreach (var scansProcessed in _scansArray)
            {
                var faileds = scansProcessed.Where(s => s.ScanProcessed && !s.PDFGenerated);
                if (faileds != null && faileds.Count() > 0)
                {
                    failedScans.AddRange(faileds);
                }
                var unprocesseds = scansProcessed.Where(s => !s.ScanProcessed);
                if (unprocesseds != null && unprocesseds.Count() > 0)
                {
                    unprocessedScans.AddRange(unprocesseds);
                }
            }

            var failedScanCount = failedScans.Count();
            var unProcessedScanCount = unprocessedScans.Count();
            // Derived rather than counted, so any scan that is neither failed nor unprocessed
            // counts as generated.
            var succeededScanCount = _totalScans - failedScanCount - unProcessedScanCount;

            var sb = new StringBuilder();
            sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ffffff") + Environment.NewLine +  Environment.NewLine);
            sb.Append(string.Format("Total Scans: {0}", _totalScans) + Environment.NewLine);
            sb.Append(string.Format("Reports Generated: {0}", succeededScanCount) + Environment.NewLine);
            sb.Append(string.Format("Failed Scans: {0}", failedScanCount) + Environment.NewLine);
            sb.Append(string.Format("Unprocessed Scans: {0}", unProcessedScanCount) + Environment.NewLine + Environment.NewLine);

            sb.Append("List of Failed Scans " + Environment.NewLine);
            sb.Append("-----------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------" + Environment.NewLine);
            // Columns are left-aligned and padded to 50, 30, 30, 30, 30 and 100 characters. Longer
            // values are not cut, so they push the later columns right.
            sb.Append(string.Format("{0,-50}{1,-30}{2,-30}{3, -30}{4, -30}{5, -100}", "Scan Id", "Account Name", "User Name", "   Patient Name", "        Created Date", "        Failed Reason"));
            foreach (var scanInfo in failedScans)
            {
                sb.Append(Environment.NewLine);
                sb.Append(string.Format("{0,-50}{1,-30}{2,-30}{3, -30}{4, -30}{5, -100}", scanInfo.ScanId, scanInfo.AccountNumber, scanInfo.UserName, scanInfo.PatientName, scanInfo.CreatedDate.ToString("yyyy-MM-dd HH:mm:ss"), scanInfo.FailedReason));
            }
            sb.Append(Environment.NewLine +  Environment.NewLine +  "List of Unprocessed Scans " + Environment.NewLine);
            sb.Append("-----------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------" + Environment.NewLine);
            sb.Append(string.Format("{0,-50}{1,-30}{2,-30}{3, -30}{4, -30}", "Scan Id", "Account Name", "User Name", "  Patient Name", "      Created Date"));
            foreach (var scanInfo in unprocessedScans)
            {
                sb.Append(Environment.NewLine);
                sb.Append(string.Format("{0,-50}{1,-30}{2,-30}{3, -30}{4, -30}", scanInfo.ScanId, scanInfo.AccountNumber, scanInfo.UserName, scanInfo.PatientName, scanInfo.CreatedDate.ToString("yyyy-MM-dd HH:mm:ss")));
            }

            // A trailing empty segment in `Path.Combine` yields the TCSPatientReport folder path,
            // which is created if missing.
            var logPath = Path.Combine(
                                txtExportPath.Text.Trim(),
                                "TCSPatientReport",
                                ""
                                );
            if(!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }
            // `File.WriteAllText` replaces any summary left by an earlier run.
            File.WriteAllText(Path.Combine(
                                txtExportPath.Text.Trim(),
                                "TCSPatientReport",
                                "") + "\\ExportSummary.txt", sb.ToString());

            // Goes through `Invoke` because the caller may be the `UpdateGUI` thread. The counts
            // are appended to the existing message instead of replacing it.
            lblSummary.Invoke((MethodInvoker)delegate
            {
                lblSummary.Text += Environment.NewLine + Environment.NewLine + 
                $"Total Scans: {_totalScans}" + Environment.NewLine +
                $"Reports Generated: {succeededScanCount}" + Environment.NewLine +
                $"Failed Scans: {failedScanCount}" + Environment.NewLine +
                $"Unprocessed Scans: {unProcessedScanCount}";
                lblSummary.ForeColor = System.Drawing.Color.Black;
            });
        }

        /// <summary>
        /// Runs on its own thread and blocks on each async helper call with
        /// `GetAwaiter().GetResult()`. After the existence, version and required-space checks it
        /// picks one of three outcomes. Too little space leaves generation off and loads no scans.
        /// A tight margin warns and loads scans. Enough room shows the normal prompt and loads
        /// scans.
        /// </summary>
        private void Run()
        {
            lblSummary.Invoke((MethodInvoker)delegate
            {
                lblSummary.Text = "Please wait, it is trying to find a valid TCS DB. This will take a few seconds. ";
                lblSummary.ForeColor = System.Drawing.Color.Black;
            });

            // If the database is not found, only the error message in the else branch is shown,
            // and every input stays disabled.
            var isTCSSQLServerExist = _tcsSQLHelper.DoesTCSSQLServerExpressExist().GetAwaiter().GetResult();
            _logger.Info($"TCS DB exists: {isTCSSQLServerExist}");
            if (isTCSSQLServerExist) 
            {
                _tcsVersion = _tcsSQLHelper.GetDBVersion().GetAwaiter().GetResult();
                _logger.Info($"TCS DB version: {_tcsVersion.ToString()}");

                // `IsValidTCSDB` shows its own error for an unknown version, and then `Run` ends
                // with the inputs still disabled.
                if (IsValidTCSDB(_tcsVersion))
                {
                    _spaceRequired = _tcsSQLHelper.GetSpaceRequired().GetAwaiter().GetResult();
                    lblSpaceRequired.Invoke((MethodInvoker)delegate
                    {
                        lblSpaceRequired.Text = $"{_spaceRequired} MB";
                    });

                    // Too little space: path selection is enabled, but the button stays off and no
                    // scans are loaded. Setting `_canGenerate` lets `DisplayAvailableSpace` turn
                    // the button on once a path with room is chosen. The button's click handler
                    // then loads the scans.
                    if (_spaceAvailable < _spaceRequired)
                    {
                        btnSelectExportPath.Invoke((MethodInvoker)delegate
                        {
                            btnSelectExportPath.Enabled = true;
                        });
                        txtExportPath.Invoke((MethodInvoker)delegate
                        {
                            txtExportPath.Enabled = true;
                        });
                        btnGenerateReports.Invoke((MethodInvoker)delegate
                        {
                            btnGenerateReports.Enabled = false;
                        });
                        lblSummary.Invoke((MethodInvoker)delegate
                        {
                            lblSummary.Text =
                                "Found TCS " + _sTCSVersion
                                + ", but there is no enough space to "
                                + "generate reports in current drive, please chose a different "
                                + "folder in other drive or free spaces. ";
                            lblSummary.ForeColor = System.Drawing.Color.Red;
                        });

                        _canGenerate = true;
                        return;
                    }
                    else if (_spaceAvailable - _spaceRequired <= _spaceLeft)
                    {
                        // Tight margin: the same arithmetic as the `_spaceLeft` example applies,
                        // so a warning is shown while generation stays possible.
                        btnSelectExportPath.Invoke((MethodInvoker)delegate
                        {
                            btnSelectExportPath.Enabled = true;
                        });
                        btnGenerateReports.Invoke((MethodInvoker)delegate
                        {
                            // `_canGenerate` has not been set true on this path yet, so the button
                            // stays disabled until scans are loaded.
                            btnGenerateReports.Enabled = _canGenerate;
                        });

                        txtExportPath.Invoke((MethodInvoker)delegate
                        {
                            txtExportPath.Enabled = true;
                        });
                        lblSummary.Invoke((MethodInvoker)delegate
                        {
                            lblSummary.Text =
                                "Found TCS " + _sTCSVersion +
                                ", but you will run out of disk space! Please run with caution ";
                            lblSummary.ForeColor = System.Drawing.Color.Red;
                        });
                        // Generation is allowed only if scans were found. `DisplayAvailableSpace`
                        // then runs on the UI thread to re-apply the button state and message.
                        PopulateScans();
                        _canGenerate = _totalScans > 0;
                        if (_canGenerate)
                        {
                            btnGenerateReports.Invoke((MethodInvoker)DisplayAvailableSpace);
                        }
                        // Reset so that the "Estimate Time" display starts counting from when
                        // loading finished.
                        _generateStartTime = DateTime.Now;
                        return;
                    }

                    // Enough space: the code shows the normal prompt and loads the scans the same
                    // way as the branch above.
                    btnSelectExportPath.Invoke((MethodInvoker)delegate
                    {
                        btnSelectExportPath.Enabled = true;
                    });
                    btnGenerateReports.Invoke((MethodInvoker)delegate
                    {
                        btnGenerateReports.Enabled = _canGenerate;
                    });
                    txtExportPath.Invoke((MethodInvoker)delegate
                    {
                        txtExportPath.Enabled = true;
                    });
                    lblSummary.Invoke((MethodInvoker)delegate
                    {
                        lblSummary.Text = "Found TCS " + _sTCSVersion + ", please select a path and click Generate Reports button to begin.";
                        lblSummary.ForeColor = System.Drawing.Color.Black;
                    });
                    PopulateScans();
                    _canGenerate = _totalScans > 0;
                    if (_canGenerate)
                    {
                        btnGenerateReports.Invoke((MethodInvoker)DisplayAvailableSpace);
                    }
                    _generateStartTime = DateTime.Now;
                    return;
                }
            }
            else
            {
                lblSummary.Invoke((MethodInvoker)delegate
                {
                    lblSummary.Text = "Didn't find TCS DB 2.0 or a valid previous version. Please make sure you have a valid TCS DB, and try again. ";
                    lblSummary.ForeColor = System.Drawing.Color.Red;
                });
            }
        }

        /// <summary>
        /// Maps the version to its display text and a validity flag. `Unknown` also shows an error
        /// message, and any other value returns false without a message.
        /// </summary>
        private bool IsValidTCSDB(TCSDBVersionEnum tcsVersion)
        {
            var isValidTCSDB = false;
            switch (tcsVersion)
            {
                case TCSDBVersionEnum.Unknown:
                    lblSummary.Invoke((MethodInvoker)delegate
                    {
                        lblSummary.Text = "Didn't find TCS DB 2.0 or a valid previous version. Please make sure you have a valid TCS DB, and try again. ";
                        lblSummary.ForeColor = System.Drawing.Color.Red;
                    });

                    return isValidTCSDB;
                case TCSDBVersionEnum.V20:
                    _sTCSVersion = "2.0";
                    isValidTCSDB = true;
                    return isValidTCSDB;
                case TCSDBVersionEnum.V15:
                    _sTCSVersion = "1.5";
                    isValidTCSDB = true;
                    return isValidTCSDB;
            }

            return isValidTCSDB;
        }

        private void DisplayAvailableSpace()
        {
            // Only the first character is used as the drive letter; a path shorter than two
            // characters, or one not starting with a letter, shows "N/A" and leaves
            // `_spaceAvailable` unchanged.
            var exportPath = txtExportPath.Text.Trim();
            string driveName  = string.Empty;
            
            if (exportPath.Length >= 2)
            {
                driveName = exportPath.Substring(0, 1);
                if (!char.IsLetter(char.Parse(driveName)))
                {
                    lblSpaceAvailable.Text = "N/A";
                    _logger.Warn($"First letter {driveName} must be a drive name. ");
                    return;
                }
            }
            else
            {
                lblSpaceAvailable.Text = "N/A";
                _logger.Warn($"Export path {exportPath} must be valid path. ");
                return;
            }

            try
            {
                var driveInfo = new DriveInfo(driveName);
                if (driveInfo.IsReady)
                {
                    // Bytes are divided by 1,000,000 and truncated: 52,428,800,000 free bytes give
                    // 52428 MB.
                    _spaceAvailable = (int)(driveInfo.AvailableFreeSpace / 1000000);
                    lblSpaceAvailable.Text = _spaceAvailable.ToString() + " MB";
                    // Until `Run` or `PopulateScans` enables generation, only the free-space label
                    // changes.
                    if (!_canGenerate)
                    {
                        return;
                    }
                    // Applies the same three-way space check as `Run`, but sets the controls
                    // directly, since this runs on the UI thread.
                    if (_spaceAvailable < _spaceRequired)
                    {
                        btnSelectExportPath.Enabled = true;
                        txtExportPath.Enabled = true;
                        btnGenerateReports.Enabled = false;
                        lblSummary.Text =
                            "Found TCS " + _sTCSVersion 
                            + ", but there is no enough space to "
                            + "generate reports in current drive, please chose a different "
                            + "folder in other drive or free spaces. ";
                        lblSummary.ForeColor = System.Drawing.Color.Red;
                    }
                    else if(_spaceAvailable - _spaceRequired <= _spaceLeft)
                    {
                        btnSelectExportPath.Enabled = true;
                        txtExportPath.Enabled = true;
                        btnGenerateReports.Enabled = true;
                        lblSummary.Text =
                            "Found TCS " + _sTCSVersion +
                            ", but you will run out of disk space! Please run with caution ";
                        lblSummary.ForeColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        btnSelectExportPath.Enabled = true;
                        txtExportPath.Enabled = true;
                        btnGenerateReports.Enabled = true;
                        lblSummary.Text = "Found TCS " + _sTCSVersion + ", please select a path and click Generate Reports button to begin.";
                        lblSummary.ForeColor = System.Drawing.Color.Black;
                    }
                }
                else
                {
                    lblSpaceAvailable.Text = "N/A";
                    _logger.Warn($"Dirve {driveName} is not accessible. ");
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a drive letter that does not exist, shows "N/A" and is
                // only logged.
                lblSpaceAvailable.Text = "N/A";
                _logger.WarnFormat("Warning in calculating available space. {0}", ex.Message);
            }
        }

        /// <summary>
        /// The first pass asks for confirmation. If the `UpdateGUI` loop is still running, this
        /// close is cancelled, and the summary is written if a run was confirmed. The handler then
        /// waits on a pool thread for the loop to end and calls `Close` again. Waiting off the UI
        /// thread matters because the loop's `Invoke` calls need the UI thread free. The second
        /// pass returns at once because `_isStopping` is already set.
        /// </summary>
        private async void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(_isStopping )
            {
                return;
            }
            if(MessageBox.Show("Are you sure you want to exit?", "Exit Application", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                _isStopping = true;

                if (_isInvokeInProgress)
                {
                    e.Cancel = true;
                    ExportSummary();
                    await Task.Factory.StartNew(()=>
                    {
                        while (_isInvokeInProgress)
                        {
                        }
                    });
                    Close();
                }
                
                // Stops every started worker and skips empty slots when no run was started. When
                // closing was deferred, this runs after the second `Close` call returns.
                foreach (var worker in _workers)
                {
                    if (worker != null)
                    {
                        worker.Stop();
                    }
                }
            }
            else
            {
                // Declining keeps the form open and everything running.
                e.Cancel = true;
            }
        }
    }
}
