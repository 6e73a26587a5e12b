/*
 * Carries the nine fields of an RSFeetRecognized entry plus an Image byte array. When Image is
 * present in the JSON, Newtonsoft reads it from a Base64 string.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models
{
    public class FeetMeasurement
    {
        public int firstFrame { get; set; }
        public int height { get; set; }
        public int index { get; set; }
        public int nbFrames { get; set; }
        public string orientation { get; set; }
        public string type { get; set; }
        public int width { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public byte[] Image { get; set; }
    }
}
