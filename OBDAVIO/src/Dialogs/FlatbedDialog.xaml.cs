/*
 * Shows the left and right foot flatbed scans side by side as a plain 2D bitmap, a 2D color map or
 * a 3D model, and closes with a one-second fade. On load it reads which of three ribbon toggle
 * buttons on the main window is checked and opens the matching view. The dialog's own three
 * buttons pass the matching ribbon button to FlatbedFunctions.SetDisplayGroup, highlight
 * themselves and rebuild both panels. Every rebuild clears dpLeft and dpRight and fills fresh
 * controls from Data.ScanData.Current. The left panel is filled last, so after a full rebuild
 * Data.Globals.LeftOrRight holds Left.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Data.Enum;
using OBDAVIO.Functions;
using TeltaTec.Resources;

namespace OBDAVIO.Dialogs
{
    /// <summary>
    /// Interaction logic for FlatbedDialog.xaml
    /// </summary>
    public partial class FlatbedDialog : Window
    {
        /// <summary>
        /// Set on the first call to CloseWindow and never reset. Further Escape presses or close
        /// clicks during the one-second fade return early instead of stacking a second storyboard.
        /// </summary>
        private bool isClosing;

        public FlatbedDialog()
        {
            this.InitializeComponent();
        }
        #region Events
        /// <summary>
        /// Checks the ribbon toggles in a fixed order (actual scan, 2D color map, 3D color map),
        /// and the first checked one wins. If none is checked, both panels stay empty and no dialog
        /// button is highlighted.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            dpLeft.Background = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());
            // Both panels share the one brush instance created for dpLeft.
            dpRight.Background = dpLeft.Background;
            tbInfo.Text = FlatbedFunctions.SetTopBarHeader(Data.Globals.Flatbed);

            if (MyApp.AppMainWindow.ribbon.btnActualScan.IsChecked.Value)
            {
                ChangeBackground(btnActual);
                Show2DModel(_2DDisplayOption._2DActual);
            }
            else if (MyApp.AppMainWindow.ribbon.btn2DMapColor.IsChecked.Value)
            {
                ChangeBackground(btn2DColorMap);
                Show2DModel(_2DDisplayOption._2DColoredMap);
            }
            else if (MyApp.AppMainWindow.ribbon.btn3DMapColor.IsChecked.Value)
            {
                ChangeBackground(btn3DColorMap);
                Show3DModel(_3DDisplayOption._3DColoredMap);
            }

        }

        /// <summary>
        /// Animates the opacity of root from 1 to 0. Only when the storyboard completes does
        /// storyboardIn_Completed set the dialog result and close, so the window stays open and
        /// visible while it fades.
        /// </summary>
        private void CloseWindow()
        {
            if (isClosing)
                return;
            isClosing = true;
            //Fade out animation.
            Storyboard storyboardIn = new Storyboard();
            TimeSpan duration = new TimeSpan(0, 0, 1);
            DoubleAnimation opacityAnimationIn = new DoubleAnimation();
            opacityAnimationIn.From = 1.0;
            opacityAnimationIn.To = 0.0;
            opacityAnimationIn.Duration = new Duration(duration);
            // The target is found by name, so root must have a Name registered in this window's
            // name scope. Begin(this) resolves that name against the window.
            Storyboard.SetTargetName(opacityAnimationIn, root.Name);
            Storyboard.SetTargetProperty(opacityAnimationIn, new PropertyPath(OpacityProperty));
            storyboardIn.Children.Add(opacityAnimationIn);
            // The handler is attached before Begin so that it is in place when the animation
            // completes.
            storyboardIn.Completed += storyboardIn_Completed;
            storyboardIn.Begin(this);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// Both the close button and Escape end here, so a caller of ShowDialog gets false either
        /// way.
        /// </summary>
        private void storyboardIn_Completed(object sender, EventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        /// <summary>
        /// PreviewKeyDown tunnels from the window down, so Escape reaches this handler before a
        /// focused child control can handle it.
        /// </summary>
        private void root_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                CloseWindow();
        }
        #endregion

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Records the choice on the ribbon button that Window_Loaded reads when the dialog opens.
        /// Then it highlights this button and rebuilds both panels.
        /// </summary>
        private void btnActual_Click(object sender, RoutedEventArgs e)
        {
            FlatbedFunctions.SetDisplayGroup(MyApp.AppMainWindow.ribbon.btnActualScan);
            ChangeBackground(btnActual);

            Show2DModel(_2DDisplayOption._2DActual);
        }

        private void btn2DColorMap_Click(object sender, RoutedEventArgs e)
        {
            FlatbedFunctions.SetDisplayGroup(MyApp.AppMainWindow.ribbon.btn2DMapColor);
            ChangeBackground(btn2DColorMap);

            Show2DModel(_2DDisplayOption._2DColoredMap);
        }

        private void btn3DColorMap_Click(object sender, RoutedEventArgs e)
        {
            FlatbedFunctions.SetDisplayGroup(MyApp.AppMainWindow.ribbon.btn3DMapColor);
            ChangeBackground(btn3DColorMap);

            Show3DModel(_3DDisplayOption._3DColoredMap);
        }

        /// <summary>
        /// Builds one FlatbedScanControl per foot, right first and then left, from the matching
        /// flatbed data in Data.ScanData.Current, using the same 3D option for both. ShowModel is
        /// called on each control only after its point clouds, bitmaps, point counts, maximum and
        /// option are assigned.
        /// </summary>
        private void Show3DModel(_3DDisplayOption option)
        {
            // Clearing first makes a repeated click replace the models rather than add a second
            // pair.
            dpLeft.Children.Clear();
            dpRight.Children.Clear();

            FlatbedScanControl rightFlatbedScanControl = new FlatbedScanControl();
            rightFlatbedScanControl.currentLeftOrRight = Data.LeftOrRight.Right;
            rightFlatbedScanControl.PointClouds = Data.ScanData.Current.RightFlatbedData.PointClouds;
            rightFlatbedScanControl.OriginalBitmapSource = Data.ScanData.Current.RightFlatbedData.OriginalBitmapSource;
            rightFlatbedScanControl.ColoredBitmapSource = Data.ScanData.Current.RightFlatbedData.ColoredBitmapSource;
            rightFlatbedScanControl.current3DDisplayOption = option;
            rightFlatbedScanControl.yPointsNumber = Data.ScanData.Current.RightFlatbedData.yPointsNumber;
            rightFlatbedScanControl.xPointsNumber = Data.ScanData.Current.RightFlatbedData.xPointsNumber;
            rightFlatbedScanControl.maximumX = Data.ScanData.Current.RightFlatbedData.MaximumValue;
            rightFlatbedScanControl.ShowModel();

            // The control was just created and the panel was just cleared, so this check always
            // passes and the control is always added.
            if (!dpRight.Children.Contains(rightFlatbedScanControl))
            {
                rightFlatbedScanControl.SetParent(dpRight);
                dpRight.Children.Add(rightFlatbedScanControl);
                Data.Globals.LeftOrRight = Data.LeftOrRight.Right;
            }

            FlatbedScanControl leftFlatbedScanControl = new FlatbedScanControl();
            leftFlatbedScanControl.currentLeftOrRight = Data.LeftOrRight.Left;
            leftFlatbedScanControl.PointClouds = Data.ScanData.Current.LeftFlatbedData.PointClouds;
            leftFlatbedScanControl.OriginalBitmapSource = Data.ScanData.Current.LeftFlatbedData.OriginalBitmapSource;
            leftFlatbedScanControl.ColoredBitmapSource = Data.ScanData.Current.LeftFlatbedData.ColoredBitmapSource;
            leftFlatbedScanControl.current3DDisplayOption = option;
            leftFlatbedScanControl.yPointsNumber = Data.ScanData.Current.LeftFlatbedData.yPointsNumber;
            leftFlatbedScanControl.xPointsNumber = Data.ScanData.Current.LeftFlatbedData.xPointsNumber;
            leftFlatbedScanControl.maximumX = Data.ScanData.Current.LeftFlatbedData.MaximumValue;
            leftFlatbedScanControl.ShowModel();

            if (!dpLeft.Children.Contains(leftFlatbedScanControl))
            {
                leftFlatbedScanControl.SetParent(dpLeft);
                dpLeft.Children.Add(leftFlatbedScanControl);
                Data.Globals.LeftOrRight = Data.LeftOrRight.Left;
            }
        }

        /// <summary>
        /// Builds one DisplayFootBitmapControl per foot, right and then left, and then writes the
        /// length and width differences on the larger foot. If the left foot has no original
        /// bitmap, it returns with both panels empty. The right foot's bitmap is not checked.
        /// </summary>
        private void Show2DModel(_2DDisplayOption option)
        {
            dpLeft.Children.Clear();
            dpRight.Children.Clear();

            if (Data.ScanData.Current.LeftFlatbedData.OriginalBitmapSource == null)
            {
                return;
            }

            DisplayFootBitmapControl rightFootBmpControl = new DisplayFootBitmapControl();

            // When scans are being compared, the pain and callus buttons are hidden on the right
            // foot's control.
            if (CommonScanFunctions.currentDropAction == DropAction.CompareScan)
            {
                rightFootBmpControl.btnPain.Visibility = Visibility.Collapsed;
                rightFootBmpControl.btnCallus.Visibility = Visibility.Collapsed;
            }
            else
            {
                rightFootBmpControl.btnPain.Visibility = Visibility.Visible;
                rightFootBmpControl.btnCallus.Visibility = Visibility.Visible;
            }

            rightFootBmpControl.objDrawingFootBitmap.objBitmapSource = Data.ScanData.Current.RightFlatbedData.OriginalBitmapSource;
            // The landmarks are copied into a new dictionary, so adding or removing landmarks on
            // the control leaves the scan data's dictionary unchanged.
            rightFootBmpControl.objDrawingFootBitmap.LandMarks = new Dictionary<string, System.Windows.Point>(Data.ScanData.Current.RightFlatbedData.LandMarks);

            // Helper.GetPains fills the pain positions, values and show flag through out
            // parameters written straight into the drawing object's fields. The call for callus
            // data below works the same way.
            Helper.GetPains(Data.ScanData.Current.RightFlatbedData.Pain,
                out rightFootBmpControl.objDrawingFootBitmap.PainPositions,
                out rightFootBmpControl.objDrawingFootBitmap.PainValues,
                out rightFootBmpControl.objDrawingFootBitmap.ShowPain);

            Helper.GetPains(Data.ScanData.Current.RightFlatbedData.Callus,
                out rightFootBmpControl.objDrawingFootBitmap.CallusPositions,
                out rightFootBmpControl.objDrawingFootBitmap.CallusValues,
                out rightFootBmpControl.objDrawingFootBitmap.ShowCallus);

            // For the color map, the bitmap is swapped after the original was assigned. The
            // rectangle below covers whichever bitmap is shown, for example Int32Rect(0, 0, 800,
            // 1200) for an 800×1200-pixel map.
            if (option == _2DDisplayOption._2DColoredMap)
            {
                rightFootBmpControl.objDrawingFootBitmap.objBitmapSource = Data.ScanData.Current.RightFlatbedData.ColoredBitmapSource;
            }
            rightFootBmpControl.objDrawingFootBitmap.OriginalRectangle = new Int32Rect(0, 0, rightFootBmpControl.objDrawingFootBitmap.objBitmapSource.PixelWidth, rightFootBmpControl.objDrawingFootBitmap.objBitmapSource.PixelHeight);

            if (!dpRight.Children.Contains(rightFootBmpControl))
            {
                rightFootBmpControl.objDrawingFootBitmap.parent = rightFootBmpControl.dpMain;
                dpRight.Children.Add(rightFootBmpControl);
                // The chained assignment sets both the control's side and the global side to
                // Right.
                rightFootBmpControl.objDrawingFootBitmap.currentLeftOrRight = Data.Globals.LeftOrRight = Data.LeftOrRight.Right;
            }

            DisplayFootBitmapControl leftFootBmpControl = new DisplayFootBitmapControl();

            // When scans are being compared, the pain and callus buttons are hidden on the left
            // foot's control.
            if (CommonScanFunctions.currentDropAction == DropAction.CompareScan)
            {
                leftFootBmpControl.btnPain.Visibility = Visibility.Collapsed;
                leftFootBmpControl.btnCallus.Visibility = Visibility.Collapsed;
            }
            else
            {
                leftFootBmpControl.btnPain.IsEnabled = true;
                leftFootBmpControl.btnCallus.IsEnabled = true;
            }

            leftFootBmpControl.objDrawingFootBitmap.objBitmapSource = Data.ScanData.Current.LeftFlatbedData.OriginalBitmapSource;
            leftFootBmpControl.objDrawingFootBitmap.LandMarks = new Dictionary<string, System.Windows.Point>(Data.ScanData.Current.LeftFlatbedData.LandMarks);
            Helper.GetPains(Data.ScanData.Current.LeftFlatbedData.Pain,
                out leftFootBmpControl.objDrawingFootBitmap.PainPositions,
                out leftFootBmpControl.objDrawingFootBitmap.PainValues,
                out leftFootBmpControl.objDrawingFootBitmap.ShowPain);

            Helper.GetPains(Data.ScanData.Current.LeftFlatbedData.Callus,
                out leftFootBmpControl.objDrawingFootBitmap.CallusPositions,
                out leftFootBmpControl.objDrawingFootBitmap.CallusValues,
                out leftFootBmpControl.objDrawingFootBitmap.ShowCallus);

            if (option == _2DDisplayOption._2DColoredMap)
            {
                leftFootBmpControl.objDrawingFootBitmap.objBitmapSource = Data.ScanData.Current.LeftFlatbedData.ColoredBitmapSource;
            }
            // Uses the pixel size of the bitmap finally chosen for the left foot, either the
            // original or the colored one.
            leftFootBmpControl.objDrawingFootBitmap.OriginalRectangle = new Int32Rect(0, 0, leftFootBmpControl.objDrawingFootBitmap.objBitmapSource.PixelWidth, leftFootBmpControl.objDrawingFootBitmap.objBitmapSource.PixelHeight);

            if (!dpLeft.Children.Contains(leftFootBmpControl))
            {
                leftFootBmpControl.objDrawingFootBitmap.parent = leftFootBmpControl.dpMain;
                dpLeft.Children.Add(leftFootBmpControl);
                leftFootBmpControl.objDrawingFootBitmap.currentLeftOrRight = Data.Globals.LeftOrRight = Data.LeftOrRight.Left;
            }

            // Both controls are already in their panels when rulers and visibility are set.
            // FootLength and FootWidth are read only after this.
            rightFootBmpControl.SetRuler();
            leftFootBmpControl.SetRuler();

            FlatbedFunctions.SetScreenVisibility(rightFootBmpControl, Visibility.Visible);
            FlatbedFunctions.SetScreenVisibility(leftFootBmpControl, Visibility.Visible);

            //Compare statistic
            double lengthLonger = Math.Abs(rightFootBmpControl.FootLength - leftFootBmpControl.FootLength);

            if (Model.AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Inch)
            {
                if (rightFootBmpControl.FootLength > leftFootBmpControl.FootLength)
                {
                    rightFootBmpControl.labelLengthLonger.Text = String.Format("{0:0.00}", lengthLonger) + "\" " + Strings.TCS_FlatbedDialog_labelLengthLonger_Text;
                    leftFootBmpControl.labelLengthLonger.Visibility = Visibility.Collapsed;
                }
                else
                {
                    leftFootBmpControl.labelLengthLonger.Text = String.Format("{0:0.00}", lengthLonger) + "\" " + Strings.TCS_FlatbedDialog_labelLengthLonger_Text;
                    rightFootBmpControl.labelLengthLonger.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                lengthLonger *= 2.54;
                if (rightFootBmpControl.FootLength > leftFootBmpControl.FootLength)
                {
                    rightFootBmpControl.labelLengthLonger.Text = String.Format("{0:0.0}", lengthLonger) + " cm " + Strings.TCS_FlatbedDialog_labelLengthLonger_Text;
                    leftFootBmpControl.labelLengthLonger.Visibility = Visibility.Collapsed;
                }
                else
                {
                    leftFootBmpControl.labelLengthLonger.Text = String.Format("{0:0.0}", lengthLonger) + " cm " + Strings.TCS_FlatbedDialog_labelLengthLonger_Text;
                    rightFootBmpControl.labelLengthLonger.Visibility = Visibility.Collapsed;
                }
            }

            // Same scheme as for length. Example: widths 4.1 and 3.9 give 0.2, shown as 0.20" in
            // inch mode or 0.5 cm (0.508) otherwise. Equal widths put the label on the left foot.
            double widthWider = Math.Abs(rightFootBmpControl.FootWidth - leftFootBmpControl.FootWidth);

            if (Model.AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Inch)
            {
                if (rightFootBmpControl.FootWidth > leftFootBmpControl.FootWidth)
                {
                    rightFootBmpControl.labelWidthWider.Text = String.Format("{0:0.00}", widthWider) + "\" " + Strings.TCS_FlatbedDialog_labelWidthWider_Text;
                    leftFootBmpControl.labelWidthWider.Visibility = Visibility.Collapsed;
                }
                else
                {
                    leftFootBmpControl.labelWidthWider.Text = String.Format("{0:0.00}", widthWider) + "\" " + Strings.TCS_FlatbedDialog_labelWidthWider_Text;
                    rightFootBmpControl.labelWidthWider.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                widthWider *= 2.54;
                if (rightFootBmpControl.FootWidth > leftFootBmpControl.FootWidth)
                {
                    rightFootBmpControl.labelWidthWider.Text = String.Format("{0:0.0}", widthWider) + " cm " + Strings.TCS_FlatbedDialog_labelWidthWider_Text;
                    leftFootBmpControl.labelWidthWider.Visibility = Visibility.Collapsed;
                }
                else
                {
                    leftFootBmpControl.labelWidthWider.Text = String.Format("{0:0.0}", widthWider) + " cm " + Strings.TCS_FlatbedDialog_labelWidthWider_Text;
                    rightFootBmpControl.labelWidthWider.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Resets all three view buttons to the normal brush, then gives the highlight brush to the
        /// button passed in. Both resources must exist under these keys and be LinearGradientBrush,
        /// or FindResource or the cast throws.
        /// </summary>
        public void ChangeBackground(Button btn)
        {
            LinearGradientBrush brushYellowOrange = (LinearGradientBrush)FindResource("MySelectedButtonOrangeGradientBrush");
            LinearGradientBrush brushNormal = (LinearGradientBrush)FindResource("ButtonNormalBackground");

            btnActual.Background = brushNormal;
            btn2DColorMap.Background = brushNormal;
            btn3DColorMap.Background = brushNormal;

            btn.Background = brushYellowOrange;
        }
    }
}
