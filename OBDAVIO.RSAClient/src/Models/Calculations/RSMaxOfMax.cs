/*
 * Holds one result: a data string with its height and width, and a maximum kept as a string, not a
 * number.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSMaxOfMax
    {
        public RSMaxOfMaxResult result { get; set; }
    }
    public class RSMaxOfMaxResult
    {
        public string data { get; set; }
        public int height { get; set; }
        public int width { get; set; }
        public string maximum { get; set; }
    }
}
