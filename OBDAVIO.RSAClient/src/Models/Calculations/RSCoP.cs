/*
 * Wraps a list of results, each holding six nullable floats, so a key missing from the JSON leaves
 * its value null rather than 0.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OBDAVIO.RSAClient.Models.Calculations
{
    public class RSCoP
    {
        public List<RSCoPResult> result { get; set; }
    }
    public class RSCoPResult
    {
        public float? pxInMm { get; set; }
        public float? pxInSensors { get; set; }
        public float? pyInMm { get; set; }
        public float? pyInSensors { get; set; }
        public float? disAlongFootAxisInMm { get; set; }
        public float? disFromFootAxisInMm { get; set; }
    }
}
