/*
 * Previews and prints mailing labels from an embedded RDLC report, hosted in a WinForms
 * ReportViewer inside this WPF window. The caller sets ReportData and OrderId before showing the
 * window. Window_Loaded builds the viewer, binds the first table of ReportData and the report
 * strings table, passes the order id and label font as parameters, and renders. The print button
 * opens the viewer's print dialog and then closes the window whatever the user picked, while
 * cancel just closes it.
 */
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using Microsoft.Reporting.WinForms;
using Facade;

namespace OBDAVIO.Dialogs.Common
{
    /// <summary>
    /// Interaction logic for PrintLabelDialog.xaml
    /// </summary>
    public partial class PrintLabelDialog : Window
    {
        #region Properties
        /// <summary>
        /// Only Tables[0] is read, under the data source name DataSet_MailingLabels, so it must be
        /// set before the window loads.
        /// </summary>
        public System.Data.DataSet ReportData;
        public String OrderId;
      
        #endregion

        #region Variables
        /// <summary>
        /// Created in Window_Loaded; the print handler calls it, so that handler depends on the
        /// load having run.
        /// </summary>
        ReportViewer _ReportViewer;
        #endregion

        #region Constructor and Destructor
        public PrintLabelDialog()
        {
            InitializeComponent();

             
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Window Load Event Handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {            
             _ReportViewer = new ReportViewer();
             _ReportViewer.ShowToolBar = false;
             _ReportViewer.ShowContextMenu = false;              
             // Reset clears any prior report state before the embedded report and data sources are
             // assigned.
             _ReportViewer.Reset();
             //Clear previously assigned report sources
             _ReportViewer.LocalReport.DataSources.Clear();
             //Assign report path & and embedded resource
             _ReportViewer.LocalReport.ReportEmbeddedResource = "TCS.RDLCs.Common.MailingLabels.rdlc";
             //Enable External Images
             _ReportViewer.LocalReport.EnableExternalImages = true;
             
             Facade.StringsOnReport objStringsOnReport = new StringsOnReport();
             System.Data.DataTable stringsOnReport = objStringsOnReport.LoadAll().Tables[0];

             ReportDataSource mailingLabelsDS = new ReportDataSource();
             mailingLabelsDS.Name = "DataSet_MailingLabels";
             // The data source names here must match the dataset names declared in the RDLC, or
             // the report cannot bind them.
             mailingLabelsDS.Value = ReportData.Tables[0];

             //Set the parameters
             ReportParameter[] rptParams = new ReportParameter[2];
             rptParams[0] = new ReportParameter("OrderID", OrderId);
             rptParams[1] = new ReportParameter("ActiveOBDAVIOFont", TeltaTec.Resources.Strings.OBDAVIO_ReportViewerControl_FontOnReportMailingLabel);                            
             // Parameters are set after the embedded resource is assigned, since they are checked
             // against the report definition.
             _ReportViewer.LocalReport.SetParameters(rptParams);

             _ReportViewer.LocalReport.DataSources.Add(mailingLabelsDS);

             ReportDataSource rptStringsOnReport = new ReportDataSource();
             rptStringsOnReport.Name = "StringsOnReport";
             rptStringsOnReport.Value = stringsOnReport;
             _ReportViewer.LocalReport.DataSources.Add(rptStringsOnReport);
             //Add a Report Viewer Control and assigns report
             WindowsFormsHost host = new WindowsFormsHost();
             // WindowsFormsHost lets the WinForms viewer live inside the WPF dpHost panel.
             host.Child = _ReportViewer;
             dpHost.Children.Add(host);

             //Refresh Report
             _ReportViewer.RefreshReport();
        }

        /// <summary>
        /// Print Button Click Event Handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrintLabel_Click(object sender, RoutedEventArgs e)
        {             
            _ReportViewer.PrintDialog();
            
            Close();
        }
       
        /// <summary>
        /// Cancel Button Click Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion



    }
}
