/*
 * Wraps one result that holds a name and a data string.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models
{
    public class RetrievedData
    {
        public RetrievedDataResult result { get; set; }
    }

    public class RetrievedDataResult
    {
        public string data { get; set; }
        public string name { get; set; }
    }
}
