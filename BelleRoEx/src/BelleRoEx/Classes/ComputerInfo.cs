/*
 * Gathers facts about the local machine: the native processor architecture through a kernel32
 * call, memory and OS details through the Visual Basic ComputerInfo and Computer classes, and CPU
 * details through WMI queries on Win32_Processor. When the OS and memory getters catch an
 * exception, they return a fallback (0, an empty string or null) and put the exception message in
 * the out parameter. Some of them catch only one exception type, so other failures reach the
 * caller. The CPU getters read only the first processor instance WMI returns.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Management;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.VisualBasic.Devices;

namespace BelleRoEx.Classes
{
    public class ComputerInfo
    {
        /// <summary>
        /// Values of wProcessorArchitecture that GetPlatform compares against; 0xFFFF is the native
        /// value for an unknown architecture.
        /// </summary>
        internal const ushort PROCESSOR_ARCHITECTURE_INTEL = 0;
        internal const ushort PROCESSOR_ARCHITECTURE_IA64 = 6;
        internal const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;
        internal const ushort PROCESSOR_ARCHITECTURE_UNKNOWN = 0xFFFF;

        /// <summary>
        /// Managed mirror of the native structure, passed by ref with default sequential layout, so
        /// the field order and sizes must match the native layout.
        /// </summary>
        public struct SYSTEM_INFO
        {
            public ushort wProcessorArchitecture;
            public ushort wReserved;
            public uint dwPageSize;
            public System.IntPtr lpMinimumApplicationAddress;
            public System.IntPtr lpMaximumApplicationAddress;
            /// <summary>
            /// UIntPtr lets the mask widen to 64 bits in a 64-bit process, matching the
            /// pointer-sized native field.
            /// </summary>
            public System.UIntPtr dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public ushort wProcessorLevel;
            public ushort wProcessorRevision;
        }

        /// <summary>
        /// Reports the real hardware architecture even for a 32-bit process running under WOW64.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// Any architecture other than Intel x86 or AMD64, IA64 included, maps to Unknown.
        /// </summary>
        public static Platform GetPlatform()
        {
            SYSTEM_INFO si = new SYSTEM_INFO();

            ComputerInfo.GetNativeSystemInfo(ref si);

            switch (si.wProcessorArchitecture)
            {
                case PROCESSOR_ARCHITECTURE_INTEL:
                    return Platform.X86;
                case PROCESSOR_ARCHITECTURE_AMD64:
                    return Platform.X64;
                default:
                    return Platform.Unknown;
            }
        }
        /// <summary>
        /// Returns megabytes by dividing the byte count by 1024 twice; for example, 8589934592
        /// bytes gives 8192.0. Only Win32Exception is caught here.
        /// </summary>
        public static double GetTotalPhysicalMemory(out string message)
        {
            message = "";
            try
            {
                var ci = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return (ci.TotalPhysicalMemory / 1024.0 / 1024.0);
            }
            catch (Win32Exception exc)
            {
                message = exc.Message;
                return 0;
            }
        }
        /// <summary>
        /// Uses the same megabyte conversion for currently free memory, so the value changes from
        /// call to call.
        /// </summary>
        public static double GetAvailablePhysicalMemory(out string message)
        {
            message = "";
            try
            {
                var ci = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return (ci.AvailablePhysicalMemory/ 1024.0 / 1024.0);
            }
            catch (Win32Exception exc)
            {
                message = exc.Message;
                return 0;
            }
        }
        /// <summary>
        /// Catches every exception, unlike the memory getters, and returns an empty string with the
        /// message set.
        /// </summary>
        public static string GetOSPlatform(out string message)
        {
            message = "";
            try
            {
                var ci = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return ci.OSPlatform;
            }
            catch (Exception exc)
            {
                message = exc.Message;
                return "";
            }
        }
        /// <summary>
        /// Only SecurityException becomes an empty result; other failures reach the caller.
        /// </summary>
        public static string GetOSFullName(out string message)
        {
            message = "";
            try
            {
                var ci = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return ci.OSFullName;
            }
            catch (SecurityException exc)
            {
                message = exc.Message;
                return "";
            }
        }
        public static string GetOSVersion(out string message)
        {
            message = "";
            try
            {
                var ci = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return ci.OSVersion;
            }
            catch (Exception exc)
            {
                message = exc.Message;
                return "";
            }
        }
        /// <summary>
        /// Returns null on failure, so callers must check for null before using the culture.
        /// </summary>
        public static CultureInfo GetInstalledUICulture(out string message)
        {
            message = "";
            try
            {
                var ci = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return ci.InstalledUICulture;
            }
            catch (Exception exc)
            {
                message = exc.Message;
                return null;
            }
        }
        /// <summary>
        /// Uses the Visual Basic Computer object rather than ComputerInfo; any exception yields an
        /// empty name.
        /// </summary>
        public static string GetComputerName(out string message)
        {
            message = "";
            try
            {
                Computer computer = new Computer();
                return computer.Name;
            }
            catch (Exception exc)
            {
                message = exc.Message;
                return "";
            }
        }
        /// <summary>
        /// Each CPU getter runs its own WMI query and returns from inside the loop, so only the
        /// first Win32_Processor instance counts. A null property makes ToString throw, and the
        /// bare catch turns that into null, as it does when no instance is found.
        /// </summary>
        public static string GetCpuCaption()
        {
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mos.Get())
                {
                    return mo["Caption"].ToString();
                }
            }
            catch
            {
                return null;
            }
            return null;
        }
        /// <summary>
        /// Convert.ToInt32 turns a null property into 0 rather than -1, so -1 means only a failed
        /// query or no processor instance.
        /// </summary>
        public static int GetCpuVoltage()
        {
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mos.Get())
                {
                    return Convert.ToInt32(mo["CurrentVoltage"]);
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Counts cores of the first processor instance only, so on a two-socket machine this
        /// reports one socket's cores.
        /// </summary>
        public static int GetCpuCores()
        {
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mos.Get())
                {
                    return Convert.ToInt32(mo["NumberOfCores"]);
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Returns null when the query fails, when no instance is found, or when the property is
        /// null.
        /// </summary>
        public static string GetCpuId()
        {
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mos.Get())
                {
                    return mo["ProcessorId"].ToString();
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        public static string GetCpuSocketDesignation()
        {
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mos.Get())
                {
                    return mo["SocketDesignation"].ToString();
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        public static string GetCpuManufacturer()
        {
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mos.Get())
                {
                    return mo["Manufacturer"].ToString();
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Follows the same first-instance rule: a null property gives 0, and a failed query or no
        /// instance gives -1.
        /// </summary>
        public static int GetCpuNumberOfLogicalProcessors()
        {
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mos.Get())
                {
                    return Convert.ToInt32(mo["NumberOfLogicalProcessors"]);
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// WMI reports CurrentClockSpeed in megahertz.
        /// </summary>
        public static int GetCpuClockSpeed()
        {
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mos.Get())
                {
                    return Convert.ToInt32(mo["CurrentClockSpeed"]);
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// DataWidth gives the processor's word size in bits, for example 64; a failed query gives
        /// -1.
        /// </summary>
        public static int GetCpuDataWidth()
        {
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mos.Get())
                {
                    return Convert.ToInt32(mo["DataWidth"]);
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }
    }
}
