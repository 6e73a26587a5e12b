/*
 * Same fields as RSMaxOfMax's result, under the type name RSMeanPressureaResult, which other code
 * must use as spelled.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSMeanPressure
    {
        public RSMeanPressureaResult result { get; set; }
    }
    public class RSMeanPressureaResult
    {
        public string data { get; set; }
        public int height { get; set; }
        public int width { get; set; }
        public string maximum { get; set; }
    }
}
