/*
 * Shows two scan views side by side, in the dpLeft and dpRight panels, and accepts drags over its
 * surface. On load it turns on dropping and, when CurrentDropAction is CompareScan, shows the
 * imgDrag hint. DragOver reports a Move effect and marks the event handled. Dispose looks only at
 * the first child of each panel and calls that child's Dispose when its type is exactly
 * DynamicScanControl, DisplayFootBitmapControl or FlatbedScanControl.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Drawing.Imaging;
using System.Windows.Forms.Integration;
using System.Windows.Media.Animation;
using TCSAppBase;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for CommonDisplayControl.xaml
    /// </summary>
    public partial class CommonDisplayControl : UserControl, IDisposable
    {
        #region Global variable

        #region types for Drag&Drop

        /// <summary>
        /// Set by whoever creates the control; only the Loaded handler reads it, so a change after
        /// loading neither shows nor hides imgDrag.
        /// </summary>
        public Functions.DropAction CurrentDropAction;
        #endregion
        #endregion
        #region Constructor

        public CommonDisplayControl()
        {
            InitializeComponent();
        }
        #endregion
        #region Public

        private void myCommonDisplayControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The control takes no drops until Loaded has run.
            this.AllowDrop = true;

            //drop
            if (CurrentDropAction == Functions.DropAction.CompareScan)
            {
                imgDrag.Visibility = Visibility.Visible;
            }
        }

        #region Dispose

        public void Dispose()
        {
            // Each panel is checked on its own, and an empty panel is skipped. A first child of
            // any other type is left as it is, and children past the first are never looked at.
            if (dpLeft.Children.Count > 0)
            {
                // Because the check compares exact runtime types, the cast on the next line
                // matches the type already tested.
                if (dpLeft.Children[0].GetType() == typeof(DynamicScanControl))
                {
                    DynamicScanControl current = (DynamicScanControl)dpLeft.Children[0];
                    current.Dispose();
                    current = null;
                }
                else if (dpLeft.Children[0].GetType() == typeof(DisplayFootBitmapControl))
                {
                    DisplayFootBitmapControl current = (DisplayFootBitmapControl)dpLeft.Children[0];
                    current.Dispose();
                    current = null;
                }
                else if (dpLeft.Children[0].GetType() == typeof(FlatbedScanControl))
                {
                    FlatbedScanControl current = (FlatbedScanControl)dpLeft.Children[0];
                    current.Dispose();
                    current = null;
                }
            }
            if (dpRight.Children.Count > 0)
            {
                if (dpRight.Children[0].GetType() == typeof(DynamicScanControl))
                {
                    DynamicScanControl current = (DynamicScanControl)dpRight.Children[0];
                    current.Dispose();
                    current = null;
                }
                else if (dpRight.Children[0].GetType() == typeof(DisplayFootBitmapControl))
                {
                    DisplayFootBitmapControl current = (DisplayFootBitmapControl)dpRight.Children[0];
                    current.Dispose();
                    current = null;
                }
                else if (dpRight.Children[0].GetType() == typeof(FlatbedScanControl))
                {
                    FlatbedScanControl current = (FlatbedScanControl)dpRight.Children[0];
                    current.Dispose();
                    current = null;
                }
            }
        }
        #endregion

        #endregion

        private void myCommonDisplayControl_DragOver(object sender, DragEventArgs e)
        {
            // Reporting Move and marking the event handled sets the drag feedback over this
            // control to a move.
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }

        private void myCommonDisplayControl_Drop(object sender, DragEventArgs e)
        {

        }

        private void myCommonDisplayControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }
    }
}
