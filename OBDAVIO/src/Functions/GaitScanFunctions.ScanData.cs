/*
 * Opens gait scans chosen in the patient tree, sets the ribbon state after the opening animation,
 * and rebuilds scan recordings from stored byte buffers. The two Initial methods read the tree's
 * selected item and pass its scan id to an Open overload. RetrieveGaitScanData loads a GaitScan
 * and builds one GaitScanData per stored part: left and right through CreateGaitScanData, static
 * through the byte-array overload with protocol 0, and postural through LoadPosturalDetails. Each
 * byte buffer is loaded into a PlateHandler store, and the returned store id is kept on the data
 * object for the parameter calls that follow.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using MessageBox = System.Windows.MessageBox;

using OBDAVIO;
using Data;
using Facade;
using Data.Enum;

using System.Windows.Media.Imaging;   //for the XXXProperty


namespace OBDAVIO.Functions
{
    public static partial class GaitScanFunctions
    {
        /// <summary>
        /// When neither restriction is set, the ribbon defaults to Dynamic with all scan groups
        /// enabled. When one is set, the report groups are disabled, and GaitScan_Report is enabled
        /// again further down for postural-only.
        /// </summary>
        public static void storyboardIn_Completed(object sender, EventArgs e)
        {
            // If AppSettings.OnlyStatic the scan must be static
            // If AppSettings.OnlyPostural the scan must be postural

            if ((!Model.AppSettings.OnlyStatic) && (!Model.AppSettings.OnlyPostural))
            {
                // When entering a profile, the default Gaitscan is Dynamic
                SetCheckDynamic(MyApp.AppMainWindow.ribbon.btnMaxOfMax); 
                EnableScanAllGroups(true);
            }
            else
            {
                MyApp.AppMainWindow.ribbon.rgbGaitScan_Report.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.rgbReportScantoReviewGS.IsEnabled = false;
            }

            // In static-only mode the Static button's check state is left untouched; in any other
            // mode it is cleared here.
            if ((!Model.AppSettings.OnlyStatic))         
            {
                MyApp.AppMainWindow.ribbon.btnStatic.IsChecked = false;
            }

            if ((!Model.AppSettings.OnlyPostural))           
            {
                MyApp.AppMainWindow.ribbon.btnPostural.IsChecked = false;
            }

            if (Model.AppSettings.OnlyPostural) 
            {
                MyApp.AppMainWindow.ribbon.rgbGaitScan_Report.IsEnabled = true;
            }

            MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = true;
            // Marks the shared scan mode as Open, which other members of this class read.
            currentScanActionMode = ScanActionMode.Open;
            MyApp.AppMainWindow.ribbon.btnCloseScan.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.IsEnabled = true;
            if ((!Model.AppSettings.OnlyStatic) && (!Model.AppSettings.OnlyPostural))
            {
                // The first recorded part wins: either foot's dynamic data comes before static,
                // and static before postural. For example, a scan with left and static data ends
                // with Dynamic checked and Rotate disabled.
                if (ScanData.Current.LeftGaitScanData != null || ScanData.Current.RightGaitScanData != null)                      
                {
                    MyApp.AppMainWindow.ribbon.btnDynamic.IsChecked = true;
                    MyApp.AppMainWindow.ribbon.btnRotate.IsEnabled = false;
                }
                else if (ScanData.Current.StaticGaitScanData != null)                       
                {
                    MyApp.AppMainWindow.ribbon.btnStatic.IsEnabled = true;
                    MyApp.AppMainWindow.ribbon.btnStatic.IsChecked = true;                 
                }
                else if (ScanData.Current.PosturalGaitScanData != null)                       
                {
                    MyApp.AppMainWindow.ribbon.btnPostural.IsChecked = true; 
                }
                else
                {
                    // A scan with no recorded part leaves all three mode buttons unchecked.
                    MyApp.AppMainWindow.ribbon.btnDynamic.IsChecked = false;
                    MyApp.AppMainWindow.ribbon.btnStatic.IsChecked = false;
                    MyApp.AppMainWindow.ribbon.btnPostural.IsChecked = false;
                }
            }
        }
        
        public static void InitialCompareScan(DockPanel dp)
        {
            // With no selection in the tree, nothing is opened.
            if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem != null)
            {
                // The cast throws an InvalidCastException if the selected node is not a
                // TreeViewScanData.
                TreeViewScanData item = (TreeViewScanData)MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;

                // Unlike InitialOpenScan, this passes the dock panel to the Open overload.
                Open(dp, item.ScanId);
            }
        }

        public static void InitialOpenScan(DockPanel dp)
        {
            if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem != null)
            {
                TreeViewScanData item = (TreeViewScanData)MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;

                Open(item.ScanId);
            }
        }

        /// <summary>
        ///  Retrieved the Data from the stored in the GaitScan object
        /// </summary>
        public static GaitScanData RetrieveGaitScanData(byte[] ScannedData, int protocolId)
        {
            int start, last, nbitem;

            GaitScanData GaitScanData = new GaitScanData();
            GaitScanData.ScannedData = ScannedData;
            // buffer refers to the same array as ScannedData, not a copy.
            byte[] buffer = ScannedData;
            // A store id of -1 means the load failed, and the method then returns null.
            GaitScanData.StoreId = PlateHandler.Load(buffer, buffer.Length, protocolId, 24, 2);

            if (GaitScanData.StoreId == -1)
            {
                return null;
            }

            // Pointers to the locals let the native call fill all three; the frame count is taken
            // from the third out value.
            unsafe { PlateHandler.StatusMeasurementInStore(GaitScanData.StoreId, &start, &nbitem, &last); }
            GaitScanData.NumberOfFrames = last;

            // Protocol 0 retrieves static parameters; any other id retrieves dynamic ones.
            if (protocolId == 0)
            {
                PlateHandler.RetrieveStaticParameters(GaitScanData);
            }
            else
            {
                PlateHandler.RetrieveDynamicParameters(GaitScanData);
            }
            return GaitScanData;
        }

        /// <summary>
        /// Loads the stored gait scan scanId into gaitScan and returns its recordings in the order
        /// left, right, static, postural; a part the scan lacks stays null. Null when no such scan.
        /// </summary>
        public static GaitScanData[] RetrieveGaitScanData(string scanId, out GaitScan gaitScan)
        {
            // gaitScan is assigned before Load, so the caller gets the object even when this
            // returns null.
            gaitScan = new GaitScan { ScanId = scanId };
            if (!gaitScan.Load())
                return null;

            var array = new GaitScanData[4];
            if (gaitScan.LeftScannedData != null)
                array[0] = CreateGaitScanData(gaitScan, LeftOrRight.Left);
            if (gaitScan.RightScannedData != null)
                array[1] = CreateGaitScanData(gaitScan, LeftOrRight.Right);
            if (gaitScan.StaticScannedData != null)
                array[2] = RetrieveGaitScanData(gaitScan.StaticScannedData, 0);
            if (gaitScan.PosturalScannedData != null)
            {
                var postural = new GaitScanPosturalData { ScannedData = gaitScan.PosturalScannedData };
                // A null PosturalCops is passed on as an empty string.
                LoadPosturalDetails(postural, gaitScan.PosturalCops ?? string.Empty);
                array[3] = postural;
            }
            return array;
        }

        /// <summary>
        ///  Created the GaitScanData Object from a byt[] retrieve from the Database
        /// </summary>
        private static GaitScanData CreateGaitScanData(GaitScan scan, LeftOrRight direction)
        {
            GaitScanData GaitScanData = new GaitScanData
            {
                ProtocolId = direction == LeftOrRight.Left ? scan.LeftProtocolId : scan.RightProtocolId,
                ScannedData = direction == LeftOrRight.Left ? scan.LeftScannedData : scan.RightScannedData
            };

            byte[] buffer = GaitScanData.ScannedData;
            // The buffer is always loaded with protocol 1; the side's stored protocol id is only
            // recorded in ProtocolId.
            GaitScanData.StoreId = PlateHandler.Load(buffer, buffer.Length, 1, 24, 2);

            int status, start, nbitem;
            // The frame count is read before StoreId is checked, and comes from the third out
            // value.
            unsafe { PlateHandler.StatusMeasurementInStore(GaitScanData.StoreId, &status, &start, &nbitem); }
            GaitScanData.NumberOfFrames = nbitem;

            // Dynamic parameters are retrieved only when the store loaded.
            if (GaitScanData.StoreId != -1)
            {
                PlateHandler.RetrieveDynamicParameters(GaitScanData);
            }

            // An empty COP list disposes the object and returns null; a null list passes through.
            if (GaitScanData.COPPoints != null && GaitScanData.COPPoints.Count < 1)
            {
                GaitScanData.Dispose();
                return null;
            }

            string sPain = direction == LeftOrRight.Left ? scan.LeftPain.Trim() : scan.RightPain.Trim();
            // The pain string is converted only when it is non-empty after trimming, so "  "
            // leaves Pain unset.
            if (!string.IsNullOrEmpty(sPain))
            {
                GaitScanData.Pain = FlatbedHelper.ConvertStringToPain(sPain);
            }

            string sCallus = direction == LeftOrRight.Left ? scan.LeftCallus.Trim() : scan.RightCallus.Trim();
            if (!string.IsNullOrEmpty(sCallus))
            {
                // The callus string is parsed with the same converter as pain.
                GaitScanData.Callus = FlatbedHelper.ConvertStringToPain(sCallus);
            }
            return GaitScanData;
        }
    }
}
