/*
 * Keeps one process-wide record of the chosen scanner and reports plug and unplug of supported
 * ones. The static constructor loads supported models into KnownScanners, then subscribes one
 * DeviceManager to two WIA events. The public fields DeviceId, SelectedDeviceName and
 * DeviceSelected are shared state: the selection methods set them, and the disconnect handler
 * clears them. SelectScanner and CheckKnownDevicesByID also save the name to AppSettings and the
 * registry. Matching is case-sensitive substring comparison against KnownDevice.DeviceName.
 */
namespace WIAScanners
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Linq;

    public static class WIAStatic
    {
        /// <summary>
        /// These ids are both registered in the static constructor and compared with Equals in
        /// OnDeviceManagerEvent.
        /// </summary>
        private const string EVENT_ID_CONNECTED = "{A28BBADE-64B6-11D2-A231-00C04FA31809}";
        private const string EVENT_ID_DISCONNECTED = "{143E4E83-6497-11D2-A231-00C04FA31809}";
        public static string DeviceId;
        public static bool DeviceSelected;
        public static event EventHandler<DeviceConnectionEventArgs> DeviceConnected;
        public static event EventHandler<DeviceConnectionEventArgs> DeviceDisconnected;
        public static string SelectedDeviceName;
        private static List<Model.SupportedScannerInfo> _supportedDevices;
        /// <summary>
        /// This manager lives for the process, so its event subscription stays active;
        /// SelectScanner creates its own manager instead.
        /// </summary>
        private static readonly WIA.DeviceManager DeviceManagerClass = new WIA.DeviceManager();
        public static readonly List<KnownDevice> KnownScanners = new List<KnownDevice>();

        /// <summary>
        /// Runs once before first use. A database failure in LoadKnownScanners escapes as
        /// TypeInitializationException, and every later use of the class then fails too.
        /// </summary>
        static WIAStatic()
        {
            LoadKnownScanners();
            DeviceManagerClass.RegisterEvent(EVENT_ID_CONNECTED);
            DeviceManagerClass.RegisterEvent(EVENT_ID_DISCONNECTED);
            DeviceManagerClass.OnEvent += OnDeviceManagerEvent;
        }

        /// <summary>
        /// Finds the device with exactly this id and reads its "Name" property. It takes the first
        /// known scanner whose DeviceName is a substring of that name; "HP Scanjet G4010" matches a
        /// known "G4010". The found flag breaks all three loops, and errors are logged.
        /// </summary>
        public static bool CheckKnownDevicesByID(string deviceID)
        {
            bool found = false;
            try
            {
                foreach (WIA.DeviceInfo info in DeviceManagerClass.DeviceInfos)
                {
                    if (info.DeviceID.Equals(deviceID))
                    {
                        foreach (WIA.Property property in info.Properties)
                        {
                            if (property.Name.Equals("Name"))
                            {
                                string name = (string) property.Value;
                                foreach (KnownDevice device in KnownScanners)
                                {
                                    if (name.Contains(device.DeviceName))
                                    {
                                        found = true;
                                        DeviceId = deviceID;
                                        SelectedDeviceName = name;
                                        DeviceSelected = true;
                                        Model.AppSettings.Scanner = SelectedDeviceName;
                                        welvario.system.RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences", "Scanner", Model.AppSettings.Scanner);
                                        break;
                                    }
                                }
                            }
                            if (found)
                            {
                                break;
                            }
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                welvario.logger.LoggerAsync.Current.LogError(exception);
            }
            return found;
        }

        /// <summary>
        /// Unlike the id check, this does not write the registry. It needs the names to contain one
        /// another and one known DeviceName to appear in both.
        /// </summary>
        public static bool CheckKnownDevicesByName(string deviceName)
        {
            try
            {
                foreach (WIA.DeviceInfo info in DeviceManagerClass.DeviceInfos)
                {
                    foreach (WIA.Property property in info.Properties)
                    {
                        if (property.Name.Equals("Name"))
                        {
                            string name = (string) property.Value;
                            if (name.Contains(deviceName) || deviceName.Contains(name))
                            {
                                // Example: argument and reported name "HP Scanjet G4010" with
                                // known "G4010" match, while a known "8200" does not.
                                if (KnownScanners.Any<KnownDevice>(kd => deviceName.Contains(kd.DeviceName) && name.Contains(kd.DeviceName)))
                                {
                                    DeviceId = info.DeviceID;
                                    SelectedDeviceName = name;
                                    DeviceSelected = true;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                welvario.logger.LoggerAsync.Current.LogError(exception);
            }
            return false;
        }

        /// <summary>
        /// The KnownDevice constructor throws on an empty description, or on a cropping style other
        /// than None with an empty rectangle. Either throw fails the static constructor.
        /// </summary>
        private static void LoadKnownScanners()
        {
            List<Model.SupportedScannerInfo> list = _supportedDevices = new SupportedScanners().LoadSupportedScanners();
            foreach (Model.SupportedScannerInfo info in list)
            {
                KnownDevice item = new KnownDevice(info.ScannerDescription, (KnownDevice.DeviceType) info.DeviceType, (KnownDevice.CropStyle) info.CropStyle, info.Rectangel);
                KnownScanners.Add(item);
            }
        }

        private static void OnDeviceManagerEvent(string eventId, string deviceId, string itemId)
        {
            DeviceConnectionEventArgs e;
            if (eventId.Equals(EVENT_ID_CONNECTED))
            {
                // CheckKnownDevicesByID runs first, so a known device becomes the selection even
                // with no DeviceConnected subscriber. An unknown device raises nothing and leaves
                // the current selection in place.
                if (!CheckKnownDevicesByID(deviceId) || (DeviceConnected == null))
                {
                    return;
                }
                e = new DeviceConnectionEventArgs(deviceId);
                // The class is static, so events carry a null sender.
                DeviceConnected(null, e);
            }
            else if (eventId.Equals(EVENT_ID_DISCONNECTED) && !CheckKnownDevicesByName(SelectedDeviceName))
            {
                if (DeviceDisconnected != null)
                {
                    e = new DeviceConnectionEventArgs(deviceId);
                    DeviceDisconnected(null, e);
                }
                DeviceId = string.Empty;
                DeviceSelected = false;
                SelectedDeviceName = string.Empty;
            }
        }

        /// <summary>
        /// Returns false without showing a dialog when no devices exist. It also returns false for
        /// an unknown pick and on any error.
        /// </summary>
        public static bool SelectScanner()
        {
            WIA.DeviceManager manager = new WIA.DeviceManager();
            if (manager.DeviceInfos.Count == 0)
            {
                return false;
            }
            WIA.CommonDialog dialog = new WIA.CommonDialog();
            try
            {
                // With CancelError false, a cancelled dialog yields null, and the method falls
                // through to false.
                WIA.Device device = ((WIA.ICommonDialog) dialog).ShowSelectDevice(WIA.WiaDeviceType.ScannerDeviceType, true, false);
                if (device != null)
                {
                    foreach (WIA.Property property in device.Properties)
                    {
                        if (property.Name.Equals("Name"))
                        {
                            string scannerName = (string) property.Value;
                            // Matching runs in either direction here, so a known name longer than
                            // the reported one also counts.
                            if (KnownScanners.Any<KnownDevice>(knownDevice => knownDevice.DeviceName.Contains(scannerName) || scannerName.Contains(knownDevice.DeviceName)))
                            {
                                Model.AppSettings.Scanner = scannerName;
                                SelectedDeviceName = scannerName;
                                welvario.system.RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences", "Scanner", Model.AppSettings.Scanner);
                                DeviceId = device.DeviceID;
                                DeviceSelected = true;
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                string message = exception.ToString();
                // Errors whose text contains this code go unlogged, but still return false.
                if (!message.Contains("0x80210015"))
                {
                    welvario.logger.LoggerAsync.Current.LogError(exception);
                }
            }
            return false;
        }

        /// <summary>
        /// Exposes the list loaded by the static constructor, the same rows KnownScanners was built
        /// from.
        /// </summary>
        public static IEnumerable<Model.SupportedScannerInfo> SupportedDevices =>
            _supportedDevices;
    }
}
