using Microsoft.VisualBasic.Devices;
using System;
using System.Security;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Management;
using System.ComponentModel;

namespace welvario.system {
    /// <summary>
    /// Values returned by GetPlatform; any processor architecture other than AMD64 or Intel,
    /// including IA64, maps to Unknown.
    /// </summary>
    public enum PlatformType {
        X86,
        X64,
        Unknown
    }

    /// <summary>Description des informations d'un ordinateur.</summary>
    public class ComputerInfo {
        /// <summary>Déclaration KERNEL32.</summary>
        public struct SystemInfo {
            /// <summary>
            /// Field order and widths follow the native SYSTEM_INFO layout that GetNativeSystemInfo
            /// fills by reference, so fields must not be reordered, added or retyped.
            /// </summary>
            public readonly ushort wProcessorArchitecture;
            public readonly ushort wReserved;
            public readonly uint dwPageSize;
            /// <summary>
            /// The pointer-sized fields make the struct size differ between 32-bit and 64-bit
            /// processes, which IntPtr and UIntPtr handle automatically.
            /// </summary>
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public UIntPtr dwActiveProcessorMask;
            public readonly uint dwNumberOfProcessors;
            public readonly uint dwProcessorType;
            public readonly uint dwAllocationGranularity;
            public readonly ushort wProcessorLevel;
            public readonly ushort wProcessorRevision;
        }

        /// <summary>
        /// These codes are compared against wProcessorArchitecture; only AMD64 and Intel are
        /// matched by GetPlatform.
        /// </summary>
        internal const ushort PROCESSOR_ARCHITECTURE_INTEL = 0;
        internal const ushort PROCESSOR_ARCHITECTURE_IA64 = 6;
        internal const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;
        internal const ushort PROCESSOR_ARCHITECTURE_UNKNOWN = 0xFFFF;

        /// <summary> Importer GetNativeSysteminfo. </summary>
        [DllImport("kernel32.dll")]
        public static extern void GetNativeSystemInfo(ref SystemInfo lpSystemInfo);

        /// <summary> Obtenir les informations. </summary>
        /// <returns>Architecture du processeur.</returns>
        public static PlatformType GetPlatform() {
            // GetNativeSystemInfo reports the real hardware architecture even when a 32-bit
            // process runs on a 64-bit system, so X64 can be returned from an x86 process.
            SystemInfo systemInfo = new SystemInfo();
            GetNativeSystemInfo(ref systemInfo);

            // IA64 and the unknown marker both fall into the default branch and yield Unknown.
            switch (systemInfo.wProcessorArchitecture) {
                case PROCESSOR_ARCHITECTURE_AMD64:
                    return PlatformType.X64;
                case PROCESSOR_ARCHITECTURE_INTEL:
                    return PlatformType.X86;
                default:
                    return PlatformType.Unknown;
            }
        }

        /// <summary>Obtenir la quantité totale de mémoire physique disponible sur l'ordinateur.</summary>
        /// <param name="message">Message d'erreur.</param>
        /// <returns>Quantité totale de mémoire physique disponible sur l'ordinateur.</returns>
        public static double GetTotalPhysicalMemory(out string message) {
            // message stays empty on success, so callers can test it instead of the return value.
            message = "";
            try {
                Microsoft.VisualBasic.Devices.ComputerInfo oDevices = new Microsoft.VisualBasic.Devices.ComputerInfo();

                // Converts bytes to mebibytes; for example 8589934592 bytes / 1024 / 1024 gives
                // 8192.0.
                return (oDevices.TotalPhysicalMemory / 1024.0 / 1024.0);
            } catch (Win32Exception W32Ex) {
                message = W32Ex.Message;
                // Zero signals failure; check message to tell it apart from a real reading.
                return 0;
            }
        }

        /// <summary>Obtenir la quantité de mémoire physique actuellement disponible sur l'ordinateur.</summary>
        /// <returns>Quantité de mémoire physique actuellement disponible sur l'ordinateur.</returns>
        public static double GetAvailablePhysicalMemory(out string message) {
            message = "";
            try {
                Microsoft.VisualBasic.Devices.ComputerInfo oDevices = new Microsoft.VisualBasic.Devices.ComputerInfo();

                // Same byte to mebibyte conversion as GetTotalPhysicalMemory; the value is a
                // snapshot taken at call time.
                return (oDevices.AvailablePhysicalMemory / 1024.0 / 1024.0);
            } catch (Win32Exception W32Ex) {
                message = W32Ex.Message;
                return 0;
            }
        }
        /// <summary>Obtenir la plateforme du système d'exploitation actuel.</summary>
        /// <param name="message">Message d'erreur.</param>
        /// <returns>Plateforme du système d'exploitation actuel.</returns>
        public static string GetOSPlatform(out string message) {
            message = "";
            try {
                Microsoft.VisualBasic.Devices.ComputerInfo oDevices = new Microsoft.VisualBasic.Devices.ComputerInfo();
                return oDevices.OSPlatform;
            } catch (Exception e) {
                message = e.Message;
                return "";
            }
        }
        /// <summary>Obtenir le nom complet du système d'exploitation actuel.</summary>
        /// <param name="message">Message d'erreur.</param>
        /// <returns>Nom complet du système d'exploitation actuel.</returns>
        public static string GetOSFullName(out string message) {
            message = "";
            try {
                Microsoft.VisualBasic.Devices.ComputerInfo oDevices = new Microsoft.VisualBasic.Devices.ComputerInfo();

                // Only SecurityException is caught in this method; other failures propagate.
                return oDevices.OSFullName;
            } catch (SecurityException SEx) {
                message = SEx.Message;
                return "";
            }
        }
        /// <summary>Obtenir la version du système d'exploitation actuel.</summary>
        /// <param name="message">Message d'erreur.</param>
        /// <returns>Version du système d'exploitation actuel.</returns>
        public static string GetOSVersion(out string message) {
            message = "";
            try {
                Microsoft.VisualBasic.Devices.ComputerInfo oDevices = new Microsoft.VisualBasic.Devices.ComputerInfo();

                return oDevices.OSVersion;
            } catch (Exception e) {
                message = e.Message;
                return "";
            }
        }
        /// <summary>Obtenir les paramètres culturels de l'interface utilisateur installée pour l'info-rdinateur.</summary>
        /// <param name="message">Message d'erreur.</param>
        /// <returns>un <see cref="T:System.Globalization.CultureInfo"/> chose, qui représente les paramètres culturels de l'interface utilisateur installée pour l'ordinateur info.</returns>
        public static CultureInfo GetInstalledUiCulture(out string message) {
            message = "";
            try {
                Microsoft.VisualBasic.Devices.ComputerInfo oDevices = new Microsoft.VisualBasic.Devices.ComputerInfo();

                return oDevices.InstalledUICulture;
            } catch (Exception e) {
                message = e.Message;
                // Null on failure, so callers must check before using the culture.
                return null;
            }
        }
        /// <summary>Obtenir le nom de l'ordinateur sur le réseau.</summary>
        /// <param name="message">Message d'erreur.</param>
        /// <returns>Nom de l'ordinateur sur le réseau.</returns>
        public static string GetComputerName(out string message) {
            message = "";
            try {
                Computer oDevice = new Computer();
                return oDevice.Name;
            } catch (Exception e) {
                message = e.Message;
                return "";
            }
        }
        /// <summary>Obtenir la légende du processeur central.</summary>
        /// <returns>Légende du processeur central.</returns>
        public static string GetCpuCaption() {
            // Every CPU query below reads only the first Win32_Processor instance, so on a
            // multi-socket machine the remaining processors are ignored.
            try {
                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");

                foreach (ManagementObject oRes in oSearcher.Get()) {
                    // A null Caption property makes ToString throw; the bare catch then turns that
                    // into a null result.
                    return oRes["Caption"].ToString();
                }
            } catch {
                // Null is returned both on failure and when the query yields no processor.
                return null;
            }
            // Reached only when the query returns no rows.
            return null;
        }
        /// <summary>Obtenir la tension du processeur ou -1 en cas d'échec.</summary>
        /// <returns>Tension du processeur en dixième de volt, ou -1 en cas d'échec.</returns>
        public static int GetCpuVoltage() {
            try {
                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");

                foreach (ManagementObject oRes in oSearcher.Get()) {
                    // Convert.ToInt32 of a null property gives 0, so a missing voltage reads as 0
                    // rather than -1.
                    return Convert.ToInt32(oRes["CurrentVoltage"]);
                }
            } catch {
                return -1;
            }
            return -1;
        }
        /// <summary>Obtenir le nombre de noyaux du processeur central ou -1 en cas d'échec.</summary>
        /// <returns>Nombre de cœurs, ou -1 en cas d'échec.</returns>
        public static int GetCpuCores() {
            try {
                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");

                foreach (ManagementObject oRes in oSearcher.Get()) {
                    // Only ManagementException is caught in this method; a conversion failure
                    // propagates to the caller.
                    return Convert.ToInt32(oRes["NumberOfCores"]);
                }
            } catch (ManagementException) {
                return -1;
            }
            return -1;
        }
        /// <summary>Obtenir l'ID du processeur central.</summary>
        /// <returns>ID du processeur central.</returns>
        public static string GetCpuId() {
            try {
                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");

                foreach (ManagementObject oRes in oSearcher.Get()) {
                    // Only ManagementException is caught, so a null ProcessorId makes ToString
                    // throw a NullReferenceException out of this method.
                    return oRes["ProcessorId"].ToString();
                }
            } catch (ManagementException) {
                return null;
            }
            return null;
        }
        /// <summary>Obtenir le socket associé au processeur central.</summary>
        /// <returns>Socket associé au processeur central.</returns>
        public static string GetCpuSocketDesignation() {
            try {
                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");

                foreach (ManagementObject oRes in oSearcher.Get()) {
                    return oRes["SocketDesignation"].ToString();
                }
            } catch {
                return null;
            }
            return null;
        }
        /// <summary>Obtenir le fabricant du processeur central.</summary>
        /// <returns>Fabricant du processeur central.</returns>
        public static string GetCpuManufacturer() {
            try {
                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");

                foreach (ManagementObject oRes in oSearcher.Get()) {
                    return oRes["Manufacturer"].ToString();
                }
            } catch {
                return null;
            }
            return null;
        }
        /// <summary>Obtenir le nombre de processeurs logiques pris en charge par le processeur central ou -1 en cas d'échec.</summary>
        /// <returns>Nombre de processeurs logiques pris en charge par le processeur central, ou -1 en cas d'échec.</returns>
        public static int GetCpuNumberOfLogicalProcessors() {
            try {
                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");

                foreach (ManagementObject oRes in oSearcher.Get()) {
                    // A null property converts to 0, not -1.
                    return Convert.ToInt32(oRes["NumberOfLogicalProcessors"]);
                }
            } catch {
                return -1;
            }
            return -1;
        }
        /// <summary>Obtenir la vitesse d'horloge actuelle du processeur central ou -1 en cas d'échec.</summary>
        /// <returns>Vitesse d'horloge actuelle en mégahertzs, ou -1 en cas d'échec.</returns>
        public static int GetCpuClockSpeed() {
            try {
                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");

                foreach (ManagementObject oRes in oSearcher.Get()) {
                    // The value is the current clock speed, so it can be lower than the nominal
                    // speed while the processor is throttled.
                    return Convert.ToInt32(oRes["CurrentClockSpeed"]);
                }
            } catch {
                return -1;
            }
            return -1;
        }
        /// <summary> Obtenir la largeur en bits du processeur central ou -1 en cas d'échec. </summary>
        /// <returns>Largeur de bit vers laquelle l'UC est montée, ou -1 en cas d'échec.</returns>
        public static int GetCpuDataWidth() {
            try {
                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");

                foreach (ManagementObject oRes in oSearcher.Get()) {
                    return Convert.ToInt32(oRes["DataWidth"]);
                }
            } catch {
                return -1;
            }
            return -1;
        }
    }
}
