/*
 * Drives a WIA document scanner along two separate paths. The automation path works like this:
 * ConnectToscanner matches the stored device id against the installed devices, and Scan() writes
 * the item properties from a ScannerSetting. It then transfers the image on a background worker
 * with a 70-second limit, saves it to a bitmap file in application data, and returns it only when
 * its pixel size matches the settings. The Leadtools path runs HookUpScanner, which checks or
 * selects a device, then InitializeScanner, then Scan(ref, bool) under a lock, then AcquireLead.
 * AcquireLead starts the session, selects the device, enumerates items to set resolution, extent
 * and file-transfer properties, acquires to file and shuts the session down in a finally block.
 * Static fields are shared by every instance and are filled by enumeration callbacks before they
 * are read.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.IO;
using Leadtools;
using Leadtools.Wia;
using WIA;
using welvario.logger;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBox = System.Windows.MessageBox;

namespace OBDAVIO
{
    //MODULE
    public partial class Scanner
    {
        /// <summary>
        /// Shared by all instances. InitializeScanner creates a new session on every successful
        /// call, and AcquireLead calls InitializeScanner only while this is still null.
        /// </summary>
        public static WiaSession WiaSession;
        /// <summary>
        /// Resolution that FindResolution picks whenever the device reports it. It also seeds both
        /// scan resolution fields.
        /// </summary>
        private const int DESIRED_RESOLUTION = 200;
        /// <summary>
        /// Filled from each device's minimum start position while capabilities are enumerated.
        /// </summary>
        private static int _scanStartXPos;
        private static int _scanStartYPos;
        /// <summary>
        /// These keep DESIRED_RESOLUTION until a device reports raw resolution capabilities, at
        /// which point FindResolution replaces them. SetResolutionProperties copies them into every
        /// item.
        /// </summary>
        private static int _scanXResolution = DESIRED_RESOLUTION;
        private static int _scanYResolution = DESIRED_RESOLUTION;
        /// <summary>
        /// Starts as Empty. The options actually given to the session are built by
        /// SetAquireOptions.
        /// </summary>
        public static WiaAcquireOptions WiaAcquireOptions = WiaAcquireOptions.Empty;
        /// <summary>
        /// Default 25. Enumerating the extent range capabilities changes it to the device minimum
        /// plus 25, so a minimum of 10 gives 35.
        /// </summary>
        private static int _rapidScanXExtent = 25;
        private static int _rapidScanYExtent = 25;
        /// <summary>
        /// Matched against enumerated device names in thisSession_EnumDevicesEvent. Scan(ref, bool)
        /// and SetDevice overwrite it.
        /// </summary>
        public static string ScannerName = "";

        /// <summary>
        /// True only while AcquireLead is inside its acquisition block. It is cleared on every exit
        /// from that block.
        /// </summary>
        public bool _wiaAcquiring;
        public bool _deviceSelected;
        private bool _wiaAvailable = false;

        /// <summary>
        /// Belongs to each instance, so it orders only the Scan calls made through the same Scanner
        /// object.
        /// </summary>
        private readonly object _scannerLockObject = new object();

        #region Fields
        /// <summary>
        /// Chosen by InitializeScanner and used by GetDeviceId. AcquireLead overwrites it with
        /// Wia10 before Startup.
        /// </summary>
        private WiaVersion _wiaVersion;
        #endregion

        #region Scanner
        /// <summary>
        /// Set by ConnectToscanner and read by Scan(); Dispose clears it.
        /// </summary>
        private WIA.Device _objDevice;
        private ScannerSetting _objScannerSetting;
        /// <summary>
        /// Always null. It is passed as the source item to AcquireToFile.
        /// </summary>
        private readonly object _sourceItem = null;
        #endregion

        /// <summary>
        /// Set by Scan(ref, bool). SetResolutionProperties reads it to choose between the
        /// rapid-scan extents and a supported device's standard size.
        /// </summary>
        private bool _rapidScan = false;

        public Scanner()
        {

        }

        ~Scanner()
        {
            // Dispose only drops references, so running it from the finalizer releases no COM
            // object directly.
            Dispose();
        }

        /// <summary>
        /// Safe to call repeatedly: it only nulls the device and the setting, so a later Scan()
        /// through the automation path needs a new setting.
        /// </summary>
        public void Dispose()
        {
            _objDevice = null;
            _objScannerSetting = null;
        }

        /// <summary>
        /// Prefers WIA 2.0 and falls back to 1.0. When neither is available it returns false and
        /// leaves the shared session as it was. When one is available it replaces the shared
        /// session, hooks the acquire event and, if no device id is stored yet, enumerates devices
        /// to find one.
        /// </summary>
        private bool InitializeScanner()
        {
            _wiaAvailable = WiaSession.IsAvailable(WiaVersion.Wia20);
            if (!_wiaAvailable)
            {
                _wiaAvailable = WiaSession.IsAvailable(WiaVersion.Wia10);
            }
            if (_wiaAvailable)
            {
                ConfigureKeepAlive();

                if (WiaSession.IsAvailable(WiaVersion.Wia20))
                {
                    _wiaVersion = WiaVersion.Wia20;
                }
                else
                {
                    _wiaVersion = WiaVersion.Wia10;
                }
                // Every successful call drops the previous shared session, and HookUpScanner
                // reaches this on each hookup.
                WiaSession = new WiaSession();
                WiaSession.AcquireEvent += _wiaSession_AcquireEvent;
                if (WIAScanners.WIAStatic.DeviceId.Equals(string.Empty))
                {
                    GetDeviceId();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enumerates on a separate short-lived session so the shared one is not started or shut
        /// down here. Each device raises thisSession_EnumDevicesEvent, which stores the id of a
        /// name match. Errors are logged; only the "no WIA hardware devices" text is turned into a
        /// "No scanners found!" exception, and every other error is swallowed.
        /// </summary>
        private void GetDeviceId()
        {
            try
            {
                WiaSession thisSession = new WiaSession();
                thisSession.EnumDevicesEvent += thisSession_EnumDevicesEvent;

                thisSession.Startup(_wiaVersion);
                thisSession.EnumDevices();

                thisSession.Shutdown();

                thisSession = null;
            }
            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
                if (exception.ToString().IndexOf("There are no WIA hardware devices", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    throw new Exception("No scanners found!");
                }
            }
        }

        /// <summary>
        /// Subscribed in InitializeScanner. Acquire progress is ignored.
        /// </summary>
        private void _wiaSession_AcquireEvent(object sender, WiaAcquireEventArgs e)
        {
        }

        /// <summary>
        /// ConnectToscanner, SetProperties, CheckSize and Scan() all read the setting, so the
        /// automation path needs this constructor rather than the parameterless one.
        /// </summary>
        public Scanner(ScannerSetting scannerSetting)
        {
            _objScannerSetting = scannerSetting;
        }

        //function for checking size of scanned image
        private bool CheckSize(Bitmap bmp)
        {
            // Exact pixel match of dots per inch times the configured size. With the defaults this
            // is 200 × 8.5 = 1700 wide and 200 × 12 = 2400 high; any other size rejects the scan.
            return (bmp.Width == _objScannerSetting.DPI * _objScannerSetting.SCAN_WIDTH
                && bmp.Height == _objScannerSetting.DPI * _objScannerSetting.SCAN_HEIGTH);
        }

        /// <summary>
        /// Sets one WIA property of the item (by property id) to the value as an int.
        /// </summary>
        private static void SetProperty(WIA.Item item, object propertyId, object value)
        {
            // The COM lookup takes the id by reference as an object, which is why the id is boxed
            // rather than passed as a string directly.
            WIA.Property property = item.Properties.get_Item(ref propertyId);
            // Convert.ToInt32 turns a double product such as 1700.0 into the integer the property
            // expects.
            object intValue = Convert.ToInt32(value);
            property.set_Value(ref intValue);
        }

        //function for setting property of scanner
        private void SetProperties(WIA.Item item)
        {
            // The first property that fails stops the rest. The error is only logged, and Scan()
            // goes on with whatever was already set.
            try
            {
                SetProperty(item, "6146", _objScannerSetting.COLOR_MODE);  //colormode
                SetProperty(item, "6147", _objScannerSetting.DPI);  //horizontal resolution
                SetProperty(item, "6148", _objScannerSetting.DPI);  //vertical resolution
                SetProperty(item, "6149", 0);  //horizontal start
                SetProperty(item, "6150", 0);  //vertical start
                SetProperty(item, "6151", _objScannerSetting.DPI * _objScannerSetting.SCAN_WIDTH);  //horizontal width
                SetProperty(item, "6152", _objScannerSetting.DPI * _objScannerSetting.SCAN_HEIGTH);  //vertical height
            }
            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
            }
        }

        //extracts deviceid
        private string GetDeviceId(string Id)
        {
            string DeviceId = "";
            // Keeps the text before the first backslash and strips braces, so ids from different
            // sources compare equal. For example, "{ABC}\0001" becomes "ABC".
            var pos = Id.IndexOf(@"\", StringComparison.OrdinalIgnoreCase);
            DeviceId = pos > -1 ? Id.Remove(pos) : Id;
            return DeviceId.Replace("{", "").Replace("}", "");
        }

        //connect to scanner
        public bool ConnectToscanner()
        {
            // Returns true when a device whose normalized id matches is connected, or when Connect
            // fails with one specific HRESULT message. In that second case _objDevice keeps its
            // previous value.
            var D1 = new WIA.DeviceManager();

            // Overwrites the setting's id on every call. An empty stored id returns false without
            // enumerating anything.
            _objScannerSetting.DEVICEID = GetDeviceId(WIAScanners.WIAStatic.DeviceId);

            if (!_objScannerSetting.DEVICEID.Equals(""))
            {
                foreach (WIA.DeviceInfo info in D1.DeviceInfos)
                {
                    string DeviceId = GetDeviceId(info.DeviceID);
                    if (DeviceId == _objScannerSetting.DEVICEID)
                    {
                        //must release device after this function ends.
                        try
                        {
                            _objDevice = info.Connect();
                        }
                        catch (Exception exception)
                        {
                            // Matches the exact message text; any other connect failure returns
                            // false.
                            if (exception.Message == "Exception from HRESULT: 0x80210006")
                            {
                                return true;
                            }
                            return false;

                        }
                        return true;
                    }
                }
            }
            return false;
        }

        //scan image to file
        public Bitmap Scan()
        {
            ImageFile image = null;
            bool isScanSuccessfull = false;
            if (ConnectToscanner())
            {
                image = null;
                Bitmap bmp = null;
                try
                {
                    // WIA automation collections are 1-based, so this is the device's first item.
                    Item item = _objDevice.Items[1];
                    SetProperties(item);


                    // The transfer runs on a worker while this thread busy-polls bCanExit. After
                    // 70 seconds a warning is shown and Scan() gives up, leaving the worker
                    // running.
                    using (var worker = new BackgroundWorker())
                    {

                        var bCanExit = false;
                        var dt = DateTime.Now;
                        worker.DoWork += (s, args) =>
                        {
                            try
                            {
                                image = (ImageFile) (item).Transfer("{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}");
                                isScanSuccessfull = true;
                            }
                            finally
                            {
                                // Set even when Transfer throws, so the wait loop ends.
                                // isScanSuccessfull then stays false, and the worker's exception
                                // is not seen here.
                                bCanExit = true;
                            }
                        };
                        worker.RunWorkerCompleted += (s, args) => { };
                        worker.RunWorkerAsync();
                        while (!bCanExit)
                        {
                            if (DateTime.Now.Subtract(dt).TotalSeconds > 70)
                            {
                                System.Windows.Forms.MessageBox.Show(TeltaTec.Resources.Strings.OBDAVIO_Scanner_MessageBox_ScannerDeviceConflict, TeltaTec.Resources.Strings.TCS_MessageBox_Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                bCanExit = true;
                                isScanSuccessfull = false;
                            }
                        }
                    }

                    if (!isScanSuccessfull)
                    {
                        return null;
                    }

                    // The same application-data file that SetAquireOptions names for the Leadtools
                    // path.
                    string imageFileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ScannerSetting.ScanImageFile);
                    if (File.Exists(imageFileName))
                    {
                        // Removing the old image first means SaveFile always writes a fresh file.
                        File.Delete(imageFileName);// must delete the old image
                    }

                    image.SaveFile(imageFileName);  //must save to file
                    image = null;
                    // A Bitmap built from a file keeps that file open while it lives. The caller
                    // must dispose the returned bitmap before the next Scan() can delete the file.
                    bmp = new Bitmap(imageFileName); //must load from file
                    if (CheckSize(bmp))  //check size
                    {
                        return bmp;
                    }
                    // A wrong-sized image is released and null is returned.
                    bmp.Dispose();
                }
                catch (Exception exception)
                {
                    LoggerAsync.Current.LogError(exception);
                    return null;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Only ever turns KeepAlive off: when the configured scanner name does not contain the
        /// constant (case-sensitive), KeepAlive is cleared; otherwise it is left unchanged.
        /// </summary>
        private void ConfigureKeepAlive()
        {
            const string HP = "HP";

            if (!Model.AppSettings.Scanner.Contains(HP))
            {
              Model.AppSettings.KeepAlive = false;
            }
        }

        void thisSession_EnumDevicesEvent(object sender, WiaEnumDevicesEventArgs e)
        {
            var str = "";
            // Cutting at IndexOf("#") - 1 also drops the character before "#". For example,
            // "Scanner X #2" becomes "Scanner X".
            if (e.DeviceName.IndexOf("#", StringComparison.OrdinalIgnoreCase) > -1)
            {
                str = e.DeviceName.Substring(0, e.DeviceName.IndexOf("#", StringComparison.Ordinal) - 1);
            }
            else
            {
                str = e.DeviceName;
            }
            // Matches in either direction. Because every string contains "", an empty ScannerName
            // matches every device, and the last one enumerated wins.
            if (str.Contains(Scanner.ScannerName) || Scanner.ScannerName.Contains(str))
            {
                WIAScanners.WIAStatic.DeviceId = e.DeviceID;
            }
        }

        /// <summary>
        /// This method shows a scanner selection Windows common dialog
        /// </summary>
        /// <param name="wiaDevice"></param>
        /// <returns></returns>
        private bool SetDevice(WiaSession wiaDevice)
        {
            // Shows the device-selection dialog only when no device id is stored, then selects the
            // stored device and enumerates its items to collect capabilities. Returns false on a
            // cancelled dialog or when the device cannot be selected.
            object rootItem = null;
            if (WIAScanners.WIAStatic.DeviceId.Equals(string.Empty) || WIAScanners.WIAStatic.DeviceId == "")
            {
                // Shell out a select device dialog box to select the proper user's scanner
                if (wiaDevice.SelectDeviceDlg(MyApp.AppMainWindow.Wpf32Wnd, WiaDeviceType.Default, WiaSelectSourceFlags.NoDefault) == System.Windows.Forms.DialogResult.No)
                {
                    return false;
                }
                rootItem = WiaSession.GetRootItem(null);
                //get selected scanner name.  this is the only property we can't set.
                WiaSession.GetPropertyString(rootItem, null, WiaPropertyId.DeviceName);
                // GetDeviceId's enumeration uses this name to find and store the id of the chosen
                // device.
                ScannerName = WiaSession.GetSelectedDevice();
                if (WIAScanners.WIAStatic.DeviceId.Equals(string.Empty))
                {
                    GetDeviceId();
                }
            }
            //select the saved device
            try
            {
                // On a busy device the user is warned and HookUpScanner runs the whole hookup
                // again. This re-enters Scan's lock on the same thread, which Monitor allows. The
                // Disconnected status written afterwards overrides whatever the nested call set.
                wiaDevice.SelectDevice(WIAScanners.WIAStatic.DeviceId);
            }
            catch (WiaException exception)
            {
                //Could not select device.
                if (exception.Message.ToLower().Trim() == @"the wia device is busy.")
                {
                    MessageBox.Show(TeltaTec.Resources.Strings.OBDAVIO_Scanner_MessageBox_ScannerBusy, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    HookUpScanner();
                }

                //Set Status property to ShowError scanner selection and quit
                MyApp.AppMainWindow.statusbar.ScannerStatus = Model.ScannerState.Disconnected;
                return false;
            }
            rootItem = WiaSession.GetRootItem(null);
            //Scanners can be composed of many items, such as a scanner/printer/fax combo.  We can't be sure which
            //Item has the properties we want to set, so we will need to find them by enumerating the items and
            //looking at their capabilities.
            WiaSession.EnumItemsEvent += _wiaSession_EnumItemsEvent;
            WiaSession.EnumChildItems(rootItem);
            WiaSession.EnumItemsEvent -= _wiaSession_EnumItemsEvent;
            return true;
        }

        /// <summary>
        /// Enumerates the capabilities of each child item and then frees it. The handler is
        /// attached only for that one item.
        /// </summary>
        private void _wiaSession_EnumItemsEvent(object sender, WiaEnumItemsEventArgs e)
        {
            if (e.Item != null)
            {
                WiaSession.EnumCapabilitiesEvent += _wiaSession_EnumCapabilitiesEvent;
                WiaSession.EnumCapabilities(e.Item, WiaEnumCapabilitiesFlags.None);
                WiaSession.EnumCapabilitiesEvent -= _wiaSession_EnumCapabilitiesEvent;
                WiaSession.FreeItem(e.Item);
            }
        }

        /// <summary>
        /// Each reporting item overwrites the values from earlier items, so the last item that
        /// reports a capability decides it.
        /// </summary>
        private void _wiaSession_EnumCapabilitiesEvent(object sender, WiaEnumCapabilitiesEventArgs e)
        {
            if (e.CapabilitiesCount > 0)
            {
                if ((WiaPropertyId)e.Capability.PropertyId == WiaPropertyId.HorizontalExtentRange)
                {
                    // For example, a minimum extent of 100 gives a rapid-scan extent of 125.
                    _rapidScanXExtent = e.Capability.Values.RangeValues.MinimumValue + 25;
                }
                if ((WiaPropertyId)e.Capability.PropertyId == WiaPropertyId.VerticalExtentRange)
                {
                    _rapidScanYExtent = e.Capability.Values.RangeValues.MinimumValue + 25;
                }
                if ((WiaPropertyId)e.Capability.PropertyId == WiaPropertyId.RawHorizontalResolution)
                {
                    _scanXResolution = FindResolution(e.Capability);
                }
                if ((WiaPropertyId)e.Capability.PropertyId == WiaPropertyId.RawVerticalResolution)
                {
                    _scanYResolution = FindResolution(e.Capability);
                }
                if ((WiaPropertyId)e.Capability.PropertyId == WiaPropertyId.HorizontalStartPosition)
                {
                    _scanStartXPos = e.Capability.Values.RangeValues.MinimumValue;
                }
                if ((WiaPropertyId)e.Capability.PropertyId == WiaPropertyId.VerticalStartPosition)
                {
                    _scanStartYPos = e.Capability.Values.RangeValues.MinimumValue;
                }
            }
        }

        /// <summary>
        /// Returns DESIRED_RESOLUTION when the list contains it or the range includes it. Otherwise
        /// it parses the first list entry, so a list of 75, 150 and 300 gives 75. It returns 0 when
        /// that entry does not parse as an integer.
        /// </summary>
        private int FindResolution(WiaCapability wiaCapability)
        {
            bool found = false;
            int resolution = 0;
            if ((wiaCapability.PropertyAttributes & WiaPropertyAttributes.List) == WiaPropertyAttributes.List)
            {
                int outVal = 0;
                foreach (object oValue in (System.Collections.Generic.List<Object>)wiaCapability.Values.ListValues.Values)
                {
                    if (Int32.TryParse(oValue.ToString(), out outVal))
                    {
                        if (outVal == DESIRED_RESOLUTION)
                        {
                            resolution = DESIRED_RESOLUTION;
                            found = true;
                        }
                    }
                }
            }
            else if ((wiaCapability.PropertyAttributes & WiaPropertyAttributes.Range) == WiaPropertyAttributes.Range)
            {
                if ((DESIRED_RESOLUTION >= wiaCapability.Values.RangeValues.MinimumValue)
                  & (DESIRED_RESOLUTION <= wiaCapability.Values.RangeValues.MaximumValue))
                {
                    resolution = DESIRED_RESOLUTION;
                    found = true;
                }
            }
            if (!found)
            {
                int resol = 0;
                if (Int32.TryParse(((System.Collections.Generic.List<Object>)wiaCapability.Values.ListValues.Values)[0].ToString(), out resol))
                {
                    resolution = resol;
                }
            }
            return resolution;
        }

        /// <summary>
        /// Applies the item properties to every child of the root item through
        /// wiaSession_EnumItemsEvent. Nothing happens when there is no root item.
        /// </summary>
        private void SetScanProperties()
        {
            object rootItem = WiaSession.GetRootItem(null);
            if (rootItem != null)
            {
                WiaSession.EnumItemsEvent += wiaSession_EnumItemsEvent;
                WiaSession.EnumChildItems(rootItem);
                WiaSession.EnumItemsEvent -= wiaSession_EnumItemsEvent;
            }
        }

        private bool SetImageEffectsProperties(ref WiaProperties properties)
        {
            WiaImageEffectsProperties wiaImageEffectsProperties = properties.ImageEffects;
            return true;
        }

        /// <summary>
        /// For each item, fills resolution and transfer settings into one properties object, writes
        /// them, sets the acquire options, and writes them again with the result handler attached.
        /// The item is freed afterwards.
        /// </summary>
        private void wiaSession_EnumItemsEvent(object sender, WiaEnumItemsEventArgs e)
        {
            if (e.Item != null)
            {
                //Set millimeter properties
                var scannerProperties = WiaSession.GetProperties(e.Item);
                SetResolutionProperties(ref scannerProperties);
                SetDataTransferProperties(ref scannerProperties);
                SetImageEffectsProperties(ref scannerProperties);
                WiaSession.SetProperties(e.Item, scannerProperties);
                // The session must hold these options before AcquireLead calls AcquireToFile.
                WiaSession.AcquireOptions = SetAquireOptions();
                WiaSession.SetPropertiesEvent += wiaSession_SetPropertiesEvent;
                // Set the properities or delegate to handle the properties we are interested in getting values for.
                WiaSession.SetProperties(e.Item, scannerProperties);
                WiaSession.SetPropertiesEvent -= wiaSession_SetPropertiesEvent;
                WiaSession.FreeItem(e.Item);
            }
        }

        /// <summary>
        /// Resolution comes from capability enumeration. In rapid mode the size comes from the
        /// rapid-scan extents. Otherwise the last supported device whose description appears in the
        /// configured scanner name gives a standard size; when none match, width and height keep
        /// the device's values. The scan is fixed at 24 bits per pixel, unrotated, from origin 0,0.
        /// </summary>
        private bool SetResolutionProperties(ref WiaProperties properties)
        {
            WiaImageResolutionProperties imageResoloution = properties.ImageResolution;
            imageResoloution.HorizontalResolution = _scanXResolution;
            imageResoloution.VerticalResolution = _scanYResolution;

            if (_rapidScan)
            {
                imageResoloution.Width = _rapidScanXExtent;
                imageResoloution.Height = _rapidScanYExtent;
            }
            else
            {
                foreach (var wd in WIAScanners.WIAStatic.SupportedDevices)
                {
                    if (Model.AppSettings.Scanner.Contains(wd.ScannerDescription))
                    {
                        var ss = wd.StandardSize;
                        imageResoloution.Width = ss.Width;
                        imageResoloution.Height = ss.Height;
                    }
                }
            }
            imageResoloution.BitsPerPixel = 24;
            imageResoloution.RotationAngle = 0;
            imageResoloution.XPos = 0;
            imageResoloution.YPos = 0;
            properties.ImageResolution = imageResoloution;
            return true;
        }

        private void wiaSession_SetPropertiesEvent(object sender, WiaSetPropertiesEventArgs e)
        {
            if (e.Error <= 0)
            {
                System.Windows.Forms.MessageBox.Show(TeltaTec.Resources.Strings.OBDAVIO_Scanner_MessageBox_ErrorProperty + e.PropertyId.ToString(),
                                                     TeltaTec.Resources.Strings.TCS_MessageBox_Title + " - " + TeltaTec.Resources.Strings.OBDAVIO_Scanner_MessageBox_ScannerError,
                                                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns false rather than throwing. Scan returns false straight away when no device has
        /// been flagged as selected.
        /// </summary>
        public bool DoRapidScan()
        {
            try
            {
                var deviceName = Model.AppSettings.Scanner;
                if (!Scan(ref deviceName, true))
                {
                    return false;
                }
                Model.AppSettings.Scanner = deviceName;

                return true;
            }
            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
                return false;
            }

        }

        /// <summary>
        /// Uncompressed colour BMP file transfer, matching the .bmp name in SetAquireOptions.
        /// </summary>
        private bool SetDataTransferProperties(ref WiaProperties properties)
        {
            WiaDataTransferProperties dataTransferProperties = properties.DataTransfer;
            dataTransferProperties.TransferMode = WiaTransferMode.File;
            dataTransferProperties.Format = WiaFileFormats.Bmp;
            dataTransferProperties.ImageDataType = WiaImageDataType.Color;
            dataTransferProperties.Compression = WiaCompressionMode.None;
            return true;
        }

        /// <summary>
        /// Selects a scanner when none is configured or the configured one is not connected, then
        /// initializes the session and runs a rapid scan. Returns Ready only when that scan
        /// succeeds; every failure or exception yields Disconnected.
        /// </summary>
        public Model.ScannerState HookUpScanner()
        {
            var selectedSavedDevice = WIAScanners.WIAStatic.DeviceId;

            if (string.IsNullOrEmpty(Model.AppSettings.Scanner))
            {
                if (!WIAScanners.WIAStatic.SelectScanner())
                {
                    return Model.ScannerState.Disconnected;
                }
            }
            WIAScanners.WIAStatic.SelectedDeviceName = Model.AppSettings.Scanner;
            WIAScanners.WIAStatic.DeviceSelected = CheckScannerConnected();
            // Blocks the calling thread for one second before acting on the connection check.
            System.Threading.Thread.Sleep(1000);

            if (!WIAScanners.WIAStatic.DeviceSelected)
            {
                if (!WIAScanners.WIAStatic.SelectScanner())
                {
                    return Model.ScannerState.Disconnected;
                }
            }
            try
            {
                ConfigureKeepAlive();
                MyApp.AppMainWindow.statusbar.ScannerStatus = Model.ScannerState.Scanning;
                // The result is ignored. AcquireLead tries to initialize again if the session is
                // still null.
                InitializeScanner();
                if (Scan(ref WIAScanners.WIAStatic.SelectedDeviceName, true))
                {
                    return Model.ScannerState.Ready;
                }

                return Model.ScannerState.Disconnected;
            }
            catch (Exception error)
            {
                LoggerAsync.Current.LogError(error);
                return Model.ScannerState.Disconnected;
            }
        }

        /// <summary>
        /// False when no device name is selected; otherwise the known-device check decides.
        /// </summary>
        private bool CheckScannerConnected()
        {
            var rez = false;
            if (!string.IsNullOrEmpty(WIAScanners.WIAStatic.SelectedDeviceName))
            {
                rez = WIAScanners.WIAStatic.CheckKnownDevicesByName(WIAScanners.WIAStatic.SelectedDeviceName);
            }
            return rez;
        }

        /// <summary>
        /// Returns false without touching the device unless a device is flagged as selected.
        /// Exceptions from AcquireLead, including the ones it rethrows with replacement messages,
        /// are logged here, so callers only ever see a bool.
        /// </summary>
        public bool Scan(ref string deviceName, bool rapidScan)
        {
            if (!WIAScanners.WIAStatic.DeviceSelected)
            {
                return false;
            }
            lock (_scannerLockObject)
            {
                try
                {
                    ScannerName = deviceName;
                    _rapidScan = rapidScan;
                    if (!AcquireLead())
                    {
                        return false;
                    }
                }
                catch (Exception error)
                {
                    LoggerAsync.Current.LogError(error);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the session if needed, starts it, selects the device, writes item properties and
        /// acquires to file. The first acquisition after startup runs on a worker with a 70-second
        /// limit; later ones run on the caller's thread. Errors from acquisition are replaced by
        /// short exceptions chosen from their text.
        /// </summary>
        private bool AcquireLead()
        {
            var rez = false;
            if (WiaSession == null)
            {
                InitializeScanner();
            }
            if (WiaSession == null)
            {
                return false;
            }
            try
            {
                // Always starts WIA 1.0, whatever InitializeScanner chose.
                _wiaVersion = WiaVersion.Wia10;
                WiaSession.Startup(_wiaVersion);

                if (!SetDevice(WiaSession))
                {
                    return false;
                }
                _wiaAcquiring = true;
                SetScanProperties();


                try
                {
                    if (Model.AppSettings.ScannerAquireLeadOnAppStart)
                    {
                        // Cleared before the worker runs, so only this first acquisition uses the
                        // timed wait.
                        Model.AppSettings.ScannerAquireLeadOnAppStart = false;

                        var worker = new BackgroundWorker();
                        var bCanExit = false;
                        var dt = DateTime.Now;
                        worker.DoWork += (s, args) =>
                        {
                            // If this throws, bCanExit stays false, the loop below waits the full
                            // 70 seconds, and the exception reaches none of the catch blocks here.
                            WiaSession.AcquireToFile(MyApp.AppMainWindow.Wpf32Wnd, _sourceItem, WiaAcquireFlags.UseCommonUI);
                            bCanExit = true;
                            rez = true;
                        };
                        worker.RunWorkerCompleted += (s, args) => worker.Dispose();
                        worker.RunWorkerAsync();
                        while (!bCanExit)
                        {
                            if (DateTime.Now.Subtract(dt).TotalSeconds > 70)
                            {
                                MessageBox.Show(TeltaTec.Resources.Strings.OBDAVIO_Scanner_MessageBox_ScannerError, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                                bCanExit = true;
                                rez = false;
                            }
                        }
                    }
                    else
                    {
                        // Runs on the caller's thread; UseCommonUI shows the device's own dialog.
                        WiaSession.AcquireToFile(MyApp.AppMainWindow.Wpf32Wnd, _sourceItem, WiaAcquireFlags.UseCommonUI);
                        rez = true;
                    }
                }
                catch (WiaException exception)
                {
                    LoggerAsync.Current.LogError(exception);
                    var erMsg = exception.ToString();
                    if (erMsg.ToLower().IndexOf(@"unknown wia error", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        throw new Exception("Unkown WIA error");
                    }
                    if (erMsg.ToLower().IndexOf(@"device is busy", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        throw new Exception("device is busy");
                    }
                    if (erMsg.ToLower().IndexOf(@"unspecified wia error", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        throw new Exception("unspecified wia error");
                    }
                    MyApp.AppMainWindow.statusbar.ScannerStatus = Model.ScannerState.Disconnected;
                    throw new Exception("unspecified wia error");
                }
                catch (RasterException exception)
                {
                    // Logged only; rez keeps its value and the method returns it.
                    LoggerAsync.Current.LogError(exception);
                }
                catch (Exception exception)
                {
                    LoggerAsync.Current.LogError(exception);
                    if (exception.ToString().ToLower().IndexOf(@"unknown wia error", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        throw new Exception("unkown wia error");
                    }
                    if (exception.ToString().ToLower().IndexOf(@"device is busy", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        throw new Exception("device is busy");
                    }
                    if (exception.ToString().ToLower().IndexOf(@"unspecified wia error", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        throw new Exception("unspecified wia error");
                    }
                    throw new Exception("unspecified wia error");
                }
                _wiaAcquiring = false;
                return rez;
            }
            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
                var errMessage = exception.ToString();
                if (errMessage.IndexOf(@"The WIA device is not online", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    MyApp.AppMainWindow.statusbar.ScannerStatus = Model.ScannerState.Disconnected;
                    _deviceSelected = false;
                    return false;
                }
                // Exceptions leaving the inner block carry only the replacement messages. So these
                // text checks apply to errors from Startup, SetDevice and SetScanProperties;
                // anything without the abort text is rethrown.
                if (errMessage.IndexOf(@"User has aborted operation", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    throw;
                }
            }
            finally
            {
                _wiaAcquiring = false;
                // Runs on every path after the null checks, including the early return when
                // SetDevice fails.
                WiaSession.Shutdown();
            }
            return rez;
        }

        /// <summary>
        /// The session writes a single file to the same application-data path as Scan(), replacing
        /// any earlier file.
        /// </summary>
        private WiaAcquireOptions SetAquireOptions()
        {
            return new WiaAcquireOptions
            {
                Append = false,
                FileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ScannerSetting.ScanImageFile),
                OverwriteExisting = true,
                SaveToOneFile = true,
                DoubleBuffer = true,
                MemoryBufferSize = 32768
            };
        }
    }
}
