/*
 * Actions for a dropped item: none, or opening or comparing a scan, numbered from zero.
 */
namespace OBDAVIO.Functions
{
    public enum DropAction
    {
        None = 0,
        OpenScan,
        CompareScan
    }


}
