// Stand-in for LEADTOOLS WIA (assembly Leadtools.Wia): the WIA session 009 Scanner.cs drives.
// Windows Image Acquisition is a Windows service; where it is absent (as on Linux) IsAvailable
// answers false for every version and a session cannot be started, so nothing is acquired.
using System;
using System.Collections.Generic;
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
        private bool _started;

        public event EventHandler<WiaAcquireEventArgs> AcquireEvent;
        public event EventHandler<WiaEnumDevicesEventArgs> EnumDevicesEvent;
        public event EventHandler<WiaEnumItemsEventArgs> EnumItemsEvent;
        public event EventHandler<WiaEnumCapabilitiesEventArgs> EnumCapabilitiesEvent;
        public event EventHandler<WiaSetPropertiesEventArgs> SetPropertiesEvent;

        public WiaAcquireOptions AcquireOptions { get; set; }

        /// <summary>True where the Windows Image Acquisition service of that version is present.</summary>
        public static bool IsAvailable(WiaVersion version)
        {
            return false;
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
        }

        private void Started()
        {
            if (!_started) throw new WiaException("The WIA session has not been started.");
        }

        public void EnumDevices() { Started(); }
        public DialogResult SelectDeviceDlg(IWin32Window owner, WiaDeviceType type, WiaSelectSourceFlags flags) { Started(); return DialogResult.Cancel; }
        public void SelectDevice(string deviceId) { Started(); }
        public string GetSelectedDevice() { Started(); return null; }
        public object GetRootItem(object item) { Started(); return null; }
        public string GetPropertyString(object item, string propertyName, WiaPropertyId id) { Started(); return null; }
        public void EnumChildItems(object item) { Started(); }
        public void EnumCapabilities(object item, WiaEnumCapabilitiesFlags flags) { Started(); }
        public void FreeItem(object item) { }
        public WiaProperties GetProperties(object item) { Started(); return new WiaProperties(); }
        public void SetProperties(object item, WiaProperties properties) { Started(); }
        public void AcquireToFile(IWin32Window owner, object source, WiaAcquireFlags flags) { Started(); }
    }
}
