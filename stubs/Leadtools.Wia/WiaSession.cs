// Stand-in for LEADTOOLS WIA (assembly Leadtools.Wia): the WIA session TCS's Scanner.cs drives. It
// hands on to the devices of the Windows Image Acquisition stand-in (stubs/Interop.WIA): WIA is
// available while a scanner is plugged in; a session enumerates and selects the plugged-in scanners,
// reads and sets its flatbed item's resolution, position and extent, and acquires that item's page
// into the file of AcquireOptions. The device chooser selects the first plugged-in scanner; the
// simulated flatbed reports no capabilities, and no property fails to be set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Leadtools.Wia
{
    public enum WiaVersion { Wia10 = 1, Wia20 = 2 }
    public enum WiaDeviceType { Default = 0 }
    [Flags] public enum WiaSelectSourceFlags { NoDefault = 1 }
    [Flags] public enum WiaEnumCapabilitiesFlags { None = 0 }
    [Flags] public enum WiaPropertyAttributes { Range = 0x10, List = 0x20 }
    [Flags] public enum WiaAcquireFlags { UseCommonUI = 1 }
    public enum WiaTransferMode { File = 1 }
    public enum WiaFileFormats { Bmp = 0 }
    public enum WiaImageDataType { Color = 3 }
    public enum WiaCompressionMode { None = 0 }
    public enum WiaPropertyId
    {
        DeviceName = 7,
        HorizontalStartPosition = 6149, VerticalStartPosition, HorizontalExtentRange, VerticalExtentRange,
        RawHorizontalResolution = 3079, RawVerticalResolution
    }

    public class WiaException : Exception
    {
        public WiaException(string message) : base(message) { }
    }

    public struct WiaAcquireOptions
    {
        public static readonly WiaAcquireOptions Empty = new WiaAcquireOptions();
        public string FileName { get; set; }
        public bool Append { get; set; }
        public bool OverwriteExisting { get; set; }
        public bool SaveToOneFile { get; set; }
        public bool DoubleBuffer { get; set; }
        public int MemoryBufferSize { get; set; }
    }

    public class WiaImageEffectsProperties { }

    public class WiaImageResolutionProperties
    {
        public int HorizontalResolution { get; set; }
        public int VerticalResolution { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int BitsPerPixel { get; set; }
        public int RotationAngle { get; set; }
        public int XPos { get; set; }
        public int YPos { get; set; }
    }

    public class WiaDataTransferProperties
    {
        public WiaTransferMode TransferMode { get; set; }
        public WiaFileFormats Format { get; set; }
        public WiaImageDataType ImageDataType { get; set; }
        public WiaCompressionMode Compression { get; set; }
    }

    public class WiaProperties
    {
        public WiaImageEffectsProperties ImageEffects { get; set; } = new WiaImageEffectsProperties();
        public WiaImageResolutionProperties ImageResolution { get; set; } = new WiaImageResolutionProperties();
        public WiaDataTransferProperties DataTransfer { get; set; } = new WiaDataTransferProperties();
    }

    public class WiaCapabilityRangeValues
    {
        public int MinimumValue { get; set; }
        public int MaximumValue { get; set; }
    }

    public class WiaCapabilityListValues
    {
        public List<object> Values { get; } = new List<object>();
    }

    public class WiaCapabilityValues
    {
        public WiaCapabilityRangeValues RangeValues { get; } = new WiaCapabilityRangeValues();
        public WiaCapabilityListValues ListValues { get; } = new WiaCapabilityListValues();
    }

    public class WiaCapability
    {
        public int PropertyId { get; set; }
        public WiaPropertyAttributes PropertyAttributes { get; set; }
        public WiaCapabilityValues Values { get; } = new WiaCapabilityValues();
    }

    public class WiaAcquireEventArgs : EventArgs { }

    public class WiaEnumDevicesEventArgs : EventArgs
    {
        public string DeviceName { get; set; }
        public string DeviceID { get; set; }
    }

    public class WiaEnumItemsEventArgs : EventArgs
    {
        public object Item { get; set; }
    }

    public class WiaEnumCapabilitiesEventArgs : EventArgs
    {
        public int CapabilitiesCount { get; set; }
        public WiaCapability Capability { get; set; }
    }

    public class WiaSetPropertiesEventArgs : EventArgs
    {
        public int Error { get; set; }
        public WiaPropertyId PropertyId { get; set; }
    }

    public class WiaSession
    {
        private static readonly WIA.DeviceManager Devices = new WIA.DeviceManager();
        private bool _started;
        private WIA.Device _selected;

        public event EventHandler<WiaAcquireEventArgs> AcquireEvent;
        public event EventHandler<WiaEnumDevicesEventArgs> EnumDevicesEvent;
        public event EventHandler<WiaEnumItemsEventArgs> EnumItemsEvent;
        public event EventHandler<WiaEnumCapabilitiesEventArgs> EnumCapabilitiesEvent;
        public event EventHandler<WiaSetPropertiesEventArgs> SetPropertiesEvent;

        public WiaAcquireOptions AcquireOptions { get; set; }

        /// <summary>True while a scanner is plugged in, for either version.</summary>
        public static bool IsAvailable(WiaVersion version)
        {
            // Ignores version and needs a plugged-in scanner, whereas LEADTOOLS reports whether
            // that WIA version is installed, with or without a device.
            return Devices.DeviceInfos.Count > 0;
        }

        public void Startup(WiaVersion version)
        {
            if (!IsAvailable(version))
                throw new WiaException("WIA " + (version == WiaVersion.Wia20 ? "2.0" : "1.0") + " is not available on this system.");
            _started = true;
        }

        public void Shutdown()
        {
            _started = false;
            _selected = null;
        }

        private IEnumerable<WIA.DeviceInfo> Plugged()
        {
            if (!_started) throw new WiaException("The WIA session has not been started.");
            return Devices.DeviceInfos.Cast<WIA.DeviceInfo>();
        }

        private static string Name(WIA.Properties properties) => Convert.ToString(properties["Name"].Value);

        public void EnumDevices()
        {
            List<WIA.DeviceInfo> devices = Plugged().ToList();
            if (devices.Count == 0)
                throw new WiaException("There are no WIA hardware devices attached.");
            foreach (WIA.DeviceInfo info in devices)
                EnumDevicesEvent?.Invoke(this, new WiaEnumDevicesEventArgs { DeviceName = Name(info.Properties), DeviceID = info.DeviceID });
        }

        public DialogResult SelectDeviceDlg(IWin32Window owner, WiaDeviceType type, WiaSelectSourceFlags flags)
        {
            // Picks the first plugged-in scanner without showing a chooser and ignores owner, type
            // and flags, whereas LEADTOOLS shows the WIA device selection dialog here.
            _selected = Plugged().FirstOrDefault()?.Connect();
            return _selected != null ? DialogResult.OK : DialogResult.Cancel;
        }

        public void SelectDevice(string deviceId)
        {
            _selected = Plugged().FirstOrDefault(d => d.DeviceID == deviceId)?.Connect()
                ?? throw new WiaException("The WIA device is not online.");
        }

        public string GetSelectedDevice() => _selected == null ? null : Name(_selected.Properties);

        public object GetRootItem(object item)
        {
            Plugged();
            return _selected;
        }

        public string GetPropertyString(object item, string propertyName, WiaPropertyId id)
        {
            Plugged();
            return id == WiaPropertyId.DeviceName && item is WIA.Device device ? Name(device.Properties) : null;
        }

        public void EnumChildItems(object item)
        {
            Plugged();
            if (item is WIA.Device device)
                foreach (WIA.Item child in device.Items)
                    EnumItemsEvent?.Invoke(this, new WiaEnumItemsEventArgs { Item = child });
        }

        /// <summary>
        /// Raises no EnumCapabilitiesEvent, so callers never see a capability, whereas LEADTOOLS
        /// reports each of the item's capabilities through that event.
        /// </summary>
        public void EnumCapabilities(object item, WiaEnumCapabilitiesFlags flags) { Plugged(); }
        public void FreeItem(object item) { }

        /// <summary>The flatbed item's settings: resolution (WIA ids 6147, 6148), start (6149, 6150) and extent (6151, 6152).</summary>
        public WiaProperties GetProperties(object item)
        {
            Plugged();
            var properties = new WiaProperties();
            if (item is WIA.Item flatbed)
            {
                Func<string, int> value = id => Convert.ToInt32(flatbed.Properties[id].Value);
                WiaImageResolutionProperties r = properties.ImageResolution;
                r.HorizontalResolution = value("6147");
                r.VerticalResolution = value("6148");
                r.XPos = value("6149");
                r.YPos = value("6150");
                r.Width = value("6151");
                r.Height = value("6152");
                r.BitsPerPixel = 24;
            }
            return properties;
        }

        public void SetProperties(object item, WiaProperties properties)
        {
            Plugged();
            if (item is WIA.Item flatbed)
            {
                WiaImageResolutionProperties r = properties.ImageResolution;
                flatbed.Properties["6147"].Value = r.HorizontalResolution;
                flatbed.Properties["6148"].Value = r.VerticalResolution;
                flatbed.Properties["6149"].Value = r.XPos;
                flatbed.Properties["6150"].Value = r.YPos;
                flatbed.Properties["6151"].Value = r.Width;
                flatbed.Properties["6152"].Value = r.Height;
            }
        }

        /// <summary>Scans the selected scanner's flatbed (or the given item) into AcquireOptions.FileName.</summary>
        public void AcquireToFile(IWin32Window owner, object source, WiaAcquireFlags flags)
        {
            if (!Plugged().Any(d => d.DeviceID == _selected?.DeviceID))
                throw new WiaException("The WIA device is not online.");
            WIA.Item flatbed = source as WIA.Item ?? _selected.Items[1];
            ((WIA.ImageFile)flatbed.Transfer()).SaveFile(AcquireOptions.FileName);
            AcquireEvent?.Invoke(this, new WiaAcquireEventArgs());
        }
    }
}
