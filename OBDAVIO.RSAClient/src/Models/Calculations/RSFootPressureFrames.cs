/*
 * Holds one result: an integer rectangle given by x, y, width and height, a frame count, and a
 * data string.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSFootPressureFrames
    {
        public RSFootPressureFramesResult result { get; set; }
    }
    public class RSFootPressureFramesResult
    {
        public int x { get; set; }
        public int y { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public int nbFrames { get; set; }
        public string data { get; set; }
    }
}
