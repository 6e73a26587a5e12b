namespace OBDAVIO.Classes.Common
{
    public static class Win32Messages
    {
        /// <summary>
        /// Win32 message sent to top-level windows when hardware device configuration changes.
        /// </summary>
        public const int WM_DEVICECHANGE = 0x0219; // see msdn site
    }
}
