/*
 * Picks and runs the driver installer that matches the Windows version and the machine's native
 * processor architecture. Main finds the architecture through GetPlatform and the OS version, then
 * chooses an XP_OEM or W7_OEM folder beside the running assembly and an x86 or x64 installer name.
 * It passes both to InstallDriver, which starts the installer and waits for it to finish. The
 * static fields carry these choices from detection to the install call, and every path waits for a
 * key before exiting.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace GSDrivers
{
    enum Platform
    {
        X86 = 0,
        X64 = 1,
        Unknown = 2
    }

    class Program
    {
        private const UInt16 PROCESSOR_ARCHITECTURE_INTEL = 0x0000;
        private const UInt16 PROCESSOR_ARCHITECTURE_IA64 = 0x0006;
        private const UInt16 PROCESSOR_ARCHITECTURE_AMD64 = 0x0009;
        private const UInt16 PROCESSOR_ARCHITECTURE_UNKNOWN = 0xFFFF;

        /// <summary>
        /// Passed by ref to GetNativeSystemInfo, so the field order and sizes must match the native
        /// structure; dwActiveProcessorMask is UIntPtr because its native size follows the pointer
        /// size.
        /// </summary>
        private struct SYSTEM_INFO
        {
            public UInt16 wProcessorArchitecture;
            public UInt16 wReserved;
            public UInt32 dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public UIntPtr dwActiveProcessorMask;
            public UInt32 dwNumberOfProcessors;
            public UInt32 dwProcessorType;
            public UInt32 dwAllocationGranularity;
            public UInt16 wProcessorLevel;
            public UInt16 wProcessorRevision;
        };

        [DllImport("kernel32.dll")]
        static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        static string appPath;
        static string appFile;
        static Platform wndPlatform;
        static Version wndVersion;

        static void Main(string[] args)
        {
            appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            wndPlatform = GetPlatform();
            wndVersion = Environment.OSVersion.Version;
                        
            Console.WriteLine("Windows platform: " + wndPlatform.ToString());
            Console.WriteLine("Windows version: " + wndVersion.ToString());

            // Any version below 6.0, such as 5.1.2600.0, takes the XP branch and always uses the
            // x86 installer, whatever the architecture.
            if (CompareVersions(wndVersion.ToString(), "6.0.0.0") < 0)
            {
                appPath = Path.Combine(appPath, "XP_OEM");

                appFile = "dpinst_x86.exe";

                Console.WriteLine("Windows XP");
            }
            else
            {
                appPath = Path.Combine(appPath, "W7_OEM");

                if (wndPlatform == Platform.X64)
                {
                    appFile = "dpinst_x64.exe";
                }
                else if (wndPlatform == Platform.X86)
                {
                    appFile = "dpinst_x86.exe";
                }
                else
                {
                    Console.WriteLine("Error! Unknown platform.");
                    Console.ReadKey();

                    return;
                }

                // The minor number only picks the printed name; other versions such as 6.3 print
                // no name but still go on to install.
                if (wndVersion.Minor == 0)
                {
                    Console.WriteLine("Windows Vista");
                }
                else if (wndVersion.Minor == 1)
                {
                    Console.WriteLine("Windows 7");
                }
                else if (wndVersion.Minor == 2)
                {
                    Console.WriteLine("Windows 8");
                }
            }

            Console.WriteLine("Executable path: " + appPath);
            Console.WriteLine("Executable file: " + appFile);

            string Message;

            bool result = InstallDriver(appPath, appFile, out Message);

            if (result == false)
            {
                Console.WriteLine("Error!");
                Console.WriteLine(Message);

                Console.WriteLine("The GaitScan driver is not installed.");
            }

            Console.ReadKey();
        }

        static int CompareVersions(string strA, string strB)
        {
            Version versionA = new Version(strA.Replace(",", "."));
            Version versionB = new Version(strB.Replace(",", "."));

            return versionA.CompareTo(versionB);
        }

        /// <summary>
        /// GetNativeSystemInfo reports the hardware architecture even when this process runs as
        /// 32-bit on 64-bit Windows, so the x64 installer is still chosen there. IA64 and any other
        /// value map to Unknown.
        /// </summary>
        static Platform GetPlatform()
        {
            SYSTEM_INFO si = new SYSTEM_INFO();

            GetNativeSystemInfo(ref si);

            switch (si.wProcessorArchitecture)
            {
                case PROCESSOR_ARCHITECTURE_AMD64:
                    return Platform.X64;
                case PROCESSOR_ARCHITECTURE_INTEL:
                    return Platform.X86;
            }

            return Platform.Unknown;
        }

        /// <summary>
        /// Returns false with the exception text in Message when the installer cannot be started.
        /// Otherwise it returns true with an empty Message once the process exits, without checking
        /// the exit code.
        /// </summary>
        static bool InstallDriver(string path, string filename, out string Message)
        {
            Message = "";

            ProcessStartInfo p = new ProcessStartInfo();

            p.CreateNoWindow = false;
            p.UseShellExecute = false;

            p.FileName = Path.Combine(path, filename);
            p.WindowStyle = ProcessWindowStyle.Hidden;
            p.Arguments = "";

            try
            {
                using (Process exeProcess = Process.Start(p))
                {
                    // Blocks until the installer exits, so Main reports the outcome and waits for
                    // a key only afterwards.
                    exeProcess.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Message = ex.Message;

                return false;
            }

            return true;
        }
    }
}
