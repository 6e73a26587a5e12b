/*
 * Hosts one of two examination editors for a single scan and fits the window to the screen. When
 * the window loads, Data.Globals.IsNewExaminationMaintenance picks which editor is visible. The
 * other editor is hidden, the chief-complaint box of the chosen one gets focus, and that editor
 * loads the examination for the scan id given to the constructor. ChangeWindowSize then shrinks
 * the ribbon, info bar and visible editor by one common ratio and resizes the window to match.
 */
using System.Linq;
using System.Windows.Controls;
using DA = DataAccess;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media;

namespace OBDAVIO
{
    /// <summary>
    /// Examination maintenance form.
    /// </summary>
    public partial class ExaminationMaintenance : Window
    {
        private const double Window__DefaultWidth = 735;
        private const double Window__DefaultHeight = 650;
        /// <summary>
        /// Scan whose examination is loaded; set once by the constructor and passed to whichever
        /// editor is shown.
        /// </summary>
        private string _scanId = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExaminationMaintenance"/> class.
        /// </summary>
        /// <param name="scanId">The scan id.</param>
        public ExaminationMaintenance(string scanId)
        {
            InitializeComponent();
            _scanId = scanId;
        }
        /// <summary>
        /// Handles the Closing event of the Window control.
        /// </summary>
        void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DependencyObject keyboardScope = null;
            // Both branches must stay in step, because ChangeWindowSize reads the same flag again
            // to decide which editor gets the scale transform.
            if (Data.Globals.IsNewExaminationMaintenance)
            {
                this.myExaminationMaintenanceControl.Visibility = Visibility.Hidden;
                this.myExaminationMaintenanceExControl.Visibility = Visibility.Visible;
                keyboardScope = FocusManager.GetFocusScope(myExaminationMaintenanceExControl);
                FocusManager.SetFocusedElement(keyboardScope, myExaminationMaintenanceExControl.cbChiefComplaint);
                myExaminationMaintenanceExControl.LoadExamination(_scanId);
            }
            else
            {
                this.myExaminationMaintenanceControl.Visibility = Visibility.Visible;
                this.myExaminationMaintenanceExControl.Visibility = Visibility.Hidden;
                keyboardScope = FocusManager.GetFocusScope(myExaminationMaintenanceControl);
                FocusManager.SetFocusedElement(keyboardScope, myExaminationMaintenanceControl.cbChiefComplaint);
                myExaminationMaintenanceControl.LoadExamination(_scanId);
            }

            // Runs at the end of Loaded so it reads the size the window has after layout.
            ChangeWindowSize();
        }

        /// <summary>
        /// Changes the size of the window.
        /// </summary>
        public void ChangeWindowSize()
        {
            double currWidth = this.ActualWidth;
            double currHeight = this.ActualHeight;

            double widthRatio = 1, heightRatio = 1, scaleRatio = 1;

            #region to calculate dpi scale ratio from app required min-width and currunt width

            // A ratio is only taken when the window is smaller than the default, so it never
            // exceeds 1 and content is never enlarged.
            if (Window__DefaultWidth > currWidth)
                widthRatio = currWidth / Window__DefaultWidth;

            #endregion
            #region to calculate dpi scale ratio from app required min-height and currunt height

            if (Window__DefaultHeight > currHeight)
                heightRatio = currHeight / Window__DefaultHeight;
            #endregion 
            #region to select min scale from the ration derived above

            // The smaller ratio wins so both dimensions fit. For example, an actual 588x650 gives
            // 588/735 = 0.8 for width and 1 for height, so 0.8 is used and the window becomes
            // 588x520.
            if (widthRatio > heightRatio)
                scaleRatio = heightRatio;
            else
                scaleRatio = widthRatio;
            #endregion

            // Each element gets its own transform with the same ratio; the hidden editor keeps
            // whatever transform it already had.
            ribbon.LayoutTransform = new ScaleTransform(scaleRatio, scaleRatio, 0, 0);
            tbInfo.LayoutTransform = new ScaleTransform(scaleRatio, scaleRatio, 0, 0);
            if (Data.Globals.IsNewExaminationMaintenance)
            {
                myExaminationMaintenanceExControl.LayoutTransform = new ScaleTransform(scaleRatio, scaleRatio, 0, 0);
            }
            else
            {
                myExaminationMaintenanceControl.LayoutTransform = new ScaleTransform(scaleRatio, scaleRatio, 0, 0);
            }
            // The root grid is left unscaled so its children are scaled only once, e.g. 0.8.
            LayoutRoot.LayoutTransform = Transform.Identity;
            // The window size follows the scale, so a window already at or above the defaults is
            // set to exactly 735x650.
            this.Width = Window__DefaultWidth * scaleRatio;
            this.Height = Window__DefaultHeight * scaleRatio;
        }
    }
}
