/*
 * Carries the WIA device id that WIAStatic passes with its connect and disconnect events.
 */
namespace WIAScanners
{
    using System;

    public class DeviceConnectionEventArgs : EventArgs
    {
        public string DeviceID = string.Empty;

        public DeviceConnectionEventArgs(string id)
        {
            this.DeviceID = id;
        }
    }
}
