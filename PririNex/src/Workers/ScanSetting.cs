/*
 * Plain mutable holder for two scan values, with no validation or behavior.
 */
namespace PririNex.Workers
{
    public class ScanSetting
    {
        /// <summary>
        /// Stored as unparsed text, so any string, including null, is accepted.
        /// </summary>
        public string PatientWeight { get; set; }
        public short ShoeSizeMetricSystem { get; set; }
    }
}
