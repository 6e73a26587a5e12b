/*
 * Holds one result of four plain floats, q1 to q4; missing keys deserialize to 0.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSLoadDistribution
    {
        public RSLoadDistributionResult result { get; set; }
    }
    public class RSLoadDistributionResult
    {
        public float q1 { get; set; }
        public float q2 { get; set; }
        public float q3 { get; set; }
        public float q4 { get; set; }
    }
}
