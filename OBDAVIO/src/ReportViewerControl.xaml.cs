/*
 * Builds one of three local reports (gait-scan details, flatbed details or a shoe-size conversion
 * chart) in a WinForms ReportViewer hosted inside this WPF control, and exports the rendered
 * result as PDF. When the control loads, it creates the viewer, reads the global report mode and
 * runs the matching builder. The builder loads DataTables through the facade classes, binds them
 * as named data sources, sets report parameters and, for the two scan reports, registers a handler
 * that feeds subreports from the same fields. The viewer exists only between load and unload, so
 * ExportPDF and SaveEmailPDF depend on the load having run first.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Data;
using Data.Enum;
using Facade;
using Microsoft.Reporting.WinForms;
using Model;
using OBDAVIO.Classes;
using OBDAVIO.Classes.Converter;
using OBDAVIO.Functions;
using TCSAppBase;
using TeltaTec.Resources;
using Application = System.Windows.Application;
using PageCountMode = Microsoft.Reporting.WinForms.PageCountMode;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for ReportViewerControl.xaml
    /// </summary>
    /// 
    public partial class ReportViewerControl : IDisposable
    {
        /// <summary>
        /// The shoe-size unit is read once, as the integer value of the enum, and stored in a
        /// readonly field. A setting changed later does not reach an instance that already exists.
        /// </summary>
        public ReportViewerControl()
        {
            InitializeComponent();
            ShoeSizeMetricSystem = (int)AppSettings.CurrentShoeSizeUnitMode;
        }
        /// <summary>
        /// Runs from the Unloaded handler. If Loaded fires again, it builds a new viewer and a new
        /// host.
        /// </summary>
        public void Dispose()
        {
            // Release External reference 
            if (objReportViewer != null)
            {
                objReportViewer.Dispose();
                objReportViewer = null;
            }
            // Release internal reference 
            dtScanImages = null;
            dtScanDetails = null;                    
            dtLeftGaitReport = null;
            dtRightGaitReport = null;
            dtLeftExplanation = null;
            dtRightExplanation = null;            
            stringsOnReport = null;
        }
        /// <summary>
        /// Used only to look up the patient record for PDF file names and e-mail data. The reports
        /// themselves are built from the scan ids held in Data.Globals.
        /// </summary>
        public string ScanId;
        public readonly int ShoeSizeMetricSystem;
        /// <summary>
        /// These tables are fields, not locals, because the SubreportProcessing handlers run after
        /// the builder methods return and must hand the same tables to every subreport request.
        /// </summary>
        private DataTable dtScanImages;
        private DataTable dtScanDetails;
        private DataTable dtLeftGaitReport;
        private DataTable dtRightGaitReport;
        private DataTable dtLeftExplanation;
        private DataTable dtRightExplanation;        
        private DataTable stringsOnReport;
        public ReportViewer objReportViewer;
        /// <summary>
        /// Set by the RenderingComplete handler. It stays 0 until rendering reports a page count.
        /// </summary>
        public int TotalPages;
        private string ShoeSize;                
        
        /// <summary>
        /// A new WindowsFormsHost and ReportViewer are created on every load. The viewer's toolbar
        /// and context menu are hidden, so the page buttons on the main window's ribbon stand in
        /// for them.
        /// </summary>
        private void myReportViewerControl_Loaded(object sender, RoutedEventArgs e)
        {
            WindowsFormsHost host = new WindowsFormsHost();

            TotalPages = 0;

            objReportViewer = new ReportViewer();
            objReportViewer.ShowToolBar = false;
            objReportViewer.ShowContextMenu = false;
            objReportViewer.RenderingComplete += objReportViewer_RenderingComplete;
            // In Estimate mode the page count may be an estimate. That is why the
            // RenderingComplete handler treats 0 as "still rendering".
            objReportViewer.PageCountMode = PageCountMode.Estimate;

            CommonScanFunctions.ChangeReportLayout();

            // Each scan mode picks the size string that matches the current shoe-size unit from
            // the global scan object, then calls its builder. Shoe-size conversion mode needs no
            // size string, and any other mode builds no report at all.
            if (Data.Globals.CurrentReportMode == ReportMode.GaitScanDetails)
            {
                // Local Gait Scan 
                if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.US)
                {
                    ShoeSize = Data.Globals.GaitScan.USSizes;
                }
                else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.Euro)
                {
                    ShoeSize = Data.Globals.GaitScan.EURSizes;
                }
                else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.UK)
                {
                    ShoeSize = Data.Globals.GaitScan.UKSizes;
                }
                else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.Aus)
                {
                    ShoeSize = Data.Globals.GaitScan.AUSSizes;
                }

                GaitScanDetailsReport();
            }
            else if (Data.Globals.CurrentReportMode == ReportMode.FlatbedDetails)
            {
                // Local Flatbed
                if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.US)
                {
                    ShoeSize = Data.Globals.Flatbed.USSizes;
                }
                else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.Euro)
                {
                    ShoeSize = Data.Globals.Flatbed.EURSizes;
                }
                else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.UK)
                {
                    ShoeSize = Data.Globals.Flatbed.UKSizes;
                }
                else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.Aus)
                {
                    ShoeSize = Data.Globals.Flatbed.AUSSizes;
                }

                FlatbedDetailsReport();
            }
            else if (Data.Globals.CurrentReportMode == ReportMode.ShoeSizeConversion)
            {
                ShoeSizeConversionReport();
            }

            // Set here as well so that external images are enabled even when no builder ran, or a
            // builder skipped the report because its table was empty.
            objReportViewer.LocalReport.EnableExternalImages = true;
            // RefreshReport starts processing the report. Page counts arrive later through
            // RenderingComplete, and subreport data through the SubreportProcessing handler
            // registered by the builder.
            objReportViewer.RefreshReport();

            // The viewer becomes the host's child only after it has been configured. The host is
            // then added to LayoutRoot so the report appears in the WPF tree.
            host.Child = objReportViewer;
            LayoutRoot.Children.Add(host);

            MyApp.AppMainWindow.SetProgressBarValue(95);
        }
        /// <summary>
        /// Keeps the ribbon's paging controls in step with the rendered report. Fewer than two
        /// pages disables all four buttons. Example: 1 page gives disabled buttons and "Page 1 of
        /// 1". A count of 0 also disables them and shows "Rendering..." instead of a page label. 2
        /// or more pages enables all four buttons.
        /// </summary>
        private void objReportViewer_RenderingComplete(object sender, RenderingCompleteEventArgs e)
        {
            TotalPages = objReportViewer.GetTotalPages();

            if (TotalPages < 2)
            {
                MyApp.AppMainWindow.ribbon.btnPageFirst.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnPageLast.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnPagePrev.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnPageNext.IsEnabled = false;
            }
            else
            {
                MyApp.AppMainWindow.ribbon.btnPageFirst.IsEnabled = true;
                MyApp.AppMainWindow.ribbon.btnPageLast.IsEnabled = true;
                MyApp.AppMainWindow.ribbon.btnPagePrev.IsEnabled = true;
                MyApp.AppMainWindow.ribbon.btnPageNext.IsEnabled = true;
            }

            if (TotalPages > 0)
            {
                // The invariant culture keeps the page number free of culture-specific digit
                // grouping.
                MyApp.AppMainWindow.ribbon.tbPageInfo.Text = "Page 1 of " + TotalPages.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                MyApp.AppMainWindow.ribbon.tbPageInfo.Text = "Rendering...";
            }
        }
        /// <summary>
        /// Images are written to the temp folder before any table is loaded. The report enables
        /// external images, which lets it point at these files. The progress bar then moves 75, 80,
        /// 85 and 90 as the tables load.
        /// </summary>
        public void GaitScanDetailsReport()
        {
            //Save gait scan images to temp folder first
            ScanImageFunctions.SaveGaitScanImages(Data.ScanData.Current.LeftGaitScanData, Data.ScanData.Current.RightGaitScanData, Data.ScanData.Current.StaticGaitScanData, Data.Globals.GaitScan.ScanId);

            GaitScan gaitScan = new GaitScan { ScanId = Data.Globals.GaitScan.ScanId };
            dtScanDetails = gaitScan.LoadDS().Tables[0];
            // Row 0 is read only when the scan-details table has rows. An empty table skips the
            // report at the Rows.Count check further down.
            float patientWeight = dtScanDetails.Rows.Count > 0 ? (float)Convert.ToDecimal(dtScanDetails.Rows[0]["Weight"]) : 0f;
            // The weight is read before the remaining loads. The main report receives it as a
            // formatted parameter, not as a column.
            MyApp.AppMainWindow.SetProgressBarValue(75);
            ScanImage scanImage = new ScanImage { ScanId = Data.Globals.GaitScan.ScanId };
            dtScanImages = scanImage.Load().Tables[0];
            MyApp.AppMainWindow.SetProgressBarValue(80);
            Examination examination = new Examination { ScanId = Data.Globals.GaitScan.ScanId };
            DataTable dtExamination = examination.LoadReport().Tables[0];

            var examinationEx = new ExaminationEx { ScanId = Data.Globals.GaitScan.ScanId };
            // With the new examination maintenance flag set, both the examination table and the
            // note table come from ExaminationEx. The left and right explanations still come from
            // Examination either way.
            if (Data.Globals.IsNewExaminationMaintenance)
            {
                dtExamination = examinationEx.LoadReport().Tables[0];
            }

            // These locals hide the fields of the same name. They feed only the main report's
            // "LeftExplanation_DS" and "RightExplanation_DS" sources. The fields that the
            // subreports use are filled later by LoadLocalGaitScanReportData.
            DataTable dtLeftExplanation = new DataTable();
            // If the load throws, the exception is caught and the empty table created just above
            // is bound instead, so the report still builds.
            try
            {
                dtLeftExplanation = examination.LoadLeftExplanation().Tables[0];

            }
            catch (Exception ex)
            {

                string ss = ex.Message;
            }
            DataTable dtRightExplanation = new DataTable();
            try
            {
                dtRightExplanation = examination.LoadRightExplanation().Tables[0];
            }
            catch (Exception ex)
            {

                string ss = ex.Message;
            }

            DataTable dtExaminationNote = examination.LoadDS().Tables[0];
            if (Data.Globals.IsNewExaminationMaintenance)
            {
                dtExaminationNote = examinationEx.LoadDS().Tables[0];
            }
            MyApp.AppMainWindow.SetProgressBarValue(85);
            StringsOnReport strOnReport = new StringsOnReport();
            stringsOnReport = strOnReport.LoadAll().Tables[0];
            // The report is built only when the scan has at least one detail row. Otherwise the
            // viewer keeps whatever it held before.
            if (dtScanDetails.Rows.Count > 0)
            {
                // Reset and Clear run before the new definition and sources are set, so no data
                // source left from an earlier report is bound alongside the new ones.
                objReportViewer.Reset();
                objReportViewer.LocalReport.DataSources.Clear();

                objReportViewer.LocalReport.ReportEmbeddedResource = "TCS.RDLCs.GaitScan.Dynamic.dynamic scan report.rdlc";
                objReportViewer.LocalReport.EnableExternalImages = true;

                //Bind data source
                ReportDataSource rds_dtScanDetails = new ReportDataSource();
                rds_dtScanDetails.Name = "GaitScanDetails";
                rds_dtScanDetails.Value = dtScanDetails;
                objReportViewer.LocalReport.DataSources.Add(rds_dtScanDetails);

                ReportDataSource rds_ScanImages = new ReportDataSource();
                rds_ScanImages.Name = "ScanImages";
                rds_ScanImages.Value = dtScanImages;
                objReportViewer.LocalReport.DataSources.Add(rds_ScanImages);

                ReportDataSource rds_Examination = new ReportDataSource();
                rds_Examination.Name = "Examination_DS";
                rds_Examination.Value = dtExamination;
                objReportViewer.LocalReport.DataSources.Add(rds_Examination);

                ReportDataSource rds_LeftExplanation = new ReportDataSource();
                rds_LeftExplanation.Name = "LeftExplanation_DS";
                rds_LeftExplanation.Value = dtLeftExplanation;
                objReportViewer.LocalReport.DataSources.Add(rds_LeftExplanation);

                ReportDataSource rds_RightExplanation = new ReportDataSource();
                rds_RightExplanation.Name = "RightExplanation_DS";
                rds_RightExplanation.Value = dtRightExplanation;
                objReportViewer.LocalReport.DataSources.Add(rds_RightExplanation);

                ReportDataSource rds_ExaminationNote = new ReportDataSource();
                rds_ExaminationNote.Name = "Note_DataSet";
                rds_ExaminationNote.Value = dtExaminationNote;
                objReportViewer.LocalReport.DataSources.Add(rds_ExaminationNote);

                ReportDataSource rds_stringsOnReport = new ReportDataSource();
                rds_stringsOnReport.Name = "StringsOnReport";
                rds_stringsOnReport.Value = stringsOnReport;
                objReportViewer.LocalReport.DataSources.Add(rds_stringsOnReport);

                // This fills the left/right gait-report and explanation fields before the
                // subreport handler is attached. Subreports request data only while the report is
                // processed.
                LoadLocalGaitScanReportData();
                MyApp.AppMainWindow.SetProgressBarValue(90);
                objReportViewer.LocalReport.SubreportProcessing += GaitScanDetails_SubreportProcessing;

                // TotalCount is the number of note rows. PatientWeight is formatted with "{0:0}",
                // which rounds to a whole number followed by a unit label. Example: a stored 154.6
                // with the pound unit gives "155" plus the lbs label. With the other unit, the
                // value is first passed through FormPoundToKg, so the stored weight is treated as
                // pounds.
                objReportViewer.LocalReport.SetParameters(new[] {
                                                            new ReportParameter("ScanId", Data.Globals.GaitScan.ScanId),
                                                            new ReportParameter("TotalCount", dtExaminationNote.Rows.Count.ToString(CultureInfo.InvariantCulture)),
                                                            new ReportParameter("ShoeSizeMetricSystem", ShoeSizeMetricSystem.ToString(CultureInfo.InvariantCulture)),
                                                            new ReportParameter("PatientWeight", AppSettings.CurrentWeightUnitMode == WeightUnit.Lbs 
                                                                                                    ? string.Format("{0:0} {1}", patientWeight, Strings.OBDAVIO_ReportViewerControl_lbs) 
                                                                                                    : string.Format("{0:0} {1}", MetricConverter.FormPoundToKg(patientWeight), Strings.OBDAVIO_ReportViewerControl_kg)), //kg
                                                            new ReportParameter("ActiveLanguage",  AppSettings.ActiveLanguage),
                                                            new ReportParameter("ActiveTCSFont", Strings.OBDAVIO_ReportViewerControl_FontOnReportGeneral)
                                                            });
            }
        }
        /// <summary>
        /// The same gait-report query runs twice. Each result is narrowed by the Direction filter,
        /// 'L' or 'R', through the facade helper, which also receives "ZoneId". The explanation
        /// loads here have no try/catch, unlike those in GaitScanDetailsReport, so an exception
        /// from them propagates to the caller.
        /// </summary>
        private void LoadLocalGaitScanReportData()
        {
            GaitReport gaitReport = new GaitReport();
            gaitReport.ScanId = Data.Globals.GaitScan.ScanId;
            dtLeftGaitReport = Facade.Helper.FilteredParentTable(gaitReport.Load().Tables[0], "Direction = 'L'", "ZoneId");
            dtRightGaitReport = Facade.Helper.FilteredParentTable(gaitReport.Load().Tables[0], "Direction = 'R'", "ZoneId");

            Examination examination = new Examination();
            examination.ScanId = Data.Globals.GaitScan.ScanId;
            dtLeftExplanation = examination.LoadLeftExplanation().Tables[0];
            dtRightExplanation = examination.LoadRightExplanation().Tables[0];


        }

        /// <summary>
        /// Every subreport request gets all seven tables, whichever subreport asked. Each subreport
        /// picks the datasets it declares by name. The progress bar is set to 100 on each request.
        /// </summary>
        void GaitScanDetails_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            e.DataSources.Add(new ReportDataSource("ScanImages", dtScanImages));
            e.DataSources.Add(new ReportDataSource("LeftGaitReport", dtLeftGaitReport));
            e.DataSources.Add(new ReportDataSource("RightGaitReport", dtRightGaitReport));
            e.DataSources.Add(new ReportDataSource("ScanDetails", dtScanDetails));
            e.DataSources.Add(new ReportDataSource("LeftExplanation", dtLeftExplanation));
            e.DataSources.Add(new ReportDataSource("RightExplanation", dtRightExplanation));
            e.DataSources.Add(new ReportDataSource("StringsOnReport", stringsOnReport));

            MyApp.AppMainWindow.SetProgressBarValue(100);
        }

        /// <summary>
        /// Builds the flatbed report from examination, image and flatbed-detail tables for the
        /// global flatbed scan id. As in the gait builder, nothing is bound unless the detail table
        /// has rows. The note table is used only for its row count in TotalCount.
        /// </summary>
        public void FlatbedDetailsReport()
        {
            Examination examination = new Examination { ScanId = Data.Globals.Flatbed.ScanId };
            DataTable dtExamination = examination.LoadReport().Tables[0];
            DataTable dtExaminationNote = examination.LoadDS().Tables[0];
            ScanImage scanImage = new ScanImage { ScanId = Data.Globals.Flatbed.ScanId };
            dtScanImages = scanImage.Load().Tables[0];

            // dtScanDetails here holds the flatbed details. The main report never binds it
            // directly: only FlatbedDetails_SubreportProcessing hands it out, as "ScanDetails".
            Facade.Flatbed flatbed = new Facade.Flatbed { ScanId = Data.Globals.Flatbed.ScanId };
            dtScanDetails = flatbed.LoadDS().Tables[0];

            StringsOnReport strOnReport = new StringsOnReport();
            stringsOnReport = strOnReport.LoadAll().Tables[0];
            if (dtScanDetails.Rows.Count > 0)
            {
                objReportViewer.Reset();
                objReportViewer.LocalReport.DataSources.Clear();

                objReportViewer.LocalReport.ReportEmbeddedResource = "TCS.RDLCs.Architech.Architech Report.rdlc";
                objReportViewer.LocalReport.EnableExternalImages = true;

                //Bind data source

                ReportDataSource rds_Examination = new ReportDataSource();
                rds_Examination.Name = "Examination";
                rds_Examination.Value = dtExamination;
                objReportViewer.LocalReport.DataSources.Add(rds_Examination);

                ReportDataSource rds_ScanImages = new ReportDataSource();
                rds_ScanImages.Name = "ScanImages";
                rds_ScanImages.Value = dtScanImages;
                objReportViewer.LocalReport.DataSources.Add(rds_ScanImages);

                ReportDataSource rds_stringsOnReport = new ReportDataSource();
                rds_stringsOnReport.Name = "StringsOnReport";
                rds_stringsOnReport.Value = stringsOnReport;
                objReportViewer.LocalReport.DataSources.Add(rds_stringsOnReport);

                // Unlike the gait report, this one sets no PatientWeight parameter.
                objReportViewer.LocalReport.SubreportProcessing += FlatbedDetails_SubreportProcessing;
                objReportViewer.LocalReport.SetParameters(new[] {
                                                            new ReportParameter("ScanId", Data.Globals.Flatbed.ScanId),
                                                            new ReportParameter("TotalCount", dtExaminationNote.Rows.Count.ToString(CultureInfo.InvariantCulture)),
                                                            new ReportParameter("ShoeSizeMetricSystem", ShoeSizeMetricSystem.ToString(CultureInfo.InvariantCulture)),
                                                            new ReportParameter("ActiveLanguage",  AppSettings.ActiveLanguage),
                                                            new ReportParameter("ActiveTCSFont",  Strings.OBDAVIO_ReportViewerControl_FontOnReportGeneral)
                                                            });
            }
        }

        /// <summary>
        /// Supplies the three shared tables to every subreport of the flatbed report, whichever one
        /// asks.
        /// </summary>
        void FlatbedDetails_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            e.DataSources.Add(new ReportDataSource("ScanImages", dtScanImages));
            e.DataSources.Add(new ReportDataSource("ScanDetails", dtScanDetails));
            e.DataSources.Add(new ReportDataSource("StringsOnReport", stringsOnReport));
        }
        
        /// <summary>
        /// Builds the chart from a single table returned by the named stored procedure. An empty
        /// result leaves the viewer unchanged. No subreport handler is registered here.
        /// </summary>
        public void ShoeSizeConversionReport()
        {
            DataTable dtShoeSizes = Facade.Helper.GetTable("spShoeSizeConversion");
            if (dtShoeSizes.Rows.Count > 0)
            {
                objReportViewer.Reset();
                objReportViewer.LocalReport.DataSources.Clear();

                objReportViewer.LocalReport.ReportEmbeddedResource = "TCS.RDLCs.Common.Shoe Size Conversion Report.rdlc";
                objReportViewer.LocalReport.EnableExternalImages = true;

                StringsOnReport strOnReport = new StringsOnReport();
                // This local hides the field of the same name, so the shoe-size report leaves the
                // stringsOnReport field untouched.
                DataTable stringsOnReport = strOnReport.LoadAll().Tables[0];

                ReportDataSource rds_ShoeSizeConversion = new ReportDataSource();
                rds_ShoeSizeConversion.Name = "ShoeSize_DataSet";
                rds_ShoeSizeConversion.Value = dtShoeSizes;
                objReportViewer.LocalReport.DataSources.Add(rds_ShoeSizeConversion);

                ReportDataSource rds_stringsOnReport = new ReportDataSource();
                rds_stringsOnReport.Name = "StringsOnReport";
                rds_stringsOnReport.Value = stringsOnReport;
                objReportViewer.LocalReport.DataSources.Add(rds_stringsOnReport);

                // Only the font parameter is set for this report.
                objReportViewer.LocalReport.SetParameters(new[] {
 new ReportParameter("ActiveTCSFont",  Strings.OBDAVIO_ReportViewerControl_FontOnReportGeneral)});
            }
        }

        /// <summary>
        /// Renders the current report to PDF and writes it where the user chooses. The suggested
        /// file name comes from the record for the public ScanId field. In the name, the separators
        /// '/', '\' and '-' are stripped from the short date, so a date shown as dd/MM/yyyy becomes
        /// ddMMyyyy. An unrecognized mode leaves the name empty.
        /// </summary>
        public void ExportPDF()
        {
            string strFileName = "";
            if (Data.Globals.CurrentReportMode == ReportMode.ShoeSizeConversion) strFileName = "Report_ShoeSizeConversionChart";
            else if (Data.Globals.CurrentReportMode == ReportMode.FlatbedDetails)
            {
                Facade.Flatbed flatbed = new Facade.Flatbed { ScanId = ScanId };
                flatbed.Load();
                strFileName = "Report_" + flatbed.FullName + "_" + flatbed.CreatedDate.ToShortDateString().Replace("/", "").Replace("\\", "").Replace("-", "");
            }
            else if (Data.Globals.CurrentReportMode == ReportMode.GaitScanDetails)
            {
                GaitScan gaitScan = new GaitScan { ScanId = ScanId };
                gaitScan.Load();
                strFileName = "Report_" + gaitScan.FullName + "_" + gaitScan.CreatedDate.ToShortDateString().Replace("/", "").Replace("\\", "").Replace("-", "");
            }

            string mimeType, encoding, fileNameExtension;
            string[] streams;
            Warning[] warnings;
            string deviceInfo = "<DeviceInfo>\r\n" +
                                "                <MarginTop>0in</MarginTop>\r\n" +
                                "                <MarginBottom>0.1in</MarginBottom>\r\n" +
                                "            </DeviceInfo>";

            // Rendering happens before the dialog opens, so the PDF bytes are built even when the
            // user cancels. The device info sets a zero top margin and a 0.1 inch bottom margin.
            byte[] bytes = objReportViewer.LocalReport.Render("PDF", deviceInfo, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = @"*PDF files (*.pdf)|*.pdf";
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.FileName = strFileName;
            // The file is written only after OK. FileMode.Create overwrites an existing file of
            // the same name.
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var fs = new FileStream(saveFileDialog.FileName, FileMode.Create);
                fs.Write(bytes, 0, bytes.Length);
                fs.Close();
            }
        }

        /// <summary>
        /// Filled by SaveEmailPDF from the patient record for the scanned patient, for use after
        /// that method returns.
        /// </summary>
        public string strPatientEmail { get; set; }

        /// <summary>
        /// Filled by SaveEmailPDF from the user record of the doctor linked to the scan.
        /// </summary>
        public string strDoctorName { get; set; }

        /// <summary>
        /// Writes a PDF to the temp folder and returns its path. It also fills the patient e-mail
        /// and doctor name properties. For gait reports it renders an anonymized copy and then
        /// restores the viewer: identifying columns are blanked, the report is rendered, and then
        /// the details are reloaded from storage and the original parameters are set again.
        /// </summary>
        public string SaveEmailPDF()
        {
            // Index 0 holds the "GaitScanDetails" source only when the gait report built this
            // viewer, because GaitScanDetailsReport adds it first. For a flatbed report, index 0
            // is "Examination". For a shoe-size report, index 0 is "ShoeSize_DataSet". In those
            // modes the swap is skipped.
            if (Data.Globals.CurrentReportMode == ReportMode.GaitScanDetails)
            {
            // This assumes the gait report was built, so the detail table has row 0 and the data
            // sources have an index 0. The blanking writes into the same DataTable instance, so it
            // changes the table object that dtScanDetails refers to.
            objReportViewer.LocalReport.DataSources.RemoveAt(0);
            ReportDataSource rds_gaitscanReportData = new ReportDataSource();
            dtScanDetails.Rows[0]["FirstName"] = "";
            dtScanDetails.Rows[0]["LastName"] = "";
            dtScanDetails.Rows[0]["Age"] = 0;
            dtScanDetails.Rows[0]["DOB"] = DateTime.MinValue;
            dtScanDetails.Rows[0]["Weight"] = 0;
            rds_gaitscanReportData.Name = "GaitScanDetails";
            rds_gaitscanReportData.Value = dtScanDetails;
            objReportViewer.LocalReport.DataSources.Insert(0, rds_gaitscanReportData);

            var examinationEx = new ExaminationEx { ScanId = Data.Globals.GaitScan.ScanId };
            Examination examination = new Examination { ScanId = Data.Globals.GaitScan.ScanId };
            DataTable dtExaminationNote = examination.LoadDS().Tables[0];
            if (Data.Globals.IsNewExaminationMaintenance)
            {
                dtExaminationNote = examinationEx.LoadDS().Tables[0];
            }

            // Same parameters as in GaitScanDetailsReport, except PatientWeight, which becomes
            // "N/A" so the weight does not appear in the e-mailed copy.
            objReportViewer.LocalReport.SetParameters(new[] {
                                                            new ReportParameter("ScanId", Data.Globals.GaitScan.ScanId),
                                                            new ReportParameter("TotalCount", dtExaminationNote.Rows.Count.ToString(CultureInfo.InvariantCulture)),
                                                            new ReportParameter("ShoeSizeMetricSystem", ShoeSizeMetricSystem.ToString(CultureInfo.InvariantCulture)),
                                                            new ReportParameter("PatientWeight", "N/A"),
                                                            new ReportParameter("ActiveLanguage",  AppSettings.ActiveLanguage),
                                                            new ReportParameter("ActiveTCSFont", Strings.OBDAVIO_ReportViewerControl_FontOnReportGeneral)
                                                            });
            objReportViewer.LocalReport.Refresh();
            }
            // The two output properties are cleared first. In shoe-size mode, patientId and
            // doctorId stay empty, yet the patient and doctor lookups below still run with those
            // empty ids.
            strPatientEmail = "";
            strDoctorName = "";
            string patientId = "";
            string doctorId = "";
            string filepathPDF = "";
            string strFileName = "";

            if (Data.Globals.CurrentReportMode == ReportMode.ShoeSizeConversion)
            {
                strFileName = "Report_ShoeSizeConversionChart";
            }
            else if (Data.Globals.CurrentReportMode == ReportMode.FlatbedDetails)
            {
                // The file name, and the patient and doctor ids, come from the record for the
                // public ScanId field. In gait mode the file name still contains the patient's
                // full name, even though the report content was blanked.
                Facade.Flatbed flatbed = new Facade.Flatbed { ScanId = ScanId };
                flatbed.Load();
                patientId = flatbed.PatientId;
                doctorId = flatbed.DoctorId;
                strFileName = "Report_" + flatbed.FullName + "_" + flatbed.CreatedDate.ToShortDateString().Replace("/", "").Replace("\\", "").Replace("-", "");
            }
            else if (Data.Globals.CurrentReportMode == ReportMode.GaitScanDetails)
            {
                GaitScan gaitScan = new GaitScan { ScanId = ScanId };
                gaitScan.Load();
                patientId = gaitScan.PatientId;
                doctorId = gaitScan.DoctorId;
                strFileName = "Report_" + gaitScan.FullName + "_" + gaitScan.CreatedDate.ToShortDateString().Replace("/", "").Replace("\\", "").Replace("-", "");
            }
          


            string mimeType, encoding, fileNameExtension;
            string[] streams;
            Warning[] warnings;
            string deviceInfo = "<DeviceInfo>\r\n" +
                                "                <MarginTop>0in</MarginTop>\r\n" +
                                "                <MarginBottom>0.1in</MarginBottom>\r\n" +
                                "            </DeviceInfo>";

            // Same PDF settings as ExportPDF. In gait mode this renders the anonymized version,
            // because the refresh above ran before this call.
            byte[] bytes = objReportViewer.LocalReport.Render("PDF", deviceInfo, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
            var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // The target is the TcsTemp folder under the local application-data folder. An
            // existing file of the same name is overwritten, and FileShare.None blocks other
            // access while the file is written.
            var fileSavePath = Path.Combine((folderPath), AppBaseSettings.TcsTemp + @"\" + strFileName + ".pdf");
            var fs = new FileStream(fileSavePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();
            fs.Dispose();
            filepathPDF = fileSavePath;

            var patientInfo = new Patient();
            patientInfo.PatientId = patientId;
            patientInfo.Load();
            strPatientEmail = patientInfo.Email;

            var doctorInfo = new User();
            doctorInfo.UserId = doctorId;
            doctorInfo.Load();
            strDoctorName = doctorInfo.FullName;

            // Undoes the anonymization. The blanked values were written into the table itself, so
            // the details are loaded again from storage. A fresh GaitScanDetails source is
            // inserted at index 0, and the weight parameter is rebuilt with the same formatting as
            // in GaitScanDetailsReport.
            if (Data.Globals.CurrentReportMode == ReportMode.GaitScanDetails)
            {
            objReportViewer.LocalReport.DataSources.RemoveAt(0);
            ReportDataSource rds_gaitscanReportData = new ReportDataSource();
            var gaitScanData = new GaitScan { ScanId = Data.Globals.GaitScan.ScanId };
            dtScanDetails = gaitScanData.LoadDS().Tables[0];
            rds_gaitscanReportData.Name = "GaitScanDetails";
            rds_gaitscanReportData.Value = dtScanDetails;
            objReportViewer.LocalReport.DataSources.Insert(0, rds_gaitscanReportData);

            var examinationEx = new ExaminationEx { ScanId = Data.Globals.GaitScan.ScanId };
            Examination examination = new Examination { ScanId = Data.Globals.GaitScan.ScanId };
            DataTable dtExaminationNote = examination.LoadDS().Tables[0];
            if (Data.Globals.IsNewExaminationMaintenance)
            {
                dtExaminationNote = examinationEx.LoadDS().Tables[0];
            }

            // Unlike the gait builder, this line reads row 0 without checking the row count first.
            float patientWeight = (float)Convert.ToDecimal(dtScanDetails.Rows[0]["Weight"]);
            objReportViewer.LocalReport.SetParameters(new[] {
                                                            new ReportParameter("ScanId", Data.Globals.GaitScan.ScanId),
                                                            new ReportParameter("TotalCount", dtExaminationNote.Rows.Count.ToString(CultureInfo.InvariantCulture)),
                                                            new ReportParameter("ShoeSizeMetricSystem", ShoeSizeMetricSystem.ToString(CultureInfo.InvariantCulture)),
                                                            new ReportParameter("PatientWeight", AppSettings.CurrentWeightUnitMode == WeightUnit.Lbs 
                                                                                                    ? string.Format("{0:0} {1}", patientWeight, Strings.OBDAVIO_ReportViewerControl_lbs) 
                                                                                                    : string.Format("{0:0} {1}", MetricConverter.FormPoundToKg(patientWeight), Strings.OBDAVIO_ReportViewerControl_kg)), //kg
                                                            new ReportParameter("ActiveLanguage",  AppSettings.ActiveLanguage),
                                                            new ReportParameter("ActiveTCSFont",  Strings.OBDAVIO_ReportViewerControl_FontOnReportGeneral)
                                                            });

            objReportViewer.LocalReport.Refresh();
            }

            // Returns the path written above. It is empty only if no PDF was written, which cannot
            // happen here because the write happens before this line.
            return filepathPDF;
        }

        /// <summary>
        /// Disposes the viewer and drops the table references when the control leaves the visual
        /// tree. A later ExportPDF or SaveEmailPDF call on this instance would find no viewer.
        /// </summary>
        private void myReportViewerControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }
    }
}
