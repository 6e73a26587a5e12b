/*
 * Builds and shows a landscape A4 gait-scan comparison report for the scan in
 * Data.Globals.GaitScan.ScanId, which the user can print or save as PDF. Window_Loaded first saves
 * the scan images to files. It then loads scan details, images, examinations, left and right
 * explanations, gait zones, notes and report strings, binds them to the main report, sets eight
 * parameters and renders. GaitScanDetails_SubreportProcessing hands the tables kept in fields to
 * every subreport. The caller must set comparescanfilepath before the window loads. The main
 * window's progress bar is set to 75, 80 and 100 along the way.
 */
using System;
using System.Linq;
using System.Windows;
using System.Globalization;
using System.Drawing.Printing;
using OBDAVIO.Functions;
using System.Data;
using Microsoft.Reporting.WinForms;
using System.Windows.Forms.Integration;
using Model;
using Facade;


namespace OBDAVIO.Dialogs.Common
{
    /// <summary>
    /// Interaction logic for ReportCompareScanDialog.xaml
    /// </summary>
    public partial class ReportCompareScanDialog : Window
    {
        /// <summary>
        /// Holds the shoe size unit mode as an int; it is read from AppSettings on load and passed
        /// to the report as a string.
        /// </summary>
        public int ShoeSizeMetricSystem=0;

        public string comparescanfilepath { get; set; }

        /// <summary>
        /// These tables are filled in Window_Loaded and read back by the subreport handler, so that
        /// handler only sees data after the load has run.
        /// </summary>
        DataTable dtScanImages = null;
        DataTable dtScanDetails = null;
        DataTable dtLeftGaitReport = null;
        DataTable dtRightGaitReport = null;
        DataTable dtLeftExplanation = null;
        DataTable dtRightExplanation = null;
        DataTable stringsOnReport = null;
        public ReportViewer objReportViewer = null;
   

        /// <summary>
        /// Reset to 0 on load and set to 1 when rendering completes, so a nonzero value means the
        /// report has rendered at least once.
        /// </summary>
        public int TotalPages = 0;
        public ReportCompareScanDialog()
        {
            InitializeComponent();
        }


        #region EventHandler
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {            
            ShoeSizeMetricSystem = (int)(Model.AppSettings.CurrentShoeSizeUnitMode);

            WindowsFormsHost host = new WindowsFormsHost();    

            TotalPages = 0;

            objReportViewer = new ReportViewer();
            // The fixed viewer size, with FullPage zoom and scrollbars off, shows one whole page
            // in the window.
            objReportViewer.Width = 1100;
            objReportViewer.Height = 850;
            objReportViewer.VerticalScroll.Enabled = false;
            objReportViewer.HorizontalScroll.Enabled = false;
            objReportViewer.ZoomMode = ZoomMode.FullPage;
            objReportViewer.ShowToolBar = false;
            objReportViewer.ShowContextMenu = false;

            objReportViewer.RenderingComplete += new RenderingCompleteEventHandler(objReportViewer_RenderingComplete);

            PageSettings pageSetting = new PageSettings();
            pageSetting.Landscape = true;
            // PaperSize takes hundredths of an inch, so 827 by 1170 is 8.27 by 11.70 inches, the
            // A4 size; RawKind marks it as the A4 kind.
            pageSetting.PaperSize = new PaperSize("A4", 827, 1170);
            pageSetting.PaperSize.RawKind = (int)System.Drawing.Printing.PaperKind.A4;
            objReportViewer.SetPageSettings(pageSetting);

            objReportViewer.Reset();
            //Clear previously assigned report sources
            objReportViewer.LocalReport.DataSources.Clear();
            //Assign report path & and embedded resource
            objReportViewer.LocalReport.ReportEmbeddedResource = "TCS.RDLCs.GaitScan.Dynamic.dynamic scan compare report.rdlc";

            //Enable External Images
            objReportViewer.LocalReport.EnableExternalImages = true; 
            
            //The report reads the images from files, so they must be saved before the report is shown.
            ScanImageFunctions.SaveGaitScanImages(Data.ScanData.Current.LeftGaitScanData, Data.ScanData.Current.RightGaitScanData, Data.ScanData.Current.StaticGaitScanData, Data.Globals.GaitScan.ScanId);

            GaitScan objGaitScan = new GaitScan();
            objGaitScan.ScanId = Data.Globals.GaitScan.ScanId;

            // Only the first row is read below, so the scan must exist; an empty table makes
            // Rows[0] throw.
            dtScanDetails = objGaitScan.LoadDS().Tables[0];

            // The weight is treated as pounds: it is shown as is in lbs mode and passed through
            // FormPoundToKg otherwise.
            float patientWeight = (float)Convert.ToDecimal(dtScanDetails.Rows[0]["Weight"]);

            MyApp.AppMainWindow.SetProgressBarValue(75);

            Facade.ScanImage scanImages = new Facade.ScanImage();
            scanImages.ScanId = Data.Globals.GaitScan.ScanId;
            dtScanImages = scanImages.Load().Tables[0];


            MyApp.AppMainWindow.SetProgressBarValue(80);


            Examination exam = new Examination();
            exam.ScanId = Data.Globals.GaitScan.ScanId;
            DataTable dtExaminations = exam.LoadReport().Tables[0];
            DataTable dtLeftExaminationExplantion = new DataTable();
            // If loading an explanation fails, the empty DataTable created above is kept, so the
            // data source still binds.
            try
            {
                dtLeftExaminationExplantion = exam.LoadLeftExplanation().Tables[0];
            }
            catch (Exception err)
            {
                string strErr = err.Message;
            }

            DataTable dtRightExaminationExplantion = new DataTable();
            try
            {
                dtRightExaminationExplantion = exam.LoadRightExplanation().Tables[0];
            }
            catch (Exception err)
            {
                string strErr = err.Message;
            }


            // The subreport handler reads these fields.
            dtLeftExplanation = dtLeftExaminationExplantion;
            dtRightExplanation = dtRightExaminationExplantion;
            GaitReport gaitReport = new GaitReport();
            gaitReport.ScanId = Data.Globals.GaitScan.ScanId;
            DataTable dtGaitReport = gaitReport.Load().Tables[0];
            // Gait rows are split by Direction into a left ('L') table and a right ('R') table for
            // the two subreport sources.
            dtLeftGaitReport = Facade.Helper.FilteredParentTable(dtGaitReport, "Direction = 'L'", "ZoneId");
            dtRightGaitReport = Facade.Helper.FilteredParentTable(dtGaitReport, "Direction = 'R'", "ZoneId");

            // This table feeds Note_DataSet, and its row count becomes the TotalCount parameter.
            DataTable dtdfnGns = exam.LoadDS().Tables[0];
            StringsOnReport objStringsOnReport = new StringsOnReport();
            stringsOnReport = objStringsOnReport.LoadAll().Tables[0];
            ReportDataSource rptScanDetailsDS = new ReportDataSource();
            rptScanDetailsDS.Name = "GaitScanDetails";
            rptScanDetailsDS.Value = dtScanDetails;
            objReportViewer.LocalReport.DataSources.Add(rptScanDetailsDS);
            ReportDataSource rptSourceScanImagesDS = new ReportDataSource();
            rptSourceScanImagesDS.Name = "ScanImages";
            rptSourceScanImagesDS.Value = dtScanImages;           
            objReportViewer.LocalReport.DataSources.Add(rptSourceScanImagesDS);
            ReportDataSource rptExamination_DS = new ReportDataSource();
            rptExamination_DS.Name = "Examination_DS";
            rptExamination_DS.Value = dtExaminations;
            objReportViewer.LocalReport.DataSources.Add(rptExamination_DS);
            ReportDataSource rptLeftExplanationDS = new ReportDataSource();
            rptLeftExplanationDS.Name = "LeftExplanation_DS";
            rptLeftExplanationDS.Value = dtLeftExaminationExplantion;
            objReportViewer.LocalReport.DataSources.Add(rptLeftExplanationDS);
            ReportDataSource rptRightExplanationDS = new ReportDataSource();
            rptRightExplanationDS.Name = "RightExplanation_DS";
            rptRightExplanationDS.Value = dtRightExaminationExplantion;
            objReportViewer.LocalReport.DataSources.Add(rptRightExplanationDS);
            ReportDataSource rptdfn_GnsDataSetDS = new ReportDataSource();
            rptdfn_GnsDataSetDS.Name = "Note_DataSet";
            rptdfn_GnsDataSetDS.Value = dtdfnGns;
            objReportViewer.LocalReport.DataSources.Add(rptdfn_GnsDataSetDS);
            ReportDataSource rptStringsOnReport = new ReportDataSource();
            rptStringsOnReport.Name = "StringsOnReport";
            rptStringsOnReport.Value = stringsOnReport;
            objReportViewer.LocalReport.DataSources.Add(rptStringsOnReport);

            // The handler is attached before RefreshReport so that it is in place when subreports
            // are processed.
            objReportViewer.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(GaitScanDetails_SubreportProcessing);
            objReportViewer.LocalReport.EnableExternalImages = true;  
            
            //Set the parameters
            ReportParameter[] rptParams = new ReportParameter[8];
            rptParams[0] = new ReportParameter("ScanId", Data.Globals.GaitScan.ScanId);
            rptParams[1] = new ReportParameter("TotalCount", dtdfnGns.Rows.Count.ToString(CultureInfo.InvariantCulture));
            rptParams[2] = new ReportParameter("ShoeSizeMetricSystem", ShoeSizeMetricSystem.ToString(CultureInfo.InvariantCulture));
            // Rounded to a whole number and followed by the localized unit text; for example,
            // 150.6 in lbs mode gives 151 followed by the lbs string.
            rptParams[3] = new ReportParameter("PatientWeight", AppSettings.CurrentWeightUnitMode == WeightUnit.Lbs
                  ? String.Format("{0:0} {1}", patientWeight, TeltaTec.Resources.Strings.OBDAVIO_ReportViewerControl_lbs)
                  : String.Format("{0:0} {1}", OBDAVIO.Classes.Converter.MetricConverter.FormPoundToKg(patientWeight), TeltaTec.Resources.Strings.OBDAVIO_ReportViewerControl_kg));
            rptParams[4] = new ReportParameter("ActiveLanguage", Model.AppSettings.ActiveLanguage);
            rptParams[5] = new ReportParameter("ActiveOBDAVIOFont", TeltaTec.Resources.Strings.OBDAVIO_ReportViewerControl_FontOnReportGeneral);

             
            // This is the path the caller set in comparescanfilepath, prefixed with file:\ so the
            // report can load the image from disk, which relies on external images being enabled.
            rptParams[6] = new ReportParameter("ImagePath", @"file:\" + comparescanfilepath);            
            rptParams[7] = new ReportParameter("ReportTitle", TeltaTec.Resources.Strings.TCS_TCS_ReportViewerControl_GaitScanComparisonReport);

            objReportViewer.LocalReport.SetParameters(rptParams);

            objReportViewer.RefreshReport();

            host.Child = objReportViewer;
            dp.Children.Add(host);

        }

        void objReportViewer_RenderingComplete(object sender, RenderingCompleteEventArgs e)
        {
            // Marks that rendering has finished; the value is 1 regardless of the report's page
            // count.
            TotalPages = 1;
        }

        void GaitScanDetails_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            // Every subreport receives all seven sources, and their names must match the subreport
            // dataset names.
            e.DataSources.Add(new ReportDataSource("ScanImages", dtScanImages));
            e.DataSources.Add(new ReportDataSource("LeftGaitReport", dtLeftGaitReport));
            e.DataSources.Add(new ReportDataSource("RightGaitReport", dtRightGaitReport));
            e.DataSources.Add(new ReportDataSource("ScanDetails", dtScanDetails));
            e.DataSources.Add(new ReportDataSource("LeftExplanation", dtLeftExplanation));
            e.DataSources.Add(new ReportDataSource("RightExplanation", dtRightExplanation));
            e.DataSources.Add(new ReportDataSource("StringsOnReport", stringsOnReport));
            // This runs for each subreport processed, so the progress bar is set to 100 each time.
            MyApp.AppMainWindow.SetProgressBarValue(100);
        }



        private void btnPrintCompareScan_Click(object sender, RoutedEventArgs e)
        {
            // The window closes only when the user confirms printing; cancelling the print dialog
            // keeps the report open.
            if (objReportViewer.PrintDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Export PDF
        /// </summary>
        private void ExportPDF()
        {
            string FileName = "";
            try
            {
                string mimeType, encoding, extension;
                Warning[] warnings;
                string[] streams;

                GaitScan objGaitScan = new GaitScan();
                objGaitScan.ScanId = Data.Globals.GaitScan.ScanId;
                objGaitScan.Load();
                // The file name joins the patient's full name with the scan date, with '/', '\'
                // and '-' removed from the date text.
                FileName = "CompareScanReport_" + objGaitScan.FullName + "_" + objGaitScan.CreatedDate.ToShortDateString().Replace("/", "").Replace("\\", "").Replace("-", "");

                string deviceInfo =
                @"<DeviceInfo>
                <MarginTop>0in</MarginTop>
                <MarginBottom>0.1in</MarginBottom>
            </DeviceInfo>";
                // Renders the already loaded local report to PDF bytes with the given top and
                // bottom margins.
                byte[] pdfArray = objReportViewer.LocalReport.Render("PDF", deviceInfo, out mimeType, out encoding, out extension, out streams, out warnings);
                System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog1.Filter = "*PDF files (*.pdf)|*.pdf";
                saveFileDialog1.FilterIndex = 2;
                saveFileDialog1.RestoreDirectory = true;
                saveFileDialog1.FileName = FileName;

                // The file is written only if the user confirms a path; FileMode.Create overwrites
                // an existing file.
                if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    System.IO.FileStream fs =
                    new System.IO.FileStream(saveFileDialog1.FileName, System.IO.FileMode.Create);
                    fs.Write(pdfArray, 0, pdfArray.Length);
                    fs.Close();
                }

                
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        /// <summary>
        /// Saves the PDF without closing the dialog, unlike the print button.
        /// </summary>
        private void btnPrintReportPDF_Click(object sender, RoutedEventArgs e)
        {
            ExportPDF();
        }

        #endregion
    }
}
