/*
 * Groups a list of Plate objects with a list of FeetMeasurement objects.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OBDAVIO.RSAClient.Models
{
    public class ApiResponse
    {
        public List<Plate> plates { get; set; }
        public List<FeetMeasurement> feet { get; set; }
    }
}
