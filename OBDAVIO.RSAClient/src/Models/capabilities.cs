/*
 * Keeps canStream as a string, so it is not read as a bool.
 */
using Newtonsoft.Json;

namespace OBDAVIO.RSAClient.Models
{
    public class capabilities
    {   
        public string canStream { get; set; }
    }
}
