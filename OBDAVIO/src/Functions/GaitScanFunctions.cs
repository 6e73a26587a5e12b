/*
 * Drives the gait-scan part of the main window: it shows, hides, enables and checks ribbon groups,
 * tabs and buttons for dynamic, static and postural scans, and it builds or reuses the
 * DynamicScanControl in dp2 or dp3, binding its left and right displays to the current ScanData.
 * State is shared through the static fields here and through Globals and AppSettings, so call
 * order matters. The Display* methods first select the scan tab, then reset the dynamic view
 * options through SetCheckDynamic, then choose the scan type through CheckedScanType, which shows
 * the matching view. Later lines in those methods override what the earlier calls set. The code
 * also formats top-bar header text and checks the device license, reporting a failure in a message
 * box when asked to.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Model;
using Data;
using System.Drawing;
using OBDAVIO.Dialogs;
using System.Windows.Media;
using FirebirdSql.Data.FirebirdClient;
using Facade;
using OBDAVIO.Classes.GaitScan;
using System.Windows.Threading;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Media.Media3D;
using Line = System.Windows.Shapes.Line;
using System.Management;
using Enum = Data.Enum;
using TeltaTec.Resources;

namespace OBDAVIO.Functions
{
    public static partial class GaitScanFunctions
    {
        /// <summary>
        /// Static, so one value holds for the whole application and is shared by every part of this
        /// partial class.
        /// </summary>
        public static StyleMode currentScaleMode;
        public static ScanActionMode currentScanActionMode;

        /// <summary>
        /// Static property: at most one scanning dialog is referenced at a time, application-wide.
        /// </summary>
        public static GaitScanningDialog objScanningDialog { get; set; }

        /// <summary>
        /// Builds "&lt;gender label&gt; - &lt;size&gt;". The size comes from the column that
        /// matches the current shoe-size unit setting. For example, gender " m " with the US unit
        /// and USSizes "9" gives the men's label, then " - 9". An unmatched unit leaves the size
        /// empty, and an unmatched gender code leaves the label empty, which gives text like " -
        /// 9".
        /// </summary>
        public static string GetShoeSize(GaitScan gaitScan)
        {
            // A scan with no gender recorded gets no shoe-size text at all, not even the
            // separator.
            if (gaitScan.ShoeSizeGender == null)
                return "";
            string size = string.Empty;
            string millondpoint = string.Empty;
            switch (AppSettings.CurrentShoeSizeUnitMode)
            {
                case ShoeSizeUnit.US: size = gaitScan.USSizes; break;
                case ShoeSizeUnit.Euro: size = gaitScan.EURSizes; break;
                case ShoeSizeUnit.UK: size = gaitScan.UKSizes; break;
                case ShoeSizeUnit.Aus: size = gaitScan.AUSSizes; break;
                default: break;
            }
            // Trimming and upper-casing make the gender code match regardless of case or
            // surrounding spaces.
            switch (gaitScan.ShoeSizeGender.Trim().ToUpper())
            {
                case "M": millondpoint = Strings.OrderingSystem_PatientScan_Mens; break;
                case "F": millondpoint = Strings.OrderingSystem_PatientScan_Womens; break;
                case "Y": millondpoint = Strings.OrderingSystem_PatientScan_Childrens; break;
            }
            return string.Format("{0} - {1}", millondpoint, size);
        }

        /// <summary>
        /// Returns an empty string for a null scan, so callers can bind the result without checking
        /// for null.
        /// </summary>
        public static string SetTopBarHeader(GaitScan gaitScan)
        {
            if (gaitScan == null)
                return "";
            // When the scan ID equals the fixed GUID or either of the two fixed words, only the
            // full name is shown. Otherwise the header is the name, the creation time in 12-hour
            // MM/dd/yy hh:mm tt form, and the shoe-size text, joined by " | ".
            return (gaitScan.ScanId == "36F60FFD-1E2F-420E-BEDE-0003CE172E6E" || gaitScan.ScanId == "PRONATOR" || gaitScan.ScanId == "SUPINATOR") ? gaitScan.FullName : string.Format("{0} | {1} | {2}", gaitScan.FullName, gaitScan.CreatedDate.ToString("MM/dd/yy hh:mm tt").Trim(), GetShoeSize(gaitScan));
        }

        /// <summary>
        /// Switches four ribbon groups together. The display-mode and playback groups are not
        /// touched here; other methods set those.
        /// </summary>
        public static void EnableScanAllGroups(bool enable)
        {
            MyApp.AppMainWindow.ribbon.rgbGaitScan_ChartOptions.IsEnabled = enable;
            MyApp.AppMainWindow.ribbon.rgbGaitScan_ScanType.IsEnabled = enable;
            MyApp.AppMainWindow.ribbon.rgbGaitScan_Report.IsEnabled = enable;
            MyApp.AppMainWindow.ribbon.rgbScantoReviewGS.IsEnabled = enable;
        }

        /// <summary>
        /// Shows or hides the six gait-scan ribbon groups. The backup message takes the opposite
        /// state, so exactly one of them is on screen.
        /// </summary>
        public static void SetGroupVisibility(Visibility visibility)
        {
            MyApp.AppMainWindow.ribbon.rgbGaitScan_ScanType.Visibility = visibility;
            MyApp.AppMainWindow.ribbon.rgbGaitScan_DisplayMode.Visibility = visibility;
            MyApp.AppMainWindow.ribbon.rgbGaitScan_PlaybackMode.Visibility = visibility;
            MyApp.AppMainWindow.ribbon.rgbGaitScan_ChartOptions.Visibility = visibility;
            MyApp.AppMainWindow.ribbon.rgbGaitScan_Report.Visibility = visibility;
            MyApp.AppMainWindow.ribbon.rgbScantoReviewGS.Visibility = visibility;
            if (visibility == Visibility.Collapsed)
                MyApp.AppMainWindow.ribbon.rgbBackupMessage.Visibility = Visibility.Visible;
            else
                MyApp.AppMainWindow.ribbon.rgbBackupMessage.Visibility = Visibility.Collapsed;
            // Every call resets the selected side to Right, so any left-side selection made before
            // is lost.
            Globals.LeftOrRight = Data.LeftOrRight.Right;
        }

        /// <summary>
        /// Like SetGroupVisibility, this also resets the selected side to Right.
        /// </summary>
        public static void SetTabVisibility(Visibility visibility)
        {
            MyApp.AppMainWindow.ribbon.tabGaitScan_Advanced.Visibility = visibility;
            Globals.LeftOrRight = Data.LeftOrRight.Right;
        }

        /// <summary>
        /// Unlike the static and postural variants, this does not call SetTabVisibility or
        /// SetGroupVisibility. The advanced tab is made visible by CheckedScanType's dynamic
        /// branch. SetCheckDynamic with Max-of-Max runs first, so dp3 is cleared and Max-of-Max is
        /// checked before the dynamic view is shown. Only this variant enables the report and
        /// new-order buttons.
        /// </summary>
        public static void DisplayDynamicScan()
        {
            MyApp.AppMainWindow.ribbon.tabScan.IsSelected = true;
            MyApp.AppMainWindow.ribbon.btnDynamic.IsEnabled = true;
            EnableScanAllGroups(true);
            GaitScanFunctions.SetCheckDynamic(MyApp.AppMainWindow.ribbon.btnMaxOfMax);
            GaitScanFunctions.CheckedScanType(MyApp.AppMainWindow.ribbon.btnDynamic);
            MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnCloseScan.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnExaminationGS.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnReportGS.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnNewOrderGS.IsEnabled = true;
        }

        /// <summary>
        /// The advanced tab is made visible here, but CheckedScanType(btnStatic) then calls
        /// DisableDynamics. The tab therefore ends up collapsed, and the chart-options group
        /// enabled by EnableScanAllGroups ends up disabled.
        /// </summary>
        public static void DisplayStaticScan()
        {
            MyApp.AppMainWindow.ribbon.tabScan.IsSelected = true;
            SetTabVisibility(Visibility.Visible);
            SetGroupVisibility(Visibility.Visible);
            GaitScanFunctions.SetCheckDynamic(MyApp.AppMainWindow.ribbon.btnMaxOfMax);
            EnableScanAllGroups(true);
            GaitScanFunctions.CheckedScanType(MyApp.AppMainWindow.ribbon.btnStatic);
            MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnCloseScan.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnExaminationGS.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnReportGS.IsEnabled = false;
            MyApp.AppMainWindow.ribbon.btnNewOrderGS.IsEnabled = false;
        }

        /// <summary>
        /// CheckedScanType(btnPostural) runs DisableDynamics, which disables the playback group and
        /// the frame buttons. The lines after it must stay after that call: they re-enable the
        /// report group, the playback group and the real-time button, and they disable the frame
        /// slider and examination, report, order and review controls. Moving them earlier would let
        /// DisableDynamics undo them.
        /// </summary>
        public static void DisplayPosturalScan()
        {
            MyApp.AppMainWindow.ribbon.tabScan.IsSelected = true;
            SetTabVisibility(Visibility.Visible);
            SetGroupVisibility(Visibility.Visible);
            GaitScanFunctions.SetCheckDynamic(MyApp.AppMainWindow.ribbon.btnMaxOfMax);
            EnableScanAllGroups(true);
            GaitScanFunctions.CheckedScanType(MyApp.AppMainWindow.ribbon.btnPostural);
            MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnCloseScan.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.rgbGaitScan_Report.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnMeasureGS.Visibility = Visibility.Visible;
            MyApp.AppMainWindow.ribbon.btnMeasureGS.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnExaminationGS.IsEnabled = false;
            MyApp.AppMainWindow.ribbon.btnReportGS.IsEnabled = false;
            MyApp.AppMainWindow.ribbon.btnNewOrderGS.IsEnabled = false;
            MyApp.AppMainWindow.ribbon.rgbScantoReviewGS.IsEnabled = false;
            MyApp.AppMainWindow.ribbon.rgbGaitScan_PlaybackMode.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnRealTime.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.sliderFrame.IsEnabled = false;
        }

        /// <summary>
        /// Shows the edit icons when an examination record loads for the scan, and the add icons
        /// when none does. AppSettings.IsExaminationFindingsAvailable is kept in step with the
        /// icon.
        /// </summary>
        public static void ChangeExaminationFindingsIcon(string ScanId)
        {
            // The two branches have the same effect on the UI; the flag only chooses which record
            // type is loaded.
            if (Globals.IsNewExaminationMaintenance)
            {
                ExaminationEx objExaminationEx = new ExaminationEx();
                objExaminationEx.ScanId = ScanId;
                if (objExaminationEx.Load())
                {
                    MyApp.AppMainWindow.ribbon.btnExaminationGS.LargeIcon = "/TCS;component/Images/fingdings_edit32.png";
                    MyApp.AppMainWindow.ribbon.btnExaminationGS.Icon = "/TCS;component/Images/fingdings_edit16.png";
                    AppSettings.IsExaminationFindingsAvailable = true;
                }
                else
                {
                    MyApp.AppMainWindow.ribbon.btnExaminationGS.LargeIcon = "/TCS;component/Images/fingdings_add32.png";
                    MyApp.AppMainWindow.ribbon.btnExaminationGS.Icon = "/TCS;component/Images/fingdings_add16.png";
                    AppSettings.IsExaminationFindingsAvailable = false;
                }
            }
            else
            {
                Examination objExamination = new Examination();
                objExamination.ScanId = ScanId;
                if (objExamination.Load())
                {
                    MyApp.AppMainWindow.ribbon.btnExaminationGS.LargeIcon = "/TCS;component/Images/fingdings_edit32.png";
                    MyApp.AppMainWindow.ribbon.btnExaminationGS.Icon = "/TCS;component/Images/fingdings_edit16.png";
                    AppSettings.IsExaminationFindingsAvailable = true;
                }
                else
                {
                    MyApp.AppMainWindow.ribbon.btnExaminationGS.LargeIcon = "/TCS;component/Images/fingdings_add32.png";
                    MyApp.AppMainWindow.ribbon.btnExaminationGS.Icon = "/TCS;component/Images/fingdings_add16.png";
                    AppSettings.IsExaminationFindingsAvailable = false;
                }
            }
        }

        /// <summary>
        /// Returns the left (index 0) and right (index 1) displays of the DynamicScanControl in dp2
        /// for DP2, and in dp3 for any other mode. The out parameter receives the control, and null
        /// is returned when there is no ribbon.
        /// </summary>
        public static DynamicDisplay[] FindDynamics(DockPanelMode mode, out DynamicScanControl objDynamicScanControl)
        {
            objDynamicScanControl = null;
            DockPanel dp = null;
            if (MyApp.AppMainWindow.ribbon != null)
            {
                DynamicDisplay[] objDynamics = new DynamicDisplay[2];
                if (mode == DockPanelMode.DP2)
                    dp = MyApp.AppMainWindow.dp2;
                else
                    dp = MyApp.AppMainWindow.dp3;

                if (dp.Children.Count > 0)
                {
                    // The match is on the exact type. If the first child is a DynamicScanControl
                    // it is reused: both displays are rebound to the current left and right scan
                    // data and re-attached to their dock panels, so a newly loaded scan shows
                    // without rebuilding the control.
                    if (dp.Children[0].GetType() == typeof(DynamicScanControl))
                    {
                        objDynamicScanControl = (DynamicScanControl)dp.Children[0];
                        objDynamics[0] = objDynamicScanControl.dynamicDisplayLeft;
                        objDynamics[1] = objDynamicScanControl.dynamicDisplayRight;

                        objDynamicScanControl.dynamicDisplayLeft.GaitScanData = objDynamicScanControl.dynamicDisplayLeft.GaitScanData = Data.ScanData.Current.LeftGaitScanData;
                        objDynamicScanControl.dynamicDisplayRight.GaitScanData = objDynamicScanControl.dynamicDisplayRight.GaitScanData = Data.ScanData.Current.RightGaitScanData;
                        objDynamicScanControl.dynamicDisplayLeft.SetParent(objDynamicScanControl.dpLeft);
                        objDynamicScanControl.dynamicDisplayRight.SetParent(objDynamicScanControl.dpRight);

                        return objDynamics;
                    }
                    else
                        return CreateDynamics(out objDynamicScanControl);

                }
                else
                    return CreateDynamics(out objDynamicScanControl);

            }
            else
                return null;
        }

        /// <summary>
        /// Replaces dp2's content with a new DynamicScanControl and two new DynamicDisplay objects.
        /// The left display is bound to the left scan data and placed in dpLeft, the right one to
        /// the right data and placed in dpRight. The array order of left then right is what callers
        /// such as CalculateGaitAnalysis rely on.
        /// </summary>
        public static DynamicDisplay[] CreateDynamics(out DynamicScanControl objDynamicScanControl)
        {
            objDynamicScanControl = null;
            if (MyApp.AppMainWindow != null || MyApp.AppMainWindow.ribbon != null)
            {
                DynamicDisplay[] objDynamics = new DynamicDisplay[2];

                objDynamicScanControl = new DynamicScanControl();
                // Clearing first makes the new control child 0, which is the slot that
                // FindDynamics and the visibility methods inspect.
                MyApp.AppMainWindow.dp2.Children.Clear();
                // The main window also keeps its own reference to the control, set before it is
                // added to the panel.
                MyApp.AppMainWindow.Dp2Children = objDynamicScanControl;
                MyApp.AppMainWindow.dp2.Children.Add(objDynamicScanControl);
                MyApp.AppMainWindow.dp2.Background = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());

                objDynamics[0] = new DynamicDisplay();
                objDynamics[1] = new DynamicDisplay();

                objDynamics[0].GaitScanData = Data.ScanData.Current.LeftGaitScanData;
                objDynamics[1].GaitScanData = Data.ScanData.Current.RightGaitScanData;
                objDynamicScanControl.dynamicDisplayLeft = objDynamics[0];
                objDynamicScanControl.dynamicDisplayRight = objDynamics[1];
                objDynamics[0].SetParent(objDynamicScanControl.dpLeft);
                objDynamics[1].SetParent(objDynamicScanControl.dpRight);


                return objDynamics;
            }
            else
                return null;
        }

        /// <summary>
        /// Switches the chart-options group and five frame-related buttons together, so
        /// dynamic-only controls are turned on or off as one set.
        /// </summary>
        public static void ISEnabledFrames(bool enable)
        {
            MyApp.AppMainWindow.ribbon.rgbGaitScan_ChartOptions.IsEnabled = enable;
            MyApp.AppMainWindow.ribbon.btnMaxOfMax.IsEnabled = enable;
            MyApp.AppMainWindow.ribbon.btnRealTime.IsEnabled = enable;
            MyApp.AppMainWindow.ribbon.btn3DMesh.IsEnabled = enable;
            MyApp.AppMainWindow.ribbon.btnCPEI.IsEnabled = enable;
            MyApp.AppMainWindow.ribbon.btnCompareGS.IsEnabled = enable;
        }

        /// <summary>
        /// Turns on the dynamic-scan controls: the advanced tab (its visibility is mirrored into
        /// AppSettings.TabVisibility), the display and playback groups, and the frame buttons. It
        /// checks Max-of-Max as the default view and enables both review buttons.
        /// </summary>
        public static void EnableDynamics(GaitScanData GaitScanData)
        {
            MyApp.AppMainWindow.ribbon.tabGaitScan_Advanced.Visibility = Visibility.Visible;
            AppSettings.TabVisibility = Visibility.Visible;
            MyApp.AppMainWindow.ribbon.rgbGaitScan_DisplayMode.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.rgbGaitScan_PlaybackMode.IsEnabled = true;
            ISEnabledFrames(true);
            MyApp.AppMainWindow.ribbon.btnMaxOfMax.IsChecked = true;
            MyApp.AppMainWindow.ribbon.btnSendScanToReviewGS.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnGoToReviewGS.IsEnabled = true;

        }

        /// <summary>
        /// Mirrors EnableDynamics, but it leaves the display-mode group enabled. It also unchecks
        /// the Max-of-Max, 3D mesh and real-time toggles so that no dynamic view stays selected.
        /// </summary>
        public static void DisableDynamics()
        {
            AppSettings.TabVisibility = Visibility.Collapsed;
            MyApp.AppMainWindow.ribbon.tabGaitScan_Advanced.Visibility = Visibility.Collapsed;

            MyApp.AppMainWindow.ribbon.rgbGaitScan_PlaybackMode.IsEnabled = false;
            ISEnabledFrames(false);
            MyApp.AppMainWindow.ribbon.btnMaxOfMax.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btn3DMesh.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btnRealTime.IsChecked = false;
            // The review buttons are disabled only in static-only mode; otherwise they keep their
            // current state.
            if (AppSettings.OnlyStatic)
            {
                MyApp.AppMainWindow.ribbon.btnSendScanToReviewGS.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnGoToReviewGS.IsEnabled = false;
            }
        }

        /// <summary>
        /// Makes the advanced display toggles act like radio buttons: all six are unchecked, then
        /// btn is checked. Because the check comes last, it wins even when btn is one of the six.
        /// </summary>
        public static void SetCheckAdvancedButtons(System.Windows.Controls.Primitives.ToggleButton btn)
        {
            MyApp.AppMainWindow.ribbon.btnLocalPressure.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btnLocalPressure2.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btnCPEI.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btnStyle1.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btnZoneGroup13.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btnOverlay.IsChecked = false;
            btn.IsChecked = true;
        }

        /// <summary>
        /// Makes Dynamic and Static exclusive, then shows the view for the chosen type. The dynamic
        /// branch renders into dp2 using the current scan and the current left and right scan data.
        /// </summary>
        public static void CheckedScanType(System.Windows.Controls.Primitives.ToggleButton btn)
        {
            MyApp.AppMainWindow.ribbon.btnDynamic.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btnStatic.IsChecked = false;
            btn.IsChecked = true;
            if (btn == MyApp.AppMainWindow.ribbon.btnDynamic)
            {

                MyApp.AppMainWindow.ribbon.tabGaitScan_Advanced.Visibility = Visibility.Visible;
                MyApp.AppMainWindow.ribbon.rgbGaitScan_DisplayMode.IsEnabled = true;
                MyApp.AppMainWindow.ribbon.rgbGaitScan_PlaybackMode.IsEnabled = true;
                MyApp.AppMainWindow.ribbon.btnDynamic.IsChecked = true;
                ISEnabledFrames(true);
                ShowDynamic(Globals.GaitScan, MyApp.AppMainWindow.dp2, ScanData.Current.LeftGaitScanData, ScanData.Current.RightGaitScanData);
            }
            else if (btn == MyApp.AppMainWindow.ribbon.btnStatic)
            {
                DisableDynamics();
                // A static view left rotated by 180 degrees is turned back before showing, and the
                // setting is reset so that the rotation state matches the view.
                if (AppSettings.CurrentStaticRotation == StaticRotation.Rotate180)
                {
                    Rotate180();
                    AppSettings.CurrentStaticRotation = StaticRotation.Rotate0;
                }
                ShowStatic(MyApp.AppMainWindow.dp2);
            }
            else if (btn == MyApp.AppMainWindow.ribbon.btnPostural)
            {
                DisableDynamics();
                if (AppSettings.CurrentStaticRotation == StaticRotation.Rotate180)
                {
                    Rotate180();
                    AppSettings.CurrentStaticRotation = StaticRotation.Rotate0;
                }
                ShowPostural(MyApp.AppMainWindow.dp2);
            }
        }

        /// <summary>
        /// Clears every dynamic view toggle, returns the progress bar and both frame sliders to 0,
        /// and stops the real-time graphs and real-time playback in dp2. This leaves no playback
        /// running against an unchecked view.
        /// </summary>
        public static void SetUncheckDynamic()
        {
            MyApp.AppMainWindow.ribbon.btnMaxOfMax.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btn3DMesh.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btnRealTime.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btnRealTimeGraph.IsChecked = false;
            MyApp.AppMainWindow.ribbon.progressbarFrame.Value = 0;
            MyApp.AppMainWindow.ribbon.sliderFrame.Value = 0;
            MyApp.AppMainWindow.ribbon.sliderFrameGraph.Value = 0;
            MyApp.AppMainWindow.ribbon.rgbGaitScan_ChartOptions.IsEnabled = true;
            StopRealTimeGraphs();
            StopRealTime(OBDAVIO.Functions.DockPanelMode.DP2);
        }

        /// <summary>
        /// Prepares the window for a dynamic view chosen by btn. dp2 accepts dropped scans for
        /// opening, and dp3 is emptied and collapsed, so only one panel remains. Max-of-Max and 3D
        /// mesh are cleared before btn is checked.
        /// </summary>
        public static void SetCheckDynamic(System.Windows.Controls.Primitives.ToggleButton btn)
        {
            // Real-time graphs are stopped unless the graph button itself is the one being
            // selected.
            if (btn != MyApp.AppMainWindow.ribbon.btnRealTimeGraph)
                StopRealTimeGraphs();
            MyApp.AppMainWindow.dp2.AllowDrop = true;

            CommonScanFunctions.currentDropAction = DropAction.OpenScan;

            MyApp.AppMainWindow.dp3.Children.Clear();
            MyApp.AppMainWindow.ribbon.btnMaxOfMax.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btn3DMesh.IsChecked = false;
            MyApp.AppMainWindow.dp3.Visibility = Visibility.Collapsed;
            FlatbedFunctions.ResetCurrentDockPanel();
            // Object.Equals compares the button references here. The pain and callus buttons are
            // shown only for the Max-of-Max view.
            if (Object.Equals(btn, MyApp.AppMainWindow.ribbon.btnMaxOfMax))
            {
                PainCallusVisibilityChange(Visibility.Visible);
            }
            else
            {
                PainCallusVisibilityChange(Visibility.Collapsed);
            }
            // For the real-time and real-time-graph buttons, the checked state is left as it is.
            // Every other button is checked here, and the graph toggle is cleared.
            if (!Object.Equals(btn, MyApp.AppMainWindow.ribbon.btnRealTime) && !Object.Equals(btn, MyApp.AppMainWindow.ribbon.btnRealTimeGraph))
            {
                btn.IsChecked = true;
                MyApp.AppMainWindow.ribbon.btnRealTimeGraph.IsChecked = false;
            }
        }

        /// <summary>
        /// Does nothing while the display mode is NoName. On the compare tab it only resizes
        /// whichever panels hold a DynamicScanControl. Otherwise it redraws dp2: HeatMapS1 and
        /// HeatMapS2 map to ShowStyle with 1 or 2 as the first argument, Overlay maps to
        /// ShowOverlay, and any other mode falls back to Max-of-Max.
        /// </summary>
        public static void SetDynamicDisplayMode()
        {
            if (Globals.CurrentDynamicDisplayMode != Enum.DynamicDisplayMode.NoName)
            {
                if (MyApp.AppMainWindow.ribbon.tabCompare.IsSelected)
                {
                    DynamicScanControl objDynamicScanControl = null;

                    if (MyApp.AppMainWindow.dp2.Children.Count > 0)
                    {
                        if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(DynamicScanControl))
                        {
                            objDynamicScanControl = (DynamicScanControl)MyApp.AppMainWindow.dp2.Children[0];
                            objDynamicScanControl.Resize();
                        }
                    }
                    if (MyApp.AppMainWindow.dp3.Children.Count > 0)
                    {
                        if (MyApp.AppMainWindow.dp3.Children[0].GetType() == typeof(DynamicScanControl))
                        {
                            objDynamicScanControl = (DynamicScanControl)MyApp.AppMainWindow.dp3.Children[0];
                            objDynamicScanControl.Resize();
                        }
                    }
                }
                else
                {
                    // Set display mode stylebalance for both frames.
                    if (Globals.CurrentDynamicDisplayMode == Enum.DynamicDisplayMode.HeatMapS1)
                    {
                        ShowStyle(1, 1, OBDAVIO.Functions.DockPanelMode.DP2);
                    }
                    else if (Globals.CurrentDynamicDisplayMode == Enum.DynamicDisplayMode.HeatMapS2)
                    {
                        ShowStyle(2, 1, OBDAVIO.Functions.DockPanelMode.DP2);
                    }
                    else if (Globals.CurrentDynamicDisplayMode == Enum.DynamicDisplayMode.Overlay)
                    {
                        ShowOverlay(OBDAVIO.Functions.DockPanelMode.DP2);
                    }
                    else
                    {
                        ShowMaxOfMax(1, OBDAVIO.Functions.DockPanelMode.DP2);
                    }
                }
            }
        }

        /// <summary>
        /// Gets dp2's displays through FindDynamics, which reuses the control or builds a new one,
        /// then runs the analysis on the left display before the right one.
        /// </summary>
        public static void CalculateGaitAnalysis()
        {
            DynamicScanControl objDynamicScanControl = null;
            DynamicDisplay[] objDynamics = FindDynamics(OBDAVIO.Functions.DockPanelMode.DP2, out objDynamicScanControl);
            objDynamics[0].CalculateGaitAnalysis();
            objDynamics[1].CalculateGaitAnalysis();
        }

        /// <summary>
        /// Turns off the gait-analysis setting and resets the progress bar and frame slider to 0.
        /// It unchecks real time and the analysis checkbox, then re-enables chart options.
        /// </summary>
        public static void DisableShowGaitAnalysis()
        {
            AppSettings.ShowGaitAnalysis = false;
            MyApp.AppMainWindow.ribbon.progressbarFrame.Value = MyApp.AppMainWindow.ribbon.sliderFrame.Value = 0;
            MyApp.AppMainWindow.ribbon.btnRealTime.IsChecked = false;
            MyApp.AppMainWindow.ribbon.cbGaitAnalysis.IsChecked = false;
            MyApp.AppMainWindow.ribbon.rgbGaitScan_ChartOptions.IsEnabled = true;
        }

        /// <summary>
        /// A null dp means dp2. The change is made only when child 0 is a DynamicScanControl;
        /// otherwise the call has no effect.
        /// </summary>
        public static void PainCallusVisibilityChange(Visibility visibility, DockPanel dp = null)
        {
            if (MyApp.AppMainWindow.ribbon != null)
            {
                DockPanel dpChangeLabel = dp ?? MyApp.AppMainWindow.dp2;
                if (dpChangeLabel.Children.Count > 0)
                {
                    if (dpChangeLabel.Children[0].GetType() == typeof(DynamicScanControl))
                    {
                        DynamicScanControl objDynamicScanControl = (DynamicScanControl)dpChangeLabel.Children[0];
                        objDynamicScanControl.btnCallus.Visibility = visibility;
                        objDynamicScanControl.btnPain.Visibility = visibility;
                    }
                }
            }
        }
        /// <summary>
        /// Same lookup as PainCallusVisibilityChange (dp2 by default, child 0 must be a
        /// DynamicScanControl), applied to the legend image.
        /// </summary>
        public static void LegendVisibilityChange(Visibility visibility, DockPanel dp = null)
        {
            DockPanel dpChangeLabel = null;
            if (MyApp.AppMainWindow.ribbon != null)
            {
                if (dp == null)
                    dpChangeLabel = MyApp.AppMainWindow.dp2;
                else
                    dpChangeLabel = dp;
                if (dpChangeLabel.Children.Count > 0)
                {
                    if (dpChangeLabel.Children[0].GetType() == typeof(DynamicScanControl))
                    {
                        DynamicScanControl objDynamicScanControl = (DynamicScanControl)dpChangeLabel.Children[0];
                        objDynamicScanControl.imgLegend.Visibility = visibility;
                    }
                }
            }
        }

        /// <summary>
        /// The frame and timing labels always follow the given visibility. The toe and angle labels
        /// follow it only while the foot-axis box is checked, so hiding with the box unchecked
        /// leaves them as they were.
        /// </summary>
        public static void LabelsVisibilityChange(DynamicScanControl objDynamicScanControl, Visibility visibility)
        {
            objDynamicScanControl.labelLeftFrames.Visibility = visibility;
            objDynamicScanControl.labelLeftTiming.Visibility = visibility;
            objDynamicScanControl.labelRightFrames.Visibility = visibility;
            objDynamicScanControl.labelRightTiming.Visibility = visibility;
            if (MyApp.AppMainWindow.ribbon.cbFootAxis.IsChecked.Value)
            {
                objDynamicScanControl.labelRightToe.Visibility = visibility;
                objDynamicScanControl.labelLeftAngle.Visibility = visibility;
                objDynamicScanControl.labelLeftToe.Visibility = visibility;
                objDynamicScanControl.labelRightAngle.Visibility = visibility;
            }
        }

        /// <summary>
        /// Checks in two steps. First the device file is checked for the user, which also yields
        /// the device ID. Then, if an ID came back, the license for that ID is verified, which may
        /// also yield an expiry date. The returned flag is the result of the last step that ran.
        /// </summary>
        public static bool VerifyGaitscanLicense(bool verbose)
        {
            string gaitscanId = string.Empty;
            string message = string.Empty;
            string userId = Globals.User.UserId;

            // A license manager is obtained for the signed-in user's account number.
            var licenseManager = Classes.Common.ServiceFactory.GetLicenseManager(Globals.User.AccountNumber);
            bool isGaitscanLicensed = licenseManager.CheckDeviceXml(userId, out gaitscanId);
            DateTime? expDate = null;

            if (!isGaitscanLicensed)
            {
                // The first step failed, so the second step is skipped and this message is
                // reported.
                message = "Plate calibration file not found on server. \nPlease update your license (settings->Update License).";
            }
            else if (gaitscanId != null)
            {
                isGaitscanLicensed = licenseManager.VerifyGaitscanLicense(userId, gaitscanId, out expDate);

                if (!isGaitscanLicensed)
                {
                    // A failed check with no expiry date is reported as unregistered. A failed
                    // check with a date is reported as expired, with the date written as
                    // yyyy-MM-dd.
                    if (!expDate.HasValue)
                    {
                        message = String.Format("Gaitscan {0} is not registered, please call MELROREL services.", gaitscanId);
                    }
                    else
                    {
                        message = String.Format("Gaitscan {0} is expired on {1}", gaitscanId, expDate.Value.ToString("yyyy-MM-dd"));
                    }
                }
            }

            // The message box appears only when verbose is set and the check failed; callers that
            // pass false get the flag alone.
            if (verbose && !isGaitscanLicensed)
            {
                MessageBox.Show(message, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return isGaitscanLicensed;
        }
    }
}
