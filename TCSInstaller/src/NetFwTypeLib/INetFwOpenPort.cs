/*
 * Describes one port entry for the firewall's open-ports list: a COM interface whose properties
 * are filled in and then passed to INetFwOpenPorts.Add. Each property's getter and setter share
 * one DispId, and Name crosses as a BSTR string.
 */
namespace NetFwTypeLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("E0483BA0-47FF-4D9C-A6D6-7741D0B195F7"), TypeIdentifier]
    public interface INetFwOpenPort
    {
        [DispId(1)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// Takes a NET_FW_IP_PROTOCOL_ value, for example TCP as 6.
        /// </summary>
        [DispId(3)]
        NetFwTypeLib.NET_FW_IP_PROTOCOL_ Protocol { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [param: In] set; }

        [DispId(4)]
        int Port { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [param: In] set; }

        /// <summary>
        /// Takes a NET_FW_SCOPE_ value, for example NET_FW_SCOPE_ALL as 0.
        /// </summary>
        [DispId(5)]
        NetFwTypeLib.NET_FW_SCOPE_ Scope { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] [param: In] set; }

        [DispId(7)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] [param: In] set; }
    }
}
