/*
 * Globally open ports, reached through INetFwProfile.GloballyOpenPorts; entries can be enumerated
 * through IEnumerable, and Add registers a configured INetFwOpenPort.
 */
namespace NetFwTypeLib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("C0E9D7FA-E07E-430A-B19A-090CE82D92E2"), TypeIdentifier]
    public interface INetFwOpenPorts : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] INetFwOpenPort Port);
    }
}
