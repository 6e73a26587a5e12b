using System.Runtime.InteropServices;

namespace TCSInstaller
{
    // msi.dll entry points beside the MSI enums of MSIHelper.cs.
    internal enum MsiError : uint
    {
        Success = 0
    }

    internal static class MsiInterop
    {
        [DllImport("msi.dll", CharSet = CharSet.Unicode, EntryPoint = "MsiInstallProductW")]
        internal static extern MsiError MsiInstallProduct(string packagePath, string commandLine);
    }
}
