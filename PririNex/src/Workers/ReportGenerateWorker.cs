/*
 * Generates PDF reports for a list of scans, one after another, on a dedicated background thread.
 * The constructor builds one ScanReportGenerator that is reused for every scan and creates the
 * thread; Start launches it, and Stop sets a flag that is checked before each scan. After every
 * scan, whether it succeeded or threw, the UpdateCount event reports the running count and the
 * generator's status and failure reason.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using PririNex.Helper;

namespace PririNex.Workers
{
    public class ReportGenerateWorker
    {
        private List<ScanInfo> _scans;
        private Thread thread;
        private ILog _logger;
        private TCSSQLHelper _obdavioSQLHelper;
        private ScanReportGenerator _scanReportGenerator;

        private TCSDBVersionEnum _obdavioVersion;
        private List<DataRow> _obdavioSettings;
        public delegate void UpdateCountHandler(int workerId, int scansProcessed, string scanId, bool status, string reason);
        public event UpdateCountHandler UpdateCount;

        public int Id { get; }

        public ReportGenerateWorker(ILog logger, TCSSQLHelper obdavioSQLHelper, int id, List<ScanInfo> scans, TCSDBVersionEnum obdavioVersion, List<DataRow> obdavioSettings)
        {
            _logger = logger;
            _obdavioSettings = obdavioSettings;
            Id = id;
            _scans = scans;
            _obdavioSQLHelper = obdavioSQLHelper;
            _obdavioVersion = obdavioVersion;
            _scanReportGenerator = new ScanReportGenerator(_logger, _obdavioSQLHelper, _obdavioVersion, _obdavioSettings);
            thread = new Thread(Run);
        }

        public void Start()
        {
            thread.Start();
        }

        public void Stop()
        {
            _stopping = true;
        }
        /// <summary>
        /// Read only at the top of each loop pass, so a scan already in progress finishes before
        /// the thread exits.
        /// </summary>
        private bool _stopping = false;
        private void Run()
        {
            int processedScanCount = 0;

            foreach (var scan in _scans)
            {
                if (_stopping) return;
                try
                {

                    // Incremented before generation, so failed scans count too: if the third scan
                    // throws, the event still reports 3.
                    processedScanCount++;
                    _scanReportGenerator.GeneratePDF(scan.ScanId, scan.Path, scan.Password, scan.UserId, scan.IsGaitScan, scan.Lang);


                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed, so one failing scan does not stop the
                    // remaining scans.
                    _logger.Error($"Thread Id: {Id}, Scan Id {scan.ScanId}, Error: Message: {ex.Message}, Stack: {ex.StackTrace}");
                }

                // Status and reason are read from the shared generator after the attempt rather
                // than being returned by GeneratePDF.
                UpdateCount(Id, processedScanCount, scan.ScanId, _scanReportGenerator.IsPDFGeneratedSuccessfully, _scanReportGenerator.FailedReason);
            }

        }
    }


    /// <summary>
    /// Per-scan input; Run passes only ScanId, Path, Password, UserId, IsGaitScan and Lang to the
    /// generator.
    /// </summary>
    public class ScanInfo
    {
        public string ScanId { get; set; }
        public string Path { get; set; }
        public string Password { get; set; }
        public bool ScanProcessed { get; set; }
        public bool PDFGenerated { get; set; }
        public string AccountNumber { get; set; }
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public string PatientName { get; set; }

        public bool IsGaitScan { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Lang { get; set; }
        public string FailedReason { get; set; }
    }
}
