/*
 * Shares several field names with Plate, but its numbers are not nullable, so missing ones read as
 * 0. time is kept as a string and is not parsed.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models
{
    public class PressureMeasurement
    {
        public string firmware { get; set; }
        public int frameRate { get; set; }
        public int height { get; set; }
        public int nbFrames { get; set; }
        public string protocol { get; set; }
        public double sensorHeight { get; set; }
        public double sensorWidth { get; set; }
        public string serial { get; set; }
        public string state { get; set; }
        public string time { get; set; }
        public int width { get; set; }
    }
}
