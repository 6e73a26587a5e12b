/*
 * Holds ports, an event string, a version, a name and an SSL flag from one JSON message, as
 * instance values rather than statics.
 */
using Newtonsoft.Json;
using System;

namespace OBDAVIO.RSAClient.Models
{
    public class UdpResponse
    {
        public int ApiPort { get; set; }
        public int NotificationsPort { get; set; }
        public string Event { get; set; }
        public string Version { get; set; }
        public string Name { get; set; }
        public bool Ssl { get; set; }
    }
}
