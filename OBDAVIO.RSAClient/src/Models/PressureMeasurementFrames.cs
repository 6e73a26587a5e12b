/*
 * Holds frame dimensions, two frame counts, a start frame and a data string for one run of frames.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models
{
    public class PressureMeasurementFrames
    {
        public int frameHeight { get; set; }
        public int frameWidth { get; set; }
        public int nbFrames { get; set; }
        public int nbFramesInMeasurement { get; set; }
        public int startFrame { get; set; }
        public string data { get; set; }
    }
}
