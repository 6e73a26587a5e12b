/*
 * Describes one plate. frameRate, height, width and both sensor sizes are nullable, so missing
 * values stay null, while id falls back to 0. The capabilities property uses the lowercase
 * capabilities class.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models
{
    public class Plate
    {
        public string brand { get; set; }
        public string firmware { get; set; }
        public int? frameRate { get; set; }
        public int? height { get; set; }
        public int id { get; set; }
        public string licensed { get; set; }
        public string model { get; set; }
        public double? sensorHeight { get; set; }
        public double? sensorWidth { get; set; }
        public string serial { get; set; }
        public string state { get; set; }
        public capabilities capabilities { get; set; }
        public int? width { get; set; }
    }
}
