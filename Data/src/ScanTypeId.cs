/*
 * Scan type ids fixed at 0 to 3; Unknown is the default.
 */
namespace Data
{
    public enum ScanTypeId
    {
        Unknown = 0,
        OldGaitScan = 1,
        NewGaitScan = 2,
        Architech = 3
    }
}
