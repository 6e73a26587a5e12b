/*
 * Drives what the two main-window dock panels show for a gait scan. It swaps dynamic, static,
 * postural, chart and report controls into dp2 and dp3, starts and stops their playback timers,
 * and removes scans after the user confirms. Most view switches get the left and right displays
 * through FindDynamics, stop their timers, redraw both sides the same way, then hide the frame
 * sliders and set pain-callus and legend visibility. State is shared through Globals,
 * ScanData.Current, CommonScanFunctions.currentDropAction and the ribbon's frame slider and
 * progress bar, which carry the current frame index between the slider handlers and real-time
 * playback. ShowCompareTwoScans sets the drop action that DoDrop later reads, so it has to run
 * before a compare drop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using OBDAVIO.Functions;
using Data;
using Data.Enum;
using TeltaTec.Resources;
using System.Windows.Controls;
using OrderingSystem;
using System.Windows.Shapes;
using OBDAVIO;
using System.Windows.Media;
using System.Drawing.Imaging;
using System.Windows.Media.Animation;
using Model;

namespace OBDAVIO.Functions
{
    public static partial class GaitScanFunctions
    {
        /// <summary>
        /// Routes a drop onto a dock panel by the pending CommonScanFunctions.currentDropAction.
        /// CompareScan loads the dropped scan as the comparison and re-lays it out. OpenScan loads
        /// it as the main scan and shows the gait ribbon groups. Any other action, including None
        /// as set by the report views, makes the drop do nothing.
        /// </summary>
        public static void DoDrop(DockPanel dp)
        {            
            //Doing the right drop for Compare
            if (CommonScanFunctions.currentDropAction == DropAction.CompareScan)
            {
                // The resize flag is cleared before the compare scan is built, so the new layout
                // starts from an unresized state, as ShowCompareTwoScans also sets it.
                if (Globals.HasBeenResized)
                    Globals.HasBeenResized = false;
                
                InitialCompareScan(dp);
                // Runs after InitialCompareScan so the freshly placed dp3 control gets its size
                // recalculated.
                ResetSizeCompareScan();
            }
            //Doing the right drop for Opening
            else if (CommonScanFunctions.currentDropAction == DropAction.OpenScan)
            {
                InitialOpenScan(dp);
                SetGroupVisibility(Visibility.Visible);
            }
        }  

        /// <summary>
        /// Loads the scan by id, refuses when the patient tree says it may not be deleted, asks for
        /// confirmation, then removes it. Returns false when loading fails, deletion is refused or
        /// the user cancels. It returns true once the user confirms and RemoveScan has been called,
        /// whatever that call's outcome; RemoveScan shows its own error message on failure.
        /// </summary>
        public static bool DeleteScan(string ScanId)
        {
            bool isCurrentPatientScanDeleted = false;
            Facade.Scan objScan = new Facade.Scan();
            objScan.ScanId = ScanId;
            if (objScan.Load())
            {
                // The patient tree control decides whether this scan may go, and the error text
                // says at least one scan must remain; the method returns false without asking the
                // user.
                if (!MyApp.AppMainWindow.myPatientsScanListExpanderControl.CanDeleteScan(objScan.PatientId, objScan.ScanId))
                {
                    MessageBox.Show(Strings.TCS_GaitScanFunctions_MessageBox_AtLeastOneScan, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return isCurrentPatientScanDeleted;
                }

                // The prompt shows the scan's creation time in a fixed month/day/year 12-hour
                // format and the patient's full name.
                MessageBoxResult result = MessageBox.Show(Strings.TCS_GaitScanFunctions_MessageBox_DeleteScan + objScan.CreatedOn.ToString("MM/dd/yy hh:mm tt").Trim() + Strings.TCS_GaitScanFunctions_MessageBox_For + objScan.FullName + "?", Strings.TCS_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.OK)
                {
                    // When the scan being deleted is the one currently open, RemoveScan is told to
                    // also close the active screen; both branches report success the same way.
                    if (ScanId == Globals.OriginalScanId)
                    {
                        RemoveScan(objScan, true);
                        isCurrentPatientScanDeleted = true;
                    }
                    else
                    {
                        RemoveScan(objScan, false);
                        isCurrentPatientScanDeleted = true;
                    }
                }
            }
            return isCurrentPatientScanDeleted;
        }

        /// <summary>
        /// Does the same checks, prompt and removal as DeleteScan but returns nothing, for callers
        /// that don't need to know the outcome.
        /// </summary>
        public static void Delete(string ScanId)
        {
            Facade.Scan objScan = new Facade.Scan();
            objScan.ScanId = ScanId;
            if (objScan.Load())
            {
                if (!MyApp.AppMainWindow.myPatientsScanListExpanderControl.CanDeleteScan(objScan.PatientId, objScan.ScanId))
                {
                    MessageBox.Show(Strings.TCS_GaitScanFunctions_MessageBox_AtLeastOneScan, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                MessageBoxResult result = MessageBox.Show(Strings.TCS_GaitScanFunctions_MessageBox_DeleteScan + objScan.CreatedOn.ToString("MM/dd/yy hh:mm tt").Trim() + Strings.TCS_GaitScanFunctions_MessageBox_For + objScan.FullName + "?", Strings.TCS_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.OK)
                {
                    if (ScanId == Globals.OriginalScanId)
                        RemoveScan(objScan, true);
                    else
                        RemoveScan(objScan, false);
                }
            }
        }


        /// <summary>
        /// Deletes whichever scan is selected in the patient tree. Nothing happens when nothing is
        /// selected. If the selection is not a scan node, for example a patient node, the currently
        /// open scan (Globals.OriginalScanId) is used instead.
        /// </summary>
        public static void Delete()
        {
            string ScanId = Globals.OriginalScanId;
            if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem == null)
                return;
            else
            {                
                // An exact type match is used, so only TreeViewScanData nodes supply their own id.
                if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem.GetType() == typeof(TreeViewScanData))
                {
                    TreeViewScanData treeViewScanData = (TreeViewScanData)MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
                    ScanId = treeViewScanData.ScanId;
                }

                Delete(ScanId);
            }
        }

        /// <summary>
        /// Removes the scan from storage. On success it refreshes the cached scan table, disables
        /// the delete button and drops the scan from the patient tree. When isActiveScreen is true
        /// it also closes the open scans, resets the scan action mode, disables the dynamic views
        /// and greys out the scan-type buttons, so no view keeps pointing at a deleted scan. On
        /// failure nothing in the UI changes apart from the error message.
        /// </summary>
        public static void RemoveScan(Facade.Scan objScan, bool isActiveScreen)
        {
            bool isDeleted = objScan.Remove();
            if (isDeleted)
            {
                // The cache is refreshed before any UI update, so later lookups no longer see the
                // removed scan.
                DataCache.RefreshScanTable();
                if (isActiveScreen)
                {
                    MyApp.AppMainWindow.CloseScans();
                    GaitScanFunctions.currentScanActionMode = ScanActionMode.None;

                    DisableDynamics();
                    
                    //Reset Navigation Buttons
                    MyApp.AppMainWindow.ribbon.rgbGaitScan_ScanType.IsEnabled = false;
                }
                MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = false;
                MyApp.AppMainWindow.myPatientsScanListExpanderControl.RemoveScan(objScan.PatientId, objScan.ScanId);
            }
            else
            {
                MessageBox.Show(Strings.TCS_GaitScanFunctions_MessageBox_DeleteFailed, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Puts a new dynamic scan control into the given panel and picks the view to show. App
        /// settings that allow only static or only postural scans override the dynamic view.
        /// Otherwise the dynamic control is added only when at least one foot has data. Failing
        /// that, the static scan is shown if one exists; if neither exists the panel is left empty.
        /// The progress bar moves from 85 to 100 and is then hidden.
        /// </summary>
        public static void ShowDynamic(Facade.GaitScan gaitScan, DockPanel dockPanel, GaitScanData leftGaitScanData, GaitScanData rightGaitScanData)
        {
            // Set to Dynamic first; the OnlyStatic, OnlyPostural and static-fallback branches
            // below overwrite it to match what actually ends up displayed.
            Globals.CurrentScanDisplayOpen = ScanDisplayType.Dynamic;

            EnableScanAllGroups(true);
            SetTopBar(gaitScan, dockPanel);

            MyApp.AppMainWindow.SetProgressBarValue(85);
            dockPanel.Children.Clear();

            DynamicScanControl dynamicScanControl = new DynamicScanControl();

            // Only panels named dp2 or dp3 (case and surrounding spaces ignored) get the control
            // recorded as their child on the main window; a panel with any other name still gets
            // the control added but not recorded.
            if (dockPanel.Name.ToLower().Trim() == "dp2")
                MyApp.AppMainWindow.Dp2Children = dynamicScanControl;
            else if (dockPanel.Name.ToLower().Trim() == "dp3")
                MyApp.AppMainWindow.Dp3Children = dynamicScanControl;

            //Patient Name
            dynamicScanControl.dynamicDisplayLeft.PatienName = dynamicScanControl.dynamicDisplayRight.PatienName = gaitScan.FullName;

            dynamicScanControl.dynamicDisplayLeft.GaitScanData = leftGaitScanData;
            dynamicScanControl.dynamicDisplayRight.GaitScanData = rightGaitScanData;

            //Set Navigation Groups Visibility
            SetGroupVisibility(Visibility.Visible);
            // The gait groups are shown and the flatbed groups hidden, so only one device's ribbon
            // commands are available.
            FlatbedFunctions.SetGroupVisibility(Visibility.Collapsed);

            if (AppSettings.OnlyStatic)
            {
                Globals.CurrentScanDisplayOpen = ScanDisplayType.Static;
                DisableDynamics();
                CheckedScanType(MyApp.AppMainWindow.ribbon.btnStatic);
            }
            else if (AppSettings.OnlyPostural)
            {
                Globals.CurrentScanDisplayOpen = ScanDisplayType.Postural;

                DisableDynamics();
                DisplayPosturalScan();
            }
            else
            {
                if (leftGaitScanData != null || rightGaitScanData != null)
                {
                    // Both sides start maximized before the control goes into the panel; the
                    // control is built earlier but only becomes visible here.
                    dynamicScanControl.dynamicDisplayLeft.currentActionMode = ActionMode.StayMaximized;
                    dynamicScanControl.dynamicDisplayRight.currentActionMode = ActionMode.StayMaximized;

                    dockPanel.Children.Add(dynamicScanControl);
                }
                else if(gaitScan.StaticScannedData != null)
                {                    
                    DisableDynamics();
                    DisplayStaticScan();                    
                }
            }
            
            MyApp.AppMainWindow.SetProgressBarValue(100);
            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the top info bar over the scan panel and writes the scan header into the first or
        /// second info box. No panel, or a panel named dp2, uses the first box; any other panel
        /// uses the second. It then sets the shared frame slider, graph slider and progress bar
        /// maximum from the current left and right scans.
        /// </summary>
        public static void SetTopBar(Facade.GaitScan gaitScan, DockPanel dockPanel = null)
        {
            //Set visibility
            MyApp.AppMainWindow.topdp2.Visibility = Visibility.Visible;

            //Set height
            MyApp.AppMainWindow.myDocPanel2FirstRow.Height = new GridLength(30);

            //Patient Name Scan Data Information
            if (dockPanel == null)
                MyApp.AppMainWindow.myTopbarInfoControl1.tbInfo.Text = SetTopBarHeader(gaitScan);
            else
            {
                if (dockPanel.Name.ToLower().Trim() == "dp2" )
                    MyApp.AppMainWindow.myTopbarInfoControl1.tbInfo.Text = SetTopBarHeader(gaitScan);
                else
                    MyApp.AppMainWindow.myTopbarInfoControl2.tbInfo.Text = SetTopBarHeader(gaitScan);
            }

            // If either foot's data is missing the sliders keep their previous maximum.
            if (ScanData.Current.LeftGaitScanData == null || ScanData.Current.RightGaitScanData == null)
                return;

            // The maximum is the smaller frame count minus one, so the slider index stays valid on
            // both feet: left 120 frames and right 100 frames give a maximum of 99, covering
            // frames 0 to 99. Equal counts take the right side's value, which is the same.
            if (ScanData.Current.LeftGaitScanData.NumberOfFrames < ScanData.Current.RightGaitScanData.NumberOfFrames)
                MyApp.AppMainWindow.ribbon.sliderFrame.Maximum = MyApp.AppMainWindow.ribbon.sliderFrameGraph.Maximum = MyApp.AppMainWindow.ribbon.progressbarFrame.Maximum = ScanData.Current.LeftGaitScanData.NumberOfFrames - 1;
            else
                MyApp.AppMainWindow.ribbon.sliderFrame.Maximum = MyApp.AppMainWindow.ribbon.sliderFrameGraph.Maximum = MyApp.AppMainWindow.ribbon.progressbarFrame.Maximum = ScanData.Current.RightGaitScanData.NumberOfFrames - 1;
        }

        /// <summary>
        /// Replaces the panel's content with a static scan control built from
        /// ScanData.Current.StaticGaitScanData and records it as dp2 or dp3's child by panel name.
        /// </summary>
        public static void ShowStatic(DockPanel dockPanel)
        {
            Globals.CurrentScanDisplayOpen = ScanDisplayType.Static;
            dockPanel.Children.Clear();
            StaticScanControl staticScanControl = new StaticScanControl(ScanData.Current.StaticGaitScanData);            
            if (dockPanel.Name.ToLower().Trim() == "dp2")
                MyApp.AppMainWindow.Dp2Children = staticScanControl;
            else if (dockPanel.Name.ToLower().Trim() == "dp3")
                MyApp.AppMainWindow.Dp3Children = staticScanControl;
            dockPanel.Children.Add(staticScanControl);
        }

        /// <summary>
        /// Same as ShowStatic but for the postural scan data, and the display type is set to
        /// Postural.
        /// </summary>
        public static void ShowPostural(DockPanel dockPanel)
        {
            Globals.CurrentScanDisplayOpen = ScanDisplayType.Postural;
            dockPanel.Children.Clear();
            PosturalScanControl posturalScanControl = new PosturalScanControl(ScanData.Current.PosturalGaitScanData);
            if (dockPanel.Name.ToLower().Trim() == "dp2")
                MyApp.AppMainWindow.Dp2Children = posturalScanControl;
            else if (dockPanel.Name.ToLower().Trim() == "dp3")
                MyApp.AppMainWindow.Dp3Children = posturalScanControl;
            dockPanel.Children.Add(posturalScanControl);
        }

        /// <summary>
        /// Stops playback on both dynamic displays in dp2, if dp2's first child is a dynamic scan
        /// control. Each side is stopped only when its host panel holds a child, and that child is
        /// cast to DynamicDisplay. dp3 is not touched. Does nothing when the ribbon is not yet
        /// created.
        /// </summary>
        public static void StopTimers()
        {
            if (MyApp.AppMainWindow.ribbon != null)
            {
                DynamicDisplay[] dynamicDisplay = new DynamicDisplay[2];

                if (MyApp.AppMainWindow.dp2.Children.Count > 0)
                {
                    if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(DynamicScanControl))
                    {
                        DynamicScanControl dynamicScanControl = (DynamicScanControl)MyApp.AppMainWindow.dp2.Children[0];
                        if (dynamicScanControl.dpLeft.Children.Count > 0)
                        {
                            dynamicDisplay[0] = (DynamicDisplay)dynamicScanControl.dpLeft.Children[0];
                            dynamicDisplay[0].timer1.Stop();                            
                        }
                        if (dynamicScanControl.dpRight.Children.Count > 0)
                        {
                            dynamicDisplay[1] = (DynamicDisplay)dynamicScanControl.dpRight.Children[0];
                            dynamicDisplay[1].timer1.Stop();                            
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// Sets the threshold of both sides' scan data to zero; FindDynamics has to return two
        /// displays that both have scan data.
        /// </summary>
        public static void ResetDynamicScanThreshold(DockPanelMode mode)
        {
            DynamicScanControl dynamicScanControl = null;
            DynamicDisplay[] dynamicDisplays = FindDynamics(mode, out dynamicScanControl);
            dynamicDisplays[0].GaitScanData.Threshold = 0;
            dynamicDisplays[1].GaitScanData.Threshold = 0;
        }        

        /// <summary>
        /// Starts synchronized real-time playback of both feet from the frame shown on the ribbon
        /// progress bar. The side with more frames gets the shorter side as its neighbor; when
        /// counts are equal, neither neighbor is assigned here. Pain-callus lines are hidden and
        /// the legend shown while playing.
        /// </summary>
        public static void ShowRealTime(DockPanelMode mode)
        {
            DynamicScanControl dynamicScanControl = null;
            DynamicDisplay[] dynamicDisplays = FindDynamics(mode, out dynamicScanControl);

            if (dynamicDisplays[0].GaitScanData.NumberOfFrames > dynamicDisplays[1].GaitScanData.NumberOfFrames)
            {
                dynamicDisplays[0].objNeighborDynamicDisplay = dynamicDisplays[1];
            }
            else if (dynamicDisplays[1].GaitScanData.NumberOfFrames > dynamicDisplays[0].GaitScanData.NumberOfFrames)
            {
                dynamicDisplays[1].objNeighborDynamicDisplay = dynamicDisplays[0];
            }

            //Reset the current frame               
            dynamicDisplays[0].GaitScanData.CurrentFrame = (int)MyApp.AppMainWindow.ribbon.progressbarFrame.Value;
            // Both sides start from the same progress-bar frame so their timers run in step; the
            // value is truncated to an int.
            dynamicDisplays[1].GaitScanData.CurrentFrame = (int)MyApp.AppMainWindow.ribbon.progressbarFrame.Value;

            dynamicDisplays[0].timer1.Start();
            dynamicDisplays[1].timer1.Start();

            //Pain Callus Line Visibility
            PainCallusVisibilityChange(Visibility.Collapsed, null); 
            LegendVisibilityChange(Visibility.Visible, null);
        }

        /// <summary>
        /// Real-time graph playback goes through the Xceed chart in RTTable mode, which starts the
        /// chart's timer.
        /// </summary>
        public static void ShowRealTimeGraph()
        {
            ShowXceedGraph(ChartMode.RTTable);
        }

        /// <summary>
        /// Stops both display timers. Unlike most callers here, it checks for a null result from
        /// FindDynamics and then does nothing.
        /// </summary>
        public static void StopRealTime(DockPanelMode mode)
        {
            DynamicScanControl dynamicScanControl = null;
            DynamicDisplay[] dynamicDisplays = FindDynamics(mode, out dynamicScanControl);

            if (dynamicDisplays != null)
            {
                dynamicDisplays[0].timer1.Stop();
                dynamicDisplays[1].timer1.Stop();
            }
        }

        /// <summary>
        /// Returns dp2's first child when its exact type is XceedChartControl. Returns null when
        /// the ribbon does not exist, dp2 is empty or holds something else. dp3 is never searched.
        /// </summary>
        public static XceedChartControl FindXceedChartControl()
        {
            if (MyApp.AppMainWindow.ribbon != null)
            {
                if (MyApp.AppMainWindow.dp2.Children.Count > 0)
                {
                    if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(XceedChartControl))
                    {
                        XceedChartControl xceedChartControl = (XceedChartControl)MyApp.AppMainWindow.dp2.Children[0];
                        return xceedChartControl;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Stops the chart's real-time timer only when a chart is in dp2; otherwise it does
        /// nothing.
        /// </summary>
        public static void StopRealTimeGraphs()
        {
            XceedChartControl xceedChartControl = FindXceedChartControl();
            if (xceedChartControl != null)
                xceedChartControl.StopTimer();      
        }
        
        /// <summary>
        /// Starts the postural control's timer when dp2 shows one; silent otherwise.
        /// </summary>
        public static void StartPosturalScan()
        {
            PosturalScanControl posturalScanControl = FindPosturalScanControl();
            if(posturalScanControl != null)                
                posturalScanControl.StartTimer();
                        
        }

        public static void StopPosturalScan()
        {
            PosturalScanControl posturalScanControl = FindPosturalScanControl();
            if (posturalScanControl != null)
                posturalScanControl.StopTimer();
        }

        /// <summary>
        /// Same lookup rules as FindXceedChartControl: only dp2's first child, exact type match,
        /// null when the ribbon is missing.
        /// </summary>
        public static PosturalScanControl FindPosturalScanControl()
        {
            if (MyApp.AppMainWindow.ribbon != null)
            {
                if (MyApp.AppMainWindow.dp2.Children.Count > 0)
                {
                    if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(PosturalScanControl))
                    {
                        PosturalScanControl posturalScanControl = (PosturalScanControl)MyApp.AppMainWindow.dp2.Children[0];
                        return posturalScanControl;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Shows each foot's maximum-pressure frame at the given opacity with its info, after
        /// stopping playback so the timer cannot redraw over it. The pain-callus lines and legend
        /// are made visible for this view even when no displays are found.
        /// </summary>
        public static void ShowMaxOfMax(double opacity, DockPanelMode mode)
        {
            DynamicScanControl dynamicScanControl = null;
            DynamicDisplay[] dynamicDisplays = FindDynamics(mode, out dynamicScanControl);

            if (dynamicDisplays != null)
            {
                dynamicDisplays[0].timer1.Stop();
                dynamicDisplays[0].ShowMaxFrame(opacity);
                dynamicDisplays[0].ShowInfo();

                dynamicDisplays[1].timer1.Stop();
                dynamicDisplays[1].ShowMaxFrame(opacity);
                dynamicDisplays[1].ShowInfo();
            }

           //Pain Callus Line Visibility
            PainCallusVisibilityChange(Visibility.Visible, null);
            LegendVisibilityChange(Visibility.Visible, null);
        }

        /// <summary>
        /// Draws the overlay view on both sides, with playback stopped first. The info panels are
        /// refreshed after both overlays are drawn. The frame sliders are hidden because this view
        /// does not follow a single frame.
        /// </summary>
        public static void ShowOverlay(DockPanelMode mode)
        {
            DynamicScanControl dynamicScanControl = null;
            DynamicDisplay[] dynamicDisplays = FindDynamics(mode, out dynamicScanControl);
                       
            dynamicDisplays[0].timer1.Stop();
            dynamicDisplays[0].ShowOverlay();

            dynamicDisplays[1].timer1.Stop();
            dynamicDisplays[1].ShowOverlay();

            dynamicDisplays[0].ShowInfo();
            dynamicDisplays[1].ShowInfo();

            if (dynamicScanControl != null)
            {
                dynamicScanControl.leftSlider.Visibility = Visibility.Collapsed;
                dynamicScanControl.rightSlider.Visibility = Visibility.Collapsed;
            }

            //Pain Callus Line Visibility
            PainCallusVisibilityChange(Visibility.Visible, null);
            LegendVisibilityChange(Visibility.Visible, null);
        }

        /// <summary>
        /// Draws the CPEI calculation on both feet. The smaller of the two sides' font sizes is
        /// used, so the text is the same size on both feet. Playback is stopped, sliders hidden,
        /// and pain-callus lines and legend collapsed to keep the drawing uncluttered.
        /// </summary>
        public static void ShowCPEICalculation(DockPanelMode mode)
        {
            DynamicScanControl dynamicScanControl = null;
            DynamicDisplay[] dynamicDisplays = FindDynamics(mode, out dynamicScanControl);

            dynamicDisplays[0].timer1.Stop();
            dynamicDisplays[1].timer1.Stop();

            double fontSize = Math.Min(dynamicDisplays[0].getFontSize(), dynamicDisplays[1].getFontSize());
            dynamicDisplays[0].ShowCPEICalculation(fontSize, 3, 0.6, true);
            dynamicDisplays[1].ShowCPEICalculation(fontSize, 3, 0.6, true);

            dynamicDisplays[0].ShowInfo();
            dynamicDisplays[1].ShowInfo();

            if (dynamicScanControl != null)
            {
                dynamicScanControl.leftSlider.Visibility = Visibility.Collapsed;
                dynamicScanControl.rightSlider.Visibility = Visibility.Collapsed;
            }

            //Pain Callus Line Visibility
            PainCallusVisibilityChange(Visibility.Collapsed, null);
            LegendVisibilityChange(Visibility.Collapsed, null);
        }
       
        /// <summary>
        /// Prepares compare mode. It resizes the window grid, clears dp3 and gives it the standard
        /// background, and lets dp3 accept drops. dp3 gets an empty dynamic scan control with the
        /// drag hint image showing. Pain-callus lines, the legend and labels are hidden. Setting
        /// the drop action to CompareScan makes the next drop be handled by DoDrop as a comparison.
        /// </summary>
        public static void ShowCompareTwoScans()
        {
            MyApp.AppMainWindow.SetGridSizes(1.5, 3.5, 3.5);
            MyApp.AppMainWindow.dp3.Children.Clear();
            MyApp.AppMainWindow.dp3.Background = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());
            MyApp.AppMainWindow.dp3.AllowDrop = true;
            MyApp.AppMainWindow.dp3.Visibility = Visibility.Visible;
            // Both sides start with no scan data; they are filled when a scan is dropped onto dp3.
            DynamicScanControl dynamicScanControl = new DynamicScanControl { dynamicDisplayLeft = { GaitScanData = null }, dynamicDisplayRight = { GaitScanData = null }, imgDrag = { Visibility = Visibility.Visible } };
            MyApp.AppMainWindow.Dp3Children = dynamicScanControl;
            MyApp.AppMainWindow.dp3.Children.Add(dynamicScanControl);

            //Pain Callus Line Visibility
            PainCallusVisibilityChange(Visibility.Collapsed, null);
            // Called once for the default target and once for dp3 explicitly, so the lines are
            // hidden in both panels.
            PainCallusVisibilityChange(Visibility.Collapsed, MyApp.AppMainWindow.dp3);
                        
            LegendVisibilityChange(Visibility.Collapsed,MyApp.AppMainWindow.dp2);
            LabelsVisibilityChange(dynamicScanControl, Visibility.Collapsed);

            CommonScanFunctions.currentDropAction = DropAction.CompareScan;
            Globals.HasBeenResized = false;
        }

        /// <summary>
        /// Stops dp2's dynamic playback, then replaces dp2's content with a new Visifire chart in
        /// the given mode and records it as dp2's child.
        /// </summary>
        public static void ShowVisifireGraph(ChartMode mode)
        {
            StopTimers();

            VisifireChartControl visifireChartControl = new VisifireChartControl();
            visifireChartControl.currentChartMode = mode;
            MyApp.AppMainWindow.dp2.Children.Clear();
            MyApp.AppMainWindow.Dp2Children = visifireChartControl;
            MyApp.AppMainWindow.dp2.Children.Add(visifireChartControl);
        }

        /// <summary>
        /// Reuses the Xceed chart already in dp2 unless the 3D mesh button is checked, in which
        /// case a fresh chart in the requested mode replaces dp2's content. In RTTable mode the
        /// timer of whichever chart results is started. When no chart exists and the mesh button is
        /// unchecked, nothing is shown or started.
        /// </summary>
        public static void ShowXceedGraph(ChartMode mode)
        {
            StopTimers();

            XceedChartControl xceedChartControl = FindXceedChartControl();            

            if (MyApp.AppMainWindow.ribbon.btn3DMesh.IsChecked.Value)
            {
                xceedChartControl = new XceedChartControl();
                xceedChartControl.currentChartMode = mode;
                MyApp.AppMainWindow.dp2.Children.Clear();
                MyApp.AppMainWindow.Dp2Children = xceedChartControl;
                MyApp.AppMainWindow.dp2.Children.Add(xceedChartControl);
            }

            if (mode == ChartMode.RTTable && xceedChartControl != null)
                xceedChartControl.StartTimer();
        }

        public static void ShowMaxPressuresTime()
        {           
            ShowVisifireGraph(ChartMode.MaxPressuresTime);
        }

        public static void ShowImpulseTime()
        {            
            ShowVisifireGraph(ChartMode.MELRORELPressuresTime);
        }

        public static void ShowMeshSurface()
        {            
            ShowXceedGraph(ChartMode.MeshSurface);
        }

        /// <summary>
        /// Draws pressure zones on both feet. Style 1 uses ShowZones1 with the given opacity; any
        /// other style number uses ShowZones2, and the opacity is unused. The shared
        /// currentScaleMode is set to match, so later code knows which style is on screen. Sliders,
        /// pain-callus lines and legend are hidden.
        /// </summary>
        public static void ShowStyle(int style, double opacity, DockPanelMode mode)
        {
            DynamicScanControl dynamicScanControl = null;
            DynamicDisplay[] dynamicDisplays = FindDynamics(mode, out dynamicScanControl);

            dynamicDisplays[0].timer1.Stop();

            if (style == 1)
            {
                currentScaleMode = StyleMode.Style1;
                dynamicDisplays[0].ShowZones1(opacity);
            }
            else
            {
                currentScaleMode = StyleMode.Style2;
                dynamicDisplays[0].ShowZones2();
            }

            dynamicDisplays[1].timer1.Stop();

            if (style == 1)
            {
                currentScaleMode = StyleMode.Style1;
                dynamicDisplays[1].ShowZones1(opacity);
            }
            else
            {
                currentScaleMode = StyleMode.Style2;
                dynamicDisplays[1].ShowZones2();
            }

            if (dynamicScanControl != null)
            {
                dynamicScanControl.leftSlider.Visibility = Visibility.Collapsed;
                dynamicScanControl.rightSlider.Visibility = Visibility.Collapsed;
            }

            //Pain Callus Line Visibility
            PainCallusVisibilityChange(Visibility.Collapsed, null);
            LegendVisibilityChange(Visibility.Collapsed, null);
        }


        /// <summary>
        /// Shows the zone area between the two given indexes on both feet in dp2 only. It uses the
        /// smaller of the two sides' font sizes, as the CPEI view does, and hides sliders,
        /// pain-callus lines and legend.
        /// </summary>
        public static void ShowZoneGroup(int index1, int index2)
        {
            DynamicScanControl dynamicScanControl = null;
            DynamicDisplay[] dynamicDisplays = FindDynamics(DockPanelMode.DP2, out dynamicScanControl);

            dynamicDisplays[0].timer1.Stop();
            double fontSize = Math.Min(dynamicDisplays[0].getFontSize(), dynamicDisplays[1].getFontSize());
            dynamicDisplays[0].ShowZoneArea(fontSize, index1, index2);            

            dynamicDisplays[1].timer1.Stop();            
            dynamicDisplays[1].ShowZoneArea(fontSize, index1, index2);

            if (dynamicScanControl != null)
            {
                dynamicScanControl.leftSlider.Visibility = Visibility.Collapsed;
                dynamicScanControl.rightSlider.Visibility = Visibility.Collapsed;
            }

            //Pain Callus Line Visibility
            PainCallusVisibilityChange(Visibility.Collapsed, null);
            LegendVisibilityChange(Visibility.Collapsed, null);
        }

        /// <summary>
        /// Only while the Compare ribbon tab is selected, it calls dp3's dynamic control
        /// size-changed handler directly with null arguments, so the comparison scan is laid out
        /// again for the current panel size. dp2's control is looked up but is not resized here.
        /// </summary>
        public static void ResetSizeCompareScan()
        {
            if (MyApp.AppMainWindow.ribbon.tabCompare.IsSelected)
            {
                DynamicScanControl dynamicScanControl1 = null;
                DynamicScanControl dynamicScanControl2 = null;

                if (MyApp.AppMainWindow.dp2.Children.Count > 0)
                {
                    if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(DynamicScanControl))
                    {
                        dynamicScanControl1 = (DynamicScanControl)MyApp.AppMainWindow.dp2.Children[0];
                    }
                }

                if (MyApp.AppMainWindow.dp3.Children.Count > 0)
                {
                    if (MyApp.AppMainWindow.dp3.Children[0].GetType() == typeof(DynamicScanControl))
                    {
                        dynamicScanControl2 = (DynamicScanControl)MyApp.AppMainWindow.dp3.Children[0];
                        dynamicScanControl2.myDynamicScanControl_SizeChanged(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Flips the static scan by toggling its protocol id and reloading the raw scan bytes into
        /// the plate handler. An id of 0 becomes 2; 2 becomes 4 and is reset to 0, so it alternates
        /// between 0 and 2. Plate memory is cleaned first so the previous store is released before
        /// the reload.
        /// </summary>
        public static void Rotate180()
        {
            PlateHandler.CleanMemory();

            ScanData.Current.StaticGaitScanData.ProtocolId += 2;
            if (ScanData.Current.StaticGaitScanData.ProtocolId > 2)
                ScanData.Current.StaticGaitScanData.ProtocolId = 0;

            Byte[] data = ScanData.Current.StaticGaitScanData.ScannedData;

            ScanData.Current.StaticGaitScanData.StoreId = PlateHandler.Load(data, data.Length, ScanData.Current.StaticGaitScanData.ProtocolId, 24, 2);

            // A store id of -1 from Load means the reload did not produce a store, so the static
            // parameters are not read back.
            if (ScanData.Current.StaticGaitScanData.StoreId != -1)
                PlateHandler.RetrieveStaticParameters(ScanData.Current.StaticGaitScanData);

            MyApp.AppMainWindow.ribbon.btnCloseScan.IsEnabled = true;
        }
        
        /// <summary>
        /// After a measurement unit change, redraws the rulers of dynamic scans in both panels.
        /// Skipped while the main window or its ribbon does not exist.
        /// </summary>
        public static void UnitChanged()
        {
            if (MyApp.AppMainWindow != null)
            {
                if (MyApp.AppMainWindow.ribbon != null)
                {
                    SetRuler(MyApp.AppMainWindow.dp2);
                    SetRuler(MyApp.AppMainWindow.dp3);
                }
            }
        }

        /// <summary>
        /// Only a dynamic scan control as the panel's first child gets its rulers redrawn, left and
        /// right; any other content or an empty panel is left alone.
        /// </summary>
        private static void SetRuler(DockPanel dp)
        {
            if (dp.Children.Count > 0)
            {
                if (dp.Children[0].GetType() == typeof(DynamicScanControl))
                {
                    DynamicScanControl dynamicScanControl = (DynamicScanControl)dp.Children[0];
                    dynamicScanControl.dynamicDisplayLeft.SetRuler();
                    dynamicScanControl.dynamicDisplayRight.SetRuler();
                }
                else if (dp.Children[0].GetType() == typeof(DynamicScanControl))
                {
                    DynamicScanControl dynamicScanControl = (DynamicScanControl)dp.Children[0];
                    dynamicScanControl.dynamicDisplayLeft.SetRuler();
                    dynamicScanControl.dynamicDisplayRight.SetRuler();
                }
            }
        }

        /// <summary>
        /// Moves one display to a chosen frame. The value must be below that display's frame count:
        /// with 100 frames, 0 to 99 are accepted and 100 is ignored. On acceptance it updates the
        /// scan's current frame and the ribbon progress bar, stops playback so the timer does not
        /// move past the chosen frame, then draws that frame and its info.
        /// </summary>
        public static void FrameSliderChanged(DynamicDisplay dynamicDisplay, int value)
        {
            if (dynamicDisplay != null)
            {
                if (dynamicDisplay.GaitScanData != null)
                {
                    if (value < dynamicDisplay.GaitScanData.NumberOfFrames)
                    {
                        //You can not choose above the max frames

                        //Assign current frame
                        dynamicDisplay.GaitScanData.CurrentFrame = value;

                        //Set the progress bar value
                        MyApp.AppMainWindow.ribbon.progressbarFrame.Value = value;

                        dynamicDisplay.timer1.Stop();
                        dynamicDisplay.ShowFrame(1);
                        dynamicDisplay.ShowCurrentFrameInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same frame to both dp2 displays. Each side checks its own frame count, so
        /// when the feet differ in length the shorter side ignores frames past its end while the
        /// longer one moves.
        /// </summary>
        public static void FrameSliderChanged(int value)
        {
            DynamicScanControl dynamicScanControl = null;
            DynamicDisplay[] dynamicDisplays = FindDynamics(DockPanelMode.DP2, out dynamicScanControl);
            FrameSliderChanged(dynamicDisplays[0], value);
            FrameSliderChanged(dynamicDisplays[1], value);            
        }

        /// <summary>
        /// Moves the 3D chart to a frame. The value must be below the smaller of the two feet's
        /// frame counts, which matches the slider maximum from SetTopBar: left 120 and right 100
        /// accept 0 to 99. The chart timer is stopped before both feet's current frame is set, then
        /// the chart redraws for that frame.
        /// </summary>
        public static void FrameGraphSliderChanged(XceedChartControl xceedChartControl, int value)
        {
            if (xceedChartControl != null)
            {
                if (value < Math.Min(ScanData.Current.LeftGaitScanData.NumberOfFrames, ScanData.Current.RightGaitScanData.NumberOfFrames))
                {
                    //Set the progress bar value
                    MyApp.AppMainWindow.ribbon.progressbarFrame.Value = value;
                    xceedChartControl.StopTimer();
                    ScanData.Current.LeftGaitScanData.CurrentFrame = value;
                    ScanData.Current.RightGaitScanData.CurrentFrame = value;
                    xceedChartControl.PlaybackChart();
                }
            }
        }

        /// <summary>
        /// Finds the chart in dp2 and forwards the value; does nothing when no chart is shown.
        /// </summary>
        public static void FrameGraphSliderChanged(int value)
        {
            XceedChartControl xceedChartControl = FindXceedChartControl();

            if (xceedChartControl != null)
            {
                FrameGraphSliderChanged(xceedChartControl, value);
            }
        }

        /// <summary>
        /// Opens the gait scan details report for the current scan in dp2. The first time, the
        /// scan's dynamic reports are upgraded and the flag stores what ReportUpgraded returns, so
        /// the upgrade is skipped next time once that returns true. Setting the drop action to None
        /// stops later drops on the panels from opening or comparing scans.
        /// </summary>
        public static void Report()
        {
            Globals.CurrentReportMode = ReportMode.GaitScanDetails;

            if (Globals.GaitScan.IsReportUpgraded == false)
            {
                UpgradeDynamicScanReports();

                Globals.GaitScan.IsReportUpgraded = Globals.GaitScan.ReportUpgraded();
            }


            MyApp.AppMainWindow.dp2.Children.Clear();
            ReportViewerControl reportViewerControl = new ReportViewerControl();
            reportViewerControl.ScanId = Globals.GaitScan.ScanId;
            MyApp.AppMainWindow.Dp2Children = reportViewerControl;
            MyApp.AppMainWindow.dp2.Children.Add(reportViewerControl);
            CommonScanFunctions.currentDropAction = DropAction.None;
        }

        /// <summary>
        /// Opens a report viewer in dp2 without setting a scan id or report mode, and also turns
        /// off drop handling.
        /// </summary>
        public static void ShoeSizeReport()
        {
            MyApp.AppMainWindow.dp2.Children.Clear();
            ReportViewerControl reportViewerControl = new ReportViewerControl();
            MyApp.AppMainWindow.Dp2Children = reportViewerControl;
            MyApp.AppMainWindow.dp2.Children.Add(reportViewerControl);
            CommonScanFunctions.currentDropAction = DropAction.None;
        }

        /// <summary>
        /// Sets angle visibility on dynamic scans in both panels; skipped while the main window or
        /// its ribbon does not exist.
        /// </summary>
        public static void ShowAngle(Visibility visible)
        {
            if (MyApp.AppMainWindow != null)
            {
                if (MyApp.AppMainWindow.ribbon != null)
                {
                    ShowAngle(MyApp.AppMainWindow.dp2, visible);
                    ShowAngle(MyApp.AppMainWindow.dp3, visible);
                }
            }
        }

        /// <summary>
        /// For a dynamic scan control as the panel's first child, applies the visibility and then
        /// refreshes the angle info. Other content is left unchanged.
        /// </summary>
        private static void ShowAngle(DockPanel dp, Visibility visible)
        {
            if (dp.Children.Count > 0)
            {
                if (dp.Children[0].GetType() == typeof(DynamicScanControl))
                {
                    DynamicScanControl dynamicScanControl = (DynamicScanControl)dp.Children[0];
                    dynamicScanControl.SetAngleVisibility(visible);
                    dynamicScanControl.SetAngleInfo();
                }
                else if (dp.Children[0].GetType() == typeof(DynamicScanControl))
                {
                    DynamicScanControl dynamicScanControl = (DynamicScanControl)dp.Children[0];
                }
            }
        }

        /// <summary>
        /// Opens a fixed reference scan in dp3 for the chosen source and switches to comparing all
        /// scans. Optimal, Pronator and Supinator each map to a fixed scan id. Any other source
        /// returns before opening, but the selected source is still stored in Globals.
        /// </summary>
        public static void CompareWithOptimalScan(GaitScanCompareSource source)
        {
            Globals.SelectedGaitScanCompareSource = source;
            string scanId;
            switch (Globals.SelectedGaitScanCompareSource)
            {
                case GaitScanCompareSource.Optimal:
                    scanId = "36F60FFD-1E2F-420E-BEDE-0003CE172E6E";
                    break;
                case GaitScanCompareSource.Pronator:
                    scanId = "PRONATOR";
                    break;
                case GaitScanCompareSource.Supinator:
                    scanId = "SUPINATOR";
                    break;
                default:
                    return;
            }
            
            // The reference scan is opened into dp3, the compare panel, so the patient's scan in
            // dp2 stays in place.
            Open(MyApp.AppMainWindow.dp3, scanId);
            Globals.CurrentCompareMode = CompareMode.AllScans;
        }
    }
}
