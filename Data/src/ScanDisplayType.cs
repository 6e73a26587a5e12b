/*
 * Scan display kinds, numbered 0 to 4 from Dynamic to Gauge.
 */
namespace Data
{
    public enum ScanDisplayType
    {
        Dynamic,
        Static,
        Postural,
        Architech,
        // Members TCS uses.
        Gauge,
    }
}
