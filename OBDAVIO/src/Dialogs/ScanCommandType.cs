/*
 * Scan command kinds with fixed numeric values, from Unknown at zero through Postural at seven.
 */
namespace OBDAVIO.Dialogs
{
    public enum ScanCommandType
    {
        Unknown = 0,
        Left = 1,
        Right = 2,
        ReScanLeft = 3,
        ReScanRight = 4,
        Static = 5,
        Compare = 6,
        Postural = 7
    }
}
