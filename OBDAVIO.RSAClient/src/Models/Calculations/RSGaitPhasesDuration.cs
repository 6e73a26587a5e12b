/*
 * Holds one result of four plain floats, so any phase missing from the JSON reads as 0 rather than
 * null.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSGaitPhasesDuration
    {
        public RSGaitPhasesDurationResult result { get; set; }
    }
    public class RSGaitPhasesDurationResult
    {
        public float initialContactPhase { get; set; }
        public float midstancePhase { get; set; }
        public float footFlatPhase { get; set; }
        public float propulsionPhase { get; set; }
    }
}
