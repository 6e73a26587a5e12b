/*
 * Bundles a raw JSON string, image bytes and a PressureMeasurementFrames object in one value.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models
{
    public class MultiResponse
    {
        public string JsonContent { get; set; }
        public byte[] ImageContent { get; set; }
        public PressureMeasurementFrames framesInfo { get; set; }
    }
}
