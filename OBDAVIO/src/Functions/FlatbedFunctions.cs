/*
 * Static helpers run the flatbed foot-scan workflow in the main window: taking, saving and
 * updating a scan, opening stored scans into the main or comparison panel, drawing them as 2D
 * images or 3D models, deleting them and opening a report. A stored Flatbed record becomes two
 * FlatbedData objects in ScanData.Current, the primary pair for a panel named dp2 and the compare
 * pair for any other panel. CalculateParameters derives point clouds, landmarks and colored
 * bitmaps from that pair, then _2DModel or _3DModel builds the views. The static dockPanel field,
 * CommonScanFunctions.currentDropAction, Globals and AppSettings carry state between calls, so
 * they must be set before CreateModels or Create2DActualModels runs.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Model;
using Facade;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Data;
using welvario.logger;
using System.Data;
using System.Windows.Media.Media3D;
using System.IO;
using System.Text.RegularExpressions;
using TCSAppBase;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Data.Enum;
using TeltaTec;
using Resources = TeltaTec.Resources;

namespace OBDAVIO.Functions
{
    /// <summary>
    /// Every member is static and writes to shared fields, Globals and the main window. Each
    /// operation therefore replaces the state left by the previous one rather than keeping its own
    /// copy.
    /// </summary>
    public static class FlatbedFunctions
    {
        /// <summary>
        /// Records the last workflow step. New sets it to New after a fresh scan is taken,
        /// Create2DActualModels and CreateModels set Open, and RemoveScan sets None when the
        /// displayed scan is deleted.
        /// </summary>
        static public ScanActionMode currentScanActionMode;
        /// <summary>
        /// Panel that UnitChanged refreshes outside compare mode. ResetCurrentDockPanel points it
        /// at dp2, and while it is still null GetDisplayFootBitmapControl falls back to dp2 anyway.
        /// </summary>
        static public DockPanel currentDockPanel;
        /// <summary>
        /// Target panel read by Create2DActualModels and CreateModels for CalculateParameters and
        /// drawing. New and both Open overloads assign it before those calls, because they read its
        /// Name to choose between the primary and compare data.
        /// </summary>
        static public DockPanel dockPanel;
        /// <summary>
        /// Builds the patient's recorded size label in the unit chosen in AppSettings, e.g.
        /// "Women's - 8" for a female patient in US mode. A null flatbed or gender yields an empty
        /// string. A unit mode outside the four cases leaves the size part empty, giving "Men's -
        /// ".
        /// </summary>
        static public string GetShoeSize(Flatbed flatbed)
        {
            if (flatbed == null)
            {
                return "";
            }
            if (flatbed.Gender == null)
            {
                return "";
            }
            string shoeSize = "";
            string prefix = "";
            //US Size
            if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.US)
            {
                shoeSize = flatbed.USSizes;
            }
            else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.Euro)
            {
                shoeSize = flatbed.EURSizes;
            }
            else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.UK)
            {

                shoeSize = flatbed.UKSizes;
            }
            else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.Aus)
            {
                shoeSize = flatbed.AUSSizes;
            }
            // Only the first letter decides the prefix, case-insensitively, so "female", "F" and
            // "f" all give Women's. Any other first letter gives Men's.
            if (flatbed.Gender.Substring(0, 1).ToUpper() == "F")
            {
                prefix = "Women's";
            }
            else
            {
                prefix = "Men's";
            }
            return prefix + " - " + shoeSize;
        }

        /// <summary>
        /// Produces the text of the top information bar. The comparison with "optimal scan" ignores
        /// case and surrounding spaces, and that record shows the localized label alone, without
        /// date or size.
        /// </summary>
        static public string SetTopBarHeader(Flatbed flatbed)
        {
            if (flatbed == null)
            {
                return "";
            }
          
            if (flatbed.FullName.ToLower().Trim() == "optimal scan")
            {
                return Resources.Strings.TCS_FlatbedFunctions_OptimalScan;
            }
            else
            {
                // Otherwise name, creation time and GetShoeSize are joined with " | ". The format
                // gives a two-digit month/day/year and a 12-hour clock with the AM/PM designator,
                // and Trim removes the trailing space left when the culture has no designator.
                return flatbed.FullName + " | " + flatbed.CreatedDate.ToString("MM/dd/yy hh:mm tt").Trim() + " | " + GetShoeSize(flatbed);
            }

        }

        /// <summary>
        /// Shows the detected size, coloured green when it agrees with the recorded size and red
        /// otherwise. Both sides are reduced to their digits before comparing: "Women's - 9" and
        /// "Women's 9" both become "9" and match, while an empty detected size against a recorded
        /// one shows red.
        /// </summary>
        static public void SetTopBarDetectedShoeSize(Flatbed flatbed, TextBlock tbDetectedShoeSize)
        {
            string pattern = @"[^0-9]+";
            string replacementString = "";
            System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(pattern);

            // Clearing first matters because SetDetectedShoeSize returns early without touching
            // Text when no size was detected. Without it, the label from an earlier scan would
            // remain.
            tbDetectedShoeSize.Text = "";
            string detectedShoeSize = SetDetectedShoeSize(flatbed, tbDetectedShoeSize);
            string calculatedShoeSize = rgx.Replace(GetShoeSize(flatbed), replacementString);

            if (calculatedShoeSize.Trim() == detectedShoeSize.Trim())
            {
                tbDetectedShoeSize.Foreground = System.Windows.Media.Brushes.Green;
            }
            else
            {
                tbDetectedShoeSize.Foreground = System.Windows.Media.Brushes.Red;
            }
        }
        /// <summary>
        /// Writes the localized "detected size: value - width type" text for the current unit and
        /// makes the block visible. It then returns the same size with every non-digit removed, for
        /// comparison. A null flatbed or a null or blank DetectedUSSize returns "" before any UI
        /// change, even in other unit modes, because the US value serves as the presence check.
        /// </summary>
        static public string SetDetectedShoeSize(Flatbed objFlatbed, TextBlock tbDetectedShoeSize)
        {
            if (objFlatbed == null)
            {
                return "";
            }
            if (objFlatbed.DetectedUSSize == null)
            {
                return "";
            }
            if (objFlatbed.DetectedUSSize.Trim() == "")
            {
                return "";
            }

            tbDetectedShoeSize.Visibility = Visibility.Visible;

            string pattern = @"[^0-9]+";
            string replacementString = "";
            Regex rgx = new Regex(pattern);
            string detectedShoeSize = "";

            if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.US)
            {
                tbDetectedShoeSize.Text = Resources.Strings.TCS_FlatbedFunctions_DetectedShoeSize + ": " + objFlatbed.DetectedUSSize + " - " + objFlatbed.DetectedFootWidthType;
                detectedShoeSize = rgx.Replace(objFlatbed.DetectedUSSize, replacementString);
            }
            else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.Euro)
            {
                tbDetectedShoeSize.Text = Resources.Strings.TCS_FlatbedFunctions_DetectedShoeSize + ": " + objFlatbed.DetectedEuroSize + " - " + objFlatbed.DetectedFootWidthType;
                detectedShoeSize = rgx.Replace(objFlatbed.DetectedEuroSize, replacementString);
            }
            else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.UK)
            {
                tbDetectedShoeSize.Text = Resources.Strings.TCS_FlatbedFunctions_DetectedShoeSize + ": " + objFlatbed.DetectedUKSize + " - " + objFlatbed.DetectedFootWidthType;
                detectedShoeSize = rgx.Replace(objFlatbed.DetectedUKSize, replacementString);
            }
            else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.Aus)
            {
                tbDetectedShoeSize.Text = Resources.Strings.TCS_FlatbedFunctions_DetectedShoeSize + ": " + objFlatbed.DetectedAusSize + " - " + objFlatbed.DetectedFootWidthType;
                detectedShoeSize = rgx.Replace(objFlatbed.DetectedAusSize, replacementString);
            }

            // When the unit mode matches none of the four cases, the block is visible, its text
            // stays as the caller left it, and "" is returned.
            return detectedShoeSize;
        }


        /// <summary>
        /// Opens the first row above dp2 at a height of 30 and writes the header into one of two
        /// info controls. The first control is used when no panel is given or the panel's name is
        /// dp2, ignoring case and spaces. The second control is used for any other panel, such as
        /// the comparison side.
        /// </summary>
        static public void SetTopBar(Flatbed flatbed, DockPanel dockPanel = null)
        {
            MyApp.AppMainWindow.topdp2.Visibility = Visibility.Visible;
            MyApp.AppMainWindow.myDocPanel2FirstRow.Height = new GridLength(30);
            if (dockPanel == null)
            {
                MyApp.AppMainWindow.myTopbarInfoControl1.tbInfo.Text = SetTopBarHeader(flatbed);
                if (CommonScanFunctions.currentDropAction == DropAction.OpenScan)
                {
                }
            }
            else
            {
                if (dockPanel.Name.ToLower().Trim() == "dp2")
                {
                    MyApp.AppMainWindow.myTopbarInfoControl1.tbInfo.Text = SetTopBarHeader(flatbed);
                    if (CommonScanFunctions.currentDropAction == DropAction.OpenScan)
                    {
                    }
                }
                else
                {
                    MyApp.AppMainWindow.myTopbarInfoControl2.tbInfo.Text = SetTopBarHeader(flatbed);
                }
            }

        }

        /// <summary>
        /// Looks up the left and right 2D foot views inside the CommonDisplayControl that is the
        /// panel's first child, defaulting to dp2 when no panel is given. Returns null when the
        /// main window or ribbon is missing, the panel is empty, its first child is another type,
        /// or the left sub-panel is empty. Otherwise returns a two-slot array, index 0 from dpLeft
        /// and 1 from dpRight. A slot is null when its child is not a DisplayFootBitmapControl, as
        /// while 3D models are shown.
        /// </summary>
        static public DisplayFootBitmapControl[] GetDisplayFootBitmapControl(DockPanel dp)
        {
            // return value of the function is an array
            DisplayFootBitmapControl[] displayFootBitmapControls = new DisplayFootBitmapControl[2];


            // Caller is responsible for validating the data it gets. 
            if (MyApp.AppMainWindow != null)
            {
                if (MyApp.AppMainWindow.ribbon != null)
                {
                    if (dp == null)
                    {
                        dp = MyApp.AppMainWindow.dp2;
                    }
                    if (dp.Children.Count > 0)
                    {
                        if (dp.Children[0].GetType() == typeof(CommonDisplayControl))
                        {
                            CommonDisplayControl cdc = (CommonDisplayControl)dp.Children[0];
                            if (cdc.dpLeft.Children.Count > 0)
                            {
                                if (cdc.dpLeft.Children[0].GetType() == typeof(DisplayFootBitmapControl))
                                {
                                    displayFootBitmapControls[0] = (DisplayFootBitmapControl)cdc.dpLeft.Children[0];
                                }
                                else
                                {
                                    displayFootBitmapControls[0] = null;
                                }

                                if (cdc.dpRight.Children[0].GetType() == typeof(DisplayFootBitmapControl))
                                {
                                    displayFootBitmapControls[1] = (DisplayFootBitmapControl)cdc.dpRight.Children[0];
                                }
                                else
                                {
                                    displayFootBitmapControls[1] = null;
                                }
                                return displayFootBitmapControls;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same lookup as GetDisplayFootBitmapControl, but for the 3D FlatbedScanControl views. The
        /// sub-panels are found by name with Helper.FindChild. An empty or differently filled
        /// sub-panel leaves only its own slot null instead of making the whole result null.
        /// </summary>
        static public FlatbedScanControl[] GetFlatbedScanControl(DockPanel dp)
        {
            // Caller is responsible for validating the data it gets. 
            if (MyApp.AppMainWindow != null)
            {
                if (MyApp.AppMainWindow.ribbon != null)
                {
                    if (dp == null)
                    {
                        dp = MyApp.AppMainWindow.dp2;
                    }
                    if (dp.Children.Count > 0)
                    {
                        if (dp.Children[0].GetType() == typeof(CommonDisplayControl))
                        {
                            DockPanel tempDp1 = null, tempDp2 = null;

                            CommonDisplayControl cdc = (CommonDisplayControl)(dp.Children[0]);
                            FlatbedScanControl[] flatbedScanControls = new FlatbedScanControl[2];

                            tempDp1 = Helper.FindChild<DockPanel>(cdc, "dpLeft");
                            tempDp2= Helper.FindChild<DockPanel>(cdc, "dpRight");

                            if (tempDp1.Children.Count< 1)
                                flatbedScanControls[0] = null;

                            if (tempDp2.Children.Count < 1)
                                flatbedScanControls[1] = null;

                            if (tempDp1.Children.Count > 0 && tempDp1.Children[0].GetType() == typeof(FlatbedScanControl))
                            {
                                flatbedScanControls[0] = (FlatbedScanControl)tempDp1.Children[0];
                            }
                            if (tempDp2.Children.Count > 0 && tempDp2.Children[0].GetType() == typeof(FlatbedScanControl))
                            {
                                flatbedScanControls[1] = (FlatbedScanControl)tempDp2.Children[0];
                            }
                            return flatbedScanControls;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Chooses the findings button icons by whether an Examination record loads for the scan.
        /// Edit icons are shown when one exists and add icons otherwise, and
        /// AppSettings.IsExaminationFindingsAvailable is set to match for other code to read.
        /// </summary>
        static public void ChangeExaminationFindingsIcon(string ScanId)
        {
            Examination objExamination = new Examination();
            objExamination.ScanId = ScanId;
            if (objExamination.Load())
            {
                MyApp.AppMainWindow.ribbon.btnExaminationFB.LargeIcon = "/TCS;component/Images/fingdings_edit32.png";
                MyApp.AppMainWindow.ribbon.btnExaminationFB.Icon = "/TCS;component/Images/fingdings_edit16.png";
                AppSettings.IsExaminationFindingsAvailable = true;
            }
            else
            {
                MyApp.AppMainWindow.ribbon.btnExaminationFB.LargeIcon = "/TCS;component/Images/fingdings_add32.png";
                MyApp.AppMainWindow.ribbon.btnExaminationFB.Icon = "/TCS;component/Images/fingdings_add16.png";
                AppSettings.IsExaminationFindingsAvailable = false;
            }
        }

        /// <summary>
        /// Turns the display options, report and scan-to-review ribbon groups on or off together.
        /// New disables them until a foot has actually been scanned.
        /// </summary>
        static public void IsEnableScanAllGroups(bool isEnabled)
        {

            MyApp.AppMainWindow.ribbon.rgbFlatbed_DisplayOptions.IsEnabled = isEnabled;
            MyApp.AppMainWindow.ribbon.rgbFlatbed_Report.IsEnabled = isEnabled;
            MyApp.AppMainWindow.ribbon.rgbScantoReviewFB.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Makes the three display buttons act like a radio group: all are unchecked, the chosen
        /// one is checked, and the matching compare button is checked with the other two cleared. A
        /// button other than these three ends up checked on its own, and the compare buttons keep
        /// their state.
        /// </summary>
        static public void SetDisplayGroup(ToggleButton btn)
        {
            MyApp.AppMainWindow.ribbon.btn3DMapColor.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btnActualScan.IsChecked = false;
            MyApp.AppMainWindow.ribbon.btn2DMapColor.IsChecked = false;
            btn.IsChecked = true;

            if(btn == MyApp.AppMainWindow.ribbon.btnActualScan)
            {
                MyApp.AppMainWindow.ribbon.btnActualScans_Compare.IsChecked = true;
                MyApp.AppMainWindow.ribbon.btn2DMapColors_Compare.IsChecked = false;
                MyApp.AppMainWindow.ribbon.btn3DMapColors_Compare.IsChecked = false;
            }
            else if(btn == MyApp.AppMainWindow.ribbon.btn2DMapColor)
            {
                MyApp.AppMainWindow.ribbon.btnActualScans_Compare.IsChecked = false;
                MyApp.AppMainWindow.ribbon.btn2DMapColors_Compare.IsChecked = true;
                MyApp.AppMainWindow.ribbon.btn3DMapColors_Compare.IsChecked = false;
            }
            else if (btn == MyApp.AppMainWindow.ribbon.btn3DMapColor)
            {
                MyApp.AppMainWindow.ribbon.btnActualScans_Compare.IsChecked = false;
                MyApp.AppMainWindow.ribbon.btn2DMapColors_Compare.IsChecked = false;
                MyApp.AppMainWindow.ribbon.btn3DMapColors_Compare.IsChecked = true;
            }
        }

        /// <summary>
        /// Points currentDockPanel back at dp2, so UnitChanged refreshes the main panel after a new
        /// or opened scan.
        /// </summary>
        static public void ResetCurrentDockPanel()
        {
            currentDockPanel = MyApp.AppMainWindow.dp2;
        }
      
        /// <summary>
        /// Collapses the header rows above both dp2 and dp3 and clears the second info text.
        /// Resetting the drop action to OpenScan means a later drop opens a scan instead of filling
        /// the comparison side.
        /// </summary>
        static public void HideTopbar()
        {
            // Hide the topbar
            MyApp.AppMainWindow.myDocPanel2FirstRow.Height = new GridLength(0);
            MyApp.AppMainWindow.topdp2.Visibility = Visibility.Hidden;
            MyApp.AppMainWindow.myDocPanel3FirstRow.Height = new GridLength(0);
            MyApp.AppMainWindow.topdp3.Visibility = Visibility.Hidden;

            CommonScanFunctions.currentDropAction = DropAction.OpenScan;
            MyApp.AppMainWindow.myTopbarInfoControl2.tbInfo.Text = "";
        }

        /// <summary>
        /// Shows or hides the same three ribbon groups that IsEnableScanAllGroups enables. The
        /// model builders call it with Visible while collapsing the gait scan tab and groups.
        /// </summary>
        static public void SetGroupVisibility(Visibility visibility)
        {
            MyApp.AppMainWindow.ribbon.rgbFlatbed_DisplayOptions.Visibility = visibility;
            MyApp.AppMainWindow.ribbon.rgbFlatbed_Report.Visibility = visibility;
            MyApp.AppMainWindow.ribbon.rgbScantoReviewFB.Visibility = visibility;
        }

        /// <summary>
        /// Shows or hides the pain and callus buttons of one 2D foot view. CompareTwoScans
        /// collapses them on the primary views.
        /// </summary>
        static public void SetScreenVisibility(DisplayFootBitmapControl displayFootBitmapControl, Visibility visibility)
        {
            displayFootBitmapControl.btnPain.Visibility = visibility;
            displayFootBitmapControl.btnCallus.Visibility = visibility;
        }

        /// <summary>
        /// Sets the visibility of the length and width labels and their longer and wider
        /// counterparts together. SetWiderLonger first makes all four visible, then collapses the
        /// longer or wider label on the smaller foot.
        /// </summary>
        static public void SetScreenVisibilityWiderLonger(DisplayFootBitmapControl displayFootBitmapControl, Visibility visibility)
        {
            displayFootBitmapControl.labelLength.Visibility = visibility;
            displayFootBitmapControl.labelWidth.Visibility = visibility;
            displayFootBitmapControl.labelWidthWider.Visibility = visibility;
            displayFootBitmapControl.labelLengthLonger.Visibility = visibility;
        }

        /// <summary>
        /// Asks the license manager for the current user's account whether flatbed scanning is
        /// licensed. On refusal, the message depends on the returned expiration: null means not
        /// registered, otherwise the licence has expired and the date is shown as yyyy-MM-dd. The
        /// OK/Cancel answer is not read, and false is returned in both cases.
        /// </summary>
        static private bool VerifyFlatbedLicense()
        {
            DateTime? expiratinDate;
            if (Classes.Common.ServiceFactory.GetLicenseManager(Globals.User.AccountNumber).VerifyFlatbedLicense(Globals.User.UserId, out expiratinDate) == true)
            {
                return true;
            }
            else
            {
                if (expiratinDate == null)
                {
                    MessageBoxResult result = MessageBox.Show(Resources.Strings.TCS_FlatbedFunctions_MessageBox_ArchitechScannerNotRegistered,
                           Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Error);
                }
                else
                {
                    MessageBoxResult result = MessageBox.Show(Resources.Strings.TCS_FlatbedFunctions_MessageBox_ArchitechScannerExpired + expiratinDate.Value.ToString("yyyy-MM-dd"),
                        Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Error);
                }

                return false;
            }
        }

        /// <summary>
        /// Runs the whole new-scan flow: license check, single-panel layout, fresh ScanData and
        /// Globals.Flatbed, patient lookup, temp folder, the scanning dialog and, when a foot was
        /// scanned, drawing the result. An explicit patientId takes precedence over the tree
        /// selection. Exceptions are logged and shown in a message box.
        /// </summary>
        static public void New(string patientId)
        {
            // The license check comes before any UI change, so a refused licence leaves the
            // current screen as it was.
            if (!VerifyFlatbedLicense()) return;
            
            try
            {
                AppSettings.CurrentActiveScanType = ActiveScanType.Flatbed;

                MyApp.AppMainWindow.ChangeBackground(MyApp.AppMainWindow.btnScan);
                MyApp.AppMainWindow.ribbon.tabScan.IsSelected = true;
                MyApp.AppMainWindow.SetGridSizes(1.5, 8.5, 0);


                ResetCurrentDockPanel();

                //Show the topbar
                MyApp.AppMainWindow.myDocPanel2FirstRow.Height = new GridLength(30);
                MyApp.AppMainWindow.topdp2.Visibility = Visibility.Visible;

                ScanData.CreateNewInstance();


                // These ribbon controls stay disabled until a scan exists. Create2DActualModels
                // re-enables them once a foot has been scanned, and Save re-enables delete and
                // close.
                IsEnableScanAllGroups(false);
                MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnCloseScan.IsEnabled = false;

                // Both panels are emptied so no earlier single or comparison view remains under
                // the display control added below.
                MyApp.AppMainWindow.dp2.Children.Clear();
                MyApp.AppMainWindow.dp3.Children.Clear();
                (MyApp.AppMainWindow.dp2.Background) = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());




                TreeViewPatientData ObjetreeViewPatientData = null;
                TreeViewScanData objTreeViewScanData = null;

                Globals.Flatbed = new Flatbed();
                Globals.GaitScan = new GaitScan();

                Patient objPatient = new Patient();

                // Takes the tree selection as either a patient node or a scan node. Any other
                // selected item type abandons the scan and starts the new-patient flow. With no
                // selection, a patientId must be passed in, otherwise the new-patient flow starts
                // at the next step.
                if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem != null)
                {
                    if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem.GetType() == typeof(TreeViewPatientData))
                    {
                        ObjetreeViewPatientData = (TreeViewPatientData)MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
                    }
                    else if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem.GetType() == typeof(TreeViewScanData))
                    {
                        objTreeViewScanData = (TreeViewScanData)MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
                    }
                    else
                    {
                        PatientFunctions.New();
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(patientId))
                {
                    objPatient.PatientId = patientId;
                }
                else
                {
                    if (ObjetreeViewPatientData != null)
                    {
                        objPatient.PatientId = ObjetreeViewPatientData.PatientId;
                    }
                    else if (objTreeViewScanData != null)
                    {
                      objPatient.PatientId = objTreeViewScanData.PatientId;
                    }
                    else
                    {
                      PatientFunctions.New();
                      return;
                    }
                }

                // Resolves the patient in up to two rounds. If the id loads as a patient, its
                // name, size columns and gender are copied into the new Flatbed. If not, the
                // selected scan node's id is tried first as a Flatbed, keeping that loaded record
                // and stopping. It is then tried as a GaitScan, whose PatientId replaces the id so
                // the next round loads that patient. When neither loads, both globals are cleared
                // and the new-patient flow starts.
                while (true)
                {
                    if (objPatient.Load())
                    {
                        Globals.Flatbed.PatientId = objPatient.PatientId;
                        Globals.Flatbed.FullName = objPatient.FullName;
                        Globals.Flatbed.CreatedDate = DateTime.Now;
                        Globals.Flatbed.USSizes = objPatient.USSizes;
                        Globals.Flatbed.EURSizes = objPatient.EURSizes;
                        Globals.Flatbed.UKSizes = objPatient.UKSizes;
                        Globals.Flatbed.AUSSizes = objPatient.AUSSizes;
                        Globals.Flatbed.ShoeSizeGender = objPatient.ShoeSizeGender;
                        Globals.Flatbed.Gender = objPatient.Gender;
                        break;
                    }
                    else
                    {
                        Globals.Flatbed.ScanId = objTreeViewScanData.ScanId;
                        Globals.GaitScan.ScanId = objTreeViewScanData.ScanId;

                        // First check for the Flatbed
                        if (Globals.Flatbed.Load())
                        {

                            break;
                        }
                        else if (Globals.GaitScan.Load())
                        {
                            objPatient.PatientId = Globals.GaitScan.PatientId;
                            Globals.GaitScan = null;
                        }
                        else
                        {
                            Globals.Flatbed = null;
                            Globals.GaitScan = null;
                            PatientFunctions.New();
                            return;
                        }
                    }
                }

                // The logged-in user is recorded as the doctor for the scan that Save later
                // writes.
                Globals.Flatbed.DoctorId = Globals.User.UserId;

                // The temp path is AppLocalTempPath/patientId/today's short date with slashes
                // removed, so the date part follows the current culture's format. WorkingTempPath
                // is assigned only when the patient folder call returns true. The result of the
                // day-folder call changes nothing.
                AppSettings.PatientLocalTempPath = Path.Combine(AppBaseSettings.AppLocalTempPath, Globals.Flatbed.PatientId);
                if (Facade.Helper.CreateFolder(AppBaseSettings.AppLocalTempPath, Globals.Flatbed.PatientId))
                {
                    AppSettings.WorkingTempPath = Path.Combine(AppSettings.PatientLocalTempPath, DateTime.Today.ToShortDateString().Replace("/", ""));
                    if (Facade.Helper.CreateFolder(AppSettings.PatientLocalTempPath, DateTime.Today.ToShortDateString().Replace("/", "")))
                    {

                    }
                    else
                    {

                    }
                }
                else
                {

                }

                // The display control becomes dp2's child and is registered as Dp2Children before
                // the dialog opens. The dialog is handed this same control through
                // commonDisplayControl.
                CommonDisplayControl displayControl = new CommonDisplayControl();

                if (!MyApp.AppMainWindow.dp2.Children.Contains(displayControl))
                {
                    MyApp.AppMainWindow.Dp2Children = displayControl;
                    MyApp.AppMainWindow.dp2.Children.Add(displayControl);
                }

                SetTopBar(Globals.Flatbed, null);

                //Show Scan dialog
                Dialogs.FlatbedScanningDialog objFlatbedScanningDialog = new Dialogs.FlatbedScanningDialog();
                // The dialog's starting side, prompt and command are set before ShowDialog.
                // ShowDialog blocks, with the main window as owner, until the dialog closes.
                objFlatbedScanningDialog.commonDisplayControl = displayControl;
                objFlatbedScanningDialog.currentLeftOrRight = LeftOrRight.Left;
                objFlatbedScanningDialog.DialogText = Resources.Strings.TCS_FlatbedFunctions_PressScanRightReady;
                objFlatbedScanningDialog.currentCommandType = Dialogs.ScanCommandType.Right;

                objFlatbedScanningDialog.Owner = MyApp.AppMainWindow;
                objFlatbedScanningDialog.ShowDialog();

                // A result whose text is "cancel" closes all scans and returns. Any other result
                // continues, but the model is drawn only if at least one foot reports IsScanned.
                if (objFlatbedScanningDialog.Result.ToString() == "cancel")
                {
                    MyApp.AppMainWindow.CloseScans();
                    return;
                }
                else
                {
                    if (ScanData.Current.RightFlatbedData.IsScanned || ScanData.Current.LeftFlatbedData.IsScanned)
                    {
                        // First set scan data
                        dockPanel = MyApp.AppMainWindow.dp2;
                        // dockPanel and the drop action are set before Create2DActualModels
                        // because that method reads both to choose the panel, the primary data
                        // pair and the OpenScan layout.
                        CommonScanFunctions.currentDropAction = DropAction.OpenScan;
                        Create2DActualModels();

                        SetDisplayGroup(MyApp.AppMainWindow.ribbon.btnActualScan);

                        IsEnableScanAllGroups(true);

                        // Globals.Patient is reloaded from the flatbed's patient id so it refers
                        // to the same patient as the new scan before the header is written again.
                        Globals.Patient = new Patient();
                        Globals.Patient.PatientId = Globals.Flatbed.PatientId;
                        Globals.Patient.Load();

                        SetTopBar(Globals.Flatbed, null);
                    }
                }

                // Assigned after Create2DActualModels, so it replaces the Open mode that method
                // sets. When no foot was scanned it is still New.
                currentScanActionMode = ScanActionMode.New;

            }
            catch (Exception err)
            {

                LoggerAsync.Current.LogError(err);
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Encodes the bitmap as PNG in memory and stores it as a FlatbedImage with the given
        /// direction label, returning the id that Add produces. The stored bytes are the PNG
        /// encoding of source.
        /// </summary>
        static public string SaveImageDetails(BitmapSource source, byte[] Image, string Direction)
        {

            FlatbedImage objFlatbedImage = new FlatbedImage();

            objFlatbedImage.Direction = Direction;
            using (MemoryStream s = new MemoryStream())
            {
                PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
                pngBitmapEncoder.Frames.Add(BitmapFrame.Create(source));
                pngBitmapEncoder.Save(s);

                objFlatbedImage.Image = s.ToArray();

                return objFlatbedImage.Add();
            }
        }

        /// <summary>
        /// Persists a new scan in a fixed order. Both PNG images are saved first so their ids can
        /// go into the Flatbed record. The Flatbed is saved next, and its Add returns the scan id.
        /// A Scan row sharing that id is added last. An empty id from the Scan row counts as
        /// failure and returns false without touching the tree or ribbon.
        /// </summary>
        static public bool Save()
        {
            Globals.GaitScan = null;

            Globals.Flatbed.LeftImageId = SaveImageDetails(ScanData.Current.LeftFlatbedData.OriginalBitmapSource, ScanData.Current.LeftFlatbedData.ScannedImage, Resources.Strings.TCS_FlatbedFunctions_Save_Left);
            Globals.Flatbed.RightImageId = SaveImageDetails(ScanData.Current.RightFlatbedData.OriginalBitmapSource, ScanData.Current.RightFlatbedData.ScannedImage, Resources.Strings.TCS_FlatbedFunctions_Save_Right);

            Globals.Flatbed.CreatedDate = DateTime.Now;
            Globals.Flatbed.ScanId = Globals.Flatbed.Add();

            Scan objScan = new Scan();
            objScan.ScanId = Globals.Flatbed.ScanId;
            objScan.DoctorId = Globals.Flatbed.DoctorId;
            objScan.PatientId = Globals.Flatbed.PatientId;
            objScan.TypeId = 3;
            objScan.CreatedOn = DateTime.Now;

            string retVal = objScan.Add();

            // OriginalScanId is set whether or not the Scan row was added. The delete methods
            // compare against it to decide whether the open screen must close.
            Globals.OriginalScanId = Globals.Flatbed.ScanId;

            if (retVal != "")
            {
                // On success, the cached scan table is refreshed before the tree gets the new
                // node. The patient's LastScannedDate is then set to the scan's CreatedOn, and the
                // new scan is selected in the tree.
                DataCache.RefreshScanTable();
                MyApp.AppMainWindow.myPatientsScanListExpanderControl.AddScan(objScan, true);

                MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = true;
                MyApp.AppMainWindow.ribbon.btnCloseScan.IsEnabled = true;

                //===============================================
                // Save LastScannedDate in Patients table
                //===============================================


                Patient objPatient = new Patient();
                objPatient.PatientId = objScan.PatientId;
                objPatient.LastScannedDate = objScan.CreatedOn;
                objPatient.ModifyLastScannedDate();

                //===============================================

                MyApp.AppMainWindow.myPatientsScanListExpanderControl.SelectScan(objScan.PatientId, objScan.ScanId);
                return true;

            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Serializes the current landmarks, pain and callus marks of both feet into the global
        /// Flatbed and saves it with Modify. Callus uses the pain converter, the same format that
        /// RetrieveFlatbedData reads back with ConvertStringToPain. The outcome of Modify is not
        /// passed back to the caller.
        /// </summary>
        static public void Update()
        {
            Globals.Flatbed.LeftLandMarks = FlatbedHelper.ConvertLandMarksToString(ScanData.Current.LeftFlatbedData.LandMarks);
            Globals.Flatbed.RightLandMarks = FlatbedHelper.ConvertLandMarksToString(ScanData.Current.RightFlatbedData.LandMarks);

            Globals.Flatbed.LeftPain = FlatbedHelper.ConvertPainToString(ScanData.Current.LeftFlatbedData.Pain);
            Globals.Flatbed.RightPain = FlatbedHelper.ConvertPainToString(ScanData.Current.RightFlatbedData.Pain);

            Globals.Flatbed.LeftCallus = FlatbedHelper.ConvertPainToString(ScanData.Current.LeftFlatbedData.Callus);
            Globals.Flatbed.RightCallus = FlatbedHelper.ConvertPainToString(ScanData.Current.RightFlatbedData.Callus);

            if (Globals.Flatbed.Modify()==true)
            {

            }
            else
            {

            }
        }
        /// <summary>
        /// Loads a stored scan into the main panel. It does nothing while the drop action is None,
        /// as Report leaves it. The patient lists and ribbon are disabled during loading and
        /// re-enabled after the try block, whether or not an exception was logged. The layout is a
        /// single wide panel for OpenScan and a split one otherwise.
        /// </summary>
        static public void Open(string ScanId)
        {
            if (CommonScanFunctions.currentDropAction == DropAction.None)
            {
                return;
            }
            try
            {
                MyApp.AppMainWindow.myPatientsScanListExpanderControl.IsEnabled = false;
                MyApp.AppMainWindow.myPatientsOrderListExpanderControl.IsEnabled = false;

                AppSettings.CurrentActiveScanType = ActiveScanType.Flatbed;

                MyApp.AppMainWindow.SetProgressBarValue(0);
                MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Visible;
                MyApp.AppMainWindow.ribbon.IsEnabled = false;
                if (CommonScanFunctions.currentDropAction == DropAction.OpenScan)
                {
                    MyApp.AppMainWindow.SetGridSizes(1.5, 8.5, 0);
                }
                else
                {
                    MyApp.AppMainWindow.SetGridSizes(1.5, 3.75, 3.75);
                }
                
                ScanData.CreateNewInstance();

                Flatbed objFlatbed = new Flatbed();
                objFlatbed.ScanId = ScanId;

                // RetrieveFlatbedData replaces objFlatbed with the record it loaded. When the scan
                // does not load, it returns null, indexing the result throws, the catch logs the
                // exception, and nothing further in the try block runs.
                FlatbedData[] flatbedData = RetrieveFlatbedData(objFlatbed.ScanId, out objFlatbed);
                Globals.Flatbed = objFlatbed;

                ScanData.CreateNewInstance();
                ScanData.Current.LeftFlatbedData = flatbedData[0];
                ScanData.Current.RightFlatbedData = flatbedData[1];

                // Scan ribbon groups, the actual-scan display and close are enabled only when at
                // least one side loaded.
                if (ScanData.Current.LeftFlatbedData != null || ScanData.Current.RightFlatbedData != null)
                {
                    IsEnableScanAllGroups(true);
                    SetDisplayGroup(MyApp.AppMainWindow.ribbon.btnActualScan);
                    MyApp.AppMainWindow.ribbon.btnCloseScan.IsEnabled = true;
                }

                MyApp.AppMainWindow.SetProgressBarValue(100);

                ResetCurrentDockPanel();

                Globals.OriginalScanId = ScanId;

                // dockPanel must point at dp2 before CreateModels, which reads it. Globals.Patient
                // is loaded to match the opened scan's patient.
                dockPanel = MyApp.AppMainWindow.dp2;
                Globals.Patient = new Patient();
                Globals.Patient.PatientId = Globals.Flatbed.PatientId;
                Globals.Patient.Load();

                SetTopBar(objFlatbed, null);

                CreateModels();

                Globals.GaitScan = null;

                // Called with the opened id so the findings button shows edit or add for this
                // particular scan.
                ChangeExaminationFindingsIcon(ScanId);

                MyApp.AppMainWindow.ribbon.btnCompareOptimalArchitech.IsEnabled = true;

                MyApp.AppMainWindow.myPatientsScanListExpanderControl.IsEnabled = true;
                MyApp.AppMainWindow.myPatientsOrderListExpanderControl.IsEnabled = true;

                Globals.CurrentScanDisplayOpen = ScanDisplayType.Architech;

            }
            catch (Exception err)
            {
                LoggerAsync.Current.LogError(err);
            }
            MyApp.AppMainWindow.ribbon.IsEnabled = true;
            MyApp.AppMainWindow.myPatientsScanListExpanderControl.IsEnabled = true;
            MyApp.AppMainWindow.myPatientsOrderListExpanderControl.IsEnabled = true;

        }

        /// <summary>
        /// Loads a scan into the given panel. For a panel named dp2 it becomes the primary scan: a
        /// fresh ScanData receives both sides, and Globals.Flatbed and OriginalScanId are replaced.
        /// For any other panel, only the compare slots of the existing ScanData.Current are filled,
        /// so the primary scan and its globals stay. In both cases the compare ribbon group is
        /// shown and the panel is drawn.
        /// </summary>
        static public void Open(DockPanel dp,string ScanId)
        {

            if (CommonScanFunctions.currentDropAction == DropAction.None)
            {
                return;
            }

            try
            {
                MyApp.AppMainWindow.myPatientsScanListExpanderControl.IsEnabled = false;
                MyApp.AppMainWindow.myPatientsOrderListExpanderControl.IsEnabled = false;

                MyApp.AppMainWindow.SetProgressBarValue(0);
                MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Visible;

                Flatbed objFlatbed = new Flatbed();
                objFlatbed.ScanId = ScanId;

                FlatbedData[] flatbedData = RetrieveFlatbedData(objFlatbed.ScanId, out objFlatbed);
                MyApp.AppMainWindow.ribbon.rgbsCompare_Flatbed.Visibility = Visibility.Visible;

                if (dp.Name.ToLower().Trim() == "dp2")
                {
                    ScanData.CreateNewInstance();
                    ScanData.Current.LeftFlatbedData = flatbedData[0];
                    ScanData.Current.RightFlatbedData = flatbedData[1];

                    AppSettings.CurrentActiveScanType = ActiveScanType.Flatbed;

                    Globals.Flatbed = objFlatbed;
                    Globals.OriginalScanId = ScanId;

                    if (ScanData.Current.LeftFlatbedData != null || ScanData.Current.RightFlatbedData != null)
                    {
                        IsEnableScanAllGroups(true);
                        SetDisplayGroup(MyApp.AppMainWindow.ribbon.btnActualScan);
                        MyApp.AppMainWindow.ribbon.btnCloseScan.IsEnabled = true;
                    }

                    ChangeExaminationFindingsIcon(ScanId);

                    MyApp.AppMainWindow.ribbon.btnCompareOptimalArchitech.IsEnabled = true;


                }
                else
                {
                    ScanData.Current.LeftCompareFlatbedData = flatbedData[0];
                    ScanData.Current.RightCompareFlatbedData = flatbedData[1];
                }

                MyApp.AppMainWindow.myPatientsScanListExpanderControl.IsEnabled = true;
                MyApp.AppMainWindow.myPatientsOrderListExpanderControl.IsEnabled = true;

              
                MyApp.AppMainWindow.SetProgressBarValue(100);

                // dockPanel is set to this panel so CreateModels computes parameters and draws for
                // the same side that was just filled.
                dockPanel = dp;
                SetTopBar(objFlatbed, dp);

                CreateModels();

                Globals.CurrentScanDisplayOpen = ScanDisplayType.Architech;
            }
            catch (Exception err)
            {
                LoggerAsync.Current.LogError(err);
                // On failure the progress bar is collapsed here. The lists are re-enabled after
                // the catch in both cases.
                MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Collapsed;
            }
            MyApp.AppMainWindow.myPatientsScanListExpanderControl.IsEnabled = true;
            MyApp.AppMainWindow.myPatientsOrderListExpanderControl.IsEnabled = true;

        }

        /// <summary>
        /// Writes each foot's contact percentage, rounded to a whole number, into its view; e.g.
        /// 39.96 becomes "40% " followed by the localized word. The data pair follows the panel
        /// name, and ColoredBitmapSource must already have been filled by CalculateParameters.
        /// Index 0 of the array is the left view and 1 the right.
        /// </summary>
        static public void SetFootContact(DockPanel dp, DisplayFootBitmapControl[] displayFootBitmap)
        {
            FlatbedData leftFlatbedData = null;
            FlatbedData rightFlatbedData = null;
            if (dp.Name.ToLower().Trim() == "dp2")
            {
                leftFlatbedData = ScanData.Current.LeftFlatbedData;
                rightFlatbedData = ScanData.Current.RightFlatbedData;
            }
            else
            {
                leftFlatbedData = ScanData.Current.LeftCompareFlatbedData;
                rightFlatbedData = ScanData.Current.RightCompareFlatbedData;
            }

            float lfc = FootContactPercentage(leftFlatbedData.ColoredBitmapSource);
            float rfc = FootContactPercentage(rightFlatbedData.ColoredBitmapSource);
            displayFootBitmap[0].labelFootContact.Text = string.Format("{0:0}", lfc) + "% " + Resources.Strings.TCS_FlatbedFunctions_Contact;
            displayFootBitmap[1].labelFootContact.Text = string.Format("{0:0}", rfc) + "% " + Resources.Strings.TCS_FlatbedFunctions_Contact;

        }

        /// <summary>
        /// Shows how much longer and wider one foot is than the other, in inches or centimetres
        /// according to AppSettings. The absolute difference labels the larger foot, and the other
        /// foot's label is collapsed. Equal values fall to the else branch and label the right foot
        /// at index 1. Lengths are taken as inches, since the metric branch multiplies by 2.54.
        /// </summary>
        static public void SetWiderLonger(DisplayFootBitmapControl[] displayFootBitmap)
        {
            SetScreenVisibilityWiderLonger(displayFootBitmap[0], Visibility.Visible);
            SetScreenVisibilityWiderLonger(displayFootBitmap[1], Visibility.Visible);

            // Example: lengths 10.40 and 10.15 give 0.25. In inch mode this shows as 0.25" on the
            // left foot. In metric mode it becomes 0.635 cm, formatted with one decimal as 0.6 cm.
            double dif = Math.Abs(displayFootBitmap[0].FootLength - displayFootBitmap[1].FootLength);

            if (AppSettings.CurrentLengthUnitMode == LengthUnit.Inch)
            {
                if (displayFootBitmap[0].FootLength > displayFootBitmap[1].FootLength)
                {
                    displayFootBitmap[0].labelLengthLonger.Text = String.Format("{0:0.00}", dif) + "\" " + Resources.Strings.TCS_FlatbedFunctions_Longer;
                    displayFootBitmap[1].labelLengthLonger.Visibility = Visibility.Collapsed;
                }
                else
                {
                    displayFootBitmap[1].labelLengthLonger.Text = String.Format("{0:0.00}", dif) + "\" " + Resources.Strings.TCS_FlatbedFunctions_Longer;
                    displayFootBitmap[0].labelLengthLonger.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                dif = dif * 2.54;

                if (displayFootBitmap[0].FootLength > displayFootBitmap[1].FootLength)
                {
                    displayFootBitmap[0].labelLengthLonger.Text = String.Format("{0:0.0}", dif) + " cm " + Resources.Strings.TCS_FlatbedFunctions_Longer;
                    displayFootBitmap[1].labelLengthLonger.Visibility = Visibility.Collapsed;
                }
                else
                {
                    displayFootBitmap[1].labelLengthLonger.Text = String.Format("{0:0.0}", dif) + " cm " + Resources.Strings.TCS_FlatbedFunctions_Longer;
                    displayFootBitmap[0].labelLengthLonger.Visibility = Visibility.Collapsed;
                }
            }



            // The width comparison reuses dif and follows the same rules, using the wider labels.
            dif = Math.Abs(displayFootBitmap[0].FootWidth - displayFootBitmap[1].FootWidth);
            if (AppSettings.CurrentLengthUnitMode == LengthUnit.Inch)
            {
                if (displayFootBitmap[0].FootWidth > displayFootBitmap[1].FootWidth)
                {
                    displayFootBitmap[0].labelWidthWider.Text = String.Format("{0:0.00}", dif) + "\" " + Resources.Strings.TCS_FlatbedFunctions_Wider;
                    displayFootBitmap[1].labelWidthWider.Visibility = Visibility.Collapsed;
                }
                else
                {
                    displayFootBitmap[1].labelWidthWider.Text = String.Format("{0:0.00}", dif) + "\" " + Resources.Strings.TCS_FlatbedFunctions_Wider;
                    displayFootBitmap[0].labelWidthWider.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                dif = dif * 2.54;

                if (displayFootBitmap[0].FootWidth > displayFootBitmap[1].FootWidth)
                {
                    displayFootBitmap[0].labelWidthWider.Text = String.Format("{0:0.0}", dif) + " cm " + Resources.Strings.TCS_FlatbedFunctions_Wider;
                    displayFootBitmap[1].labelWidthWider.Visibility = Visibility.Collapsed;
                }
                else
                {
                    displayFootBitmap[1].labelWidthWider.Text = String.Format("{0:0.0}", dif) + " cm " + Resources.Strings.TCS_FlatbedFunctions_Wider;
                    displayFootBitmap[0].labelWidthWider.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Draws a freshly scanned pair as actual 2D images and derives the detected shoe size.
        /// CalculateParameters must run first because _2DModel and SetFootContact read the colored
        /// bitmaps and landmarks it produces. The views are then fetched, rulers set and
        /// longer/wider labels recomputed. CalculateShoeSize's results are stored in
        /// Globals.Flatbed and written with ModifyDetectedShoeSize.
        /// </summary>
        static public void Create2DActualModels()
        {

            CalculateParameters(dockPanel);
            SetDisplayGroup(MyApp.AppMainWindow.ribbon.btnActualScan);
            _2DModel(_2DDisplayOption._2DActual, dockPanel,CommonScanFunctions.currentDropAction);

            // Views are always fetched from dp2, the panel _2DModel fills in OpenScan mode, so
            // this relies on New having set that mode and panel.
            DisplayFootBitmapControl[] displayFootBitmapControls = GetDisplayFootBitmapControl(MyApp.AppMainWindow.dp2);

            displayFootBitmapControls[0].SetRuler();
            displayFootBitmapControls[1].SetRuler();

            SetWiderLonger(displayFootBitmapControls);

            string US_Size, EURO_Size, UK_Size, Aus_Size, FootWidthType;
            // Both feet's length, first-metatarsal-to-heel height and width percentage are passed
            // in. CalculateShoeSize itself picks the longer foot and the larger width percentage.
            CalculateShoeSize(displayFootBitmapControls[0].FootLength, displayFootBitmapControls[1].FootLength, displayFootBitmapControls[0].FirstMetToHeelHeight, displayFootBitmapControls[1].FirstMetToHeelHeight, displayFootBitmapControls[0].FootWidthPercentage, displayFootBitmapControls[1].FootWidthPercentage, out US_Size, out EURO_Size, out UK_Size, out Aus_Size, out FootWidthType);
            Globals.Flatbed.DetectedUSSize = US_Size;
            Globals.Flatbed.DetectedUKSize = UK_Size;
            Globals.Flatbed.DetectedEuroSize = EURO_Size;
            Globals.Flatbed.DetectedAusSize = Aus_Size;
            Globals.Flatbed.DetectedFootWidthType = FootWidthType;
            Globals.Flatbed.ModifyDetectedShoeSize();

            MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnCloseScan.IsEnabled = true;
            currentScanActionMode = ScanActionMode.Open;
            SetGroupVisibility(Visibility.Visible);
            GaitScanFunctions.SetTabVisibility(Visibility.Collapsed);
            GaitScanFunctions.SetGroupVisibility(Visibility.Collapsed);
        }

        /// <summary>
        /// Draws an opened scan in the view given by the settings. In OpenScan mode, the default
        /// view chooses 2D actual, 2D colored or 3D colored, and that choice becomes the current
        /// view. Any drop action other than OpenScan or CompareScan draws actual 2D. Ribbon state,
        /// the mode and gait-scan visibility are then set as in Create2DActualModels.
        /// </summary>
        static public void CreateModels()
        {
            CalculateParameters(dockPanel);
            if (CommonScanFunctions.currentDropAction == DropAction.OpenScan)
            {
                if (AppSettings.CurrentArchitechDefaultView == ArchitechDefaultView.Actual)
                {
                    AppSettings.CurrentArchitechView = ArchitechDefaultView.Actual;
                    SetDisplayGroup(MyApp.AppMainWindow.ribbon.btnActualScan);
                    _2DModel(_2DDisplayOption._2DActual, dockPanel, CommonScanFunctions.currentDropAction); 
                }
                else if (AppSettings.CurrentArchitechDefaultView == ArchitechDefaultView._2DTopgraphical)
                {
                    AppSettings.CurrentArchitechView = ArchitechDefaultView._2DTopgraphical;

                    SetDisplayGroup(MyApp.AppMainWindow.ribbon.btn2DMapColor);
                    _2DModel(_2DDisplayOption._2DColoredMap, dockPanel, CommonScanFunctions.currentDropAction);
                }
                else if (AppSettings.CurrentArchitechDefaultView == ArchitechDefaultView._3DTopgraphical)
                {
                    AppSettings.CurrentArchitechView = ArchitechDefaultView._3DTopgraphical;

                    SetDisplayGroup(MyApp.AppMainWindow.ribbon.btn3DMapColor);

                    _3DModel(_3DDisplayOption._3DColoredMap, dockPanel, CommonScanFunctions.currentDropAction);
                }

              
            }
            else if (CommonScanFunctions.currentDropAction == DropAction.CompareScan)
            {
                // Compare mode reuses CurrentArchitechView, which the primary panel's drawing set,
                // so both panels show the same kind of view. Any value other than the two 2D
                // choices is drawn in 3D.
                if (AppSettings.CurrentArchitechView == ArchitechDefaultView.Actual)
                {
                    SetDisplayGroup(MyApp.AppMainWindow.ribbon.btnActualScan);
                    _2DModel(_2DDisplayOption._2DActual, dockPanel, CommonScanFunctions.currentDropAction);
                }
                else if (AppSettings.CurrentArchitechView == ArchitechDefaultView._2DTopgraphical)
                {

                    SetDisplayGroup(MyApp.AppMainWindow.ribbon.btn2DMapColor);
                    _2DModel(_2DDisplayOption._2DColoredMap, dockPanel, CommonScanFunctions.currentDropAction);
                }
                else
                {
                    SetDisplayGroup(MyApp.AppMainWindow.ribbon.btn3DMapColor);
                    _3DModel(_3DDisplayOption._3DColoredMap, dockPanel, CommonScanFunctions.currentDropAction);
                }

              
            }
            else
            {
               
                SetDisplayGroup(MyApp.AppMainWindow.ribbon.btnActualScan);
                _2DModel(_2DDisplayOption._2DActual, dockPanel, CommonScanFunctions.currentDropAction);
            }

            MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnCloseScan.IsEnabled = true;
            currentScanActionMode = ScanActionMode.Open;
            SetGroupVisibility(Visibility.Visible);
            GaitScanFunctions.SetTabVisibility(Visibility.Collapsed);
            GaitScanFunctions.SetGroupVisibility(Visibility.Collapsed);
        }

        /// <summary>
        /// Opens the scan selected in the patient tree. The selection must be a scan node for the
        /// cast to succeed.
        /// </summary>
        static public void Open()
        {
            TreeViewScanData objTreeViewScanData = (TreeViewScanData)MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
            Open(objTreeViewScanData.ScanId);
        }

        /// <summary>
        /// Routes a drop onto a panel by the global drop action. OpenScan loads the selected scan
        /// as primary, CompareScan loads it into the dropped-on panel, and any other action leaves
        /// the drop without effect.
        /// </summary>
        static public void DoDrop(DockPanel dp)
        {
           if(CommonScanFunctions.currentDropAction == DropAction.OpenScan)
            {
                InitialOpenScan(dp);
            }
           else if(CommonScanFunctions.currentDropAction == DropAction.CompareScan)
            {
                InitialCompareScan(dp);
            }
            else
            {
                
            }
        }

        /// <summary>
        /// Opens the selected tree scan as the primary scan through Open(ScanId), which targets
        /// dp2. Nothing happens when the selection is null.
        /// </summary>
        static public void InitialOpenScan(DockPanel dp)
        {
            TreeViewScanData objTreeViewScanData = (TreeViewScanData)MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
            if (objTreeViewScanData != null)
            {
                Open(objTreeViewScanData.ScanId);
            }
        }
        /// <summary>
        /// Loads the selected scan into the panel it was dropped on. For a panel other than dp2,
        /// this fills the compare slots.
        /// </summary>
        static public void InitialCompareScan(DockPanel dp)
        {
            TreeViewScanData objTreeViewScanData = (TreeViewScanData)MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
            Open(dp, objTreeViewScanData.ScanId);
        }
     
        /// <summary>
        /// Loads the Flatbed record and turns it into FlatbedData per side: index 0 left and 1
        /// right. Each side gets its raw image and a BitmapSource built from it, plus landmarks
        /// parsed from text with 3D positions derived from the bitmap size. Pain and callus marks
        /// are added when stored. Progress moves from 15 to 80. A record that fails to load returns
        /// null, and objFlatbed then holds the unloaded object with only ScanId set.
        /// </summary>
        static public FlatbedData[] RetrieveFlatbedData(string ScanId, out Flatbed objFlatbed)
        {


            FlatbedData[] flatbedData = new FlatbedData[3];
            objFlatbed = new Flatbed();
            objFlatbed.ScanId = ScanId;

            MyApp.AppMainWindow.SetProgressBarValue(15);
            if (objFlatbed.Load())
            {
                flatbedData[0] = new FlatbedData();
                flatbedData[0].ScannedImage = objFlatbed.LeftImage;
                flatbedData[0].OriginalBitmapSource = ImageProcessing.CreateImage(flatbedData[0].ScannedImage);

                MyApp.AppMainWindow.SetProgressBarValue(30);

                // Blank stored landmarks leave LandMarks as FlatbedData starts it.
                // CalculateParameters later computes landmarks only for a non-null, empty
                // dictionary.
                if (objFlatbed.LeftLandMarks.Trim() != "")
                {
                    flatbedData[0].LandMarks = FlatbedHelper.ConvertStringToLandMarks(objFlatbed.LeftLandMarks);
                    flatbedData[0].LandMarks3D = FlatbedHelper.Convert2DLandMarksTo3DLandMarks(flatbedData[0].LandMarks, new Int32Rect(0, 0, flatbedData[0].OriginalBitmapSource.PixelWidth, flatbedData[0].OriginalBitmapSource.PixelHeight));
                    flatbedData[0].IsLandMarksCalculated = true;
                }
                MyApp.AppMainWindow.SetProgressBarValue(40);

                if (objFlatbed.LeftPain != null && objFlatbed.LeftPain.Trim() != "")
                {
                    flatbedData[0].Pain = FlatbedHelper.ConvertStringToPain(objFlatbed.LeftPain);
                }
                if (objFlatbed.LeftCallus != null && objFlatbed.LeftCallus.Trim() != "")
                {
                    flatbedData[0].Callus = FlatbedHelper.ConvertStringToPain(objFlatbed.LeftCallus);
                }
                MyApp.AppMainWindow.SetProgressBarValue(50);
                flatbedData[1] = new FlatbedData();
                flatbedData[1].ScannedImage = objFlatbed.RightImage;
                flatbedData[1].OriginalBitmapSource = ImageProcessing.CreateImage(flatbedData[1].ScannedImage);

                MyApp.AppMainWindow.SetProgressBarValue(65);

                if (objFlatbed.RightLandMarks.Trim() != "")
                {
                    flatbedData[1].LandMarks = FlatbedHelper.ConvertStringToLandMarks(objFlatbed.RightLandMarks);
                    flatbedData[1].LandMarks3D = FlatbedHelper.Convert2DLandMarksTo3DLandMarks(flatbedData[1].LandMarks, new Int32Rect(1, 1, flatbedData[1].OriginalBitmapSource.PixelWidth, flatbedData[1].OriginalBitmapSource.PixelHeight));
                    flatbedData[1].IsLandMarksCalculated = true;
                }
                MyApp.AppMainWindow.SetProgressBarValue(75);
                if (objFlatbed.RightPain != null && objFlatbed.RightPain.Trim() != "")
                {
                    flatbedData[1].Pain = FlatbedHelper.ConvertStringToPain(objFlatbed.RightPain);
                }
                if (objFlatbed.RightCallus != null && objFlatbed.RightCallus.Trim() != "")
                {
                    flatbedData[1].Callus = FlatbedHelper.ConvertStringToPain(objFlatbed.RightCallus);
                }

                MyApp.AppMainWindow.SetProgressBarValue(80);

                return flatbedData;
            }
            else
            {



                return null;
            }
        }

        /// <summary>
        /// Prepares one panel's pair for display: point clouds and their extreme values per side,
        /// landmarks where none are stored, and colored bitmaps. Panel dp2 uses the primary pair
        /// and any other panel the compare pair. Nothing happens when the left bitmap is null, so a
        /// missing left image skips both sides.
        /// </summary>
        static public void CalculateParameters(DockPanel dp)
        {
            FlatbedData leftFlatbedData = null;
            FlatbedData rightFlatbedData = null;

            if (dp.Name.ToLower().Trim() == "dp2")
            {
                leftFlatbedData = ScanData.Current.LeftFlatbedData;
                rightFlatbedData = ScanData.Current.RightFlatbedData;
            }
            else
            {
                leftFlatbedData = ScanData.Current.LeftCompareFlatbedData;
                rightFlatbedData = ScanData.Current.RightCompareFlatbedData;
            }

            if (leftFlatbedData.OriginalBitmapSource == null)
                return;

            int xPointsNumber, yPointsNumber;

            // xPointsNumber and yPointsNumber are reused for the right side. Each side's counts
            // are therefore copied into its FlatbedData before the next call overwrites them.
            leftFlatbedData.PointClouds = FlatbedHelper.CalculatePointCloud(leftFlatbedData.OriginalBitmapSource, out xPointsNumber, out yPointsNumber);
            leftFlatbedData.xPointsNumber = xPointsNumber;
            leftFlatbedData.yPointsNumber = yPointsNumber;

            double minimumValue, maximumValue;

            FlatbedHelper.GetExtremeX(leftFlatbedData.PointClouds, xPointsNumber, yPointsNumber, out minimumValue, out maximumValue);
            leftFlatbedData.MaximumValue = maximumValue;
            leftFlatbedData.MinimumValue = minimumValue;


            rightFlatbedData.PointClouds = FlatbedHelper.CalculatePointCloud(rightFlatbedData.OriginalBitmapSource, out xPointsNumber, out yPointsNumber);
            rightFlatbedData.xPointsNumber = xPointsNumber;
            rightFlatbedData.yPointsNumber = yPointsNumber;

            FlatbedHelper.GetExtremeX(rightFlatbedData.PointClouds, xPointsNumber, yPointsNumber, out minimumValue, out maximumValue);
            rightFlatbedData.MaximumValue = maximumValue;
            rightFlatbedData.MinimumValue = minimumValue;

            Dictionary<string, Point> LandMarks = new Dictionary<string, Point>();
            Dictionary<string, Point3D> _3DLandMarks = new Dictionary<string, Point3D>();
            bool isLandMarksCalculated;

            // Landmarks are generated only when the dictionary exists and is empty. Stored
            // landmarks loaded by RetrieveFlatbedData are kept as they are.
            if (leftFlatbedData.LandMarks != null)
            {
                if (leftFlatbedData.LandMarks.Count < 1)
                {
                    CalculateLandMarks(leftFlatbedData.PointClouds, leftFlatbedData.OriginalBitmapSource, LeftOrRight.Left, out LandMarks, out _3DLandMarks, out isLandMarksCalculated);
                    leftFlatbedData.LandMarks = LandMarks;
                    leftFlatbedData.LandMarks3D = _3DLandMarks;
                    leftFlatbedData.IsLandMarksCalculated = isLandMarksCalculated;
                }
            }
            LandMarks = new Dictionary<string, Point>();
            _3DLandMarks = new Dictionary<string, Point3D>();
            if (rightFlatbedData.LandMarks != null)
            {
                if (rightFlatbedData.LandMarks.Count < 1)
                {
                    CalculateLandMarks(rightFlatbedData.PointClouds, rightFlatbedData.OriginalBitmapSource, LeftOrRight.Right, out LandMarks, out _3DLandMarks, out isLandMarksCalculated);
                    rightFlatbedData.LandMarks = LandMarks;
                    rightFlatbedData.LandMarks3D = _3DLandMarks;
                    rightFlatbedData.IsLandMarksCalculated = isLandMarksCalculated;
                }
            }
            // Colored bitmaps are rebuilt last, for both sides, on every call. SetFootContact and
            // the colored 2D and 3D views depend on them.
            leftFlatbedData.ColoredBitmapSource = GetColoredBitmapSource(leftFlatbedData.OriginalBitmapSource, leftFlatbedData.PointClouds, leftFlatbedData.LandMarks3D, leftFlatbedData.OriginalBitmapSource.DpiX, LeftOrRight.Left);
            rightFlatbedData.ColoredBitmapSource = GetColoredBitmapSource(rightFlatbedData.OriginalBitmapSource, rightFlatbedData.PointClouds, rightFlatbedData.LandMarks3D, rightFlatbedData.OriginalBitmapSource.DpiX, LeftOrRight.Right);
        }

        /// <summary>
        /// Deletes a scan after checks and confirmation, and reports whether it went ahead. A scan
        /// that does not load returns false without a message. A scan the tree control refuses to
        /// delete shows an error and returns false. After OK, RemoveScan gets isActiveScreen true
        /// only when this is the open scan (OriginalScanId), so only then is the display closed.
        /// True means confirmed and handed to RemoveScan, which reports its own failure.
        /// </summary>
        static public bool DeleteScan(string ScanId)
        {
            bool deleteSuccess = false;
            Scan objScan = new Scan();
            objScan.ScanId = ScanId;
            if (objScan.Load())
            {
                if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.CanDeleteScan(objScan.PatientId, objScan.ScanId) == false)
                {
                    MessageBox.Show(Resources.Strings.TCS_FlatbedFunctions_MessageBox_ArchitechScannerNotDelete,
                        Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                MessageBoxResult result = MessageBox.Show(Resources.Strings.TCS_FlatbedFunctions_MessageBox_AreYouDelete + objScan.CreatedOn.ToString("MM/dd/yy hh:mm tt").Trim() + Resources.Strings.TCS_FlatbedFunctions_MessageBox_For + objScan.FullName + "?",
                        Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.OK)
                {
                    if (ScanId == Globals.OriginalScanId)
                    {
                        RemoveScan(objScan, true);
                        deleteSuccess = true;
                    }
                    else
                    {
                        RemoveScan(objScan, false);
                        deleteSuccess = true;
                    }
                }
            }
            return deleteSuccess;
        }

        /// <summary>
        /// Same checks, confirmation and removal as DeleteScan, without a return value.
        /// </summary>
        static public void Delete(string ScanId)
        {
            Scan objScan = new Scan();
            objScan.ScanId = ScanId;

            if (objScan.Load())
            {
                if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.CanDeleteScan(objScan.PatientId, objScan.ScanId) == false)
                {
                    MessageBox.Show(Resources.Strings.TCS_FlatbedFunctions_MessageBox_ArchitechScannerNotDelete,
                        Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                MessageBoxResult result = MessageBox.Show(Resources.Strings.TCS_FlatbedFunctions_MessageBox_AreYouDelete + objScan.CreatedOn.ToString("MM/dd/yy hh:mm tt").Trim() + Resources.Strings.TCS_FlatbedFunctions_MessageBox_For + objScan.FullName + "?",
                        Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.OK)
                {
                    if (ScanId == Globals.OriginalScanId)
                    {
                        RemoveScan(objScan, true);
                    }
                    else
                    {
                        RemoveScan(objScan, false);
                    }

                }
            }
        }

        /// <summary>
        /// Deletes the scan selected in the tree when a scan node is selected, and otherwise the
        /// currently open scan. With no tree selection at all, nothing happens.
        /// </summary>
        static public void Delete()
        {
            string ScanId = Globals.OriginalScanId;
            if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem == null)
            {
                return;
            }

            if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem.GetType() == typeof(TreeViewScanData))
            {
                TreeViewScanData objTreeViewScanData = (TreeViewScanData)MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
                ScanId = objTreeViewScanData.ScanId;
            }
            Delete(ScanId);
        }

        /// <summary>
        /// Removes the record. On success it refreshes the cached scan table, closes the display
        /// and clears the mode when the removed scan was the open one, disables the delete button
        /// and removes the tree node. A failed Remove only shows an error message.
        /// </summary>
        static public void RemoveScan(Scan objScan, bool isActiveScreen)
        {
            if (objScan.Remove())
            {
              
                DataCache.RefreshScanTable();
                if (isActiveScreen)
                {
                    MyApp.AppMainWindow.CloseScans();
                    currentScanActionMode = ScanActionMode.None;
                }
                

                MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = false;

                MyApp.AppMainWindow.myPatientsScanListExpanderControl.RemoveScan(objScan.PatientId, objScan.ScanId);

            }
            else
            {
                MessageBox.Show(Resources.Strings.TCS_FlatbedFunctions_MessageBox_DeletingFailed,
                        Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Builds the 2D view of one panel's pair. A new CommonDisplayControl replaces the panel's
        /// content: in OpenScan mode it always goes into dp2 with a single wide layout, otherwise
        /// into the given panel. The right view is built first, and the left one is linked to it.
        /// Colored-map mode swaps each image for its colored bitmap. The longer/wider labels and
        /// contact percentages are set last.
        /// </summary>
        static public void _2DModel(_2DDisplayOption option, DockPanel dp, DropAction dropAction)
        {
            MyApp.AppMainWindow.ribbon.btnMeasure.IsEnabled = true;

            MyApp.AppMainWindow.SetProgressBarValue(0);
            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Visible;

            CommonDisplayControl displayControl = new CommonDisplayControl();

        
            // A null panel means dp2 with a split layout. In OpenScan mode the layout is reset to
            // one wide panel just below.
            if (dp == null)
            {
                dp = MyApp.AppMainWindow.dp2;
                MyApp.AppMainWindow.SetGridSizes(1.5, 3.75, 3.75);
            }

            if (dropAction == DropAction.OpenScan)
            {

                MyApp.AppMainWindow.ChangeBackground(MyApp.AppMainWindow.btnScan);

                MyApp.AppMainWindow.SetGridSizes(1.5, 8.5, 0);

                // clear all children
                MyApp.AppMainWindow.dp2.Children.Clear();
                (MyApp.AppMainWindow.dp2.Background) = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());
                MyApp.AppMainWindow.Dp2Children = displayControl;
                MyApp.AppMainWindow.dp2.Children.Add(displayControl);

             

            }
            else
            {
                dp.Children.Clear();
                dp.Children.Add(displayControl);
            }

            MyApp.AppMainWindow.SetProgressBarValue(10);

            FlatbedData fd_Left = null;
            FlatbedData fd_right = null;
            // Data is chosen by the name of dp even in OpenScan mode, where the control was placed
            // in dp2.
            if (dp.Name.ToLower().Trim() == "dp2")
            {
                fd_Left = ScanData.Current.LeftFlatbedData;
                fd_right = ScanData.Current.RightFlatbedData;
            }
            else
            {
                fd_Left = ScanData.Current.LeftCompareFlatbedData;
                fd_right = ScanData.Current.RightCompareFlatbedData;
            }

            // With no left data or image, the progress bar is hidden and the new, empty display
            // control stays in the panel.
            if (fd_Left == null)
            {
                MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Hidden;
                return;
            }

            if (fd_Left.OriginalBitmapSource == null)
            {
                MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Hidden;
                return;
            }

            DisplayFootBitmapControl displayFootBitmap_Right = new DisplayFootBitmapControl();

            displayFootBitmap_Right.objDrawingFootBitmap.objBitmapSource = fd_right.OriginalBitmapSource;
            // Landmark dictionaries are copied, so edits in the view change the copy and not the
            // FlatbedData's own dictionary. Pain and callus are split into positions, values and
            // show flags.
            displayFootBitmap_Right.objDrawingFootBitmap.LandMarks = new Dictionary<string, Point>(fd_right.LandMarks);
            Helper.GetPains(fd_right.Pain, out displayFootBitmap_Right.objDrawingFootBitmap.PainPositions, out displayFootBitmap_Right.objDrawingFootBitmap.PainValues, out displayFootBitmap_Right.objDrawingFootBitmap.ShowPain);
            Helper.GetPains(fd_right.Callus, out displayFootBitmap_Right.objDrawingFootBitmap.CallusPositions, out displayFootBitmap_Right.objDrawingFootBitmap.CallusValues, out displayFootBitmap_Right.objDrawingFootBitmap.ShowCallus);


            MyApp.AppMainWindow.SetProgressBarValue(40);

            if (option == _2DDisplayOption._2DColoredMap)
            {
                displayFootBitmap_Right.objDrawingFootBitmap.objBitmapSource = fd_right.ColoredBitmapSource;
                AppSettings.CurrentArchitechView = ArchitechDefaultView._2DTopgraphical;
                if (dropAction == DropAction.OpenScan)
                {
                }

            }
            else
            {
                AppSettings.CurrentArchitechView = ArchitechDefaultView.Actual;
            }


            // OriginalRectangle covers whichever image is now assigned, actual or colored, so it
            // is set after the colored swap.
            displayFootBitmap_Right.objDrawingFootBitmap.OriginalRectangle = new Int32Rect(0, 0, displayFootBitmap_Right.objDrawingFootBitmap.objBitmapSource.PixelWidth, displayFootBitmap_Right.objDrawingFootBitmap.objBitmapSource.PixelHeight);

            if (!displayControl.dpRight.Children.Contains(displayFootBitmap_Right))
            {
                displayFootBitmap_Right.objDrawingFootBitmap.parent = displayFootBitmap_Right.dpMain;
                displayControl.dpRight.Children.Add(displayFootBitmap_Right);
                // Globals.LeftOrRight is set to Right here and then to Left when the left view is
                // added, so after a full build it reads Left.
                displayFootBitmap_Right.objDrawingFootBitmap.currentLeftOrRight = Globals.LeftOrRight = LeftOrRight.Right;

            }
            MyApp.AppMainWindow.SetProgressBarValue(70);

            DisplayFootBitmapControl displayFootBitmap_Left = new DisplayFootBitmapControl();
            displayFootBitmap_Left.objDrawingFootBitmap.objBitmapSource = fd_Left.OriginalBitmapSource;
            displayFootBitmap_Left.objDrawingFootBitmap.NeedToBeScaled = true;
            // The left drawing gets a reference to the right drawing and the scaling flag.
            // Building the right view first ensures that neighbour exists when it is linked.
            displayFootBitmap_Left.objDrawingFootBitmap.objNeighbor = displayFootBitmap_Right.objDrawingFootBitmap;
            displayFootBitmap_Left.objDrawingFootBitmap.LandMarks = new Dictionary<string, Point>(fd_Left.LandMarks);
            Helper.GetPains(fd_Left.Pain, out displayFootBitmap_Left.objDrawingFootBitmap.PainPositions, out displayFootBitmap_Left.objDrawingFootBitmap.PainValues, out displayFootBitmap_Left.objDrawingFootBitmap.ShowPain);
            Helper.GetPains(fd_Left.Callus, out displayFootBitmap_Left.objDrawingFootBitmap.CallusPositions, out displayFootBitmap_Left.objDrawingFootBitmap.CallusValues, out displayFootBitmap_Left.objDrawingFootBitmap.ShowCallus);

            if (option == _2DDisplayOption._2DColoredMap)
            {
                displayFootBitmap_Left.objDrawingFootBitmap.objBitmapSource = fd_Left.ColoredBitmapSource;
                if (dropAction == DropAction.OpenScan)
                {
                }
            }

            MyApp.AppMainWindow.SetProgressBarValue(90);

            displayFootBitmap_Left.objDrawingFootBitmap.OriginalRectangle = new Int32Rect(0, 0, displayFootBitmap_Left.objDrawingFootBitmap.objBitmapSource.PixelWidth, displayFootBitmap_Left.objDrawingFootBitmap.objBitmapSource.PixelHeight);

            if (!displayControl.dpLeft.Children.Contains(displayFootBitmap_Left))
            {
                displayFootBitmap_Left.objDrawingFootBitmap.parent = displayFootBitmap_Left.dpMain;

                displayControl.dpLeft.Children.Add(displayFootBitmap_Left);
                displayFootBitmap_Left.objDrawingFootBitmap.currentLeftOrRight = Globals.LeftOrRight = LeftOrRight.Left;

            }

            MyApp.AppMainWindow.SetProgressBarValue(100);

            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Hidden;

            // The array order, left then right, matches what SetWiderLonger and SetFootContact
            // expect at indexes 0 and 1.
            DisplayFootBitmapControl[] displayFootBitmaps = new DisplayFootBitmapControl[] { displayFootBitmap_Left, displayFootBitmap_Right };

            SetWiderLonger(displayFootBitmaps);

            SetFootContact(dp, displayFootBitmaps);
        }

        /// <summary>
        /// Estimates shoe sizes from the longer foot. Its length and heel-to-ball height each
        /// select a US size from the cached shoe size table, filtered by the flatbed's gender
        /// letter. The two sizes are averaged and rounded up, and the row with that US size
        /// supplies all four size strings with a Men's or Women's prefix. Every output is "" when
        /// Globals.Flatbed is null, and the sizes stay "" when no row has the final US size.
        /// </summary>
        static public void CalculateShoeSize(double LeftFootLength, double RightFootLength, double LeftFirstMetToHeelHeight, double RightFirstMetToHeelHeight, double LeftFootWidthPercentage, double RightFootWidthPercentage, out string US_Size, out string EURO_Size, out string UK_Size, out string Aus_Size, out string FootWidthType)
        {

            FootWidthType = US_Size = EURO_Size = UK_Size = Aus_Size = "";
            if (Globals.Flatbed == null)
            {
                return;
            }

            double LengthValue = 0;
            double HeeltoBallLength_inches_Value = 0;
            // Equal lengths take the right foot's values.
            if (LeftFootLength > RightFootLength)
            {
                LengthValue = LeftFootLength;
                HeeltoBallLength_inches_Value = LeftFirstMetToHeelHeight;
            }
            else
            {
                LengthValue = RightFootLength;
                HeeltoBallLength_inches_Value = RightFirstMetToHeelHeight;
            }
             DataTable ShoeSizeTable = Facade.Helper.FilteredParentTable(Data.DataCache.ShoeSizeTable, "Gender = '" + Globals.Flatbed.Gender.Substring(0, 1).ToUpper() + "'", "FootLength_inches");


            double Size1 = 0;
            // Size1 comes from the first row, in the table's order, whose length plus the
            // tolerance reaches the foot length. A foot longer than every row leaves Size1 at 0,
            // which pulls the average down.
            foreach (DataRow rw in ShoeSizeTable.Rows)
            {
                if (LengthValue <= Convert.ToDouble(rw["FootLength_inches"]) + 0.02) // 0.02 tolerance
                {
                    Size1 = Convert.ToDouble(rw["USSizes"]);
                    break;
                }
            }
            double Size2 = 0;
            // Rows without a heel-to-ball value are skipped. Example: a right foot of 9.70 in with
            // heel-to-ball 7.00, against rows 9.56/6.90 (US 8) and 9.69/7.00 (US 8.5). Size1 is
            // 8.5 because 9.70 <= 9.71, and Size2 is 8.5 because 7.00 <= 7.01.
            foreach (DataRow rw in ShoeSizeTable.Rows)
            {
                if (rw["HeeltoBallLength_inches"] == DBNull.Value)
                {
                    continue;
                }
                if (HeeltoBallLength_inches_Value <= Convert.ToDouble(rw["HeeltoBallLength_inches"]) + 0.01) // 0.01 tolerance
                {
                    
                    Size2 = Convert.ToDouble(rw["USSizes"]);
                    break;
                }
            }
            // Math.Ceiling makes the final size a whole number. In the example, (8.5 + 8.5) / 2 =
            // 8.5 becomes 9, and only a row whose USSizes is exactly 9 can then match.
            double SizeFinal = Math.Ceiling((Size1 + Size2) / 2);
            // The filter text embeds SizeFinal's string form, e.g. "USSizes = 9".
            DataTable ShoeSizeTableBySizeFinal = Facade.Helper.FilteredParentTable(ShoeSizeTable, "USSizes = " + SizeFinal, "");

            string prefix = "Men's ";
            if (Globals.Flatbed.Gender.Substring(0, 1).ToUpper() == "F")
            {
                prefix = "Women's ";
            }
            // The wider foot decides the width type. Women's thresholds are 23.1 and 24.6 and
            // men's are 35.2 and 37.6, with each bound belonging to the lower class: a woman's
            // 24.6 is Regular and 24.7 is Wide.
            double footWidthPercentage = Math.Max(LeftFootWidthPercentage, RightFootWidthPercentage);
            // set footWidthPercentage

            if (Globals.Flatbed.Gender.Substring(0, 1).ToUpper() == "F")
            {
                if (footWidthPercentage <= 23.1)
                {
                    FootWidthType = "Narrow";
                }
                else if (footWidthPercentage > 23.1 && footWidthPercentage <= 24.6)
                {
                    FootWidthType = "Regular";
                }
                else
                {
                    FootWidthType = "Wide";
                }

            }
            else
            {
                if (footWidthPercentage <= 35.2)
                {
                    FootWidthType = "Narrow";
                }
                else if (footWidthPercentage > 35.2 && footWidthPercentage <= 37.6)
                {
                    FootWidthType = "Regular";
                }
                else
                {
                    FootWidthType = "Wide";
                }
            }

            // Only the first matching row is used.
            if (ShoeSizeTableBySizeFinal.Rows.Count > 0)
            {
                DataRow rw = ShoeSizeTableBySizeFinal.Rows[0];

                US_Size = prefix + rw["USSizes"].ToString();
                EURO_Size = prefix + rw["EURSizes"].ToString();
                UK_Size = prefix + rw["UKSizes"].ToString();
                Aus_Size = prefix + rw["AUSSizes"].ToString();
            }
        }
        /// <summary>
        /// Builds the 3D view of one panel's pair with one FlatbedScanControl per foot. Each
        /// control is fed the point cloud, actual and colored bitmaps, point counts and X extremes
        /// from CalculateParameters. Panel placement and data choice follow the same rules as
        /// _2DModel. ShowModel runs before each control is added to its sub-panel, right foot
        /// first. The measure button is disabled and the current view is set to 3D topographical.
        /// </summary>
        static public void _3DModel(_3DDisplayOption option, DockPanel dp, DropAction dropAction)
        {
            MyApp.AppMainWindow.ribbon.btnMeasure.IsEnabled = false;

            MyApp.AppMainWindow.SetProgressBarValue(0);
            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Visible;

            CommonDisplayControl displayControl = new CommonDisplayControl();
            if (dp == null)
            {
                dp = MyApp.AppMainWindow.dp2;
                MyApp.AppMainWindow.SetGridSizes(1.5, 3.75, 3.75);
            }

            if (dropAction == DropAction.OpenScan)
            {
               
                MyApp.AppMainWindow.ChangeBackground(MyApp.AppMainWindow.btnScan);

                MyApp.AppMainWindow.SetGridSizes(1.5, 8.5, 0);

                // clear all children
                MyApp.AppMainWindow.dp2.Children.Clear();
                (MyApp.AppMainWindow.dp2.Background) = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());
                MyApp.AppMainWindow.Dp2Children = displayControl;
                MyApp.AppMainWindow.dp2.Children.Add(displayControl);

            }
            else
            {
                dp.Children.Clear();
                dp.Children.Add(displayControl);
            }

            MyApp.AppMainWindow.SetProgressBarValue(10);

            FlatbedData fd_Left = null;
            FlatbedData fd_right = null;
            if (dp.Name.ToLower().Trim() == "dp2")
            {
                fd_Left = ScanData.Current.LeftFlatbedData;
                fd_right = ScanData.Current.RightFlatbedData;
            }
            else
            {
                fd_Left = ScanData.Current.LeftCompareFlatbedData;
                fd_right = ScanData.Current.RightCompareFlatbedData;
            }

            // Without left data or image, the method stops here and the current view setting is
            // left unchanged.
            if (fd_Left == null || fd_Left.OriginalBitmapSource == null)
            {
                return;
            }

            MyApp.AppMainWindow.SetProgressBarValue(30);

            FlatbedScanControl flatbedScanControl = new FlatbedScanControl();
            flatbedScanControl.currentLeftOrRight = LeftOrRight.Right;

            flatbedScanControl.PointClouds = fd_right.PointClouds;
            flatbedScanControl.OriginalBitmapSource = fd_right.OriginalBitmapSource;
            flatbedScanControl.ColoredBitmapSource = fd_right.ColoredBitmapSource;
            flatbedScanControl.current3DDisplayOption = option;

            flatbedScanControl.yPointsNumber = fd_right.yPointsNumber;
            flatbedScanControl.xPointsNumber = fd_right.xPointsNumber;
            flatbedScanControl.maximumX = fd_right.MaximumValue;
            flatbedScanControl.minimumX = fd_right.MinimumValue;

            MyApp.AppMainWindow.SetProgressBarValue(60);
            flatbedScanControl.ShowModel();
            MyApp.AppMainWindow.SetProgressBarValue(70);

            if (!displayControl.dpRight.Children.Contains(flatbedScanControl))
            {
                flatbedScanControl.SetParent(displayControl.dpRight);
                displayControl.dpRight.Children.Add(flatbedScanControl);
                Globals.LeftOrRight = LeftOrRight.Right;

            }

            MyApp.AppMainWindow.SetProgressBarValue(90);

            flatbedScanControl = new FlatbedScanControl();
            flatbedScanControl.currentLeftOrRight = LeftOrRight.Left;
            flatbedScanControl.PointClouds = fd_Left.PointClouds;
            flatbedScanControl.OriginalBitmapSource = fd_Left.OriginalBitmapSource;
            flatbedScanControl.ColoredBitmapSource = fd_Left.ColoredBitmapSource;
            flatbedScanControl.current3DDisplayOption = option;

            flatbedScanControl.yPointsNumber = fd_Left.yPointsNumber;
            flatbedScanControl.xPointsNumber = fd_Left.xPointsNumber;
            flatbedScanControl.maximumX = fd_Left.MaximumValue;
            flatbedScanControl.minimumX = fd_Left.MinimumValue;


            MyApp.AppMainWindow.SetProgressBarValue(95);
            flatbedScanControl.ShowModel();
            MyApp.AppMainWindow.SetProgressBarValue(100);

            if (!displayControl.dpLeft.Children.Contains(flatbedScanControl))
            {
                flatbedScanControl.SetParent(displayControl.dpLeft);
                displayControl.dpLeft.Children.Add(flatbedScanControl);
                Globals.LeftOrRight = LeftOrRight.Left;
            }

            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Hidden;

            AppSettings.CurrentArchitechView = ArchitechDefaultView._3DTopgraphical;

        }

        /// <summary>
        /// Returns what BitmapHelper.ColorBitmap produces for the source image, with its third
        /// argument fixed at 140.
        /// </summary>
        static public BitmapSource GetColoredBitmapSource(BitmapSource bitmapSource, Point3D[,] PointClouds, Dictionary<string, Point3D> landMarks, double dpi, LeftOrRight leftOrRight)
        {
            WriteableBitmap writeableBitmap = new WriteableBitmap(bitmapSource);

            byte[] PointCloudsArray = new byte[bitmapSource.PixelWidth * bitmapSource.PixelHeight];

            BitmapSource retVal = BitmapHelper.ColorBitmap(bitmapSource, out PointCloudsArray, 140);

            return retVal;
        }
        /// <summary>
        /// Places three landmarks from a colour matrix indexed [x, y], where a zero entry marks
        /// where a row's run from the centre column ends. The heel centre is on the row at 0.8625
        /// of the height, at FindCenterX's midpoint. Forefoot edges are searched over rows at 30%
        /// to 50% of the height. The metatarsal points are set inward from those edges by 16% and
        /// 12.5% of the width, on sides chosen by leftOrRight.
        /// </summary>
        static public void GenerateLandmarks(int PixelWidth, int PixelHeight, int[,] ColorMatrix, LeftOrRight leftOrRight, out Dictionary<string, Point> LandMarks, out Dictionary<string, Point3D> _3DLandMarks)
        {
            LandMarks = new Dictionary<string, Point>();
            _3DLandMarks = new Dictionary<string, Point3D>();
            int w = PixelWidth;
            int h = PixelHeight;
            int x;
            // Example: h = 400 gives (290 + 400) / 2 = 345, i.e. 0.8625 of the height, truncated
            // to an int.
            int y = (int)(((2.9 * h / 4) + h) / 2);

            int rowWidth = 0;

            x = OBDAVIO.Functions.FlatbedFunctions.FindCenterX(y, PixelWidth, ColorMatrix, out rowWidth);

            Point integralPoint = new Point(x, y);
            if (!LandMarks.ContainsKey(Resources.Strings.TCS_FlatbedFunctions_HeelCenter))
            {
                LandMarks.Add(Resources.Strings.TCS_FlatbedFunctions_HeelCenter, integralPoint);
            }
            Point3D _3DPoint;
            if (!_3DLandMarks.ContainsKey(Resources.Strings.TCS_FlatbedFunctions_HeelCenter))
            {
                // The 3D point has X = 0, Y = -(y - h/2)/25 and Z = -(x - w/2)/25. Example: w =
                // 200 and h = 400 with the heel at (100, 345) give Y = -(345 - 200)/25 = -5.8 and
                // Z = 0.
                _3DPoint = new Point3D(0, -(float)(integralPoint.Y - (PixelHeight / 2f)) / 25, -(float)(integralPoint.X - (PixelWidth / 2f)) / 25);
                _3DLandMarks.Add(Resources.Strings.TCS_FlatbedFunctions_HeelCenter, _3DPoint);
            }

            int c;

            // For h = 400 the forefoot search covers rows 120 to 200 inclusive. point1X starts at
            // the full width and point2X at 0, so the first edge found on each side replaces them.
            int lowerSearchBound = (int)(h * 0.3);
            int higherSearchBound = (int)(h * 0.5);

            int point1X = PixelWidth;
            int point2X = 0;

            int point1Y = 0;
            int point2Y = 0;

            int point3X = 0;
            int point4X = 0;

            int point3Y = 0;
            int point4Y = 0;

            for (int i = lowerSearchBound; i <= higherSearchBound; i++)
            {

                // Walks left from the centre column to the first zero. A new leftmost edge (j + 1)
                // restarts the run: point1Y and point3Y both take the row. The same edge on the
                // very next row extends the run by moving only point1Y. point3Y and point1Y thus
                // end as the first and last rows of the run at the leftmost edge.
                for (int j = PixelWidth / 2; j >= 0; j--)
                {
                    c = ColorMatrix[j, i];
                    if (c == 0 || j == 0)
                    {
                        // If column 0 is reached without a zero, j becomes -1, so the edge j + 1
                        // is the image border 0.
                        if (c != 0 && j == 0)
                            j--;

                        if (point1X > j + 1)
                        {
                            point1X = j + 1;
                            point1Y = i;

                            point3Y = i;
                        }
                        else if (point1X == j + 1)
                        {
                            if (i == point1Y + 1)
                            {
                                point1Y = i;
                            }

                        }


                        break;
                    }
                }



                // Mirror search to the right: point2X keeps the rightmost edge j - 1, point4Y the
                // row where it was first reached, and point2Y the end of its run of consecutive
                // rows. Reaching the last column without a zero makes j = PixelWidth, so the edge
                // is PixelWidth - 1.
                for (int j = PixelWidth / 2; j < PixelWidth; j++)
                {
                    c = ColorMatrix[j, i];
                    if (c == 0 || j == PixelWidth - 1)
                    {
                        if (c != 0 && j == PixelWidth - 1)
                            j++;

                        if (point2X < j - 1)
                        {
                            point2X = j - 1;
                            point2Y = i;

                            point4Y = i;
                        }
                        else if (point2X == j - 1)
                        {
                            if (i == point2Y + 1)
                            {
                                point2Y = i;
                            }

                        }


                        break;
                    }
                }

            }

            //=======================
            
                if (leftOrRight == LeftOrRight.Left)
                {
                    // Left foot: the first metatarsal is 16% of the width inward from the right
                    // edge and the fifth is 12.5% inward from the left edge, each at the middle
                    // row of its run. Example: w = 200 with a left edge of 30 over rows 150 to 160
                    // puts the fifth metatarsal at (55, 155).
                    x = point2X - (int)(PixelWidth * 0.16);

                    y = (point4Y+ point2Y) / 2;
                    integralPoint = new Point(x, y);
                LandMarks.Add(Resources.Strings.TCS_FlatbedFunctions_1stMetatarsal, integralPoint);
                _3DPoint = new Point3D(0, -(float)(integralPoint.Y - (PixelHeight / 2f)) / 25, -(float)(integralPoint.X - (PixelWidth / 2f)) / 25);
                _3DLandMarks.Add(Resources.Strings.TCS_FlatbedFunctions_1stMetatarsal, _3DPoint);

                x = point1X + (int)(PixelWidth * 0.125);

                y = (point3Y + point1Y) / 2;
                    integralPoint = new Point(x, y);
                LandMarks.Add(Resources.Strings.TCS_FlatbedFunctions_5thMetatarsal, integralPoint);
                _3DPoint = new Point3D(0, -(float)(integralPoint.Y - (PixelHeight / 2f)) / 25, -(float)(integralPoint.X - (PixelWidth / 2f)) / 25);
                _3DLandMarks.Add(Resources.Strings.TCS_FlatbedFunctions_5thMetatarsal, _3DPoint);

            }
                else
                {
                    // The right foot swaps the sides: the first metatarsal is 16% in from the left
                    // edge and the fifth 12.5% in from the right edge. Each uses the last row of
                    // its run, not the middle. With the same left edge, the first metatarsal lands
                    // at (62, 160).
                    x = point1X + (int)(PixelWidth * 0.16);

                    y = point1Y;
                    integralPoint = new Point(x, y);
                LandMarks.Add(Resources.Strings.TCS_FlatbedFunctions_1stMetatarsal, integralPoint);
                _3DPoint = new Point3D(0, -(float)(integralPoint.Y - (PixelHeight / 2f)) / 25, -(float)(integralPoint.X - (PixelWidth / 2f)) / 25);
                _3DLandMarks.Add(Resources.Strings.TCS_FlatbedFunctions_1stMetatarsal, _3DPoint);

                x = point2X - (int)(PixelWidth * 0.125);

                    y = point2Y;
                    integralPoint = new Point(x, y);
                LandMarks.Add(Resources.Strings.TCS_FlatbedFunctions_5thMetatarsal, integralPoint);
                _3DPoint = new Point3D(0, -(float)(integralPoint.Y - (PixelHeight / 2f)) / 25, -(float)(integralPoint.X - (PixelWidth / 2f)) / 25);
                _3DLandMarks.Add(Resources.Strings.TCS_FlatbedFunctions_5thMetatarsal, _3DPoint);

            }


        }


        /// <summary>
        /// Finds the foot's centre on row y as the midpoint between the first zero left of the
        /// centre column and the first zero right of it, and returns their distance in rowWidth.
        /// Example: w = 200 with the zeros nearest the centre at 40 and 170 returns 105 with
        /// rowWidth 130. With no zero on the left, left stays 0.
        /// </summary>
        static public int FindCenterX(int y, int PixelWidth, int[,] ColorMatrix, out int rowWidth)
        {
            try
            {
                int c;
                int w = PixelWidth;
                rowWidth = 0;
                int x = w / 2;
                int left = 0;
                int right = 0;
                bool isLoad = false;

                // The loop runs all the way to column 0, but isLoad keeps only the zero nearest
                // the centre.
                for (int i = x; i >= 0; i--)
                {

                    c = ColorMatrix[i, y];
                    if (c == 0 && isLoad == false)
                    {
                        left = i;
                        isLoad = true;
                    }
                }

                isLoad = false;
                for (int i = x; i < w; i++)
                {
                    c = ColorMatrix[i, y];
                    if (c == 0 && isLoad == false)
                    {
                        right = i;
                        isLoad = true;
                    }
                }

                // right stays 0 only when no zero was found to the right, so the row is treated as
                // filled up to the border.
                if (right == 0)  // this is for empty flatbed scans
                {
                    right = w;
                }

                x = (left + right) / 2;
                rowWidth = right - left;
                return x;
            }
            catch (Exception err)
            {
                // Any exception, such as y lying outside the matrix, is logged and answered with
                // the image centre and the full width, so landmark generation can continue.
                LoggerAsync.Current.LogError(err);

                rowWidth = PixelWidth;
                return PixelWidth / 2;
            }



        }

        /// <summary>
        /// Builds the integer colour matrix from a writable copy of the bitmap and passes it, with
        /// the pixel size, to GenerateLandmarks. The dictionaries GenerateLandmarks fills become
        /// the outputs.
        /// </summary>
        static public void CalculateLandMarks(Point3D[,] PointClouds, BitmapSource bitmapSource, LeftOrRight leftOrRight, out Dictionary<string, Point> LandMarks, out Dictionary<string, Point3D> _3DLandMarks, out bool isLandMarksCalculated)
        {
            LandMarks = new Dictionary<string, Point>();
            _3DLandMarks = new Dictionary<string, Point3D>();
            isLandMarksCalculated = false;

            int[,] ColorMatrix = BitmapHelper.GetIntColorMatrix(new WriteableBitmap(bitmapSource));
            GenerateLandmarks(bitmapSource.PixelWidth, bitmapSource.PixelHeight, ColorMatrix, leftOrRight, out LandMarks, out _3DLandMarks);
        }

        /// <summary>
        /// Calls SetRuler on the foot views after the length unit changes. In compare mode both dp2
        /// and dp3 are refreshed. Otherwise only currentDockPanel is refreshed, falling back to dp2
        /// when it is null. Missing views and empty slots, as while a panel shows 3D models, are
        /// skipped.
        /// </summary>
        static public void UnitChanged()
        {
            if (CommonScanFunctions.currentDropAction == DropAction.CompareScan)
            {
                DisplayFootBitmapControl[] displayFootBitmapControls = GetDisplayFootBitmapControl(MyApp.AppMainWindow.dp2);
                if (displayFootBitmapControls != null)
                {
                    if (displayFootBitmapControls.Length > 0)
                    {
                        if (displayFootBitmapControls[0] != null)
                            displayFootBitmapControls[0].SetRuler();
                        if (displayFootBitmapControls[1] != null)
                            displayFootBitmapControls[1].SetRuler();
                    }

                }
                DisplayFootBitmapControl[] displayFootBitmapControls2 = GetDisplayFootBitmapControl(MyApp.AppMainWindow.dp3);
                if (displayFootBitmapControls2 != null)
                {
                    if (displayFootBitmapControls2.Length > 0)
                    {
                        if (displayFootBitmapControls2[0] != null)
                            displayFootBitmapControls2[0].SetRuler();
                        if (displayFootBitmapControls2[1] != null)
                            displayFootBitmapControls2[1].SetRuler();
                    }

                }
            }
            else
            {
                DisplayFootBitmapControl[] displayFootBitmapControls = GetDisplayFootBitmapControl(currentDockPanel);

                if (displayFootBitmapControls != null)
                {
                    if (displayFootBitmapControls[0] != null)
                        displayFootBitmapControls[0].SetRuler();
                    if (displayFootBitmapControls[1] != null)
                        displayFootBitmapControls[1].SetRuler();
                }
            }

        }

        /// <summary>
        /// Switches to comparison. dp3 becomes visible beside dp2 with a new CompareScan display
        /// control that accepts drops. The global drop action becomes CompareScan, so DoDrop loads
        /// the next dropped scan into the panel it lands on. The primary display is marked OpenScan
        /// and its pain and callus buttons are hidden.
        /// </summary>
        static public void CompareTwoScans()
        {
            CommonDisplayControl displayControl = new CommonDisplayControl();
            displayControl.CurrentDropAction = DropAction.CompareScan;
            MyApp.AppMainWindow.dp3.Visibility = Visibility.Visible;
            MyApp.AppMainWindow.SetGridSizes(1.5, 3.75, 3.75);
            MyApp.AppMainWindow.dp3.Children.Clear();
            (MyApp.AppMainWindow.dp3.Background) = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());
            MyApp.AppMainWindow.dp3.AllowDrop = true;
            MyApp.AppMainWindow.Dp3Children = displayControl;
            MyApp.AppMainWindow.dp3.Children.Add(displayControl);
            CommonScanFunctions.currentDropAction = DropAction.CompareScan;


            // Set current display to not visible
            if (MyApp.AppMainWindow.dp2.Children.Count > 0)
            {
                if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(CommonDisplayControl))
                {
                    CommonDisplayControl commonDisplayControl = (CommonDisplayControl)MyApp.AppMainWindow.dp2.Children[0];
                    commonDisplayControl.CurrentDropAction = DropAction.OpenScan;
                    if (commonDisplayControl.dpLeft.Children.Count > 0)
                    {
                        if (commonDisplayControl.dpLeft.Children[0].GetType() == typeof(DisplayFootBitmapControl))
                        {
                            DisplayFootBitmapControl displayFootBitmapControl = (DisplayFootBitmapControl)commonDisplayControl.dpLeft.Children[0];
                            SetScreenVisibility(displayFootBitmapControl, Visibility.Collapsed);
                        }

                        if (commonDisplayControl.dpRight.Children[0].GetType() == typeof(DisplayFootBitmapControl))
                        {
                            DisplayFootBitmapControl displayFootBitmapControl = (DisplayFootBitmapControl)commonDisplayControl.dpRight.Children[0];
                            SetScreenVisibility(displayFootBitmapControl, Visibility.Collapsed);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Loads the scan with this fixed id into dp3 through Open(DockPanel, string) as the
        /// comparison side.
        /// </summary>
        static public void CompareWithOptimalScan()
        {
            Open(MyApp.AppMainWindow.dp3, "CCA86C00-4E73-4361-BE55-5EB68F605016");
        }

        /// <summary>
        /// Saves the flatbed images and replaces dp2's content with a report viewer for the open
        /// flatbed. Setting the drop action to None makes both Open overloads return at once until
        /// another step sets an action again.
        /// </summary>
        static public void Report()
        {
            Globals.CurrentReportMode = ReportMode.FlatbedDetails;

            ScanImageFunctions.SaveFlatbedScanImages();

            MyApp.AppMainWindow.dp2.Children.Clear();

            ReportViewerControl reportViewerControl = new ReportViewerControl();
            reportViewerControl.ScanId = Globals.Flatbed.ScanId;

            MyApp.AppMainWindow.Dp2Children = reportViewerControl;
            MyApp.AppMainWindow.dp2.Children.Add(reportViewerControl);

            CommonScanFunctions.currentDropAction = DropAction.None;

        }
        /// <summary>
        /// Returns contact pixels as a percentage of counted pixels in the colored bitmap. Visible
        /// pixels with blue at most 175 are counted. Of those, pixels with green at most 156 and
        /// blue exactly 0 count as contact. Example: 1000 counted and 400 contact gives 400 / 1001
        /// * 100 = 39.96.
        /// </summary>
        static public float FootContactPercentage(BitmapSource bitmapSource)
        {
            WriteableBitmap writeableBitmap = new WriteableBitmap(bitmapSource);
            System.Windows.Media.Color[,] ca = BitmapHelper.GetColorMatrix(writeableBitmap);

            int width = writeableBitmap.PixelWidth;
            int height = writeableBitmap.PixelHeight;

            // The count starts at 1, not 0, so an image with no qualifying pixel returns 0 instead
            // of dividing by zero. The extra one makes the percentage slightly lower.
            int castValue = 1;
            int contactCalc = 0;

            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    if (ca[x, y].A > 0)
                    {
                        if (ca[x, y].B <= 175)
                        {
                            castValue++;
                            if (ca[x, y].R <= 255)
                            {
                                if (ca[x, y].G <= 156)
                                {
                                    if (ca[x, y].B == 0)
                                    {
                                        contactCalc++;
                                    }
                                }
                            }
                        }

                    }
                }
            }

            return ((float)contactCalc / (float)castValue) * 100;
        }
    }
}
