/*
 * Builds a password-protected PDF report for one scan. It loads the scan's data tables through the
 * SQL helper, binds them to an embedded RDLC layout in a LocalReport, renders the report and saves
 * it again with AES encryption. GeneratePDF opens a connection and picks one of four builders by
 * database version and by gait versus flatbed scan; the V20 builders use the requested language,
 * and the others use en-US. Each builder fills the shared DataTable fields before it calls
 * ExportPDF, because the SubreportProcessing handlers read those fields while Render runs. Dispose
 * then releases the report and clears the fields, and callers read IsPDFGeneratedSuccessfully and
 * FailedReason for the outcome.
 */
using log4net;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using PririNex.Helper;
using Mivoza.Pdf.Core.Security;

namespace PririNex.Workers
{
    public class ScanReportGenerator
    {
        /// <summary>
        /// Receives progress lines and the error text (message plus stack trace) from every builder
        /// and from GetScanSetting.
        /// </summary>
        private ILog _logger = null;
        /// <summary>
        /// Supplies the connection string and every query this class runs; each query result is
        /// read through its DataTable property.
        /// </summary>
        private TCSSQLHelper _obdavioSqlHelper;

        /// <summary>
        /// Reset to false at the start of GeneratePDF and set to true only as the last step of
        /// ExportPDF, after the encrypted save returns, so any exception or missing-data branch
        /// leaves it false.
        /// </summary>
        public bool IsPDFGeneratedSuccessfully { get; set; }
        /// <summary>
        /// Reset to empty by GeneratePDF. The builders either assign a fixed "Missing ..." text or
        /// append an exception message, so after one call it holds either a reason or nothing.
        /// </summary>
        public string FailedReason { get; set; }
        /// <summary>
        /// Created fresh by each builder, rendered by ExportPDF and disposed by Dispose; ExportPDF
        /// depends on a builder having set it first.
        /// </summary>
        private LocalReport _localReport;

        /// <summary>
        /// Fixed for the life of the instance, so every scan handled by one instance takes the same
        /// V20 or 1.5 path.
        /// </summary>
        private TCSDBVersionEnum _obdavioVersion;

        /// <summary>
        /// These report tables are instance fields, not locals, because the SubreportProcessing
        /// handlers run inside Render and can reach data only through the instance. Dispose sets
        /// them back to null after each report.
        /// </summary>
        private DataTable dtScanImages;
        private DataTable dtLeftGaitReport;
        private DataTable dtRightGaitReport;
        private DataTable dtScanDetails;
        /// <summary>
        /// The gait builders set the two explanation fields to null when either side has no rows,
        /// so the subreports then receive null data for both sides.
        /// </summary>
        private DataTable dtLeftExplanation;
        private DataTable dtRightExplanation;
        /// <summary>
        /// Loaded only by the V20 builders; the 1.5 builders never set it, so on those paths the
        /// subreport handlers pass whatever the field holds.
        /// </summary>
        private DataTable stringsOnReport;
        /// <summary>
        /// Per-doctor setting rows; GetScanSetting picks the first row whose DoctorId matches the
        /// user. It may be null, and then the defaults are kept.
        /// </summary>
        private List<DataRow> _obdavioSettings;
        /// <summary>
        /// This is the only culture the code checks for. Any other lang value falls back to English
        /// units, the en-US report language and the Calibri font.
        /// </summary>
        private const string LANG_CHINESE = "zh-CN";

        /// <summary>
        /// Only stores its arguments; no query runs until GeneratePDF.
        /// </summary>
        public ScanReportGenerator(ILog logger, TCSSQLHelper obdavioSqlHelper, TCSDBVersionEnum obdavioVersion, List<DataRow> obdavioSettings)
        {
            _logger = logger;
            _obdavioSqlHelper = obdavioSqlHelper;
            _obdavioVersion = obdavioVersion;
            _obdavioSettings = obdavioSettings;
        }

        /// <summary>
        /// Entry point for one scan. savePath is the folder for the PDF, strPassword becomes both
        /// the user and the owner password, and userId selects the doctor's unit settings. Builders
        /// that fail without throwing leave FailedReason set and IsPDFGeneratedSuccessfully false.
        /// </summary>
        public void GeneratePDF(string GlobalsScanId, string savePath, string strPassword, Guid userId, bool isGaitScan, string lang)
        {
            // Reset both outcome properties first, so results left over from an earlier scan on
            // the same instance are not reported again.
            IsPDFGeneratedSuccessfully = false;
            FailedReason = string.Empty;
            // The using block disposes the connection once the chosen builder returns; every query
            // for this scan shares it.
            using (var conOBDAVIO = new System.Data.SqlClient.SqlConnection(_obdavioSqlHelper.TCSConnectionString))
            {
                // V20 databases get the language-aware layouts. Any other version value goes to
                // the 1.5 builders, which take no lang argument and work in en-US.
                if (_obdavioVersion == TCSDBVersionEnum.V20)
                {
                    if (isGaitScan)
                        GaitScanDetailsReport(conOBDAVIO, GlobalsScanId, savePath, strPassword, userId, lang);
                    else
                        FlatbedDetailsReport(conOBDAVIO, GlobalsScanId, savePath, strPassword, userId, lang);
                }
                else
                {
                    if (isGaitScan)
                        GaitScanDetailsReport15(conOBDAVIO, GlobalsScanId, savePath, strPassword, userId);
                    else
                        FlatbedDetailsReport15(conOBDAVIO, GlobalsScanId, savePath, strPassword, userId);
                }
            }
        }

        /// <summary>
        /// Builds the V20 gait report. It loads summaries, details, images, examination rows,
        /// explanations, notes and report strings, binds seven main data sources, loads the left
        /// and right gait tables for the subreports, sets six parameters and exports. The report
        /// creation date comes from the summaries result, not from the detail row.
        /// </summary>
        public void GaitScanDetailsReport(System.Data.SqlClient.SqlConnection conOBDAVIO, string GlobalsScanId, string savePath, string strPassword, Guid userId, string lang)
        {
            _logger.Info("Scan Id: " + GlobalsScanId);
            // Creates the output folder when it is missing, so ExportPDF can open the file inside
            // it.
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            var result = _obdavioSqlHelper.GetGaitScanSummaries(conOBDAVIO, GlobalsScanId);
            dtScanDetails = _obdavioSqlHelper.GetGaitScanDetail(conOBDAVIO, GlobalsScanId).DataTable;

            // The stored weight is read as a decimal and narrowed to float for the unit conversion
            // in GetScanSetting.
            var patientWeight = (float)Convert.ToDecimal(dtScanDetails.Rows[0]["Weight"]);
            // The custom format " 0" prints a space and then the weight rounded to a whole number,
            // so 150 becomes " 150 lbs" (or the Chinese unit label). This is the value used when
            // no doctor setting matches.
            string defaultPatientWeight = string.Format("{0: 0} {1}", patientWeight, lang == LANG_CHINESE ? "磅" : "lbs");
            // Starting shoe-size unit value; GetScanSetting replaces it only when a setting row
            // matches userId.
            short defaultShoeSizeMetricSystem = 3;

            // Passing a non-null weight string asks GetScanSetting to convert the weight as well
            // as to choose the shoe-size unit.
            var setting = GetScanSetting(conOBDAVIO, patientWeight, defaultShoeSizeMetricSystem, userId, defaultPatientWeight, lang);

            defaultPatientWeight = setting.PatientWeight;
            defaultShoeSizeMetricSystem = setting.ShoeSizeMetricSystem;


            dtScanImages = _obdavioSqlHelper.GetScanImages(conOBDAVIO, GlobalsScanId).DataTable;
            var dtScanImages2 = _obdavioSqlHelper.GetExaminationReport(conOBDAVIO, GlobalsScanId).DataTable;

            // The analysis rows in the requested language are passed into both explanation queries
            // as an enumerable of rows.
            DataTable dtReportAnalysis = _obdavioSqlHelper.GetGaitScanReportAnalysis(conOBDAVIO, lang).DataTable;
            var dtLeftExplanation = _obdavioSqlHelper.GetGaitScanLeftExplanation(conOBDAVIO, GlobalsScanId, dtReportAnalysis.AsEnumerable()).DataTable;
            var dtRightExplanation = _obdavioSqlHelper.GetGaitScanRightExplanation(conOBDAVIO, GlobalsScanId, dtReportAnalysis.AsEnumerable()).DataTable;
            // If either explanation query returned no table, both sides are replaced with empty
            // tables, so the left and right data sources stay consistent.
            if (dtLeftExplanation == null || dtRightExplanation == null)
            {
                dtLeftExplanation = new DataTable();
                dtRightExplanation = new DataTable();
            }
            DataTable dtNote = _obdavioSqlHelper.GetExamination(conOBDAVIO, GlobalsScanId).DataTable;
            stringsOnReport = _obdavioSqlHelper.GetStringsOnReport(conOBDAVIO, lang).DataTable;

            // If only the images are missing, FailedReason ends up as "Missing Scan Image. ". The
            // reasons are joined with += after the first =, and the method returns without
            // building or exporting a report.
            if (dtScanDetails.Rows.Count == 0 || dtScanImages == null || dtLeftExplanation == null || dtRightExplanation == null)
            {
                if (dtScanDetails.Rows.Count == 0)
                    FailedReason = "Missing Scan Detail. ";
                if (dtScanImages == null)
                    FailedReason += "Missing Scan Image. ";
                if (dtLeftExplanation == null)
                    FailedReason += "Missing Left Explanation. ";
                if (dtRightExplanation == null)
                    FailedReason += "Missing Right Explanation. ";

                return;
            }
            else
            {
                // A new LocalReport per scan, released again by Dispose at the end of this branch.
                _localReport = new LocalReport();
                try
                {
                    _localReport.DataSources.Clear();
                    // The layout is compiled into the assembly as an embedded resource, so this
                    // name must match the resource path of the rdlc file exactly.
                    _localReport.ReportEmbeddedResource = "PririNex.RDLCs.GaitScan.Dynamic.dynamic scan report.rdlc";
                    // External images must be allowed before rendering, otherwise image items in
                    // the layout that point outside the report are left out.
                    _localReport.EnableExternalImages = true;

                    ReportDataSource rScanDetails = new ReportDataSource();
                    // Each data source Name must match a dataset name declared in the rdlc; a name
                    // the layout does not expect leaves that dataset without data.
                    rScanDetails.Name = "GaitScanDetails";
                    rScanDetails.Value = dtScanDetails;
                    _localReport.DataSources.Add(rScanDetails);

                    ReportDataSource rScanImages = new ReportDataSource();
                    rScanImages.Name = "ScanImages";
                    rScanImages.Value = dtScanImages;

                    _localReport.DataSources.Add(rScanImages);

                    ReportDataSource rExamination_DS = new ReportDataSource();
                    rExamination_DS.Name = "Examination_DS";
                    // The examination report table is bound under Examination_DS, even though its
                    // local variable is called dtScanImages2.
                    rExamination_DS.Value = dtScanImages2;
                    _localReport.DataSources.Add(rExamination_DS);

                    ReportDataSource rLeftExplanation_DS = new ReportDataSource();
                    rLeftExplanation_DS.Name = "LeftExplanation_DS";
                    rLeftExplanation_DS.Value = dtLeftExplanation;
                    _localReport.DataSources.Add(rLeftExplanation_DS);

                    ReportDataSource rRightExplanation_DS = new ReportDataSource();
                    rRightExplanation_DS.Name = "RightExplanation_DS";
                    rRightExplanation_DS.Value = dtRightExplanation;
                    _localReport.DataSources.Add(rRightExplanation_DS);

                    ReportDataSource rNote_DataSet = new ReportDataSource();
                    rNote_DataSet.Name = "Note_DataSet";
                    rNote_DataSet.Value = dtNote;
                    _localReport.DataSources.Add(rNote_DataSet);

                    ReportDataSource rStringsOnReport = new ReportDataSource();
                    rStringsOnReport.Name = "StringsOnReport";
                    rStringsOnReport.Value = stringsOnReport;
                    _localReport.DataSources.Add(rStringsOnReport);


                    // For Chinese, a lookup mapping table is loaded and passed to both gait report
                    // queries; for any other language the queries run in en-US with no mapping.
                    if (lang == LANG_CHINESE)
                    {
                        var dtMapping = _obdavioSqlHelper.GetLookupMappingLanguage(conOBDAVIO, lang).DataTable;
                        dtLeftGaitReport = _obdavioSqlHelper.GetGaitScanLeftGaitReport(conOBDAVIO, GlobalsScanId, lang, dtMapping.AsEnumerable()).DataTable;
                        dtRightGaitReport = _obdavioSqlHelper.GetGaitScanRightGaitReport(conOBDAVIO, GlobalsScanId, lang, dtMapping.AsEnumerable()).DataTable;
                    }
                    else
                    {
                        dtLeftGaitReport = _obdavioSqlHelper.GetGaitScanLeftGaitReport(conOBDAVIO, GlobalsScanId, "en-US", null).DataTable;
                        dtRightGaitReport = _obdavioSqlHelper.GetGaitScanRightGaitReport(conOBDAVIO, GlobalsScanId, "en-US", null).DataTable;
                    }

                    // The locals shadow the fields of the same name. Only when both sides have
                    // rows are the tables copied into the fields the subreport handler reads;
                    // otherwise both fields are set to null.
                    if (dtLeftExplanation.Rows.Count == 0 || dtRightExplanation.Rows.Count == 0)
                    {
                        this.dtLeftExplanation = null;
                        this.dtRightExplanation = null;
                    }
                    else {
                        this.dtLeftExplanation = dtLeftExplanation;
                        this.dtRightExplanation = dtRightExplanation;
                    }

                    // The handler is attached after every field it reads has been set, because it
                    // fires during Render inside ExportPDF.
                    _localReport.SubreportProcessing += new SubreportProcessingEventHandler(GaitScanDetails_SubreportProcessing);

                    // Parameter values are strings; the counts and units are formatted with the
                    // invariant culture so the text does not depend on the machine's regional
                    // settings. TotalCount is the number of note rows.
                    ReportParameter[] param = new ReportParameter[]
                    {
                    new ReportParameter("ScanId", GlobalsScanId),
                    new ReportParameter("TotalCount", dtNote.Rows.Count.ToString(CultureInfo.InvariantCulture)),
                    new ReportParameter("ShoeSizeMetricSystem",defaultShoeSizeMetricSystem.ToString(CultureInfo.InvariantCulture)),
                    new ReportParameter("PatientWeight",defaultPatientWeight),
                    new ReportParameter("ActiveLanguage", lang == LANG_CHINESE ? lang :  "en-US"),
                    new ReportParameter("ActiveOBDAVIOFont", lang == LANG_CHINESE? "NSimSun" :  "Calibri")

                    };
                    // SetParameters throws when a name is not declared in the rdlc; the catch
                    // below turns that into FailedReason.
                    _localReport.SetParameters(param);

                    _localReport.EnableExternalImages = true;

                    // Any exception from rendering, file access or encryption inside ExportPDF is
                    // caught by the handler below, so IsPDFGeneratedSuccessfully stays false.
                    ExportPDF(GlobalsScanId, savePath, dtScanDetails.Rows[0].Field<string>("PatientFullName"), result.Rows[0].Field<DateTime>("CreatedDate"), strPassword);
                }
                catch (Exception ex)
                {
                    // Replaces FailedReason rather than appending to it; the 1.5 and flatbed
                    // builders append instead.
                    FailedReason = ex.Message;
                    _logger.Error("GaitScanDetailsReport: Scan Id " + GlobalsScanId + ", Error: Message: " + ex.Message + ", Stack: " + ex.StackTrace);
                }
                // Runs whether or not the export succeeded, releasing the report and clearing the
                // shared fields before the next scan.
                Dispose();
            }
        }

        /// <summary>
        /// Builds the V20 flatbed report. Unlike the gait path, the whole body is inside try, so
        /// query and folder errors are also captured in FailedReason, and Dispose always runs.
        /// </summary>
        public void FlatbedDetailsReport(System.Data.SqlClient.SqlConnection conOBDAVIO, string GlobalsScanId, string savePath, string strPassword, Guid userId, string lang)
        {
            try
            {
                _logger.Info("Scan Id: " + GlobalsScanId);

                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }

                short defaultShoeSizeMetricSystem = 3;
                // A weight of 0 with a null weight string makes GetScanSetting skip the weight
                // block, so only the shoe-size unit is taken from the doctor's setting.
                defaultShoeSizeMetricSystem = GetScanSetting(conOBDAVIO, 0, defaultShoeSizeMetricSystem, userId, null, lang).ShoeSizeMetricSystem;

                var dtScanDetails2 = _obdavioSqlHelper.GetExaminationReport(conOBDAVIO, GlobalsScanId).DataTable;
                var dtNote = _obdavioSqlHelper.GetExamination(conOBDAVIO, GlobalsScanId).DataTable;
                dtScanImages = _obdavioSqlHelper.GetScanImages(conOBDAVIO, GlobalsScanId).DataTable;
                dtScanDetails = _obdavioSqlHelper.GetFlatbedDetail(conOBDAVIO, GlobalsScanId).DataTable;
                stringsOnReport = _obdavioSqlHelper.GetStringsOnReport(conOBDAVIO, lang).DataTable;

                // An empty detail table sets FailedReason and skips the report entirely; Dispose
                // still runs below.
                if (dtScanDetails.Rows.Count == 0)
                {
                    FailedReason = "Missing Scan Details. ";

                }
                else
                {
                    _localReport = new LocalReport();
                    _localReport.DataSources.Clear();
                    // The flatbed layout has its own resource path and needs only three main data
                    // sources; the rest reach it through FlatbedDetails_SubreportProcessing.
                    _localReport.ReportEmbeddedResource = "PririNex.RDLCs.Architech.Architech Report.rdlc";
                    _localReport.EnableExternalImages = true;

                    ReportDataSource rExamination = new ReportDataSource();
                    rExamination.Name = "Examination";
                    rExamination.Value = dtScanDetails2;
                    _localReport.DataSources.Add(rExamination);

                    ReportDataSource rScanImages = new ReportDataSource();
                    rScanImages.Name = "ScanImages";
                    rScanImages.Value = dtScanImages;
                    _localReport.DataSources.Add(rScanImages);

                    ReportDataSource rStringsOnReport = new ReportDataSource();
                    rStringsOnReport.Name = "StringsOnReport";
                    rStringsOnReport.Value = stringsOnReport;
                    _localReport.DataSources.Add(rStringsOnReport);

                    // The handler fires during Render and reads dtScanImages, dtScanDetails and
                    // stringsOnReport, all assigned above.
                    _localReport.SubreportProcessing += new SubreportProcessingEventHandler(FlatbedDetails_SubreportProcessing);

                    // The flatbed layout takes no PatientWeight parameter, so the weight part of
                    // the setting is never used here.
                    ReportParameter[] param = new ReportParameter[]
                    {
                    new ReportParameter("ScanId", GlobalsScanId),
                    new ReportParameter("TotalCount", dtNote.Rows.Count.ToString(CultureInfo.InvariantCulture)),
                    new ReportParameter("ShoeSizeMetricSystem",defaultShoeSizeMetricSystem.ToString(CultureInfo.InvariantCulture)),
                    new ReportParameter("ActiveLanguage", lang == LANG_CHINESE ? lang :  "en-US"),
                    new ReportParameter("ActiveOBDAVIOFont", lang == LANG_CHINESE? "NSimSun" :  "Calibri")
                    };
                    _localReport.SetParameters(param);
                    _localReport.EnableExternalImages = true;

                    // Both the patient name and the creation date come from the first detail row,
                    // which the Rows.Count check above guarantees exists.
                    ExportPDF(GlobalsScanId, savePath, dtScanDetails.Rows[0].Field<string>("PatientFullName"), dtScanDetails.Rows[0].Field<DateTime>("CreatedDate"), strPassword);
                }
            }
            catch (Exception ex)
            {
                // Appends to any text already set, such as an earlier "Missing ..." message.
                FailedReason += ex.Message;
                _logger.Error("FlatbedDetailsReport: Scan Id " + GlobalsScanId + ", Error: Message: " + ex.Message + ", Stack: " + ex.StackTrace);
            }
            Dispose();
        }

        /// <summary>
        /// Renders the current _localReport as PDF into strFullPath, then encrypts the file in
        /// place. The caller must have set up _localReport, its data sources and its parameters
        /// first. Exceptions are not caught here, so they propagate to the calling builder.
        /// </summary>
        public void ExportPDF(string GlobalsScanId, string strFullPath, string strPatientFullName, DateTime CreatedDate, string strPassword)
        {
            // The name is "Report_", then the patient name, then the creation time as
            // year_month_day_hour_minute_second, then ".pdf". The patient name is used as it
            // stands, so two reports for the same name and second share one file.
            string reportFile = Path.Combine(strFullPath, "Report_" + strPatientFullName + "_" + CreatedDate.ToString("yyyy_MM_dd_HH_mm_ss") + ".pdf");
            string mimeType;
            string encoding;
            string fileNameExtension;
            string[] strings;
            Warning[] warnings;

            // Overrides only the top and bottom margins for the PDF renderer; other page settings
            // come from the rdlc.
            const string deviceInfo = "<DeviceInfo>" +
                "<MarginTop>0in</MarginTop>" +
                "<MarginBottom>0.1in</MarginBottom>" +
                "</DeviceInfo>";

            // Render runs the SubreportProcessing handlers, so the shared DataTable fields must
            // still be set at this point. The warnings and stream names are received but not used.
            var bytes = _localReport.Render("PDF", deviceInfo, out mimeType, out encoding, out fileNameExtension, out strings, out warnings);

            // FileMode.Create truncates any existing report with the same patient name and
            // timestamp. The stream is opened for read and write because Mivoza reads back the
            // bytes just written before it saves the encrypted copy.
            FileStream fileStream = new FileStream(reportFile, FileMode.Create, FileAccess.ReadWrite);
            // After writing, the stream position is at the end of the plain PDF bytes.
            fileStream.Write(bytes, 0, bytes.Length);

            Mivoza.Pdf.PdfFixedDocument pdfDocument = new Mivoza.Pdf.PdfFixedDocument(fileStream);
            // All listed permissions are turned off and metadata is encrypted, so a reader can
            // only open and view the document.
            PdfAesSecurityHandler securityHandler = new PdfAesSecurityHandler();
            securityHandler.EnableContentExtractionForAccessibility = false;
            securityHandler.EnableDocumentAssembly = false;
            securityHandler.EnableDocumentChange = false;
            securityHandler.EnableContentExtraction = false;
            securityHandler.EnableFormsFill = false;
            securityHandler.EnableAnnotationsAndFieldsEdit = false;
            securityHandler.EnablePrint = false;
            securityHandler.EncryptMetadata = true;
            securityHandler.UserPassword = strPassword;
            // The same password is used for both user and owner, so whoever can open the file also
            // holds the owner password.
            securityHandler.OwnerPassword = strPassword;
            // 256-bit AES key.
            securityHandler.KeySize = 256;
            securityHandler.UseEnhancedPasswordValidation = true;
            // The encrypted copy replaces the plain bytes read back above instead of following them.
            fileStream.SetLength(0);
            pdfDocument.Save(fileStream, securityHandler);

            // Reached only if rendering, writing and saving all completed without throwing.
            IsPDFGeneratedSuccessfully = true;

            // Close already releases the file handle, so the Dispose after it and the null
            // assignments have no further effect on the file.
            fileStream.Close();

            fileStream.Dispose();
            securityHandler = null;
            fileStream = null;
            bytes = null;
        }


        /// <summary>
        /// Builds the gait report for non-V20 databases. It works like GaitScanDetailsReport but
        /// always uses en-US, passes no analysis rows to the explanation queries, binds no
        /// StringsOnReport source and sets only four parameters. Only the detail-row check can stop
        /// it early.
        /// </summary>
        public void GaitScanDetailsReport15(System.Data.SqlClient.SqlConnection conOBDAVIO, string GlobalsScanId, string savePath, string strPassword, Guid userId)
        {
            _logger.Info("Scan Id: " + GlobalsScanId);
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            var result = _obdavioSqlHelper.GetGaitScanSummaries(conOBDAVIO, GlobalsScanId);
            dtScanDetails = _obdavioSqlHelper.GetGaitScanDetail(conOBDAVIO, GlobalsScanId).DataTable;

            var patientWeight = (float)Convert.ToDecimal(dtScanDetails.Rows[0]["Weight"]);
            // Same " 0" format as the V20 path but always labelled lbs, for example 150 becomes "
            // 150 lbs".
            string defaultPatientWeight = string.Format("{0: 0} lbs", patientWeight);
            short defaultShoeSizeMetricSystem = 3;

            var setting = GetScanSetting(conOBDAVIO, patientWeight, defaultShoeSizeMetricSystem, userId, defaultPatientWeight, "en-US");

            defaultPatientWeight = setting.PatientWeight;
            defaultShoeSizeMetricSystem = setting.ShoeSizeMetricSystem;


            dtScanImages = _obdavioSqlHelper.GetScanImages(conOBDAVIO, GlobalsScanId).DataTable;
            var dtScanImages2 = _obdavioSqlHelper.GetExaminationReport(conOBDAVIO, GlobalsScanId).DataTable;

            DataTable dtLeftExplanation = null;
            DataTable dtRightExplanation = null;
            // Explanation query errors are swallowed here; a table still null afterwards is
            // replaced with an empty one below, so the report is built without explanations
            // instead of failing.
            try
            {
                dtLeftExplanation = _obdavioSqlHelper.GetGaitScanLeftExplanation(conOBDAVIO, GlobalsScanId, null).DataTable;
                dtRightExplanation = _obdavioSqlHelper.GetGaitScanRightExplanation(conOBDAVIO, GlobalsScanId,null).DataTable;
            }
            catch(Exception ex)
            {
                var msg = ex.Message;
            }
            if (dtLeftExplanation == null || dtRightExplanation == null)
            {
                dtLeftExplanation = new DataTable();
                dtRightExplanation = new DataTable();
            }
            DataTable dtNote = _obdavioSqlHelper.GetExamination(conOBDAVIO, GlobalsScanId).DataTable;


            // Only the detail row count is checked on this path; images and explanations are not
            // tested for null.
            if (dtScanDetails.Rows.Count == 0)
            {
                FailedReason = "Missing Scan Details. ";
                return;
            }
            else
            {
                _localReport = new LocalReport();
                try
                {
                    _localReport.DataSources.Clear();
                    // Uses the Dynamic15 layout resource, which is separate from the V20 layout
                    // and declares a different parameter set.
                    _localReport.ReportEmbeddedResource = "PririNex.RDLCs.GaitScan.Dynamic15.dynamic scan report.rdlc";
                    _localReport.EnableExternalImages = true;

                    ReportDataSource rScanDetails = new ReportDataSource();
                    rScanDetails.Name = "GaitScanDetails";
                    rScanDetails.Value = dtScanDetails;
                    _localReport.DataSources.Add(rScanDetails);

                    ReportDataSource rScanImages = new ReportDataSource();
                    rScanImages.Name = "ScanImages";
                    rScanImages.Value = dtScanImages;

                    _localReport.DataSources.Add(rScanImages);

                    ReportDataSource rExamination_DS = new ReportDataSource();
                    rExamination_DS.Name = "Examination_DS";
                    rExamination_DS.Value = dtScanImages2;
                    _localReport.DataSources.Add(rExamination_DS);

                    ReportDataSource rLeftExplanation_DS = new ReportDataSource();
                    rLeftExplanation_DS.Name = "LeftExplanation_DS";
                    rLeftExplanation_DS.Value = dtLeftExplanation;
                    _localReport.DataSources.Add(rLeftExplanation_DS);

                    ReportDataSource rRightExplanation_DS = new ReportDataSource();
                    rRightExplanation_DS.Name = "RightExplanation_DS";
                    rRightExplanation_DS.Value = dtRightExplanation;
                    _localReport.DataSources.Add(rRightExplanation_DS);

                    ReportDataSource rNote_DataSet = new ReportDataSource();
                    rNote_DataSet.Name = "Note_DataSet";
                    rNote_DataSet.Value = dtNote;
                    _localReport.DataSources.Add(rNote_DataSet);

                    // The gait report tables are loaded with a fixed en-US culture and no mapping
                    // table.
                    dtLeftGaitReport = _obdavioSqlHelper.GetGaitScanLeftGaitReport(conOBDAVIO, GlobalsScanId, "en-US", null).DataTable;
                    dtRightGaitReport = _obdavioSqlHelper.GetGaitScanRightGaitReport(conOBDAVIO, GlobalsScanId, "en-US", null).DataTable;

                    // As in the V20 path, both explanation fields are set to null unless both
                    // sides have rows.
                    if (dtLeftExplanation.Rows.Count == 0 || dtRightExplanation.Rows.Count == 0)
                    {
                        this.dtLeftExplanation = null;
                        this.dtRightExplanation = null;
                    }
                    else
                    {
                        this.dtLeftExplanation = dtLeftExplanation;
                        this.dtRightExplanation = dtRightExplanation;
                    }
                    // The handler also adds StringsOnReport from the field, which this path never
                    // loads.
                    _localReport.SubreportProcessing += new SubreportProcessingEventHandler(GaitScanDetails_SubreportProcessing);

                    // The 1.5 layouts take only these parameters. Adding ActiveLanguage or
                    // ActiveOBDAVIOFont would make SetParameters throw unless the rdlc declares
                    // them.
                    ReportParameter[] param = new ReportParameter[]
                    {
                    new ReportParameter("ScanId", GlobalsScanId),
                    new ReportParameter("TotalCount", dtNote.Rows.Count.ToString(CultureInfo.InvariantCulture)),
                    new ReportParameter("ShoeSizeMetricSystem",defaultShoeSizeMetricSystem.ToString(CultureInfo.InvariantCulture)),
                    new ReportParameter("PatientWeight",defaultPatientWeight),
                    };
                    _localReport.SetParameters(param);

                    _localReport.EnableExternalImages = true;

                    // The creation date comes from the gait summaries result rather than from the
                    // detail row.
                    ExportPDF(GlobalsScanId, savePath, dtScanDetails.Rows[0].Field<string>("PatientFullName"), result.Rows[0].Field<DateTime>("CreatedDate"), strPassword);
                }
                catch (Exception ex)
                {
                    // Appends the message, unlike the V20 gait builder, which replaces
                    // FailedReason.
                    FailedReason += ex.Message;
                    _logger.Error("GaitScanDetailsReport15: Scan Id " + GlobalsScanId + ", Error: Message: " + ex.Message + ", Stack: " + ex.StackTrace);
                }

                // Releases the report and clears the fields whether or not the export succeeded.
                Dispose();
            }
        }

        /// <summary>
        /// Builds the flatbed report for non-V20 databases: the same flow as FlatbedDetailsReport
        /// but in en-US, without report strings, and with only three parameters.
        /// </summary>
        public void FlatbedDetailsReport15(System.Data.SqlClient.SqlConnection conOBDAVIO, string GlobalsScanId, string savePath, string strPassword, Guid userId)
        {
            try
            {
                _logger.Info("Scan Id: " + GlobalsScanId);
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }

                short defaultShoeSizeMetricSystem = 3;
                // Weight 0 and a null weight string make GetScanSetting return only the shoe-size
                // unit.
                defaultShoeSizeMetricSystem = GetScanSetting(conOBDAVIO, 0, defaultShoeSizeMetricSystem, userId, null, "en-US").ShoeSizeMetricSystem;

                var dtScanDetails2 = _obdavioSqlHelper.GetExaminationReport(conOBDAVIO, GlobalsScanId).DataTable;
                var dtNote = _obdavioSqlHelper.GetExamination(conOBDAVIO, GlobalsScanId).DataTable;
                dtScanImages = _obdavioSqlHelper.GetScanImages(conOBDAVIO, GlobalsScanId).DataTable;
                dtScanDetails = _obdavioSqlHelper.GetFlatbedDetail(conOBDAVIO, GlobalsScanId).DataTable;

                // An empty detail table sets FailedReason and skips building; Dispose below still
                // runs.
                if (dtScanDetails.Rows.Count == 0)
                {
                    FailedReason = "Missing Scan Details. ";

                }
                else
                {
                    _localReport = new LocalReport();
                    _localReport.DataSources.Clear();
                    // Uses the Architech15 resource; its datasets are Examination and ScanImages,
                    // with the rest supplied by the subreport handler.
                    _localReport.ReportEmbeddedResource = "PririNex.RDLCs.Architech15.Architech Report.rdlc";
                    _localReport.EnableExternalImages = true;

                    ReportDataSource rExamination = new ReportDataSource();
                    rExamination.Name = "Examination";
                    rExamination.Value = dtScanDetails2;
                    _localReport.DataSources.Add(rExamination);

                    ReportDataSource rScanImages = new ReportDataSource();
                    rScanImages.Name = "ScanImages";
                    rScanImages.Value = dtScanImages;
                    _localReport.DataSources.Add(rScanImages);

                    _localReport.SubreportProcessing += new SubreportProcessingEventHandler(FlatbedDetails_SubreportProcessing);

                    // Only three parameters, because the 1.5 flatbed layout is given no language
                    // or font parameter.
                    ReportParameter[] param = new ReportParameter[]
                    {
                    new ReportParameter("ScanId", GlobalsScanId),
                    new ReportParameter("TotalCount", dtNote.Rows.Count.ToString(CultureInfo.InvariantCulture)),
                    new ReportParameter("ShoeSizeMetricSystem",defaultShoeSizeMetricSystem.ToString(CultureInfo.InvariantCulture)),
                    };
                    _localReport.SetParameters(param);
                    _localReport.EnableExternalImages = true;

                    ExportPDF(GlobalsScanId, savePath, dtScanDetails.Rows[0].Field<string>("PatientFullName"), dtScanDetails.Rows[0].Field<DateTime>("CreatedDate"), strPassword);
                }
            }
            catch (Exception ex)
            {
                // Appends to FailedReason, so a query error is added after any text already
                // present.
                FailedReason += ex.Message;
                _logger.Error("FlatbedDetailsReport15: Scan Id " + GlobalsScanId + ", Error: Message: " + ex.Message + ", Stack: " + ex.StackTrace);
            }
            // Always reached, because the try covers the whole body above.
            Dispose();
        }


        /// <summary>
        /// Not an IDisposable implementation; the builders call it themselves after each report. It
        /// disposes the LocalReport, sets the shared tables to null so a later subreport cannot
        /// pick up old data, and forces a garbage collection to free the rendered buffers and
        /// tables.
        /// </summary>
        public void Dispose()
        {
            // The null check lets it run safely more than once, for example when a builder's
            // Rows.Count check skipped creating a report.
            if (_localReport != null)
            {
                _localReport.Dispose();
                _localReport = null;
            }
            dtScanImages = null;
            dtScanDetails = null;

            dtLeftGaitReport = null;
            dtRightGaitReport = null;

            dtLeftExplanation = null;
            dtRightExplanation = null;
            stringsOnReport = null;

            GC.Collect();
        }

        /// <summary>
        /// Called by the report engine during Render for each gait subreport instance. It adds
        /// every shared table under the names the subreports declare, whether or not a given
        /// subreport uses it. A field that is null at that moment is passed as a null value.
        /// </summary>
        private void GaitScanDetails_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            e.DataSources.Add(new ReportDataSource("ScanImages", this.dtScanImages));
            e.DataSources.Add(new ReportDataSource("LeftGaitReport", this.dtLeftGaitReport));
            e.DataSources.Add(new ReportDataSource("RightGaitReport", this.dtRightGaitReport));
            e.DataSources.Add(new ReportDataSource("ScanDetails", this.dtScanDetails));
            e.DataSources.Add(new ReportDataSource("LeftExplanation", this.dtLeftExplanation));
            e.DataSources.Add(new ReportDataSource("RightExplanation", this.dtRightExplanation));
            e.DataSources.Add(new ReportDataSource("StringsOnReport", this.stringsOnReport));
        }

        /// <summary>
        /// Flatbed subreports need only images, details and report strings; like the gait handler,
        /// it adds all three on every call.
        /// </summary>
        private void FlatbedDetails_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            e.DataSources.Add(new ReportDataSource("ScanImages", this.dtScanImages));
            e.DataSources.Add(new ReportDataSource("ScanDetails", this.dtScanDetails));
            e.DataSources.Add(new ReportDataSource("StringsOnReport", this.stringsOnReport));
        }

        /// <summary>
        /// Returns the weight text and shoe-size unit for userId, starting from the defaults passed
        /// in. A null defaultPatientWeight skips the weight conversion. Errors are logged and
        /// swallowed, and whatever was set before the error is returned.
        /// </summary>
        private ScanSetting GetScanSetting(System.Data.SqlClient.SqlConnection conOBDAVIO, float patientWeight, short defaultShoeSizeMetricSystem, Guid userId, string defaultPatientWeight, string lang)
        {
            ScanSetting scanSetting = new ScanSetting() { PatientWeight = defaultPatientWeight, ShoeSizeMetricSystem = defaultShoeSizeMetricSystem };
            try
            {
                if (_obdavioSettings != null)
                {
                    // Rows with a null DoctorId are skipped before Field<Guid>. If several rows
                    // match, the first one in list order wins.
                    var obdavioSetting = _obdavioSettings.FirstOrDefault(s => !s.IsNull("DoctorId") && s.Field<Guid>("DoctorId") == userId);
                    if (obdavioSetting != null)
                    {
                        if (defaultPatientWeight != null)
                        {
                            // WeightUnit 0 selects kilograms (or the matching Chinese label); any
                            // other value keeps pounds.
                            var weightUnit = obdavioSetting.Field<short>("WeightUnit");
                            var strWeightUnit = weightUnit == 0 ? (lang == LANG_CHINESE ? "公斤" : "kg") : (lang == LANG_CHINESE ? "磅" : "lbs");

                            // 0.4535924 converts pounds to kilograms: 150 lbs becomes 68.03886,
                            // which the " 0" format prints as " 68 kg".
                            patientWeight = weightUnit == 0 ? patientWeight * 0.4535924f : patientWeight;
                            scanSetting.PatientWeight = string.Format("{0: 0} {1}", patientWeight, strWeightUnit);
                        }

                        // A null ShoeSizeUnit makes Field<short> throw. The catch then returns the
                        // setting with the converted weight already applied and the default
                        // shoe-size unit.
                        scanSetting.ShoeSizeMetricSystem = obdavioSetting.Field<short>("ShoeSizeUnit");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("GetScanSetting: User Id {0}, Error: Message: {1}, Stack: {2}", userId, ex.Message, ex.StackTrace));
            }
            return scanSetting;
        }
    }
}
