/*
 * Reads gait-scan, flatbed, patient, user, account, settings and version data from the [TCS] SQL
 * Server database, and returns each outcome as a TCSSQLHelperResult with its own result code
 * instead of an exception. Three async methods open and dispose a connection built from the stored
 * connection string. Every other query method runs on a connection the caller passes in. Queries
 * go through three private fetch helpers, which log failures and differ on whether zero rows count
 * as success. The public wrappers rename any failure to their own code, and the report methods
 * reshape rows by filtering by foot side, translating for zh-CN and swapping analysis ids for
 * text.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace PririNex.Helper
{
    /// <summary>
    /// An instance holds only the connection string, the logger, the command timeout and the PDF
    /// size average, all set at construction. No method stores per-call data in fields, so results
    /// depend only on the arguments and the database.
    /// </summary>
    public class TCSSQLHelper
    {
        #region Private/Protected Fields
        /// <summary>
        /// The only language given special handling. The comparison is an exact, case-sensitive
        /// string match.
        /// </summary>
        private const string LANG_CHINESE = "zh-CN";
        /// <summary>
        /// Used only by the three async methods, which build, open and dispose a connection of
        /// their own; every other query runs on the connection given by its caller.
        /// </summary>
        private string _tcsConnectionString;
        /// <summary>
        /// Receives every error this class logs: the failing command text or procedure name, its
        /// parameters where there are any, and the exception message with its stack trace.
        /// </summary>
        private ILog _logger;
        /// <summary>
        /// Assigned to CommandTimeout on each command built here, which SqlCommand reads in
        /// seconds. Nothing in this class assigns it after the initializer.
        /// </summary>
        private int _sqlCommandTimeout = 300;
        /// <summary>
        /// This average is taken in the same unit that GetSpaceRequired divides by 1000. The
        /// constructor always overwrites this default.
        /// </summary>
        private decimal _averagePDFFileSize = 650;

        #endregion

        #region Public Properties
        /// <summary>
        /// Read-only view of the connection string passed to the constructor; with no setter, it
        /// cannot change after construction.
        /// </summary>
        public string TCSConnectionString
        {
            get { return _tcsConnectionString; }
        }
        #endregion

        /// <summary>
        /// Stores the three arguments as given, with no null or range checks. A null logger fails
        /// only later, when an error is logged. A zero average makes GetSpaceRequired return 0 for
        /// any scan count.
        /// </summary>
        public TCSSQLHelper(ILog logger, string tcsConnectionString, decimal averagePDFFileSize)
        {
            _tcsConnectionString = tcsConnectionString;
            _logger = logger;
            _averagePDFFileSize = averagePDFFileSize;
        }

        #region Public Methods

        /// <summary>
        /// Any exception on open counts as "not present", including bad credentials or timeouts.
        /// The connection is disposed on both paths.
        /// </summary>
        public async Task<bool> DoesTCSSQLServerExpressExist()
        {
            using (SqlConnection sqlConn = new SqlConnection(_tcsConnectionString))
            {
                try
                {
                    // Only the open is tested and no query is sent, so a reachable server that
                    // lacks the expected tables or procedures still yields true.
                    await sqlConn.OpenAsync();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public async Task<int> GetSpaceRequired()
        {
            int spaceRequired = 0;
            try
            {
                // This method owns its connection: it is opened here and disposed when the block
                // ends, unlike the query methods below, which take one from the caller.
                using (SqlConnection conTCS = new SqlConnection(_tcsConnectionString))
                {
                    // A failed open is caught and logged below, so the caller cannot tell an
                    // unreachable server from a GaitScan table with no rows.
                    await conTCS.OpenAsync();
                    // GetRecords reports an empty GaitScan table as a failure, so no scans also
                    // gives 0 here.
                    var getGaitScanSummariesResult = GetScanSummaries(conTCS);
                    if (getGaitScanSummariesResult.ResultCode == TCSSQLHelperResultCode.Succeeded)
                    {
                        // The size is reckoned as scan count × average PDF size ÷ 1000, rounded
                        // up. For example, 1,234 scans × 650 / 1000 = 802.1, which becomes 803. A
                        // failed or empty query leaves the result at 0. The cast to int would
                        // overflow only for very large counts.
                        spaceRequired =
                            (int)Math.Ceiling(getGaitScanSummariesResult.Rows.Count() * _averagePDFFileSize / 1000);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends here and the result stays at its initial 0. This includes the
                // OverflowException that the decimal-to-int cast throws when the value is too
                // large.
                _logger.Error("GetSpaceRequired: Error: Message: " + ex.Message + ", Stack: " + ex.StackTrace);
            }

            return spaceRequired;
        }

        public async Task<TCSDBVersionEnum> GetDBVersion()
        {
            // Stays Unknown if the open or the query fails, if the Version table has no rows of
            // type Database, or if neither known version string is present.
            TCSDBVersionEnum tcsVersion = TCSDBVersionEnum.Unknown;
            try
            {
                using (SqlConnection conTCS = new SqlConnection(_tcsConnectionString))
                {
                    await conTCS.OpenAsync();
                    var getVersionInDBResult = GetDBVersionRecords(conTCS);
                    if (getVersionInDBResult.ResultCode == TCSSQLHelperResultCode.Succeeded)
                    {
                        if (getVersionInDBResult.Rows.FirstOrDefault(v => v.Field<string>("Version") == "1.2.0.5") != null)
                        {
                            tcsVersion = TCSDBVersionEnum.V20;
                        }
                        else
                        {
                            if (getVersionInDBResult.Rows.FirstOrDefault(v => v.Field<string>("Version") == "1.2.0.4") != null)
                            {
                                tcsVersion = TCSDBVersionEnum.V15;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the open or from the row lambdas are logged, and the method
                // still returns Unknown instead of throwing.
                _logger.Error("GetDBVersion: Error: Message: " + ex.Message + ", Stack: " + ex.StackTrace);
            }

            return tcsVersion;
        }

        /// <summary>
        /// conTCS is used as given, and the caller opens and closes it. lookupMappingLanguage is
        /// read only when lang is exactly zh-CN, so for other languages its contents, even null,
        /// are never touched. Its rows need Lang, TableName, FieldName, SourceIntId and Value
        /// columns.
        /// </summary>
        public TCSSQLHelperResult GetGaitScanRightGaitReport(SqlConnection conTCS, string scanId, string lang, IEnumerable<DataRow> lookupMappingLanguage)
        {
            SqlParameter[] sqlParams = new SqlParameter[1];
            // A new parameter array is built on each call, because one SqlParameter object can
            // belong to only one command's parameter collection, and adding it to a second command
            // throws.
            sqlParams[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) { Value = scanId };

            // Both feet come back in one table. Zero rows still count as success in this helper,
            // so an unknown scan id gives an empty, successful report.
            TCSSQLHelperResult getDataTableResult = GetDataTableFromSP(conTCS, "spGaitReportSelectOne", sqlParams);
            if (getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded)
            {
                // Both sides come from the same procedure, so the rows are filtered to Direction
                // 'R' and sorted by ZoneId. ToTable copies the view, so later edits change only
                // this side's table.
                DataView dv = new DataView(getDataTableResult.DataTable, "Direction = 'R'", "ZoneId", DataViewRowState.CurrentRows);
                getDataTableResult.DataTable = dv.ToTable();

                // Category and Zone are replaced only for zh-CN. Any other language keeps the text
                // returned by the procedure.
                if (lang == LANG_CHINESE)
                {
                    // Rows are edited in place in the filtered copy. For each row the whole lookup
                    // sequence is scanned twice, once for the Category text and once for the Zone
                    // text.
                    foreach (DataRow row in getDataTableResult.DataTable.Rows)
                    {
                        // Cannot use FirstOrDefault to return String.Empty if no mapping is found
                        row["Category"] = lookupMappingLanguage.Where(l => l.Field<string>("Lang") == lang
                        && l.Field<string>("TableName") == "GaitCategory"
                        && l.Field<string>("FieldName") == "Category"
                        && l.Field<int>("SourceIntId") == row.Field<int>("CategoryId")).Select(l => l.Field<string>("Value")).FirstOrDefault();

                        // When no GaitZone mapping matches ZoneId, FirstOrDefault yields null and
                        // Zone is set to null, not to an empty string. Field<int> on SourceIntId
                        // or ZoneId throws if either is DBNull.
                        row["Zone"] = lookupMappingLanguage.Where(l => l.Field<string>("Lang") == lang
                        && l.Field<string>("TableName") == "GaitZone"
                        && l.Field<string>("FieldName") == "Zone"
                        && l.Field<int>("SourceIntId") == row.Field<int>("ZoneId")).Select(l => l.Field<string>("Value")).FirstOrDefault();

                    }
                }
            }

            // Any failure in the shared fetch is renamed to a side-specific code, so callers can
            // tell which section failed.
            getDataTableResult.ResultCode = getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetGaitScanRightGaitReport;
            return getDataTableResult;
        }

        /// <summary>
        /// Same contract as the right-side report: the connection belongs to the caller, and
        /// lookupMappingLanguage is read only for zh-CN.
        /// </summary>
        public TCSSQLHelperResult GetGaitScanLeftGaitReport(SqlConnection conTCS, string scanId, string lang, IEnumerable<DataRow> lookupMappingLanguage)
        {
            SqlParameter[] sqlParams = new SqlParameter[1];
            sqlParams[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) { Value = scanId };

            // Runs the same procedure a second time, so producing both sides costs two round trips
            // for the same scan id.
            TCSSQLHelperResult getDataTableResult = GetDataTableFromSP(conTCS, "spGaitReportSelectOne", sqlParams);
            if (getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded)
            {
                // Same procedure as the right-side report, filtered to Direction 'L' and ordered
                // by ZoneId.
                DataView dv = new DataView(getDataTableResult.DataTable, "Direction = 'L'", "ZoneId", DataViewRowState.CurrentRows);
                getDataTableResult.DataTable = dv.ToTable();

                // As on the right side, any language other than the exact string zh-CN keeps the
                // procedure's own Category and Zone text.
                if (lang == LANG_CHINESE)
                {
                    // Only the filtered copy is edited. The unfiltered table from the procedure is
                    // no longer referenced by the result.
                    foreach (DataRow row in getDataTableResult.DataTable.Rows)
                    {
                        // Cannot use FirstOrDefault to return String.Empty if no mapping is found
                        row["Category"] = lookupMappingLanguage.Where(l => l.Field<string>("Lang") == lang
                        && l.Field<string>("TableName") == "GaitCategory"
                        && l.Field<string>("FieldName") == "Category"
                        && l.Field<int>("SourceIntId") == row.Field<int>("CategoryId")).Select(l => l.Field<string>("Value")).FirstOrDefault();

                        // An unmatched ZoneId leaves Zone null, as on the right side.
                        row["Zone"] = lookupMappingLanguage.Where(l => l.Field<string>("Lang") == lang
                        && l.Field<string>("TableName") == "GaitZone"
                        && l.Field<string>("FieldName") == "Zone"
                        && l.Field<int>("SourceIntId") == row.Field<int>("ZoneId")).Select(l => l.Field<string>("Value")).FirstOrDefault();

                    }
                }
            }

            // Also reached when the fetch failed. The left-side code then replaces
            // FailedToGetRecords, and the description set by the fetch is kept.
            getDataTableResult.ResultCode = getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetGaitScanLeftGaitReport;
            return getDataTableResult;
        }

        /// <summary>
        /// Goes through GetDataTableFromSP, so an empty mapping table still comes back as Succeeded
        /// with a DataTable that has no rows.
        /// </summary>
        public TCSSQLHelperResult GetLookupMappingLanguage(SqlConnection conTCS, string lang)
        {
            SqlParameter[] sqlParams = null;
            // For any language other than zh-CN, the procedure runs with no @lang parameter, so it
            // falls back to whatever default the procedure defines.
            if (lang == LANG_CHINESE)
            {
                sqlParams = new SqlParameter[1];
                // The parameter is declared 10 characters wide; zh-CN has 5, so the value fits as
                // sent.
                sqlParams[0] = new SqlParameter("@lang", SqlDbType.NVarChar, 10) { Value = lang };
            }

            // sqlParams stays null for other languages. GetDataTableFromSP then skips AddRange and
            // logs the parameters as "Null" on failure.
            TCSSQLHelperResult getDataTableResult = GetDataTableFromSP(conTCS, "spLookupMappingLanguageSelectAll", sqlParams);
            getDataTableResult.ResultCode = getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetLookupMappingLanguage;
            return getDataTableResult;
        }

        public TCSSQLHelperResult GetStringsOnReport(SqlConnection conTCS, string lang)
        {
            SqlParameter[] sqlParams = null;
            if (lang == LANG_CHINESE)
            {
                sqlParams = new SqlParameter[1];
                sqlParams[0] = new SqlParameter("@lang", SqlDbType.NVarChar, 10) { Value = lang };
            }

            // An empty result table still counts as Succeeded here; only a missing result set or
            // an exception gives FailedToGetStringsOnReport.
            TCSSQLHelperResult getDataTableResult = GetDataTableFromSP(conTCS, "spStringsOnReportSelectAll", sqlParams);
            getDataTableResult.ResultCode = getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetStringsOnReport;
            return getDataTableResult;
        }

        /// <summary>
        /// One-scan lookup through GetDataTableFromSP. An unknown scan id gives an empty table
        /// marked Succeeded, not FailedToGetExamination.
        /// </summary>
        public TCSSQLHelperResult GetExamination(SqlConnection conTCS, string scanId)
        {
            SqlParameter[] sqlParams = new SqlParameter[1];
            // Size 50 caps what is sent, so a scan id longer than 50 characters reaches the
            // procedure cut to its first 50.
            sqlParams[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) { Value = scanId };

            TCSSQLHelperResult getDataTableResult = GetDataTableFromSP(conTCS, "spExaminationSelectOne", sqlParams);
            getDataTableResult.ResultCode = getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetExamination;
            return getDataTableResult;
        }

        /// <summary>
        /// dtReportAnalysis supplies the text for each id column, read by GaitAnalysisReportId and
        /// Value. Exceptions thrown while rows are rewritten are not caught in this method and
        /// reach the caller, unlike failures of the fetch itself.
        /// </summary>
        public TCSSQLHelperResult GetGaitScanRightExplanation(SqlConnection conTCS, string scanId, IEnumerable<DataRow> dtReportAnalysis)
        {
            SqlParameter[] sqlParams = new SqlParameter[1];
            sqlParams[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) { Value = scanId };

            TCSSQLHelperResult getDataTableResult = GetDataTableFromSP(conTCS, "spRightExplanationSelectOne", sqlParams);

            // With a null analysis set, the raw rows come back unchanged and the status is still
            // Succeeded.
            if (dtReportAnalysis != null && getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded)
            {
                // Each row is rewritten in place in the procedure's own table, which is also the
                // table returned to the caller.
                foreach (DataRow row in getDataTableResult.DataTable.Rows)
                {
                    // Column names are fixed by the shape of spRightExplanationSelectOne's result.
                    // A name missing from the returned table throws an ArgumentException, and the
                    // enclosing call fails.
                    UpdateColValue(dtReportAnalysis, row, "OMHS_ReturnDesc_Right", true);
                    UpdateColValue(dtReportAnalysis, row, "EarlyMST_ReturnDesc_Right", true);
                    UpdateColValue(dtReportAnalysis, row, "LateMST_ReturnDesc_Right", true);
                    // Calls without the flag need only the matching Id column. For example,
                    // MIDP_ReturnDesc_Right is filled from the analysis row whose id is in
                    // MIDP_ReturnDesc_RightId.
                    UpdateColValue(dtReportAnalysis, row, "MIDP_ReturnDesc_Right");
                    UpdateColValue(dtReportAnalysis, row, "PP_ReturnDesc_Right");
                    UpdateColValue(dtReportAnalysis, row, "EarlyPTMet1_ReturnDesc_Right");
                    UpdateColValue(dtReportAnalysis, row, "LatePTMet1_ReturnDesc_Right");
                    UpdateColValue(dtReportAnalysis, row, "EarlyPTMet2_ReturnDesc_Right", true);
                    UpdateColValue(dtReportAnalysis, row, "LatePTMet2_ReturnDesc_Right", true);
                    UpdateColValue(dtReportAnalysis, row, "UnderloadMet_ReturnDesc_Right", true);
                    UpdateColValue(dtReportAnalysis, row, "OverloadMet_ReturnDesc_Right", true);
                    UpdateColValue(dtReportAnalysis, row, "LH_ReturnDesc_Right");
                    UpdateColValue(dtReportAnalysis, row, "MH_ReturnDesc_Right");
                    // Expr1 is handled like the other text columns, so the row must also contain
                    // an Expr1Id column.
                    UpdateColValue(dtReportAnalysis, row, "Expr1");
                }
            }

            // A null dtReportAnalysis does not affect the code; only the fetch result decides
            // between Succeeded and FailedToGetGaitScanRightExplanation.
            getDataTableResult.ResultCode = getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetGaitScanRightExplanation;
            return getDataTableResult;
        }

        /// <summary>
        /// Left-side counterpart of GetGaitScanRightExplanation. It reads
        /// spLeftExplanationSelectOne, uses the same analysis rows, and lets the same exceptions
        /// through.
        /// </summary>
        public TCSSQLHelperResult GetGaitScanLeftExplanation(SqlConnection conTCS, string scanId, IEnumerable<DataRow> dtReportAnalysis)
        {
            SqlParameter[] sqlParams = new SqlParameter[1];
            sqlParams[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) { Value = scanId };

            TCSSQLHelperResult getDataTableResult = GetDataTableFromSP(conTCS, "spLeftExplanationSelectOne", sqlParams);

            // Skipped when no analysis rows are given or the fetch failed; in the failed case the
            // result has no table to walk.
            if (dtReportAnalysis != null && getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded)
            {
                foreach (DataRow row in getDataTableResult.DataTable.Rows)
                {
                    // Mirrors the right-side list with the _Left suffix. "Expr1" is shared by both
                    // sides.
                    UpdateColValue(dtReportAnalysis, row, "OMHS_ReturnDesc_Left", true);
                    // Each flagged call reads one Id and one Replace column. For example,
                    // EarlyMST_ReturnDesc_Left is built from EarlyMST_ReturnDesc_LeftId and
                    // EarlyMST_ReturnDesc_LeftReplace.
                    UpdateColValue(dtReportAnalysis, row, "EarlyMST_ReturnDesc_Left", true);
                    UpdateColValue(dtReportAnalysis, row, "LateMST_ReturnDesc_Left", true);
                    UpdateColValue(dtReportAnalysis, row, "MIDP_ReturnDesc_Left");
                    UpdateColValue(dtReportAnalysis, row, "PP_ReturnDesc_Left");
                    UpdateColValue(dtReportAnalysis, row, "EarlyPTMet1_ReturnDesc_Left");
                    UpdateColValue(dtReportAnalysis, row, "LatePTMet1_ReturnDesc_Left");
                    UpdateColValue(dtReportAnalysis, row, "EarlyPTMet2_ReturnDesc_Left", true);
                    UpdateColValue(dtReportAnalysis, row, "LatePTMet2_ReturnDesc_Left", true);
                    UpdateColValue(dtReportAnalysis, row, "UnderloadMet_ReturnDesc_Left", true);
                    UpdateColValue(dtReportAnalysis, row, "OverloadMet_ReturnDesc_Left", true);
                    UpdateColValue(dtReportAnalysis, row, "LH_ReturnDesc_Left");
                    UpdateColValue(dtReportAnalysis, row, "MH_ReturnDesc_Left");
                    UpdateColValue(dtReportAnalysis, row, "Expr1");
                }
            }

            // As in the right-side method, a failure keeps the fetch's description and takes the
            // left-side code.
            getDataTableResult.ResultCode = getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetGaitScanLeftExplanation;
            return getDataTableResult;
        }

        /// <summary>
        /// Overwrites the text column of one explanation row with the analysis text whose
        /// GaitAnalysisReportId equals the row's "&lt;mainColName&gt;Id" value. hasReplace also
        /// fills in the "[###]" placeholder. Callers pass true only for the columns whose text
        /// carries that placeholder.
        /// </summary>
        private void UpdateColValue(IEnumerable<DataRow> dtReportAnalysis, DataRow row, string mainColName, bool hasReplace = false)
        {
            // Worked case: if OMHS_ReturnDesc_RightId holds 12, analysis row 12 reads "Heel at
            // [###]", and OMHS_ReturnDesc_RightReplace holds 40, then the column becomes "Heel at
            // 40". Convert.ToInt32 also accepts a numeric string id such as "12".
            if (hasReplace)
            {
                // Replaces every "[###]" in the looked-up text with the value of the column named
                // mainColName + "Replace". Both the "Id" and "Replace" columns must exist in the
                // row, or the indexer throws. Convert.ToInt32 throws when the Id value is DBNull.
                // If no analysis row matches the Id, GetAnalysisValue returns null and the Replace
                // call throws a NullReferenceException.
                row[mainColName] = GetAnalysisValue(dtReportAnalysis, Convert.ToInt32(row[mainColName + "Id"]))
                    .Replace("[###]", row[mainColName + "Replace"].ToString());
            }
            else
            {
                // Without a replacement, a missing mapping writes null into the column, and the
                // report shows it as empty.
                row[mainColName] = GetAnalysisValue(dtReportAnalysis, Convert.ToInt32(row[mainColName + "Id"]));
            }
        }

        /// <summary>
        /// Returns the first matching Value, or null when no row matches. Any duplicate ids after
        /// the first are ignored.
        /// </summary>
        private string GetAnalysisValue(IEnumerable<DataRow> dtReportAnalysis, int id)
        {
            // Where runs lazily, so scanning stops at the first match. Field<int> throws if
            // GaitAnalysisReportId is DBNull in any row read before that match.
            return dtReportAnalysis.Where(a => a.Field<int>("GaitAnalysisReportId") == id).Select(a => a.Field<string>("Value")).FirstOrDefault();
        }

        public TCSSQLHelperResult GetGaitScanReportAnalysis(SqlConnection conTCS, string lang)
        {
            SqlParameter[] sqlParams = null;
            if (lang == LANG_CHINESE)
            {
                sqlParams = new SqlParameter[1];
                sqlParams[0] = new SqlParameter("@lang", SqlDbType.NVarChar, 10) { Value = lang };
            }

            // An empty table still succeeds here. If its rows are then used as dtReportAnalysis,
            // every unflagged column becomes null and every flagged column throws.
            TCSSQLHelperResult getDataTableResult = GetDataTableFromSP(conTCS, "spGaitReportAnalysisSelectAll", sqlParams);
            getDataTableResult.ResultCode = getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetGaitScanReportAnalysis;
            return getDataTableResult;
        }

        /// <summary>
        /// Table-returning fetch: an unknown scan id gives an empty Succeeded result, and only real
        /// failures map to FailedToGetExaminationReport.
        /// </summary>
        public TCSSQLHelperResult GetExaminationReport(SqlConnection conTCS, string scanId)
        {
            SqlParameter[] sqlParams = new SqlParameter[1];
            sqlParams[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) { Value = scanId };

            TCSSQLHelperResult getDataTableResult = GetDataTableFromSP(conTCS, "spExaminationReportSelectOne", sqlParams);
            getDataTableResult.ResultCode = getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetExaminationReport;
            return getDataTableResult;
        }

        /// <summary>
        /// The result carries a DataTable, not a Rows list, and may hold zero rows while marked
        /// Succeeded.
        /// </summary>
        public TCSSQLHelperResult GetScanImages(SqlConnection conTCS, string scanId)
        {
            SqlParameter[] sqlParams = new SqlParameter[1];
            sqlParams[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) { Value = scanId };

            TCSSQLHelperResult getRecordsResult = GetDataTableFromSP(conTCS, "spScanImageSelectOne", sqlParams);
            getRecordsResult.ResultCode = getRecordsResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetScanImages;
            return getRecordsResult;
        }

        /// <summary>
        /// Same table-returning pattern; only a missing result set or an exception maps to
        /// FailedToGetFlatbedDetail.
        /// </summary>
        public TCSSQLHelperResult GetFlatbedDetail(SqlConnection conTCS, string scanId)
        {
            SqlParameter[] sqlParams = new SqlParameter[1];
            sqlParams[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) { Value = scanId };

            TCSSQLHelperResult getDataTableResult = GetDataTableFromSP(conTCS, "spFlatbedSelectOne", sqlParams);
            getDataTableResult.ResultCode = getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetFlatbedDetail;
            return getDataTableResult;
        }

        /// <summary>
        /// Same procedure as GetGaitScanSummaries but through GetDataTableFromSP: the whole table
        /// is returned, and zero rows count as success.
        /// </summary>
        public TCSSQLHelperResult GetGaitScanDetail(SqlConnection conTCS, string scanId)
        {
            SqlParameter[] sqlParams = new SqlParameter[1];
            sqlParams[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) { Value = scanId };

            TCSSQLHelperResult getDataTableResult = GetDataTableFromSP(conTCS, "spGaitScanSelectOne", sqlParams);
            getDataTableResult.ResultCode = getDataTableResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetGaitScanDetail;
            return getDataTableResult;
        }

        public TCSSQLHelperResult GetGaitScanSummaries(SqlConnection conTCS, string scanId)
        {
            SqlParameter[] sqlParams = new SqlParameter[1];
            sqlParams[0] = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50) { Value = scanId };

            // Through GetRecordsFromSP the result is a row list, and a scan id with no rows is a
            // failure, renamed here to FailedToGetGaitScanSummaries.
            TCSSQLHelperResult getRecordsResult = GetRecordsFromSP(conTCS, "spGaitScanSelectOne", sqlParams);
            getRecordsResult.ResultCode = getRecordsResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetGaitScanSummaries;
            return getRecordsResult;
        }

        /// <summary>
        /// Reads every GaitScan row with no filter, and GetSpaceRequired counts the rows returned.
        /// Failures, including an empty table, share the FailedToGetGaitScanSummaries code with the
        /// per-scan method.
        /// </summary>
        public TCSSQLHelperResult GetScanSummaries(SqlConnection conTCS)
        {
            string commandText = @"SELECT [ScanId]
                                      ,[DoctorId]
                                      ,[PatientId]
                                      ,[CreatedDate]
                                  FROM [TCS].[dbo].[GaitScan]";
            var getRecordsResult = GetRecords(conTCS, commandText);
            getRecordsResult.ResultCode = getRecordsResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetGaitScanSummaries;
            return getRecordsResult;
        }

        public TCSSQLHelperResult GetFlatbedSummaries(SqlConnection conTCS)
        {
            string commandText = @"SELECT [ScanId]
                                      ,[DoctorId]
                                      ,[PatientId]
                                      ,[CreatedDate]
                                  FROM [TCS].[dbo].[Flatbed]";
            // GetRecords already fails on an empty Flatbed table, so the filter below runs only
            // when at least one row exists.
            TCSSQLHelperResult getRecordsResult = GetRecords(conTCS, commandText);
            if (getRecordsResult.ResultCode == TCSSQLHelperResultCode.Succeeded)
            {
                try
                {
                    // Scans missing either DoctorId or PatientId are dropped. If nothing survives
                    // the filter, the call fails rather than returning an empty list.
                    getRecordsResult.Rows = getRecordsResult.Rows.Where(f => !f.IsNull("DoctorId") && !f.IsNull("PatientId")).ToList();
                    // The filtered list is already materialized by ToList, so Count here does not
                    // rerun the IsNull checks.
                    if (getRecordsResult.Rows.Count() <= 0)
                    {
                        _logger.Error("GetFlatbedSummaries: Command Text: " + commandText);
                        return new TCSSQLHelperResult()
                        {
                            ResultCode = TCSSQLHelperResultCode.FailedToGetFlatbedSummaries,
                            ResultDesc = "Version table is empty. "
                        };
                    }
                }
                catch (Exception ex)
                {
                    // IsNull throws if the column name is absent from the table. That or any other
                    // error in the filter returns a new failure result carrying the exception
                    // text.
                    _logger.Error("GetFlatbedSummaries: Command Text: " + commandText);
                    _logger.Error("GetFlatbedSummaries: Error: Message: " + ex.Message + ", Stack: " + ex.StackTrace);
                    return new TCSSQLHelperResult()
                    {
                        ResultCode = TCSSQLHelperResultCode.FailedToGetFlatbedSummaries,
                        ResultDesc = ex.Message
                    };
                }
            }

            // Reached after a successful filter, or with the code from GetRecords when the query
            // itself failed, which is renamed here.
            getRecordsResult.ResultCode = getRecordsResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetFlatbedSummaries;
            return getRecordsResult;
        }

        public TCSSQLHelperResult GetPatients(SqlConnection conTCS)
        {
            string commandText = @"SELECT [PatientId]
                                      ,[DoctorId]
                                      ,[FirstName]
                                      ,[LastName]
                                  FROM [TCS].[dbo].[Patient]";
            // An empty Patient table comes back as FailedToGetPatients, the same code as a query
            // error.
            var getRecordsResult = GetRecords(conTCS, commandText);
            getRecordsResult.ResultCode = getRecordsResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetPatients;
            return getRecordsResult;
        }

        public TCSSQLHelperResult GetUsers(SqlConnection conTCS, TCSDBVersionEnum tcsVersion)
        {
            // ActiveLanguage is selected only for V20, since the other query leaves it out.
            // Readers of these rows must not expect the column for V15 or Unknown.
            string commandText = tcsVersion == TCSDBVersionEnum.V20 ? @"SELECT [UserId]
                                      ,[FirstName]
                                      ,[LastName]
                                      ,[Password]
                                      ,[AccountNumber]
                                      ,[ActiveLanguage]
                                  FROM [TCS].[dbo].[User]" : @"SELECT [UserId]
                                      ,[FirstName]
                                      ,[LastName]
                                      ,[Password]
                                      ,[AccountNumber]
                                  FROM [TCS].[dbo].[User]";
            var getRecordsResult = GetRecords(conTCS, commandText);
            getRecordsResult.ResultCode = getRecordsResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetUsers;
            return getRecordsResult;
        }

        public TCSSQLHelperResult GetAccounts(SqlConnection conTCS)
        {
            // This table names its key AccountNo, while GetUsers reads AccountNumber from User, so
            // readers must use each table's own column name.
            string commandText = @"SELECT [AccountNo]
                                ,[AccountName]
                                ,[ServicePassword]
                                ,[RegistrationDate]
                                ,[StatusCode]
                            FROM [TCS].[dbo].[Account]";
            var getRecordsResult = GetRecords(conTCS, commandText);
            getRecordsResult.ResultCode = getRecordsResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetAccounts;
            return getRecordsResult;
        }

        public TCSSQLHelperResult GetTCSSettings(SqlConnection conTCS)
        {
            string commandText = @"SELECT [Id]
                                      ,[DoctorId]
                                      ,[LengthUnit]
                                      ,[WeightUnit]
                                      ,[ShoeSizeUnit]
                                      ,[HasVoice]
                                      ,[ScanAutoSave]
                                      ,[DoStatic]
                                      ,[RTSpeed]
                                      ,[PatientSortMode]
                                      ,[PatientInfoOption]
                                      ,[ArchitechDefaultView]
                                      ,[ShowNavigationPane]
                                      ,[HasGaitScan]
                                      ,[HasArchitech]
                                      ,[ResourceDisplayOrder]
                                      ,[IsShowAddModsInOneView]
                                      ,[CreatedDate]
                                      ,[DeletionCode]
                                      ,[PromptOnExit]
                                  FROM [TCS].[dbo].[Settings]";
            // Returns every Settings row. Failures, including an empty table, take the code
            // FailedToGetOBDAVIOSettings.
            var getRecordsResult = GetRecords(conTCS, commandText);
            getRecordsResult.ResultCode = getRecordsResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetOBDAVIOSettings;
            return getRecordsResult;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Only rows whose type is 'Database' are read, and GetDBVersion then looks for its known
        /// version strings among them.
        /// </summary>
        private TCSSQLHelperResult GetDBVersionRecords(SqlConnection conTCS)
        {
            string commandText = @"SELECT [Id]
                              ,[Version]
                          FROM [TCS].[dbo].[Version]
                          where [type] = 'Database'";
            TCSSQLHelperResult getVersionRecordsResult = GetRecords(conTCS, commandText);
            getVersionRecordsResult.ResultCode = getVersionRecordsResult.ResultCode == TCSSQLHelperResultCode.Succeeded ? TCSSQLHelperResultCode.Succeeded : TCSSQLHelperResultCode.FailedToGetDBVersion;
            return getVersionRecordsResult;
        }

        /// <summary>
        /// Unlike GetRecordsFromSP, a result table with zero rows still counts as success. Only a
        /// missing result set is a failure. The caller's connection must already be open, and it is
        /// not closed here.
        /// </summary>
        private TCSSQLHelperResult GetDataTableFromSP(SqlConnection conTCS, string spName, SqlParameter[] spParameters)
        {
            try
            {
                DataSet ds = new DataSet();
                SqlDataAdapter da = new SqlDataAdapter();
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = spName;
                cmd.CommandType = CommandType.StoredProcedure;
                if (spParameters!=null)
                {
                    cmd.Parameters.AddRange(spParameters);
                }
                cmd.Connection = conTCS;
                cmd.CommandTimeout = _sqlCommandTimeout;
                da.SelectCommand = cmd;
                // Fill loads every result set the procedure returns, but only the first table is
                // used below. A result set with no rows still yields a table.
                da.Fill(ds);

                // Tables.Count is 0 only when the procedure returns no result set at all, which is
                // the one non-exception failure of this helper.
                if (ds.Tables.Count > 0)
                {
                    return new TCSSQLHelperResult()
                    {
                        ResultCode = TCSSQLHelperResultCode.Succeeded,
                        DataTable = ds.Tables[0]
                    };
                }

                // The "Version table is empty." text is shared by every fetch helper, whatever the
                // query was.
                _logger.Error("GetDataTableFromSP: Command Text: " + spName + ", Params: " + (spParameters == null ? "Null" : ConcatAllParams(spParameters)));
                return new TCSSQLHelperResult() { ResultCode = TCSSQLHelperResultCode.FailedToGetRecords, ResultDesc = "Version table is empty. " };
            }
            catch (Exception ex)
            {
                // Both log lines come before the return. The caller sees only the exception
                // message in ResultDesc, not the stack.
                _logger.Error("GetDataTableFromSP: Command Text: " + spName + ", Params: " + (spParameters == null ? "Null" : ConcatAllParams(spParameters)));
                _logger.Error("GetDataTableFromSP: Error: Message: " + ex.Message + ", Stack: " + ex.StackTrace);
                return new TCSSQLHelperResult() { ResultCode = TCSSQLHelperResultCode.FailedToGetRecords, ResultDesc = ex.Message };
            }
        }

        /// <summary>
        /// spParameters must not be null here, since AddRange and ConcatAllParams would throw. Zero
        /// rows is reported as FailedToGetRecords.
        /// </summary>
        private TCSSQLHelperResult GetRecordsFromSP(SqlConnection conTCS, string spName, SqlParameter[] spParameters)
        {
            List<DataRow> records = new List<DataRow>();
            try
            {
                DataSet ds = new DataSet();
                SqlDataAdapter da = new SqlDataAdapter();
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = spName;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(spParameters);
                cmd.Connection = conTCS;
                cmd.CommandTimeout = _sqlCommandTimeout;
                da.SelectCommand = cmd;
                da.Fill(ds);

                // Both counts are checked, so an empty first table falls through to the failure
                // below instead of giving an empty success.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // Rows are added as references into the list. They still belong to
                        // ds.Tables[0], so reads on them keep working after the method returns.
                        records.Add(ds.Tables[0].Rows[i]);
                    }
                    return new TCSSQLHelperResult() { ResultCode = TCSSQLHelperResultCode.Succeeded, Rows = records };
                }

                _logger.Error("GetRecordsFromSP: Command Text: " + spName + ", Params: " + ConcatAllParams(spParameters));
                return new TCSSQLHelperResult() { ResultCode = TCSSQLHelperResultCode.FailedToGetRecords, ResultDesc = "Version table is empty. " };
            }
            catch (Exception ex)
            {
                _logger.Error("GetRecordsFromSP: Command Text: " + spName + ", Params: " + ConcatAllParams(spParameters));
                _logger.Error("GetRecordsFromSP: Error: Message: " + ex.Message + ", Stack: " + ex.StackTrace);
                return new TCSSQLHelperResult() { ResultCode = TCSSQLHelperResultCode.FailedToGetRecords, ResultDesc = ex.Message };
            }
        }

        public string ConcatAllParams(SqlParameter[] spParams)
        {
            StringBuilder sb = new StringBuilder();
            foreach (SqlParameter param in spParams)
            {
                // param.Value.ToString() throws when a value is null. Callers log only parameters
                // that always have a value set.
                sb.Append("Name: " + param.ParameterName + ", Value: " + param.Value.ToString() + " ");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Runs raw text SQL on the caller's open connection with the 300-second timeout. Zero rows
        /// is treated as failure, so empty tables look the same as query errors to callers.
        /// </summary>
        private TCSSQLHelperResult GetRecords(SqlConnection conTCS, string commandText)
        {
            List<DataRow> records = new List<DataRow>();
            try
            {
                DataSet ds = new DataSet();
                SqlDataAdapter da = new SqlDataAdapter();
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = commandText;
                // CommandType.Text sends the string as written. Every caller in this class passes
                // fixed SQL with no parameters.
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conTCS;
                cmd.CommandTimeout = _sqlCommandTimeout;
                da.SelectCommand = cmd;
                da.Fill(ds);

                // As in GetRecordsFromSP, a first table with zero rows is reported as failure, so
                // callers cannot tell an empty table from a broken query by code alone.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        records.Add(ds.Tables[0].Rows[i]);
                    }
                    return new TCSSQLHelperResult() { ResultCode = TCSSQLHelperResultCode.Succeeded, Rows = records };
                }

                // Only the command text is logged here, because these queries carry no parameters.
                _logger.Error("GetRecords: Command Text: " + commandText);
                return new TCSSQLHelperResult() { ResultCode = TCSSQLHelperResultCode.FailedToGetRecords, ResultDesc = "Version table is empty. " };
            }
            catch (Exception ex)
            {
                _logger.Error("GetRecords: Command Text: " + commandText);
                _logger.Error("GetRecords: Error: Message: " + ex.Message + ", Stack: " + ex.StackTrace);
                // The exception message becomes ResultDesc. Each public wrapper then replaces
                // FailedToGetRecords with its own code and keeps this text.
                return new TCSSQLHelperResult() { ResultCode = TCSSQLHelperResultCode.FailedToGetRecords, ResultDesc = ex.Message };
            }
        }
        #endregion
    }
}
