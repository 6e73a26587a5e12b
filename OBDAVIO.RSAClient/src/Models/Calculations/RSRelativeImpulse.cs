/*
 * Holds one result of ten floats, relativeImpulseZone1 to relativeImpulseZone10, numbered like the
 * zones in RSLocalPressureData and RSTimePerZone. They are plain floats, so a zone missing from
 * the JSON reads as 0 and looks the same as a real zero.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSRelativeImpulse
    {
        public RSRelativeImpulseResult result { get; set; }
    }
    public class RSRelativeImpulseResult
    {
        public float relativeImpulseZone1 { get; set; }
        public float relativeImpulseZone2 { get; set; }
        public float relativeImpulseZone3 { get; set; }
        public float relativeImpulseZone4 { get; set; }
        public float relativeImpulseZone5 { get; set; }
        public float relativeImpulseZone6 { get; set; }
        public float relativeImpulseZone7 { get; set; }
        public float relativeImpulseZone8 { get; set; }
        public float relativeImpulseZone9 { get; set; }
        public float relativeImpulseZone10 { get; set; }
    }
}
