/*
 * Matches JSON where the frames object sits under a result key.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models
{
    public class PressureMeasurementFramesWrapper
    {
        public PressureMeasurementFrames result { get; set; }
    }
}
