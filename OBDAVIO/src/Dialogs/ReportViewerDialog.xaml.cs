/*
 * Shows the report viewer taken from the shared report viewer control, hosted in a
 * WindowsFormsHost inside the dp panel. Only the control's objReportViewer member is placed in the
 * window. If no control is returned, the window stays empty. Escape, the close button and a second
 * button all close through CloseWindow.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using welvario.logger;
using OBDAVIO.Functions;
using LicenseManager.BLL;
using Model;

namespace OBDAVIO.Dialogs
{
    /// <summary>
    /// Interaction logic for ReportViewerDialog.xaml
    /// </summary>
    public partial class ReportViewerDialog
    {
        #region Methods

        #region Constructors
        public ReportViewerDialog()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Has no body. It is called from the Closing handler, so cleanup added here runs on close.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var objWindowsFormsHost = new WindowsFormsHost();
            var objReportViewerControl = CommonScanFunctions.GetReportViewerControl();

            if (objReportViewerControl != null)
            {
                // Only the inner viewer becomes the host's child, not the wrapping control itself.
                objWindowsFormsHost.Child = objReportViewerControl.objReportViewer;
                dp.Children.Add(objWindowsFormsHost);
            }
        }

        private void CloseWindow()
        {
            // Makes ShowDialog return false. Assigning DialogResult throws if the window was not
            // opened with ShowDialog.
            this.DialogResult = false;
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void root_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
                CloseWindow();
        }

        private void root_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Dispose();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
