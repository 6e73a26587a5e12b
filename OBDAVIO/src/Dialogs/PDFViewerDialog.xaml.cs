/*
 * Hosts a Windows Forms PDF viewer control inside this WPF window. On load, the control from
 * ResourceFunctions is wrapped in a WindowsFormsHost and added to the dp panel. Nothing is shown
 * when no control is returned. Escape, the close button and a second button all close the window
 * through CloseWindow.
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
    /// Interaction logic for PDFViewerDialog.xaml
    /// </summary>
    public partial class PDFViewerDialog
    {
        #region Methods

        #region Constructors

        public PDFViewerDialog()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Has no body. The Closing handler calls it, so cleanup added here runs whenever the
        /// window closes.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The host is created even when no control comes back, but it is only added to the
            // panel when one does.
            var objWindowsFormsHost = new WindowsFormsHost();
            var objPDFViewerControl = ResourceFunctions.GetPDFViewerControl();
            if (objPDFViewerControl != null)
            {
                objWindowsFormsHost.Child = objPDFViewerControl;
                dp.Children.Add(objWindowsFormsHost);
            }
        }

        /// <summary>
        /// Does not set DialogResult, unlike the report viewer, so this works whether the window
        /// was opened with Show or ShowDialog.
        /// </summary>
        private void CloseWindow()
        {
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void root_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Escape closes the window; other keys pass through unhandled.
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
