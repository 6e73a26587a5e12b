/*
 * Holds one result of ten float arrays, pressureZone1 to pressureZone10, each filled from the JSON
 * array of the same name. An array whose key is missing stays null, so reading its Length throws.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSLocalPressureData
    {
        public RSLocalPressureDataResult result { get; set; }
    }
    public class RSLocalPressureDataResult
    {
        public float[] pressureZone1 { get; set; }
        public float[] pressureZone2 { get; set; }
        public float[] pressureZone3 { get; set; }
        public float[] pressureZone4 { get; set; }
        public float[] pressureZone5 { get; set; }
        public float[] pressureZone6 { get; set; }
        public float[] pressureZone7 { get; set; }
        public float[] pressureZone8 { get; set; }
        public float[] pressureZone9 { get; set; }
        public float[] pressureZone10 { get; set; }
    }
}
