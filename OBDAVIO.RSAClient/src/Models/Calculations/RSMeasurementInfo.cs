/*
 * Flat record with the nine fields of an RSFeetRecognized entry plus nbFramesInMeasurement and two
 * RSAClientFramesBuffer counters. Unlike the wrapped types nearby, it has no result property, so
 * it maps to a flat JSON object.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSMeasurementInfo
    {
        public string type { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public int firstFrame { get; set; }
        public int nbFrames { get; set; }
        public string orientation { get; set; }
        public int index { get; set; }
        public int nbFramesInMeasurement { get; set; }
        public int RSAClientFramesBufferFirstFrame { get; set; }
        public int RSAClientFramesBufferTotalFrames { get; set; }
    }
}
