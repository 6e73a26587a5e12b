/*
 * Protocol codes for INetFwOpenPort.Protocol; TCP 6 and UDP 0x11 (17) follow IP protocol numbers.
 */
namespace NetFwTypeLib
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_IP_PROTOCOL_")]
    public enum NET_FW_IP_PROTOCOL_
    {
        NET_FW_IP_PROTOCOL_ANY = 0x100,
        NET_FW_IP_PROTOCOL_TCP = 6,
        NET_FW_IP_PROTOCOL_UDP = 0x11
    }
}
