/*
 * Shows the left and right gait scans side by side in a dialog, each in its own DynamicDisplay.
 * The displays are created in the constructor, bound to the current scan data in DrawScans, and
 * sized to the screen in ChangeWindowSize once the window has loaded. One frame slider moves both
 * displays to the same frame, a play button starts and stops their timers, and a slider per side
 * sets a temporary threshold on that side's scan data. The thresholds found at load are kept in
 * fields and written back on close, so threshold changes made here do not outlast the dialog.
 * SetActionMode is the shared reset that many handlers call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Data;
using Data.Enum;
using Facade;
using OBDAVIO.Functions;
using Model;
using Strings = TeltaTec.Resources.Strings;

namespace OBDAVIO.Dialogs
{
    public partial class DynamicDisplayDialog
    {
        private DynamicDisplay dynamicDisplayLeft;
        private DynamicDisplay dynamicDisplayRight;
        /// <summary>
        /// Original Threshold of each side's scan data, read in Window_Loaded before it is zeroed
        /// and written back by CloseWindow and root_Closing.
        /// </summary>
        private float leftThreshold;
        private float rightThreshold;
        /// <summary>
        /// Guards CloseWindow so that Escape or a button press during the fade does not start a
        /// second storyboard or restore the thresholds twice.
        /// </summary>
        private bool isClosing;

        public DynamicDisplayDialog()
        {
            InitializeComponent();

            dynamicDisplayLeft = new DynamicDisplay();
            dynamicDisplayRight = new DynamicDisplay();

            // The side is set here and again in DrawScans.
            dynamicDisplayLeft.currentLeftOrRight = LeftOrRight.Left;
            dynamicDisplayRight.currentLeftOrRight = LeftOrRight.Right;

            DrawScans();
        }

        /// <summary>
        /// Sets Value to 0 and widens the range beyond the data's threshold span, by 60% of the
        /// span below and 30% above. For example min 10 and max 110 give a span of 100, so Minimum
        /// is -50 and Maximum is 140. When Value actually changes, the ValueChanged handler runs,
        /// which writes the threshold and calls SetActionMode.
        /// </summary>
        private void SetSlider(Slider slider, float min, float max)
        {
            slider.Interval = 1;
            slider.Value = 0;
            slider.Minimum = min - (max - min) * 0.6;
            slider.Maximum = max + (max - min) * 0.3;
        }

        /// <summary>
        /// Safe to call more than once: each display is disposed only if still set, and
        /// storyboardIn_Completed may already have nulled both.
        /// </summary>
        public void Dispose()
        {
            if (dynamicDisplayLeft != null)
            {
                dynamicDisplayLeft.Dispose();
                dynamicDisplayLeft = null;
            }

            if (dynamicDisplayRight != null)
            {
                dynamicDisplayRight.Dispose();
                dynamicDisplayRight = null;
            }
        }

        private void DrawScans()
        {
            // The static view is offered only when a static scan with scanned data exists.
            btnStatic.IsEnabled = ScanData.Current.StaticGaitScanData != null && ScanData.Current.StaticGaitScanData.ScannedData != null;

            dpLeft.Background = new System.Windows.Media.SolidColorBrush(Helper.GetTCSStandardBackgroundColor());
            dpRight.Background = dpLeft.Background;

            // Hands this dialog's progress bar to the main window's ribbon.
            MyApp.AppMainWindow.ribbon.progressbarFrame = progressbarFrame;

            // left
            dpLeft.Children.Clear();
            dynamicDisplayLeft.GaitScanData = ScanData.Current.LeftGaitScanData;
            dynamicDisplayLeft.currentActionMode = ActionMode.StaticAreaThreshold;
            dpLeft.Children.Add(dynamicDisplayLeft);
            // SetParent is called after the display has been added to its panel.
            dynamicDisplayLeft.SetParent(dpLeft);
            dynamicDisplayLeft.currentLeftOrRight = LeftOrRight.Left;
            // Gives the display the labels for its frame and timing text.
            dynamicDisplayLeft.tbFrame = labelLeftFrames;
            dynamicDisplayLeft.tbTime = labelLeftTiming;

            // right
            dpRight.Children.Clear();
            dynamicDisplayRight.GaitScanData = ScanData.Current.RightGaitScanData;
            dynamicDisplayRight.currentActionMode = ActionMode.StaticAreaThreshold;
            dpRight.Children.Add(dynamicDisplayRight);
            dynamicDisplayRight.SetParent(dpRight);
            dynamicDisplayRight.currentLeftOrRight = LeftOrRight.Right;
            dynamicDisplayRight.tbFrame = labelRightFrames;
            dynamicDisplayRight.tbTime = labelRightTiming;

            // The frame slider and progress bar share the shorter scan's last index, so any slider
            // value is a valid frame on both sides. For example 120 and 100 frames give a maximum
            // of 99.
            sliderFrame.Maximum = progressbarFrame.Maximum = Math.Min(ScanData.Current.LeftGaitScanData.NumberOfFrames,
                ScanData.Current.RightGaitScanData.NumberOfFrames) - 1;

            cbCOPLine.IsChecked = AppSettings.ShowCOPLine;
            cbGaitAnalysis.IsChecked = AppSettings.ShowGaitAnalysis;

            tbInfo.Text = GaitScanFunctions.SetTopBarHeader(Globals.GaitScan);
        }

        // window events
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each original threshold is stored before it is set to 0, so it can be restored on
            // close. The call to SetSlider may itself write a threshold through ValueChanged, and
            // the explicit 0 assignment follows it. ChangeWindowSize runs here rather than in the
            // constructor because it needs the window's presentation source.
            if (dynamicDisplayLeft != null)
            {
                leftThreshold = dynamicDisplayLeft.GaitScanData.Threshold;
                SetSlider(leftSlider, dynamicDisplayLeft.GaitScanData.MinThreshold, dynamicDisplayLeft.GaitScanData.MaxThreshold);
                dynamicDisplayLeft.GaitScanData.Threshold = 0;
            }

            if (dynamicDisplayRight != null)
            {
                rightThreshold = dynamicDisplayRight.GaitScanData.Threshold;
                SetSlider(rightSlider, dynamicDisplayRight.GaitScanData.MinThreshold, dynamicDisplayRight.GaitScanData.MaxThreshold);
                dynamicDisplayRight.GaitScanData.Threshold = 0;
            }

            SetActionMode();
            ChangeWindowSize();
        }

        /// <summary>
        /// Resizes the window.
        /// </summary>
        public void ChangeWindowSize()
        {
            // M11 and M22 are the horizontal and vertical device scale factors, used to turn
            // device pixels into device-independent units. At 150% scaling, 1920 px becomes 1280
            // units.
            var screenFactor = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;

            var allowedSize = DataHandler.GetScreenSize();

            LayoutRoot.Width = allowedSize.Width / screenFactor.M11;
            // The height is derived from the screen width at 16:9, not from the screen height. For
            // example a width of 1920 gives 1080 before the DPI division.
            LayoutRoot.Height = allowedSize.Width / 16.0 * 9.0 / screenFactor.M22;

            // Scaling is switched off before measuring so both displays report their own sizes. It
            // is switched back on with a shared ExternalSize only when the heights differ.
            dynamicDisplayLeft.NeedToBeScaled = false;
            dynamicDisplayRight.NeedToBeScaled = false;

            dynamicDisplayLeft.CalculateRects();
            dynamicDisplayRight.CalculateRects();
            double leftDynamicDisplayWidth = dynamicDisplayLeft.RelativeSize.Width;
            double rightDynamicDisplayWidth = dynamicDisplayRight.RelativeSize.Width;
            double leftDynamicDisplayHeigt = dynamicDisplayLeft.RelativeSize.Height;
            double rightDynamicDisplayHeigt = dynamicDisplayRight.RelativeSize.Height;

            if (rightDynamicDisplayHeigt != leftDynamicDisplayHeigt)
            {
                // Both sides take the smaller width and the smaller height so they are drawn at
                // the same size, and Resize then redraws them.
                double commonHeight = Math.Min(leftDynamicDisplayHeigt, rightDynamicDisplayHeigt);
                double commonWidth = Math.Min(leftDynamicDisplayWidth, rightDynamicDisplayWidth);
                dynamicDisplayLeft.ExternalSize = new Size(commonWidth, commonHeight);
                dynamicDisplayRight.ExternalSize = new Size(commonWidth, commonHeight);
                dynamicDisplayLeft.NeedToBeScaled = true;
                dynamicDisplayRight.NeedToBeScaled = true;

                Resize();
            }

            // The ratio of displayed size to cropped source size sets the label font size to 5
            // times the smaller ratio. For example ratios of 4 and 3 give a font size of 15.
            var factor = new Size
            {
                Height = dynamicDisplayLeft.RelativeSize.Height / dynamicDisplayLeft.CroppingRectangle.Height,
                Width = dynamicDisplayLeft.RelativeSize.Width / dynamicDisplayLeft.CroppingRectangle.Width
            };

            var fontSize = 5.0 * Math.Min(factor.Height, factor.Width);

            labelLeftTiming.FontSize = fontSize;
            labelLeftFrames.FontSize = fontSize;

            // The right labels' size is computed from the left display's values as well, so labels
            // on both sides match.
            factor = new Size
            {
                Height = dynamicDisplayLeft.RelativeSize.Height / dynamicDisplayLeft.CroppingRectangle.Height,
                Width = dynamicDisplayLeft.RelativeSize.Width / dynamicDisplayLeft.CroppingRectangle.Width
            };

            fontSize = 5.0 * Math.Min(factor.Height, factor.Width);

            labelRightTiming.FontSize = fontSize;
            labelRightFrames.FontSize = fontSize;

            // The middle panel is laid out for 150 by 1012 units and is only ever scaled down, by
            // the smaller of the two ratios, then divided by M11. For example an actual size of
            // 120 by 800 gives 0.8 and about 0.79, so 0.79, which becomes about 0.63 at M11 =
            // 1.25.
            var actualHeight = dpMiddle.ActualHeight;
            var actualWidth = dpMiddle.ActualWidth;
            const double height = 1012;
            const double width = 150;
            var heightScaleFactor = 1.0;
            var widthScaleFactor = 1.0;
            double custmScaleFactor;
            if (width > actualWidth)
            {
                widthScaleFactor = actualWidth/width;
            }

            if (height > actualHeight)
            {
                heightScaleFactor = actualHeight/height;
            }

            if (widthScaleFactor < heightScaleFactor)
            {
                custmScaleFactor = widthScaleFactor;
            }
            else
            {
                custmScaleFactor = heightScaleFactor;
            }

            custmScaleFactor = custmScaleFactor / screenFactor.M11;
            dpMiddle.LayoutTransform = new System.Windows.Media.ScaleTransform(custmScaleFactor, custmScaleFactor);
        }

        public void Resize()
        {
            // Buffers are redrawn at the new size first. Each display is then detached, reparented
            // and shown at its max frame, and re-added to its panel last.
            dynamicDisplayLeft.DrawBuffer(true);
            dynamicDisplayRight.DrawBuffer(true);

            dpLeft.Children.Clear();

            dynamicDisplayLeft.currentActionMode = ActionMode.StaticAreaThreshold;
            dynamicDisplayLeft.SetParent(dpLeft);
            dynamicDisplayLeft.ShowMaxFrame();

            dpRight.Children.Clear();

            dynamicDisplayRight.currentActionMode = ActionMode.StaticAreaThreshold;
            dynamicDisplayRight.SetParent(dpRight);
            dynamicDisplayRight.ShowMaxFrame();

            dpLeft.Children.Add(dynamicDisplayLeft);
            dpRight.Children.Add(dynamicDisplayRight);
        }

        private void CloseWindow()
        {
            if (isClosing)
                return;
            isClosing = true;

            // Fades the element named by root from opacity 1 to 0 over one second. Begin(this)
            // resolves that name within this window's scope.
            Storyboard storyboardIn = new Storyboard();
            TimeSpan duration = new TimeSpan(0, 0, 1);

            DoubleAnimation daOut = new DoubleAnimation();
            daOut.From = 1.0;
            daOut.To = 0.0;
            daOut.Duration = new Duration(duration);

            Storyboard.SetTargetName(daOut, root.Name);
            Storyboard.SetTargetProperty(daOut, new PropertyPath(OpacityProperty));

            storyboardIn.Children.Add(daOut);

            storyboardIn.Completed += storyboardIn_Completed;
            storyboardIn.Begin(this);

            // Thresholds are restored right away while the displays still exist, since the
            // completion handler disposes them.
            dynamicDisplayLeft.GaitScanData.Threshold = leftThreshold;
            dynamicDisplayRight.GaitScanData.Threshold = rightThreshold;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// Runs when the fade ends. Each timer is stopped before its display is disposed, and both
        /// fields are nulled so later handlers and Dispose skip them. Setting DialogResult requires
        /// the window to have been shown with ShowDialog.
        /// </summary>
        private void storyboardIn_Completed(object sender, EventArgs e)
        {
            if (dynamicDisplayLeft != null)
            {
                if (dynamicDisplayLeft.timer1 != null)
                    dynamicDisplayLeft.timer1.Stop();
                dynamicDisplayLeft.Dispose();
                dynamicDisplayLeft = null;
            }

            if (dynamicDisplayRight != null)
            {
                if (dynamicDisplayRight.timer1 != null)
                    dynamicDisplayRight.timer1.Stop();
                dynamicDisplayRight.Dispose();
                dynamicDisplayRight = null;
            }
            DialogResult = false;
            Close();
        }

        private void btnRealTime_Click(object sender, RoutedEventArgs e)
        {
            // The display with more frames is given the other as its neighbor. With equal frame
            // counts, no neighbor is set.
            if (dynamicDisplayLeft.GaitScanData.NumberOfFrames > dynamicDisplayRight.GaitScanData.NumberOfFrames)
            {
                dynamicDisplayLeft.objNeighborDynamicDisplay = dynamicDisplayRight;
            }
            else if (dynamicDisplayRight.GaitScanData.NumberOfFrames > dynamicDisplayLeft.GaitScanData.NumberOfFrames)
            {
                dynamicDisplayRight.objNeighborDynamicDisplay = dynamicDisplayLeft;
            }

            // Play or pause is decided by comparing the button text with the localized Play
            // string, so the text is the toggle state.
            if (tbRealTime.Text == Strings.OBDAVIO_DynamicDisplayDialog_tbRealTime_Play_Text)
            {
                tbRealTime.Text = Strings.OBDAVIO_DynamicDisplayDialog_tbRealTime_Pause_Text;
                imRealTime.Source = Facade.Helper.CreateImage("/TCS;component/Images/pause32.png");
                dynamicDisplayLeft.timer1.Start();
                dynamicDisplayRight.timer1.Start();
            }
            else
            {
                tbRealTime.Text = Strings.OBDAVIO_DynamicDisplayDialog_tbRealTime_Play_Text;
                imRealTime.Source = Facade.Helper.CreateImage("/TCS;component/Images/scan32.png");
                dynamicDisplayLeft.timer1.Stop();
                dynamicDisplayRight.timer1.Stop();
            }
        }

        private void btnMaxOfMax_Click(object sender, RoutedEventArgs e)
        {
            SetActionMode();
        }

        private void root_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// Moves the left display to the given frame and shows it without starting playback,
        /// stopping its timer so manual positioning is not overridden.
        /// </summary>
        private void LeftSliderChanged(int value)
        {
            if (dynamicDisplayLeft != null)
            {
                dynamicDisplayLeft.GaitScanData.CurrentFrame = value;
                progressbarFrame.Value = value;
                dynamicDisplayLeft.timer1.Stop();
                dynamicDisplayLeft.ShowFrame(); // dont need to create new bitmaps
                dynamicDisplayLeft.ShowCurrentFrameInfo();
            }
        }

        private void RightSliderChanged(int value)
        {
            if (dynamicDisplayRight != null)
            {
                dynamicDisplayRight.GaitScanData.CurrentFrame = value;
                progressbarFrame.Value = value;
                dynamicDisplayRight.timer1.Stop();
                dynamicDisplayRight.ShowFrame(); 
                dynamicDisplayRight.ShowCurrentFrameInfo();
            }
        }

        /// <summary>
        /// Both sides get the same frame, truncated to an integer. The slider maximum keeps the
        /// frame within the shorter scan.
        /// </summary>
        private void sliderFrame_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LeftSliderChanged((int)sliderFrame.Value);
            RightSliderChanged((int)sliderFrame.Value);
        }

        /// <summary>
        /// Saves the choice in AppSettings and redraws through SetActionMode.
        /// </summary>
        private void cbCOPLine_Checked(object sender, RoutedEventArgs e)
        {
            cbCOPLine.IsChecked = true;
            AppSettings.ShowCOPLine = cbCOPLine.IsChecked.Value;
            SetActionMode();
        }

        private void cbCOPLine_Unchecked(object sender, RoutedEventArgs e)
        {
            cbCOPLine.IsChecked = false;
            AppSettings.ShowCOPLine = cbCOPLine.IsChecked.Value;
            SetActionMode();
        }

        /// <summary>
        /// Returns both sides to a paused, max-frame view. The button is reset to Play, the timers
        /// are stopped, and the max frame and info are drawn. The current frame and progress bar
        /// are then set to 0, after the max frame has been shown.
        /// </summary>
        protected void SetActionMode()
        {
            tbRealTime.Text = Strings.OBDAVIO_DynamicDisplayDialog_tbRealTime_Play_Text;
            imRealTime.Source = Facade.Helper.CreateImage("/TCS;component/Images/scan32.png");

            dynamicDisplayLeft.timer1.Stop();
            dynamicDisplayRight.timer1.Stop();

            dynamicDisplayLeft.ShowMaxFrame(); // dont need to create new bitmaps

            dynamicDisplayRight.ShowMaxFrame(); // dont need to create new bitmaps

            dynamicDisplayLeft.ShowInfo();
            dynamicDisplayRight.ShowInfo();

            dynamicDisplayLeft.GaitScanData.CurrentFrame = 0;
            dynamicDisplayRight.GaitScanData.CurrentFrame = 0;

            progressbarFrame.Value = 0;
        }

        /// <summary>
        /// Writes the checkbox state to both settings, forces the COP line on and locks its
        /// checkbox, and computes gait analysis on both sides before redrawing. If the COP checkbox
        /// was unchecked, setting it raises cbCOPLine_Checked, which also calls SetActionMode.
        /// </summary>
        private void cbGaitAnalysis_Checked(object sender, RoutedEventArgs e)
        {
            var analysis = cbGaitAnalysis.IsChecked.Value;
            AppSettings.ShowCOPLine = analysis;
            AppSettings.ShowGaitAnalysis = analysis;
            cbCOPLine.IsChecked = true;
            cbCOPLine.IsEnabled = false;
            dynamicDisplayLeft.CalculateGaitAnalysis();
            dynamicDisplayRight.CalculateGaitAnalysis();
            btnMaxOfMax_Click(null, null); //show max of max and actual gait analysis result
        }

        /// <summary>
        /// CloseWindow only starts the fade, so this dialog is disposed when the storyboard
        /// completes, not before the static dialog opens. ShowDialog blocks until the static dialog
        /// closes, and focus then goes back to the main window.
        /// </summary>
        private void btnStatic_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();

            StaticDisplayDialog dlg = new StaticDisplayDialog();

            dlg.Owner = MyApp.AppMainWindow;
            dlg.ShowDialog();
            MyApp.AppMainWindow.Focus();
        }

        /// <summary>
        /// Only the gait analysis setting changes here. ShowCOPLine keeps its value, and the COP
        /// checkbox is unlocked again.
        /// </summary>
        private void cbGaitAnalysis_Unchecked(object sender, RoutedEventArgs e)
        {
            AppSettings.ShowGaitAnalysis = cbGaitAnalysis.IsChecked.Value;
            cbCOPLine.IsEnabled = true;
            btnMaxOfMax_Click(null, null);
        }

        /// <summary>
        /// When closing went through the fade, the displays are already null and their thresholds
        /// were restored in CloseWindow. Otherwise they are restored here before Dispose.
        /// </summary>
        private void root_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (dynamicDisplayLeft != null)
                dynamicDisplayLeft.GaitScanData.Threshold = leftThreshold;
            if (dynamicDisplayRight != null)
                dynamicDisplayRight.GaitScanData.Threshold = rightThreshold;
            Dispose();
        }

        /// <summary>
        /// Shows the slider value with two decimals, applies it as the display's threshold, and
        /// redraws. It runs from both ValueChanged and DragCompleted, so the end of a drag applies
        /// the value again.
        /// </summary>
        private void ChangeSliderValue(DynamicDisplay display, Slider slider, System.Windows.Controls.Label sliderlabel)
        {
            sliderlabel.Content = slider.Value.ToString("0.00");
            display.GaitScanData.Threshold = (float)slider.Value;
            SetActionMode();
        }

        private void rightSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            ChangeSliderValue(dynamicDisplayRight, rightSlider, lblrightSlider);
        }

        private void leftSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            ChangeSliderValue(dynamicDisplayLeft, leftSlider, lblleftSlider);
        }

        /// <summary>
        /// Reset right slider
        /// </summary>
        private void LblrightSlider_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The label text and threshold are both set to 0 to match the slider Value that
            // SetSlider sets.
            if (dynamicDisplayRight != null)
            {
                SetSlider(rightSlider, dynamicDisplayRight.GaitScanData.MinThreshold, dynamicDisplayRight.GaitScanData.MaxThreshold);
                lblrightSlider.Content = "0.00";
                dynamicDisplayRight.GaitScanData.Threshold = 0;
            }
            SetActionMode();
        }

        /// <summary>
        /// Reset left slider
        /// </summary>
        private void LblleftSlider_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (dynamicDisplayLeft != null)
            {
                SetSlider(leftSlider, dynamicDisplayLeft.GaitScanData.MinThreshold, dynamicDisplayLeft.GaitScanData.MaxThreshold);
                lblleftSlider.Content = "0.00";
                dynamicDisplayLeft.GaitScanData.Threshold = 0;
            }
            SetActionMode();
        }

        /// <summary>
        /// update left slider label
        /// </summary>
        private void leftSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ChangeSliderValue(dynamicDisplayLeft, leftSlider, lblleftSlider);
        }

        /// <summary>
        /// update right slider label
        /// </summary>
        private void rightSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ChangeSliderValue(dynamicDisplayRight, rightSlider, lblrightSlider);
        }

        /// <summary>
        /// Recomputes the layout whenever the window size changes.
        /// </summary>
        private void root_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ChangeWindowSize();
        }
    }
}
