/*
 * Wraps a list under the key feet. Each entry has FeetMeasurement's fields without Image, which
 * are also RSMeasurementInfo's fields without its last three counters.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSFeetRecognized
    {
        public List<RSFeetRecognizedResult> feet { get; set; }
    }
    public class RSFeetRecognizedResult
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
    }
}
