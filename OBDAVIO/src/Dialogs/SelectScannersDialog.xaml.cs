/*
 * Asks the user to choose a scanner. The choice is exposed through Result as "gaitscan",
 * "architech" or "cancel". Result stays null if the window closes without one of these buttons
 * being pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace OBDAVIO.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectScannersDialog.xaml
    /// </summary>
    public partial class SelectScannersDialog
    {
        #region Declarations
        private Object result = null;
        #endregion

        #region Constructor
        public SelectScannersDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter lets a caller preset or clear the choice before showing the dialog.
        /// </summary>
        public Object Result
        {
            get { return result; }
            set { result = value; }
        }
        #endregion

        #region Events
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnGaitScan_Click(object sender, RoutedEventArgs e)
        {
            result = "gaitscan";
            this.Close();
        }

        private void btnArchitech_Click(object sender, RoutedEventArgs e)
        {
            result = "architech";
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            result = "cancel";
            this.Close();
            // SetDragImage runs after Close, and only when the main window's dp2 panel has no
            // children.
            if (MyApp.AppMainWindow.dp2.Children.Count == 0)
                OBDAVIO.MyApp.AppMainWindow.SetDragImage();
        }
        #endregion
    }
}
