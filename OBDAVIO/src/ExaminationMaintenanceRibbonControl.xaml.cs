/*
 * Ribbon buttons for the examination maintenance window. Each click handler finds the window
 * hosting this control, acts only when that window is exactly an ExaminationMaintenance, and
 * passes the command to whichever of its two editing controls is visible. A successful delete or
 * save closes the window and switches the main window's two examination ribbon buttons between the
 * add and edit images. It also updates AppSettings.IsExaminationFindingsAvailable, so other code
 * can tell whether findings exist. Cancel closes without saving, and reset keeps the window open.
 */
using Model;
using System.Windows;
using System.Windows.Controls;

namespace OBDAVIO
{
    public partial class ExaminationMaintenanceRibbonControl : UserControl
    {
        public ExaminationMaintenanceRibbonControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Nothing is prepared on load, because every handler looks up its window only when a
        /// button is clicked.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void btnDeleteExamination_Click(object sender, RoutedEventArgs e)
        {
            // The host window is found at click time from the parent element rather than stored,
            // so the handler acts on whatever window currently contains the ribbon.
            DependencyObject w = Window.GetWindow(this.Parent);

            // The type comparison is exact, so a window derived from ExaminationMaintenance does
            // not match and the click does nothing.
            if (w.GetType() == typeof(ExaminationMaintenance))
            {
                ExaminationMaintenance win = (ExaminationMaintenance)w;
                // The two editing controls are checked separately rather than with if/else, so
                // whichever one is visible receives the command.
                if (win.myExaminationMaintenanceControl.Visibility == Visibility.Visible)
                {
                    // The window and ribbon change only when Delete returns true; on false the
                    // window stays open with the record still shown.
                    if (win.myExaminationMaintenanceControl.Delete())
                    {
                        win.Close();
                        // After a deletion no findings remain, so both sizes of both examination
                        // buttons go back to the add images and the flag is cleared.
                        MyApp.AppMainWindow.ribbon.btnExaminationGS.LargeIcon = "/TCS;component/Images/fingdings_add32.png";
                        MyApp.AppMainWindow.ribbon.btnExaminationGS.Icon = "/TCS;component/Images/fingdings_add16.png";
                        MyApp.AppMainWindow.ribbon.btnExaminationFB.LargeIcon = "/TCS;component/Images/fingdings_add32.png";
                        MyApp.AppMainWindow.ribbon.btnExaminationFB.Icon = "/TCS;component/Images/fingdings_add16.png";
                        AppSettings.IsExaminationFindingsAvailable = false;
                    }
                }
                // The extended control goes through the same delete steps as the standard one.
                if (win.myExaminationMaintenanceExControl.Visibility == Visibility.Visible)
                {
                    if (win.myExaminationMaintenanceExControl.Delete())
                    {
                        win.Close();
                        MyApp.AppMainWindow.ribbon.btnExaminationGS.LargeIcon = "/TCS;component/Images/fingdings_add32.png";
                        MyApp.AppMainWindow.ribbon.btnExaminationGS.Icon = "/TCS;component/Images/fingdings_add16.png";
                        MyApp.AppMainWindow.ribbon.btnExaminationFB.LargeIcon = "/TCS;component/Images/fingdings_add32.png";
                        MyApp.AppMainWindow.ribbon.btnExaminationFB.Icon = "/TCS;component/Images/fingdings_add16.png";
                        AppSettings.IsExaminationFindingsAvailable = false;
                    }
                }
            }
        }

        private void btnCancelExamination_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject w = Window.GetWindow(this.Parent);

            if (w.GetType() == typeof(ExaminationMaintenance))
            {
                ExaminationMaintenance win = (ExaminationMaintenance)w;
                // Cancel closes the window directly, and since Save is not called, unsaved edits
                // in either control are dropped.
                win.Close();
            }
        }

        private void btnSaveExamination_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject w = Window.GetWindow(this.Parent);

            if (w.GetType() == typeof(ExaminationMaintenance))
            {
                ExaminationMaintenance win = (ExaminationMaintenance)w;
                if (win.myExaminationMaintenanceControl.Visibility == Visibility.Visible)
                {
                    // Saving mirrors deleting, but it sets the edit images and turns the flag on
                    // to mark that findings now exist.
                    if (win.myExaminationMaintenanceControl.Save())
                    {
                        win.Close();
                        MyApp.AppMainWindow.ribbon.btnExaminationGS.LargeIcon = "/TCS;component/Images/fingdings_edit32.png";
                        MyApp.AppMainWindow.ribbon.btnExaminationGS.Icon = "/TCS;component/Images/fingdings_edit16.png";
                        MyApp.AppMainWindow.ribbon.btnExaminationFB.LargeIcon = "/TCS;component/Images/fingdings_edit32.png";
                        MyApp.AppMainWindow.ribbon.btnExaminationFB.Icon = "/TCS;component/Images/fingdings_edit16.png";
                        AppSettings.IsExaminationFindingsAvailable = true;
                    }
                }
                if (win.myExaminationMaintenanceExControl.Visibility == Visibility.Visible)
                {
                    if (win.myExaminationMaintenanceExControl.Save())
                    {
                        win.Close();
                        MyApp.AppMainWindow.ribbon.btnExaminationGS.LargeIcon = "/TCS;component/Images/fingdings_edit32.png";
                        MyApp.AppMainWindow.ribbon.btnExaminationGS.Icon = "/TCS;component/Images/fingdings_edit16.png";
                        MyApp.AppMainWindow.ribbon.btnExaminationFB.LargeIcon = "/TCS;component/Images/fingdings_edit32.png";
                        MyApp.AppMainWindow.ribbon.btnExaminationFB.Icon = "/TCS;component/Images/fingdings_edit16.png";
                        AppSettings.IsExaminationFindingsAvailable = true;
                    }
                }
            }
        }

        private void btnResetExamination_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject w = Window.GetWindow(this.Parent);

            if (w.GetType() == typeof(ExaminationMaintenance))
            {
                ExaminationMaintenance win = (ExaminationMaintenance)w;
                // Reset clears the visible control in place and leaves both the window and the
                // ribbon icons unchanged.
                if (win.myExaminationMaintenanceControl.Visibility == Visibility.Visible)
                    win.myExaminationMaintenanceControl.Reset();
                if (win.myExaminationMaintenanceExControl.Visibility == Visibility.Visible)
                    win.myExaminationMaintenanceExControl.Reset();
            }
        }
    }
}
