/*
 * Reports facts about the host machine through three sources: the Win32 GetNativeSystemInfo call
 * for processor architecture, the Visual Basic ComputerInfo and Computer classes for memory, OS
 * details and machine name, and WMI Win32_Processor queries for CPU details. Each getter is
 * static, creates its own query object on every call and shares no state with the others. Failures
 * never propagate: the Visual Basic getters return 0, "" or null and put the exception message in
 * their out parameter, which is "" on success. The WMI getters read only the first processor
 * returned and give null or -1 when a query fails or finds nothing.
 */
using Microsoft.VisualBasic.Devices;
using System;
using System.Runtime.InteropServices;
using System.Management;
using System.Globalization;

namespace TCSInstaller
{
    /// <summary>
    /// Its name matches Microsoft.VisualBasic.Devices.ComputerInfo, which is why the methods below
    /// refer to that class by its full name.
    /// </summary>
    public class ComputerInfo
    {
        /// <summary>
        /// Values of SYSTEM_INFO.wProcessorArchitecture; GetPlatform maps only AMD64 and INTEL, so
        /// IA64 and UNKNOWN both end up as Platform.Unknown.
        /// </summary>
        internal const ushort PROCESSOR_ARCHITECTURE_INTEL = 0;
        internal const ushort PROCESSOR_ARCHITECTURE_IA64 = 6;
        internal const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;
        internal const ushort PROCESSOR_ARCHITECTURE_UNKNOWN = 0xffff;

        /// <summary>
        /// Sequential layout keeps the fields in the native struct order so the P/Invoke call can
        /// fill them; the IntPtr and UIntPtr fields follow the process's pointer size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEM_INFO
        {
            /// <summary>
            /// Together with wReserved this fills the first 32-bit field of the native struct.
            /// </summary>
            public ushort wProcessorArchitecture;
            public ushort wReserved;
            public uint dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public UIntPtr dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public ushort wProcessorLevel;
            public ushort wProcessorRevision;
        }

        /// <summary>
        /// Unlike GetSystemInfo, this reports the machine's real architecture even when a 32-bit
        /// process runs under WOW64.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// Example: 9 returns X64 and 0 returns X86; 6, 0xffff and any other value fall through the
        /// switch to Unknown.
        /// </summary>
        public static Platform GetPlatform()
        {
            var systemInfo = new SYSTEM_INFO();
            GetNativeSystemInfo(ref systemInfo);
            switch (systemInfo.wProcessorArchitecture)
            {
                case PROCESSOR_ARCHITECTURE_AMD64:
                    return Platform.X64;
                case PROCESSOR_ARCHITECTURE_INTEL:
                    return Platform.X86;
            }
            return Platform.Unknown;
        }

        /// <summary>
        /// Converts bytes to mebibytes as a double, e.g. 8589934592 / 1024.0 / 1024.0 = 8192.0. A
        /// result of 0 means failure, and message holds the reason.
        /// </summary>
        public static double GetTotalPhysicalMemory(out string message)
        {
            message = "";

            try
            {
                Microsoft.VisualBasic.Devices.ComputerInfo ci = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return ci.TotalPhysicalMemory / 1024.0 / 1024.0;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return 0;
            }
        }
        
        /// <summary>
        /// Same conversion and failure rule as GetTotalPhysicalMemory, using free rather than total
        /// memory.
        /// </summary>
        public static double GetAvailablePhysicalMemory(out string message)
        {
            message = "";

            try
            {
                Microsoft.VisualBasic.Devices.ComputerInfo ci = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return ci.AvailablePhysicalMemory / 1024.0 / 1024.0;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Returns "" on failure, so callers must check message to tell a failure apart from an
        /// empty value; GetOSFullName and GetOSVersion follow the same rule.
        /// </summary>
        public static string GetOSPlatform(out string message)
        {
            message = "";

            try
            {
                Microsoft.VisualBasic.Devices.ComputerInfo ci = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return ci.OSPlatform;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return "";
            }
        }

        public static string GetOSFullName(out string message)
        {
            message = "";

            try
            {
                Microsoft.VisualBasic.Devices.ComputerInfo ci = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return ci.OSFullName;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return "";
            }
        }

        public static string GetOSVersion(out string message)
        {
            message = "";

            try
            {
                Microsoft.VisualBasic.Devices.ComputerInfo ci = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return ci.OSVersion;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return "";
            }
        }

        /// <summary>
        /// Unlike the string getters this returns null on failure, so callers must check for null
        /// before using the culture.
        /// </summary>
        public static CultureInfo GetInstalledUICulture(out string message)
        {
            message = "";

            try
            {
                Microsoft.VisualBasic.Devices.ComputerInfo ci = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return ci.InstalledUICulture;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Uses the Visual Basic Computer class for the machine name; "" on failure.
        /// </summary>
        public static string GetComputerName(out string message)
        {
            message = "";

            try
            {
                Computer cp = new Computer();
                return cp.Name;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return "";
            }
        }

        #region Workstation

        /// <summary>
        /// Returns the first processor's value. An empty result skips the loop and returns null,
        /// and a null property makes ToString throw, which the catch also turns into null. The
        /// other string getters below follow this pattern.
        /// </summary>
        public static string GetCpuCaption()
        {
            try
            {
                ManagementObjectSearcher mbs = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mbs.Get())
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
        /// Convert.ToInt32 turns a null property into 0, so 0 can mean "not reported", while -1
        /// means the query failed or returned no processor. The other int getters below share this
        /// rule.
        /// </summary>
        public static int GetCpuVoltage()
        {
            try
            {
                ManagementObjectSearcher mbs = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mbs.Get())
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
        /// Only the first processor object is read, so on a machine with several sockets this is
        /// that socket's core count, not the total.
        /// </summary>
        public static int GetCpuCores()
        {
            try
            {
                ManagementObjectSearcher mbs = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mbs.Get())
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
        /// Null when the query fails, finds no processor or the property is missing.
        /// </summary>
        public static string GetCpuId()
        {
            try
            {
                ManagementObjectSearcher mbs = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mbs.Get())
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

        /// <summary>
        /// Same first-processor and null rules as GetCpuCaption.
        /// </summary>
        public static string GetCpuSocketDesignation()
        {
            try
            {
                ManagementObjectSearcher mbs = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mbs.Get())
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

        /// <summary>
        /// Same first-processor and null rules as GetCpuCaption.
        /// </summary>
        public static string GetCpuManufacturer()
        {
            try
            {
                ManagementObjectSearcher mbs = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mbs.Get())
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
        /// Counts the logical processors of the first processor object only; 0 if the property is
        /// null, -1 on failure.
        /// </summary>
        public static int GetCpuNumberOfLogicalProcessors()
        {
            try
            {
                ManagementObjectSearcher mbs = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mbs.Get())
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
        /// First processor's value; 0 if the property is null, -1 on failure.
        /// </summary>
        public static int GetCpuClockSpeed()
        {
            try
            {
                ManagementObjectSearcher mbs = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mbs.Get())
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
        /// First processor's value; 0 if the property is null, -1 on failure.
        /// </summary>
        public static int GetCpuDataWidth()
        {
            try
            {
                ManagementObjectSearcher mbs = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject mo in mbs.Get())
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

        #endregion Workstation
    }
}
