namespace OBDAVIO
{
    /// <summary>
    /// The licensed device types of the DEVICE table (LicenseManager: 1 = flatbed, 2 = gait plate).
    /// </summary>
    public enum DeviceType
    {
        Architech = 1,
        GaitScan = 2
    }
}
