using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using OBDAVIO.RSAClient.Models;
using welvario.logger;

namespace OBDAVIO.RSAClient.Helpers
{
    /// <summary>
    /// Finds the local plate service: a request datagram to its discovery port on this machine is
    /// answered with a UdpResponse that names the API and notification ports.
    /// </summary>
    public static class UdpHelper
    {
        public const int DiscoveryPort = 5150;
        private const int DiscoveryTimeoutMs = 3000;

        /// <summary>
        /// Returns true only when a reply with a positive ApiPort was received and all settings
        /// were written.
        /// </summary>
        public static bool DiscoverApiAndNotificationsPort()
        {
            try
            {
                // Bound to loopback with port 0, so the OS picks a free port for the service to
                // reply to.
                using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    // Receive throws after 3000 ms without a reply; the catch below turns that
                    // into false.
                    udp.Client.ReceiveTimeout = DiscoveryTimeoutMs;
                    byte[] request = Encoding.UTF8.GetBytes("discover");
                    udp.Send(request, request.Length, new IPEndPoint(IPAddress.Loopback, DiscoveryPort));

                    IPEndPoint sender = null;
                    string answer = Encoding.UTF8.GetString(udp.Receive(ref sender));
                    Utils.LogInfo("RSAClient: UdpHelper: DiscoverApiAndNotificationsPort: " + answer);

                    UdpResponse response = JsonConvert.DeserializeObject<UdpResponse>(answer);
                    // In this case the settings are left unchanged.
                    if (response == null || response.ApiPort <= 0)
                        return false;

                    JalsaliaAppSettings.ApiPort = response.ApiPort;
                    JalsaliaAppSettings.NotificationsPort = response.NotificationsPort;
                    JalsaliaAppSettings.OutputEventUdp = response.Event;
                    JalsaliaAppSettings.Version = response.Version;
                    JalsaliaAppSettings.Name = response.Name;
                    JalsaliaAppSettings.Ssl = response.Ssl;
                    // The address comes from the reply's sender, not from the reply body.
                    JalsaliaAppSettings.address = sender.Address.ToString();
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current?.LogError("RSAClient: UdpHelper: DiscoverApiAndNotificationsPort: ", ex);
                return false;
            }
        }
    }
}
