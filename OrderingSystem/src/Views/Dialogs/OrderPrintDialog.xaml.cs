/*
 * Builds and shows a print preview of one order. On load it fetches the order's print rows for the
 * active language, localizes their text and merges several rows into the first. It then binds
 * them, together with a one-row table of localized labels, to an embedded RDLC report and hosts
 * the WinForms ReportViewer inside the WPF layout. objorder must be set before the window loads,
 * because its ORDERID selects the data. Print opens the viewer's print dialog and closes the
 * window, and Cancel only closes it.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Reporting.WinForms;
using System.Data;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using System.Drawing.Printing;
using Model;
using Data;
using Facade;
using TeltaTec;

namespace OrderingSystem.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for OrderPrintDialog.xaml
    /// </summary>
    public partial class OrderPrintDialog : Window
    {
        /// <summary>
        /// Created in Window_Loaded; the Print button and the rendering handler use it, so both
        /// rely on loading having run.
        /// </summary>
        public ReportViewer objReportViewer;
        /// <summary>
        /// The order to print; it must be assigned before the window loads.
        /// </summary>
        public OrderingSystem.Models.ORDER objorder { get; set; }
        /// <summary>
        /// Page count of the last rendering, set by objReportViewer_RenderingComplete; it stays
        /// zero until a rendering finishes.
        /// </summary>
        public int TotalPages=0;
        public OrderPrintDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                #region Prepare for Print

                this.Title = TeltaTec.Resources.Strings.TCS_OrderPrintDialog_Title;//resx
                WindowsFormsHost xWinFormHost = new WindowsFormsHost();
                TotalPages = 0;
                this.objReportViewer = new ReportViewer();
                // With the toolbar and context menu hidden, printing goes only through this
                // window's own Print button.
                objReportViewer.ShowToolBar = false;
                objReportViewer.ShowContextMenu = false;
                objReportViewer.RenderingComplete += new RenderingCompleteEventHandler(objReportViewer_RenderingComplete);

                //设置自定义论文大小
                PageSettings psettings = new PageSettings();
                psettings.Landscape = false;
                // PaperSize takes hundredths of an inch, so 827 by 1170 is 8.27 by 11.70 inches,
                // A4 in portrait; RawKind marks it as the standard A4 kind.
                psettings.PaperSize = new PaperSize("A4", 827, 1170);
                psettings.PaperSize.RawKind = (int)System.Drawing.Printing.PaperKind.A4;
                objReportViewer.SetPageSettings(psettings);


                DataAccess.OrderDAC objbll = new DataAccess.OrderDAC();
                objbll.OrderId = objorder.ORDERID.ToString();  //To Print Order according to orderid
                // Only the first table of the returned data set is used, and later steps index
                // Rows[0], so at least one row is expected.
                DataTable Dt = objbll.LoadOrderPrintInfo(Data.Globals.User.ActiveLanguage).Tables[0];
                // Distinct AddModsOptions values from all rows are taken before any row is edited;
                // they are joined into row 0 after the loop.
                List<object> lstAddMods = Dt.Rows.Cast<DataRow>().Select(dRow => dRow["AddModsOptions"]).Distinct().ToList();

                // Only with two or more rows; a single row keeps its own options.
                if (Dt.Rows.Count > 1)
                {
                    Dt.Rows[0]["OrderOptions"] = Dt.Rows[1]["OrderOptions"];  //to display only one order option for both left and right foot products
                }

                string strBartFootOptions = "";
                string strAddMods = "";
                foreach (DataRow objrow in Dt.Rows)
                {
                    objrow.AcceptChanges();
                    //Format shoe size show
                    string strShoeSize = objrow["PatientShoeSize"].ToString().ToUpper();
                    // For Simplified Chinese only, gender letters and shoe size letters become
                    // Chinese words, e.g. "W8.5" becomes "女式8.5"; Replace changes every M, W or Y
                    // in the value.
                    if (Data.Globals.User.ActiveLanguage.ToUpper() == "ZH-CN")
                    {
                        string strGender = objrow["Gender"].ToString().ToUpper();

                        if (strGender == "")
                        {
                            objrow["Gender"] = "";
                        }
                        else
                        {
                            strGender = strGender.Replace("M", "男");
                            strGender = strGender.Replace("W", "女");
                            objrow["Gender"] = strGender;
                        }

                        if (strShoeSize == "")
                        {
                            objrow["PatientShoeSize"] = "";
                        }
                        else
                        {
                            strShoeSize = strShoeSize.Replace("M", "男式");
                            strShoeSize = strShoeSize.Replace("W", "女式");
                            strShoeSize = strShoeSize.Replace("Y", "儿童");
                            objrow["PatientShoeSize"] = strShoeSize;
                        }
                    }


                    // strShoeSize holds the upper-cased text, already replaced in Chinese mode;
                    // one digit is kept after the first dot, so "10.55" becomes "10.5" and "1.2.3"
                    // becomes "1.2", and a dot at index 0 leaves the value untouched.
                    if (strShoeSize.IndexOf(".") > 0)
                    {
                        strShoeSize = strShoeSize.Split('.')[0] + "." + strShoeSize.Split('.')[1].Substring(0, 1);//remove more than one decimal
                    }
                    // Written back in every language, so shoe sizes are always stored upper-cased.
                    objrow["PatientShoeSize"] = strShoeSize;

                    //Add different string in exam finding
                    string strExamFind = objrow["ExamFinding"].ToString();
                    // Each ##...## marker in the exam text is swapped for its localized label;
                    // left and right markers get the localized L or R prefix joined directly to
                    // the label, and a marker not listed stays as it is.
                    strExamFind = strExamFind.Replace("##Chief Complaint##", TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_LabelChiefComplaint);
                    strExamFind = strExamFind.Replace("##Left Foot Chief Complaint##", TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_L + TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_ChiefComplaint);
                    strExamFind = strExamFind.Replace("##Left Foot Supination##", TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_L + TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_Supination);
                    strExamFind = strExamFind.Replace("##Left Foot Ankle##", TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_L + TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_AnkleDorsiFlexion);
                    strExamFind = strExamFind.Replace("##Left Foot Fore Foot Varus##", TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_L + TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_ForefootVarus);
                    strExamFind = strExamFind.Replace("##Left Foot Weight Bearing##", TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_L + TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_WeightBearing);
                    strExamFind = strExamFind.Replace("##Left Foot Pronation##", TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_L + TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_Pronation);
                    strExamFind = strExamFind.Replace("##Left Foot General Foot Motion##", TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_L + TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_GeneralFootMotion);
                    strExamFind = strExamFind.Replace("##Left Foot Fore Foot Valgus##", TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_L + TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_ForefootValgus);
                    strExamFind = strExamFind.Replace("##Left Foot Gait##", TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_L + TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_Gait);
                    strExamFind = strExamFind.Replace("##Right Foot Chief Complaint##", TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_R + TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_ChiefComplaint);
                    strExamFind = strExamFind.Replace("##Right Foot Supination##", TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_R + TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_Supination);
                    strExamFind = strExamFind.Replace("##Right Foot Ankle##", TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_R + TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_AnkleDorsiFlexion);
                    strExamFind = strExamFind.Replace("##Right Foot Fore Foot Varus##", TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_R + TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_ForefootVarus);
                    strExamFind = strExamFind.Replace("##Right Foot Weight Bearing##", TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_R + TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_WeightBearing);
                    strExamFind = strExamFind.Replace("##Right Foot Pronation##", TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_R + TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_Pronation);
                    strExamFind = strExamFind.Replace("##Right Foot General Foot Motion##", TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_R + TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_GeneralFootMotion);
                    strExamFind = strExamFind.Replace("##Right Foot Fore Foot Valgus##", TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_R + TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_ForefootValgus);
                    strExamFind = strExamFind.Replace("##Right Foot Gait##", TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_R + TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_Gait);
                    strExamFind = strExamFind.Replace("##Examination Note##", TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_ExaminationNotes);
                    objrow["ExamFinding"] = strExamFind;


                    // The same marker replacement follows for order details; OrderDetails1 gets
                    // the set without date and order ID, and OrderOptions only the top cover
                    // marker.
                    string strOrderDetails = objrow["OrderDetails"].ToString();
                    strOrderDetails = strOrderDetails.Replace("##Date Submitted##", TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_DateSubmitted);
                    strOrderDetails = strOrderDetails.Replace("##Order ID##", TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_OrderID);
                    strOrderDetails = strOrderDetails.Replace("##Category##", TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_Category);
                    strOrderDetails = strOrderDetails.Replace("##Product##", TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog__Product);
                    strOrderDetails = strOrderDetails.Replace("##Quantity##", TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_Quantity);
                    strOrderDetails = strOrderDetails.Replace("##Thickness##", TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_Thickness);
                    objrow["OrderDetails"] = strOrderDetails;

                    string strOrderDetails1 = objrow["orderDetails1"].ToString();
                    strOrderDetails1 = strOrderDetails1.Replace("##Category##", TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_Category);
                    strOrderDetails1 = strOrderDetails1.Replace("##Product##", TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog__Product);
                    strOrderDetails1 = strOrderDetails1.Replace("##Quantity##", TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_Quantity);
                    strOrderDetails1 = strOrderDetails1.Replace("##Thickness##", TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_Thickness);
                    objrow["orderDetails1"] = strOrderDetails1;

                    string strOrderOptions = objrow["OrderOptions"].ToString();
                    strOrderOptions = strOrderOptions.Replace("##TopCover##", TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_TopCover);
                    objrow["OrderOptions"] = strOrderOptions;
                }



                // Both branches merge rows the same way and differ only in the unit. Weights are
                // stored in pounds: in kg mode they are multiplied by the pounds-to-kilograms
                // factor and shown in kg, e.g. 150 becomes "68.0"; otherwise the number is shown
                // as is in lbs.
                if (AppSettings.CurrentWeightUnitMode == WeightUnit.Kg)
                {
                    // Row 0's order details are the base text, and each other row's OrderDetails1
                    // is appended only if the text does not already contain it, so identical lines
                    // for both feet appear once.
                    strBartFootOptions = Dt.Rows[0]["OrderDetails"].ToString();
                    foreach (DataRow row in Dt.Rows)
                    {
                        row.AcceptChanges();
                        row["Weight"] = (Convert.ToDouble(row["Weight"])* 0.4535923898220062 ).ToString("0.0") + TeltaTec.Resources.Strings.OBDAVIO_ReportViewerControl_kg;

                        if (row != Dt.Rows[0])
                        {
                            // An empty or DBNull value converts to an empty string, which Contains
                            // always finds, so nothing is appended for it.
                            if (row["OrderDetails1"] != null)
                            {
                                if (!(strBartFootOptions).Contains(row["OrderDetails1"].ToString()))
                                {
                                    strBartFootOptions = strBartFootOptions + (row["OrderDetails1"]).ToString();
                                }
                            }

                        }
                    }
                    foreach (object strData in lstAddMods)
                    {
                        strAddMods = strAddMods + strData.ToString();
                    }

                    // Only row 0 carries the merged text; the other rows keep their own values.
                    Dt.Rows[0]["OrderDetails"] = strBartFootOptions;
                    // Row 0 gets the distinct add/mods values, which already include its own.
                    Dt.Rows[0]["AddModsOptions"] = strAddMods;
                }
                else
                {
                    strBartFootOptions = Dt.Rows[0]["OrderDetails"].ToString();
                    foreach (DataRow row in Dt.Rows)
                    {
                        row.AcceptChanges();
                        // Same merging as the kg branch; the stored number is shown with one
                        // decimal and the lbs suffix, e.g. 150 becomes "150.0" followed by the
                        // suffix.
                        row["Weight"] = (Convert.ToDouble(row["Weight"])).ToString("0.0") + TeltaTec.Resources.Strings.OBDAVIO_ReportViewerControl_lbs;
                        if (row != Dt.Rows[0])
                        {
                            if (row["OrderDetails1"] != null)
                            {
                                if (!(strBartFootOptions).Contains(row["OrderDetails1"].ToString()))
                                {
                                    strBartFootOptions = strBartFootOptions + (row["OrderDetails1"]).ToString();
                                }
                            }

                        }
                    }
                    foreach (object strData in lstAddMods)
                    {
                        strAddMods = strAddMods + strData.ToString();
                    }

                    Dt.Rows[0]["OrderDetails"] = strBartFootOptions;
                    Dt.Rows[0]["AddModsOptions"] = strAddMods;
                }

            
                // The report definition is read from a resource embedded in the assembly; DataSet1
                // and DataSet2 below are matched by name to the datasets declared in that RDLC.
                objReportViewer.LocalReport.ReportEmbeddedResource = "OrderingSystem.Views.Rdlc.TCSOrderReport.rdlc";

                ReportDataSource reportDataSource = new ReportDataSource();
                reportDataSource.Name = "DataSet1";
                reportDataSource.Value = Dt;
                objReportViewer.LocalReport.DataSources.Add(reportDataSource);

                ReportDataSource StringReportDataSource = new ReportDataSource();
                StringReportDataSource.Name = "DataSet2";
                // DataSet2 carries the localized captions as a single row, so the report's labels
                // follow the active UI language.
                StringReportDataSource.Value = getStringReportTable();
                objReportViewer.LocalReport.DataSources.Add(StringReportDataSource);

          
                // Passes the localized font name and dialog text; SetParameters requires that the
                // report declares parameters with these names.
                ReportParameter[] reportParameters = new ReportParameter[2];
                reportParameters[0] = new ReportParameter("ActiveTCSFont", TeltaTec.Resources.Strings.OBDAVIO_ReportViewerControl_FontOnReportGeneral);
                reportParameters[1] = new ReportParameter("OrderPrintDialogText", TeltaTec.Resources.Strings.TCS_OrderPrintDialog_OrderPrintDialogText);
                objReportViewer.LocalReport.SetParameters(reportParameters);

                // Renders the report; when rendering finishes, the RenderingComplete handler
                // stores the page count.
                objReportViewer.RefreshReport();
                // The WinForms viewer needs a WindowsFormsHost to sit in the WPF LayoutRoot, and
                // it is only added once every earlier step has succeeded.
                xWinFormHost.Child = objReportViewer;
                this.LayoutRoot.Children.Add(xWinFormHost);
                #endregion
           
            }
            catch (Exception ex)
            {
                // The message is only kept in a local, so nothing is shown or rethrown and the
                // window stays open without the report host.
                string detailMsg = ex.Message;
            }
        }

        /// <summary>
        /// Builds a one-row table with one string column per caption, each filled from the
        /// localized resources; it is bound as DataSet2 in Window_Loaded.
        /// </summary>
        public DataTable getStringReportTable()
        {
            DataTable result = new DataTable
            {
                Columns =
                {
                    {"PatientName" , typeof(string)},
                    {"PratitionerName", typeof(string)},
                    {"PratitionerAddress", typeof(string)},
                    { "PatientShoeSize" , typeof(string)},
                    { "PatientDOB" , typeof(string)},
                    { "PatientGaitScanNo" , typeof(string)},
                    { "PatientGaitScanDate" , typeof(string)},
                    { "PatientPhone" , typeof(string)},
                    { "AdditionalPatientDetails" , typeof(string)},
                    { "ExaminationFindings" , typeof(string)},
                    { "PatientSex" , typeof(string)},
                    { "PatientWeight" , typeof(string)},
                    { "PatientEmail" , typeof(string)},
                    { "OrderDetails" , typeof(string)},
                    { "OrderOptions" , typeof(string)},
                    { "OrderNotes" , typeof(string)},
                    { "AdditionsModificationsOptions" , typeof(string)},
                    { "PrintedName" , typeof(string)}
                }
            };
            // NewRow only creates a row with this schema; it joins the table at result.Rows.Add.
            DataRow dr = result.NewRow();

            dr["PatientName"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_PatientName;
            dr["PratitionerName"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_PratitionerName;
            dr["PratitionerAddress"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_PratitionerAddress;
            dr["PatientShoeSize"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_PatientShoeSize;
            dr["PatientDOB"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_PatientDOB;
            dr["PatientGaitScanNo"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_PatientGaitScanNo;
            dr["PatientGaitScanDate"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_PatientGaitScanDate;
            dr["PatientPhone"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_PatientPhone;
            dr["AdditionalPatientDetails"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_AdditionalPatientDetails;
            dr["ExaminationFindings"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_ExaminationFindings;
            dr["PatientSex"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_PatientSex;
            dr["PatientWeight"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_PatientWeight;
            dr["PatientEmail"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_PatientEmail;
            dr["OrderDetails"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_OrderDetails;
            dr["OrderOptions"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_OrderOptions;
            dr["OrderNotes"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_OrderNotes;
            dr["AdditionsModificationsOptions"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_AdditionsModificationsOptions;
            dr["PrintedName"] = TeltaTec.Resources.Strings.OrderingSystem_OrderPrintDialog_PrintedName;
            result.Rows.Add(dr);
            return result;
        }

        /// <summary>
        /// Runs after each rendering and stores the viewer's page count in TotalPages.
        /// </summary>
        private void objReportViewer_RenderingComplete(object sender, RenderingCompleteEventArgs e)
        {
          TotalPages=   this.objReportViewer.GetTotalPages();
        }
        
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The result of the print dialog is not checked, so the window closes whether the user
            // printed or cancelled there.
            this.objReportViewer.PrintDialog();
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }

   
}
