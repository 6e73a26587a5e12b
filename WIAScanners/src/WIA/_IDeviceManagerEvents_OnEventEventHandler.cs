/*
 * Callback signature for the device manager's OnEvent; WIAStatic.OnDeviceManagerEvent matches it
 * and receives event, device and item ids as BSTR strings.
 */
namespace WIA
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("94a0e92d-43c0-494e-ac29-fd45948a5221", "WIA._IDeviceManagerEvents_OnEventEventHandler")]
    public delegate void _IDeviceManagerEvents_OnEventEventHandler([In, MarshalAs(UnmanagedType.BStr)] string EventID, [In, MarshalAs(UnmanagedType.BStr)] string DeviceID, [In, MarshalAs(UnmanagedType.BStr)] string ItemID);
}
