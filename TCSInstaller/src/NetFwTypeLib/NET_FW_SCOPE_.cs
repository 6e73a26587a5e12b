/*
 * Scope values for INetFwOpenPort.Scope; the declaration order differs from the numeric order, so
 * refer to members by name.
 */
namespace NetFwTypeLib
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_SCOPE_")]
    public enum NET_FW_SCOPE_
    {
        NET_FW_SCOPE_ALL = 0,
        NET_FW_SCOPE_CUSTOM = 2,
        NET_FW_SCOPE_LOCAL_SUBNET = 1,
        NET_FW_SCOPE_MAX = 3
    }
}
