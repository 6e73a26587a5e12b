/*
 * Carries a database query's outcome: a result code, a description, and the data as both a row
 * list and a DataTable, alongside enums for database version and failure kinds.
 */
using System.Collections.Generic;
using System.Data;

namespace PririNex.Helper
{
    public class TCSSQLHelperResult
    {
        public TCSSQLHelperResultCode ResultCode;
        public string ResultDesc;
        public List<DataRow> Rows;
        public DataTable DataTable;
    }

    public enum TCSDBVersionEnum
    {
        /// <summary>
        /// Zero is the enum default, so an unset version field reads as Unknown.
        /// </summary>
        Unknown = 0,
        V13 = 1,
        V15 = 2,
        V20 = 3,
    }

    public enum TCSSQLHelperResultCode
    {
        Succeeded = 0,
        FailedToGetRecords = 1,
        /// <summary>
        /// Members without an explicit value count up from the previous one, so
        /// FailedToGetDBVersion is 2 and FailedToGetAccounts is 3.
        /// </summary>
        FailedToGetDBVersion,
        FailedToGetAccounts,
        FailedToGetUsers,
        FailedToGetPatients,
        FailedToGetScanSummaries,
        FailedToGetScans,
        FailedToGetGaitScanSummaries,
        FailedToGetGaitScanDetail,
        FailedToGetScanImages,
        FailedToGetExaminationReport,
        FailedToGetGaitScanLeftExplanation,
        FailedToGetGaitScanRightExplanation,
        FailedToGetExamination,
        FailedToGetStringsOnReport,
        FailedToGetGaitScanLeftGaitReport,
        FailedToGetGaitScanRightGaitReport,
        FailedToGetGaitScanReportAnalysis,
        FailedToGetOBDAVIOSettings,
        FailedToGetFlatbedDetail,
        FailedToGetFlatbedSummaries,
        FailedToGetLookupMappingLanguage,
    }
}
