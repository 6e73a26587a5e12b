/*
 * Creates, saves, updates and opens gait scans in the main window. New works out the patient from
 * its argument or the patient tree, prepares the plate and an empty ScanData instance, and shows
 * the modal scanning dialog. SaveGaitScan then writes each captured part (left, right, static,
 * postural) as a detail record before it adds the gait scan and a general scan row, so the detail
 * ids returned by SaveDetails are already set on Globals.GaitScan when its Add runs. Both Open
 * overloads load a stored scan through RetrieveGaitScanData into ScanData.Current and enable the
 * matching ribbon buttons; the two-argument overload fills the compare slots instead when the
 * target panel is not dp2. Globals.GaitScan, Globals.Flatbed, ScanData.Current and AppSettings
 * flags such as OnlyStatic and OnlyPostural carry the state between these methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using  Model; 
using Data; 
using TCSAppBase; 
using Facade; 
using TeltaTec; 
using Resources = TeltaTec.Resources;
using welvario.logger; 
using System.Windows; 
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Linq;
using System.Windows.Media;
using System.Threading;
using Data.Enum;
using OBDAVIO.Dialogs;


namespace OBDAVIO.Functions
{
    public static partial class GaitScanFunctions
    {

        /// <summary>
        /// Creates a New Gait Scan 
        /// </summary>
        #region New 
        public static void New(string patientId)
        {
            // Any exception is logged and swallowed, so the caller gets no signal that the scan
            // was not created.
            try
            {
                Globals.ScanTypeId = ScanTypeId.NewGaitScan; 
                // Only a plate frequency of exactly 300 selects the Modern palette; any other
                // value, for example 150, selects Old.
                Globals.CurrentPaletteMode = AppSettings.PlateFrequency == 300 ? Data.Enum.PaletteMode.Modern : Data.Enum.PaletteMode.Old;
                DisableShowGaitAnalysis();

                // Active scan type, rotation and timers are reset, and any running measurement is
                // aborted, before the memory-clean poll below.
                AppSettings.CurrentActiveScanType = ActiveScanType.NONE;
                AppSettings.CurrentStaticRotation = StaticRotation.Rotate0;
                StopTimers();
                PlateHandler.AbortMeasurement();
                // Polls every 50 ms until the plate reports that its memory is cleared after the
                // abort. Like PlateHandler.GetCalculationsStatus it gives up after 500 ms, so a
                // plate that never answers (e.g. disconnected) does not block the UI thread.
                DateTime timeCleanMemory = DateTime.Now;
                do
                {
                    Thread.Sleep(50);
                } while (PlateHandler.CleanMemory() == false && (DateTime.Now - timeCleanMemory).TotalMilliseconds <= 500);

                MyApp.AppMainWindow.ChangeBackground(MyApp.AppMainWindow.btnScan); // btnScan changed Color to gree

                // These are the same grid sizes that the one-argument Open sets.
                MyApp.AppMainWindow.SetGridSizes(1.5, 8.5, 0);

                // Starts an empty ScanData.Current for this scan; SaveGaitScan later reads the
                // left, right, static and postural data from this instance.
                ScanData.CreateNewInstance();

                // Both the main panel dp2 and the compare panel dp3 are emptied, so no earlier
                // scan or comparison stays visible.
                MyApp.AppMainWindow.dp2.Children.Clear();
                MyApp.AppMainWindow.dp3.Children.Clear();
                MyApp.AppMainWindow.dp2.Background = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());


                // A fresh Flatbed and GaitScan are created; the Flatbed serves only as a fallback
                // lookup in the loop below and is cleared there.
                Globals.Flatbed = new Facade.Flatbed();
                Globals.GaitScan = new Facade.GaitScan();

                Facade.Patient objPatient = new Facade.Patient();
                
                TreeViewPatientData objPatientData = null;
                TreeViewScanData objScanData  = null;

                // A patient node or a scan node is kept for later; any other kind of selected item
                // opens a new patient instead and ends here, even when a patientId argument was
                // passed.
                if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem != null)
                {
                    if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem.GetType() == typeof(TreeViewPatientData))
                    {
                        objPatientData = (TreeViewPatientData)MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
                    }
                    else if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem.GetType() == typeof(TreeViewScanData))
                    {
                        objScanData = (TreeViewScanData)MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
                    }
                    else
                    {
                        PatientFunctions.New();
                        return;
                    }
                }
                
                // A non-empty patientId argument takes precedence over the tree selection; with no
                // argument, the patient node comes first and then the scan node's patient, and
                // with neither a new patient is started.
                if (!string.IsNullOrEmpty(patientId))
                {
                    objPatient.PatientId = patientId;
                }
                else
                {
                    if (objPatientData != null)
                    {
                        objPatient.PatientId = objPatientData.PatientId;
                    }
                    else if(objScanData != null)
                    {
                        objPatient.PatientId = objScanData.PatientId;
                    }
                    else
                    {
                        PatientFunctions.New();
                        return;
                    }
                }

                // Resolves the patient. When the patient loads, its details go onto the new scan.
                // Otherwise the selected scan id is tried first as a gait scan, which ends the
                // loop with that loaded scan, and then as a flatbed scan, whose patient id is
                // retried on the next pass. When all of these fail, a new patient is started.
                while (true)
                {
                    if (objPatient.Load())
                    {
                        // Copies the patient's name, shoe sizes in each size system, shoe size
                        // gender and gender into the new gait scan, and stamps its creation time.
                        Globals.GaitScan.PatientId = objPatient.PatientId;
                        Globals.GaitScan.FullName = objPatient.FullName;
                        Globals.GaitScan.CreatedDate = DateTime.Now;
                        Globals.GaitScan.USSizes = objPatient.USSizes;
                        Globals.GaitScan.EURSizes = objPatient.EURSizes;
                        Globals.GaitScan.UKSizes = objPatient.UKSizes;
                        Globals.GaitScan.AUSSizes = objPatient.AUSSizes;
                        Globals.GaitScan.ShoeSizeGender = objPatient.ShoeSizeGender;
                        Globals.GaitScan.Gender = objPatient.Gender;
                        break;
                    }

                    // Reached only when the patient did not load; the selected scan node's id is
                    // used for both lookups below.
                    Globals.Flatbed.ScanId = objScanData.ScanId;
                    Globals.GaitScan.ScanId = objScanData.ScanId;
                    if (Globals.GaitScan.Load())
                    {
                        break;
                    }
                    else if (Globals.Flatbed.Load())
                    {
                        // Takes the flatbed's patient id for another patient load and drops the
                        // flatbed object.
                        objPatient.PatientId = Globals.Flatbed.PatientId;
                        Globals.Flatbed = null;
                    }
                    else
                    {
                        Globals.Flatbed = null;
                        Globals.GaitScan = null;
                        PatientFunctions.New();
                        return;
                    }
                }
         
                // The logged-in user is recorded as the scan's doctor.
                Globals.GaitScan.DoctorId = Globals.User.UserId;

                //Create Patient LocalTemp Folder 
                AppSettings.PatientLocalTempPath = Path.Combine(TCSAppBase.AppBaseSettings.AppLocalTempPath, Globals.GaitScan.PatientId);
                // The working folder is set only when the patient folder can be created; it is
                // named after today's short date with any '/' removed, so a culture whose date
                // uses slashes gives one folder name instead of nested paths. If creation fails,
                // WorkingTempPath keeps its previous value.
                if (Facade.Helper.CreateFolder(TCSAppBase.AppBaseSettings.AppLocalTempPath, Globals.GaitScan.PatientId))
                {
                    AppSettings.WorkingTempPath = Path.Combine(AppSettings.PatientLocalTempPath, DateTime.Today.ToShortDateString().Replace("/", ""));

                    Facade.Helper.CreateFolder(AppSettings.PatientLocalTempPath, DateTime.Today.ToShortDateString().Replace("/", ""));
                }

                //add scanning control 
                DynamicAcquisitionControl objDynamicAcquisitionControl = new DynamicAcquisitionControl();
                // The same acquisition control is stored as Dp2Children, shown in dp2 and handed
                // to the dialog below.
                MyApp.AppMainWindow.Dp2Children = objDynamicAcquisitionControl;
                MyApp.AppMainWindow.dp2.Children.Add(objDynamicAcquisitionControl);

                MyApp.AppMainWindow.ribbon.tabScan.IsSelected = true;

                //New Scanning Dialog 
                objScanningDialog = new GaitScanningDialog();
                // The dialog is modal with the main window as owner, so ShowDialog blocks until it
                // closes and the code below runs only afterwards.
                objScanningDialog.DynamicAcquisitionControl = objDynamicAcquisitionControl;
                objScanningDialog.DialogText = Resources.Strings.TCS_GaitScanningDialog_DialogText_PleaseWalk; 
                objScanningDialog.currentCommandType = ScanCommandType.Unknown;
                objScanningDialog.Owner = MyApp.AppMainWindow;
                objScanningDialog.ShowDialog();
                SetTopBar(Globals.GaitScan, null); 

                // The result is compared by its string form; only "cancel" closes the scans and
                // stops here, and any other result goes on to display the scan.
                if (objScanningDialog.Result.ToString() == "cancel")
                {
                    MyApp.AppMainWindow.CloseScans();
                    objScanningDialog = null;
                    return;
                }

                //reset objScanningDialog
                objScanningDialog = null; 

                // Marks the current action as a new scan for the rest of this partial class.
                currentScanActionMode = ScanActionMode.New;

                // OnlyStatic shows the static view and disables the dynamic and postural buttons;
                // OnlyPostural shows the postural view and also disables static and rotate;
                // otherwise the dynamic view is shown with rotate disabled.
                if (AppSettings.OnlyStatic)
                {
                    AppSettings.CurrentStaticRotation = StaticRotation.Rotate0;
                    DisplayStaticScan();
                    MyApp.AppMainWindow.ribbon.btnDynamic.IsEnabled = false;
                    MyApp.AppMainWindow.ribbon.btnPostural.IsEnabled = false;

                }
                else if (AppSettings.OnlyPostural)
                {
                    AppSettings.CurrentStaticRotation = StaticRotation.Rotate0;
                    DisplayPosturalScan();
                    MyApp.AppMainWindow.ribbon.btnDynamic.IsEnabled = false;
                    MyApp.AppMainWindow.ribbon.btnStatic.IsEnabled = false;
                    MyApp.AppMainWindow.ribbon.btnRotate.IsEnabled = false;
                }
                else
                {
                    DisplayDynamicScan(); 
                    MyApp.AppMainWindow.ribbon.btnRotate.IsEnabled = false;
                }

            }
            catch (Exception excp)
            {
                LoggerAsync.Current.LogError(excp);
            }
        }
        #endregion 

        /// <summary>
        /// Fills up dynamic array with data from the Data Store
        /// </summary>
        #region SetScannedData
        public static byte[] SetScannedData(GaitScanData GaitScanData)
        {
            // Asks the plate to copy the measurement into the store given by StoreId; any return
            // code other than SUCCESS gives null.
            int err = PlateHandler.StoreFromMeasurements(GaitScanData.StoreId);
            if (err != (int)InteropReturnCode.SUCCESS)
            {
                return null;
            }
            // A zero or negative store size is treated as no data and also gives null.
            int storageSizes = PlateHandler.GetStoreSize(); 
            
            if (storageSizes <= 0)
            {
                return null;
            }

                // retval starts as FAIL, and only a non-null buffer together with a SUCCESS code
                // is returned; every other outcome falls through to null, so callers need to test
                // only for null.
                int retval = (int)InteropReturnCode.FAIL; 
                byte[] retrievingData = new byte[storageSizes];
                PlateHandler.RetrieveStoringData(storageSizes, out retval, out retrievingData);

                if (retrievingData != null)
                {
                    if (retval == (int)InteropReturnCode.SUCCESS)
                    {
                        return retrievingData;
                    }
                }
            return null;
        }
        #endregion

        /// <summary>
        /// Save Details into the Gait Scan Details (Postural, Static, Left, Right)
        /// </summary>
        #region SaveDetails
        public static string SaveDetails(byte[] ScannedData, string Direction, int ProtocolId, DateTime CreatedDate, string posturalCops = "")
        {
            // Builds a detail record for one part of the scan; AddDetail returns the string id
            // that the caller stores in Left, Right, Static or Postural of Globals.GaitScan.
            Facade.GaitScan gaitScan = new Facade.GaitScan();
            gaitScan.ScannedRawData = ScannedData;
            gaitScan.Direction = Direction;
            gaitScan.ProtocolId = ProtocolId; // 0 = Store, 1 = Data, 2 = Data(Reduced), 3 = Data(Fast)
            // Non-postural parts pass the default empty string here.
            gaitScan.PosturalCops = posturalCops;
            gaitScan.CreatedDate = CreatedDate;
            return gaitScan.AddDetail();
        }
        #endregion

        /// <summary>
        /// Save Gait Scan information in the database. 
        /// </summary>
        #region SaveGaitScan
        public static bool SaveGaitScan()
        {
            // The flatbed from New is no longer needed once a gait scan is saved.
            Globals.Flatbed = null;

            // Default mode is data at 3.3 ms
            int ProtocolId = 1;

            // Data Fast for lower frequencies 
            if (AppSettings.PlateFrequency < 150)
            {
                // For example, a 100 Hz plate gives protocol 3, while 150 Hz or 300 Hz keeps
                // protocol 1; this choice applies only to the left and right details, since static
                // and postural use their own ProtocolId.
                ProtocolId = 3;
            }

            #region "Static, Left and Right Save Details"

            // Left and right dynamic details are saved unless the scan is in static-only or
            // postural-only mode.
            if (!AppSettings.OnlyStatic && !AppSettings.OnlyPostural)
            {
                // Each detail gets its own DateTime.Now, so the stored times of the parts can
                // differ slightly.
                Globals.GaitScan.Left = SaveDetails(ScanData.Current.LeftGaitScanData.ScannedData, "Left", ProtocolId, DateTime.Now);

                Globals.GaitScan.Right = SaveDetails(ScanData.Current.RightGaitScanData.ScannedData, "Right", ProtocolId, DateTime.Now);
            }

            if (ScanData.Current.StaticGaitScanData != null)
            {
                // Static data is saved only when its COP buffer is non-empty; the chained
                // assignment writes the returned id both to the gait scan and to StaticId.
                if (ScanData.Current.StaticGaitScanData.COPBuffer != null && ScanData.Current.StaticGaitScanData.COPBuffer.Count > 0)
                {
                    Globals.GaitScan.Static = ScanData.Current.StaticGaitScanData.StaticId = SaveDetails(ScanData.Current.StaticGaitScanData.ScannedData, "Static", ScanData.Current.StaticGaitScanData.ProtocolId, DateTime.Now);
                }
            }

            if (ScanData.Current.PosturalGaitScanData != null)
            {
                // Postural data is likewise saved only with a non-empty COP buffer, and its id
                // goes to both the gait scan and PosturalId.
                if (ScanData.Current.PosturalGaitScanData.COPBuffer != null && ScanData.Current.PosturalGaitScanData.COPBuffer.Count > 0)
                {
                    //Save Postural Frame data with COP coordinates 
                    string posturalCops = string.Join("|", ScanData.Current.PosturalGaitScanData.Frames
                                    .Select(f => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", f.Cop.X, f.Cop.Y, f.DateTimeStemp, f.duration)));


                    // posturalCops is stored as "x,y,timestamp,duration" entries joined by "|",
                    // with decimal points whatever the culture, so the commas only separate fields.
                    // LoadPosturalDetails reads back only the first two fields of each entry.
                    Globals.GaitScan.Postural = ScanData.Current.PosturalGaitScanData.PosturalId = SaveDetails(ScanData.Current.PosturalGaitScanData.ScannedData, "Postural", ScanData.Current.PosturalGaitScanData.ProtocolId, DateTime.Now,posturalCops);  // Postural
                }
            }
            #endregion

            // Overwrites the creation time set in New with the time of saving.
            Globals.GaitScan.CreatedDate = DateTime.Now;
            // Add returns the new scan id, which the general scan row below reuses.
            Globals.GaitScan.ScanId = Globals.GaitScan.Add();

            // A general scan row with the same id and the NewGaitScan type links the gait scan to
            // the patient and doctor.
            Facade.Scan objScan = new Facade.Scan();
            objScan.ScanId = Globals.GaitScan.ScanId;
            objScan.DoctorId = Globals.GaitScan.DoctorId;
            objScan.PatientId = Globals.GaitScan.PatientId;
            objScan.TypeId = (int)ScanTypeId.NewGaitScan;
            objScan.CreatedOn = DateTime.Now;

            // An empty string from Add counts as failure and makes this method return false.
            string result = objScan.Add();

            // OriginalScanId is set whether or not the general scan row was added.
            Globals.OriginalScanId = Globals.GaitScan.ScanId;

            if (result != "")
            {
                 // On success the scan cache is refreshed, the scan is added to the patient tree,
                 // the patient's last scanned date is updated, and the new scan is selected.
                 Data.DataCache.RefreshScanTable();
                 MyApp.AppMainWindow.myPatientsScanListExpanderControl.AddScan(objScan, true);

                 //Save Last Scan Date in Patient Table 
                 Facade.Patient patient = new Facade.Patient();
                 patient.PatientId = objScan.PatientId;
                 patient.LastScannedDate = objScan.CreatedOn;
                 patient.ModifyLastScannedDate();
                 
                 MyApp.AppMainWindow.myPatientsScanListExpanderControl.SelectScan(objScan.PatientId, objScan.ScanId);

                 return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Generateds and Saves the Dynmaics scan report
        /// </summary>
        public static void SaveDynamicScanReports()
        {
            // Writes the left ("L") and right ("R") reports under Globals.GaitScan.ScanId, which
            // must already hold the scan's id, as after SaveGaitScan.
            GaitReportFunctions.SaveGaitReport(ScanData.Current.LeftGaitScanData, "L", Globals.GaitScan.ScanId);
            GaitReportFunctions.SaveGaitReport(ScanData.Current.RightGaitScanData, "R", Globals.GaitScan.ScanId);
        }

        /// <summary>
        /// Updates the Dynmaics scan report
        /// </summary>
        public static void UpgradeDynamicScanReports()
        {
            // Same as SaveDynamicScanReports except that true is passed as the extra argument.
            GaitReportFunctions.SaveGaitReport(ScanData.Current.LeftGaitScanData, "L", Globals.GaitScan.ScanId, true);
            GaitReportFunctions.SaveGaitReport(ScanData.Current.RightGaitScanData, "R", Globals.GaitScan.ScanId, true);
        }

        /// <summary>
        /// Updation of Gait Scan into the current Gait Scan Instance. Only updates Left and Right Pain and Callus.
        /// </summary>
        #region Update
        public static void Update()
        {
            // Callus values go through the same ConvertPainToString conversion as pain values.
            Globals.GaitScan.LeftPain = FlatbedHelper.ConvertPainToString(ScanData.Current.LeftGaitScanData.Pain);
            Globals.GaitScan.RightPain = FlatbedHelper.ConvertPainToString(ScanData.Current.RightGaitScanData.Pain);
            Globals.GaitScan.LeftCallus = FlatbedHelper.ConvertPainToString(ScanData.Current.LeftGaitScanData.Callus);
            Globals.GaitScan.RightCallus = FlatbedHelper.ConvertPainToString(ScanData.Current.RightGaitScanData.Callus);

            // Images are saved only when Modify returns true; left, right and static data are
            // passed, postural is not.
            if (Globals.GaitScan.Modify())
            {
                //save only images 
                ScanImageFunctions.SaveGaitScanImages(ScanData.Current.LeftGaitScanData, ScanData.Current.RightGaitScanData, ScanData.Current.StaticGaitScanData, Globals.GaitScan.ScanId);
            }
        }
        #endregion

        /// <summary>
        /// Open Gait Scan 
        /// </summary>
        #region Open
        /// <summary>
        /// Opens a Dynamic Scan by Scan Id 
        /// </summary>
        /// <param name="ScanId"></param>
        public static void Open(string ScanId)
        {
            // Opens a stored scan into the main panel. The ribbon and the patient lists are
            // disabled while loading; the lists are enabled again when loading fails, the ribbon
            // only on the success path. An early return or an exception can leave the ribbon disabled.
            if(CommonScanFunctions.currentDropAction == DropAction.None)
            {
                // With no drop action this returns before any panel, ribbon or plate state is
                // touched.
                return;
            }
            try
            {
                //for CompareScans Dynamic Buttons Getting Disabled.
                MyApp.AppMainWindow.myPatientsScanListExpanderControl.IsEnabled = false;
                // The scan and order lists are disabled during loading and enabled again at the
                // end or on failure.
                MyApp.AppMainWindow.myPatientsOrderListExpanderControl.IsEnabled = false;

                // The three view buttons are disabled here and enabled again below only for the
                // parts the stored scan contains.
                MyApp.AppMainWindow.ribbon.btnDynamic.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnStatic.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnPostural.IsEnabled = false;

                // A checked button is unchecked; an unchecked or indeterminate (null) state is
                // left as it is.
                MyApp.AppMainWindow.ribbon.btnDynamic.IsChecked = (MyApp.AppMainWindow.ribbon.btnDynamic.IsChecked == true) ? false : MyApp.AppMainWindow.ribbon.btnDynamic.IsChecked;
                MyApp.AppMainWindow.ribbon.btnStatic.IsChecked = (MyApp.AppMainWindow.ribbon.btnStatic.IsChecked == true) ? false : MyApp.AppMainWindow.ribbon.btnStatic.IsChecked;
                MyApp.AppMainWindow.ribbon.btnPostural.IsChecked = (MyApp.AppMainWindow.ribbon.btnPostural.IsChecked == true) ? false : MyApp.AppMainWindow.ribbon.btnPostural.IsChecked;
                MyApp.AppMainWindow.ribbon.IsEnabled = false;

                // Resets views, timers, active scan type and rotation, and shows the progress bar
                // from zero.
                DisableShowGaitAnalysis();
                StopTimers();
                AppSettings.CurrentActiveScanType = ActiveScanType.NONE;
                AppSettings.CurrentStaticRotation = StaticRotation.Rotate0;
                MyApp.AppMainWindow.SetProgressBarValue(0);
                MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Visible;
                MyApp.AppMainWindow.SetGridSizes(1.5, 8.5, 0);

                // State 0138-123  - When scan is saved, data is not stored on the instrument
                // Yet, when the user stays on the scan for a few seconds, it is also stored in memory 
                // It was not happening in 3.0 as the application was going somewhere else when scanned was saved 
                // Avoid this by doing a cleanmemory first thing
                PlateHandler.CleanMemory();
                // Here the memory is cleaned before the abort, the reverse of the order in New.
                PlateHandler.AbortMeasurement(); 

                var gaitScan = new Facade.GaitScan();
                gaitScan.ScanId = ScanId;
                // RetrieveGaitScanData returns the stored parts by index (0 left, 1 right, 2
                // static, 3 postural) and replaces gaitScan through its out parameter, so the
                // ScanId set just above only feeds this call.
                var array = RetrieveGaitScanData(gaitScan.ScanId, out gaitScan);

                // Nothing stored for this id: only the patient lists are enabled again before
                // returning.
                if (array == null)
                {
                    EnablePatientLists(true);
                    return;
                }

                // This replaces all current scan data, including compare data.
                ScanData.CreateNewInstance();


                if (ScanData.Current == null)
                {
                    return;
                }

                // The retrieved scan becomes the current gait scan and the original scan id.
                Globals.GaitScan = gaitScan;
                Globals.OriginalScanId = ScanId;
                ScanData.Current.LeftGaitScanData = array[0];
                ScanData.Current.RightGaitScanData = array[1];
                ScanData.Current.StaticGaitScanData = array[2];
                // The postural slot is cast to GaitScanPosturalData; a null entry stays null, and
                // any other type would throw into the catch below.
                ScanData.Current.PosturalGaitScanData = (GaitScanPosturalData)array[3];


                //in case of old versions, This file has scaling configured 324 by 324 


                if (ScanData.Current != null && ScanData.Current.PosturalGaitScanData != null)
                {
                    if (ScanData.Current.PosturalGaitScanData.MainBuffer != null && ScanData.Current.PosturalGaitScanData.COPPoints != null)
                    {
                        // 104976 is 324 × 324, the older frame size; COP points are then rescaled
                        // from 324 to 194, for example (162, 81) becomes (97, 48.5), since Point
                        // uses doubles and nothing is truncated.
                        if (ScanData.Current.PosturalGaitScanData.MainBuffer.Length == 104976)
                        {
                            ScanData.Current.PosturalGaitScanData.COPPoints = ScanData.Current.PosturalGaitScanData.COPPoints.Select(p => new Point(p.X * 194 / 324, p.Y * 194 / 324)).ToList();
                        }
                    }
                }
                


                // Dynamics come from the left data when it exists; the right data is tried only
                // when the left is null, so left data with zero frames leaves the dynamic button
                // disabled.
                if (ScanData.Current.LeftGaitScanData != null)
                {
                    if (ScanData.Current.LeftGaitScanData.NumberOfFrames > 0)
                    {
                        EnableDynamics(ScanData.Current.LeftGaitScanData);
                        MyApp.AppMainWindow.ribbon.btnDynamic.IsEnabled = true;
                    }    
                }
                else if (ScanData.Current.RightGaitScanData != null)
                {
                    if (ScanData.Current.RightGaitScanData.NumberOfFrames > 0)
                    {
                        EnableDynamics(ScanData.Current.RightGaitScanData);
                        MyApp.AppMainWindow.ribbon.btnDynamic.IsEnabled = true;
                    }
                }

                // The progress bar advances to 70 and then 80 as the static and postural buttons
                // are set.
                MyApp.AppMainWindow.SetProgressBarValue(70);

                if (ScanData.Current.StaticGaitScanData != null)
                {
                    MyApp.AppMainWindow.ribbon.btnStatic.IsEnabled = true;
                }

                MyApp.AppMainWindow.SetProgressBarValue(80);

                if (ScanData.Current.PosturalGaitScanData != null)
                {
                    MyApp.AppMainWindow.ribbon.btnPostural.IsEnabled = true;
                }
                
                MyApp.AppMainWindow.dp2.Background = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());
                // Fades dp2 in before the dynamic view is placed into it.
                StartOpenAnimation();

                // Shows the left and right dynamic data of the loaded scan in the main panel.
                ShowDynamic(gaitScan, MyApp.AppMainWindow.dp2, array[0], array[1]);

                Globals.Flatbed = null;

                ChangeExaminationFindingsIcon(ScanId);

                // This condition is false only when both OnlyStatic and OnlyPostural are set, so
                // rotate is disabled in every other case.
                if (!AppSettings.OnlyStatic || !AppSettings.OnlyPostural)
                {
                    MyApp.AppMainWindow.ribbon.btnRotate.IsEnabled = false;
                }

                // The optimal-architecture compare button stays disabled after opening a stored
                // scan.
                MyApp.AppMainWindow.ribbon.btnCompareOptimalArchitech.IsEnabled= false;

                // Enables the patient lists again on the success path.
                MyApp.AppMainWindow.myPatientsScanListExpanderControl.IsEnabled = true;
                MyApp.AppMainWindow.myPatientsOrderListExpanderControl.IsEnabled = true;
            }
            catch (Exception excp)
            {
                // On failure the error is logged and the patient lists are enabled again.
                LoggerAsync.Current.LogError(excp);
                EnablePatientLists(true);
            }
        }
       
        /// <summary>
        /// Rebuilds one postural frame from the raw bytes and sets MainBuffer from it, then parses
        /// posturalCops in the "x,y,timestamp,duration|..." form written by SaveGaitScan. Only the
        /// first two fields of each entry are read, with the invariant culture; every entry needs
        /// at least two numeric fields, otherwise the conversion throws, so an empty string is not
        /// accepted.
        /// </summary>
        private static void LoadPosturalDetails(GaitScanPosturalData posturalData, string posturalCops)
        {
            //Spliting Raw Postural Data into Frame
            PosturalFrame _PosturalFrame = new PosturalFrame();
            byte[] _PosturalBuffer = posturalData.ScannedData;
            _PosturalFrame.SetFrameFromBytes(_PosturalBuffer);
            posturalData.Frames.Add(_PosturalFrame);

            //Spliting Comma Separated Cop Values Into PosturalCOP Points
            var posturalCopsSplit = posturalCops.Split('|');
            List<Point> _cops = posturalCopsSplit.Select(cop => cop.Split(',')).Select(item => new Point(Convert.ToDouble(item[0], CultureInfo.InvariantCulture), Convert.ToDouble(item[1], CultureInfo.InvariantCulture))).ToList();
            posturalData.COPPoints = _cops;
            // MainBuffer gets the frame as split by SetFrameFromBytes.
            posturalData.MainBuffer = _PosturalFrame.Frame;
        }

        /// <summary>
        /// Fades in the main scan panel
        /// </summary>
        private static void StartOpenAnimation()
        {
            // Fades dp2 from opacity 0 to 1 over one second; the target is found by dp2's name,
            // and Begin is given dp2 so that name can be resolved.
            Storyboard storyboardIn = new Storyboard();
            TimeSpan fadeDuration = new TimeSpan(0, 0, 1);
            DoubleAnimation fadeInAnimation = new DoubleAnimation();
            fadeInAnimation.From = 0;
            fadeInAnimation.To = 1;
            fadeInAnimation.Duration = new Duration(fadeDuration);
            Storyboard.SetTargetName(fadeInAnimation, MyApp.AppMainWindow.dp2.Name);
            Storyboard.SetTargetProperty(fadeInAnimation, new PropertyPath(UIElement.OpacityProperty));
            storyboardIn.Children.Add(fadeInAnimation);
            // The Completed handler is attached before Begin starts the storyboard.
            storyboardIn.Completed += storyboardIn_Completed;
            storyboardIn.Begin(MyApp.AppMainWindow.dp2);
        }

        /// <summary>
        /// Opens a Dynamic Scan by Scan Id
        /// </summary>
        /// <param name="dp">Dock Panel for Viewing</param>
        /// <param name="ScanId">Scan ID of the scan</param>
        public static void Open(DockPanel dp, string ScanId)
        {
            // Same drop-action guard as the one-argument Open.
            if (CommonScanFunctions.currentDropAction == DropAction.None)
            {
                return;
            }
            try
            {
                 
                // Unlike the one-argument Open, only the patient lists are disabled here; the
                // ribbon stays enabled.
                EnablePatientLists(false);
                MyApp.AppMainWindow.SetProgressBarValue(0);
                MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Visible;
                var gaitScan = new Facade.GaitScan();

                // State 0138-123  - When scan is saved, data is not stored on the instrument
                // Yet, when the user stays on the scan for a few seconds, it is also stored in memory 
                // It was not happening in 3.0 as the application was going somewhere else when scanned was saved 
                // Avoid this by doing a cleanmemory first thing
                PlateHandler.CleanMemory();

                gaitScan.ScanId = ScanId;
                // The out parameter replaces gaitScan with the retrieved scan.
                var array = RetrieveGaitScanData(gaitScan.ScanId, out gaitScan);
                
                #region Not Cmparable Dynamic Buttons Disable
                // When comparing, a scan in static-only or postural-only mode is rejected: the
                // mode flag is cleared, the progress bar is hidden and a message is shown. These
                // checks run after retrieval.
                if (AppSettings.OnlyStatic && CommonScanFunctions.currentDropAction == DropAction.CompareScan)
                {
                    EnablePatientLists(true);
                    AppSettings.OnlyStatic = false;
                    MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Hidden;
                    MessageBox.Show(TeltaTec.Resources.Strings.TCS_GaitScanFunctions_MessageBox_NotComparable, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                else if ((AppSettings.OnlyPostural) && CommonScanFunctions.currentDropAction == DropAction.CompareScan)
                {
                    EnablePatientLists(true);
                    AppSettings.OnlyPostural = false;
                    MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Hidden;
                    MessageBox.Show(TeltaTec.Resources.Strings.TCS_GaitScanFunctions_MessageBox_NotComparable, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                #endregion

                // Nothing stored for this id: the lists are enabled again and the progress bar is
                // hidden.
                if (array == null)
                {
                    EnablePatientLists(true);
                    EnablePatientLists(true);
                    MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Hidden;
                    return;
                }

                // The panel name is compared after lowercasing and trimming. "dp2" replaces the
                // current scan data and ribbon state; any other name only fills the compare slots
                // of the existing ScanData.Current, which is not recreated. Postural data is not
                // taken in either branch.
                if (dp.Name.ToLower().Trim() == "dp2")
                {
                    MyApp.AppMainWindow.ribbon.btnCompareOptimalArchitech.IsEnabled = false;
                    Globals.GaitScan = gaitScan;
                    ScanData.CreateNewInstance();
                    ScanData.Current.LeftGaitScanData = array[0];
                    ScanData.Current.RightGaitScanData = array[1];
                    ScanData.Current.StaticGaitScanData = array[2];
                    // The active scan type is reset only when the main panel is loaded.
                    AppSettings.CurrentActiveScanType = ActiveScanType.NONE;

                    // Same left-then-right rule for the dynamic button as in the one-argument
                    // Open.
                    if (ScanData.Current.LeftGaitScanData != null)
                    {
                        if (ScanData.Current.LeftGaitScanData.NumberOfFrames > 0)
                        {
                            EnableDynamics(ScanData.Current.LeftGaitScanData);
                            MyApp.AppMainWindow.ribbon.btnDynamic.IsEnabled = true;
                        }
                    }
                    else if (ScanData.Current.RightGaitScanData != null)
                    {
                        if (ScanData.Current.RightGaitScanData.NumberOfFrames > 0)
                        {
                            EnableDynamics(ScanData.Current.RightGaitScanData);
                            MyApp.AppMainWindow.ribbon.btnDynamic.IsEnabled = true;
                        }
                    }

                    if (ScanData.Current.StaticGaitScanData != null)
                    {
                        MyApp.AppMainWindow.ribbon.btnStatic.IsEnabled = true;
                    }

                    // OriginalScanId and the findings icon follow only the main-panel scan, never
                    // the compare scan.
                    Globals.OriginalScanId = ScanId;
                    ChangeExaminationFindingsIcon(ScanId);
                }
                else
                {
                    ScanData.Current.LeftCompareGaitScanData = array[0];
                    ScanData.Current.RightCompareGaitScanData = array[1];
                    ScanData.Current.StaticCompareGaitScanData = array[2];

                }
                MyApp.AppMainWindow.SetProgressBarValue(70);
                // Shows the scan's left and right dynamic data in the requested panel.
                ShowDynamic(gaitScan, dp, array[0], array[1]);

                Globals.Flatbed = null;

                //Updating Dynamic Buttons State
                if (dp.Name.ToLower().Trim() == "dp3")
                {
                    // Only the compare panel dp3 gets its size reset.
                    ResetSizeCompareScan();
                } 
                // When both panels hold a DynamicScanControl as their first child, the flatbed
                // compare group on the ribbon is hidden.
                if (MyApp.AppMainWindow.dp2.Children.Count > 0 && MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(DynamicScanControl) && MyApp.AppMainWindow.dp3.Children.Count > 0 && MyApp.AppMainWindow.dp3.Children[0].GetType() == typeof(DynamicScanControl))
                {
                    MyApp.AppMainWindow.ribbon.rgbsCompare_Flatbed.Visibility = Visibility.Collapsed;
                }

                // As in the other overload, rotate is disabled unless both only-modes are set.
                if (!AppSettings.OnlyStatic || !AppSettings.OnlyPostural)
                {
                    MyApp.AppMainWindow.ribbon.btnRotate.IsEnabled = false;
                }

                // Enables the patient lists again after a successful load.
                EnablePatientLists(true);
            }
            catch (Exception excp)
            {
                LoggerAsync.Current.LogError(excp);
                EnablePatientLists(true);
            }
        }
        #endregion

        /// <summary>
        /// The scan list and the order list are always switched together.
        /// </summary>
        public static void EnablePatientLists(bool isEnabled)
        {
            //for CompareScans Dynamic Buttons Getting Disabled.
            MyApp.AppMainWindow.myPatientsScanListExpanderControl.IsEnabled = isEnabled;
            MyApp.AppMainWindow.myPatientsOrderListExpanderControl.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Opens a Dynamic Scan from the selected Patient Scan Tree View Item 
        /// </summary>
        public static void Open()
        {
            // Only a selected scan node opens a scan; a patient node or no selection does nothing.
            var objScanData = MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem as TreeViewScanData;
            if (objScanData != null) Open(objScanData.ScanId);
        }
        
    }
}
