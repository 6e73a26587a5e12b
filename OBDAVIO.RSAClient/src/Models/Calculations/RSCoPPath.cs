/*
 * Same shape as RSCoP's results without the two distance fields: four nullable floats that stay
 * null when absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSCoPPath
    {
        public List<RSCoPPathResult> result { get; set; }
    }
    public class RSCoPPathResult
    {
        public float? pxInMm { get; set; }
        public float? pxInSensors { get; set; }
        public float? pyInMm { get; set; }
        public float? pyInSensors { get; set; }
    }
}
