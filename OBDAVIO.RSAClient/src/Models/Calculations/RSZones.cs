/*
 * Holds one result: integer width and height and a data string.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSZones
    {
        public RSZonesResult result { get; set; }
    }
    public class RSZonesResult
    {
        public int width { get; set; }
        public int height { get; set; }
        public string data { get; set; }
    }
}
