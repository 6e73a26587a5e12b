/*
 * Holds one result of ten RSTimePerZoneDetail entries, timingZone1 to timingZone10, each a nested
 * JSON object with four integer frame values: start, stop, count and peak. A zone whose object is
 * absent stays null, while a missing field inside a present object reads as 0.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSTimePerZone
    {
        public RSTimePerZoneResult result { get; set; }
    }
    public class RSTimePerZoneResult
    {
        public RSTimePerZoneDetail timingZone1 { get; set; }
        public RSTimePerZoneDetail timingZone2 { get; set; }
        public RSTimePerZoneDetail timingZone3 { get; set; }
        public RSTimePerZoneDetail timingZone4 { get; set; }
        public RSTimePerZoneDetail timingZone5 { get; set; }
        public RSTimePerZoneDetail timingZone6 { get; set; }
        public RSTimePerZoneDetail timingZone7 { get; set; }
        public RSTimePerZoneDetail timingZone8 { get; set; }
        public RSTimePerZoneDetail timingZone9 { get; set; }
        public RSTimePerZoneDetail timingZone10 { get; set; }
    }
    public class RSTimePerZoneDetail
    {
        public int startFrame { get; set; }
        public int stopFrame { get; set; }
        public int nbFrames { get; set; }
        public int peakFrame { get; set; }
    }
}
