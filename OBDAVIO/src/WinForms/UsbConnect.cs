/*
 * Watches Windows device-change notifications through a hidden window and, when the system reports
 * that the device tree changed, starts GaitScanChecker.Instance.CheckScannerStatus asynchronously.
 * The form sits off-screen at 1x1 with no border or taskbar entry, so it can receive messages in
 * WndProc without being seen. Each WM_DEVICECHANGE first goes to the base handler. Its LParam
 * header, if any, is then read for the device type, and its WParam event code picks the action.
 * The nested classes and structs mirror the native DEV_BROADCAST layouts used for marshalling.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using OBDAVIO.Classes;

using Application = System.Windows.Forms.Application;

namespace OBDAVIO.WinForms
{
    public class UsbConnect : Form
    {
        /// <summary>
        /// Message sent to top-level windows when hardware or configuration changes; the DBT_ event
        /// codes below arrive in its WParam.
        /// </summary>
        private const int WM_DEVICECHANGE = 0x0219; //537;
        private const int DBT_CONFIGCHANGECANCELED = 25;
        private const int DBT_CONFIGCHANGED = 24;
        private const int DBT_CUSTOMEVENT = 0x8006;
        private const int DBT_DEVICEARRIVAL = 0x8000; //32768;
        private const int DBT_DEVICEQUERYREMOVE = 0x8001; //32769;
        private const int DBT_DEVICEQUERYREMOVEFAILED = 0x8002; //32770;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004; //32772;
        private const int DBT_DEVICEREMOVEPENDING = 0x8003;
        private const int DBT_DEVICETYPESPECIFIC = 0x8005; //32773;
        private const int DBT_DEVNODES_CHANGED = 7;
        private const int DBT_QUERYCHANGECONFIG = 23;
        private const int DBT_USERDEFINED = 0xFFFF; //65535;

        /// <summary>
        /// Device type codes found in the dbcc_devicetype field of the header that LParam points
        /// to; each tells which broadcast structure follows that header.
        /// </summary>
        private const int DBT_DEVTYP_OEM = 0;
        private const int DBT_DEVTYP_VOLUME = 0x00000002;
        private const int DBT_DEVTYP_PORT = 0x00000003;
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int DBT_DEVTYP_HANDLE = 6;

        /// <summary>
        /// Manual start position is needed for Left and Top to take effect; the -100 offset and 1x1
        /// size keep the window out of view while it still has a handle that receives messages.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // Form1
            // 
            StartPosition = FormStartPosition.Manual;
            Left = -100;
            Top = -100;
            Size = new System.Drawing.Size(1, 1);
            ClientSize = new System.Drawing.Size(0, 0);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            Name = "Form1";
            ResumeLayout(false);
        }


        public UsbConnect()
        {
            InitializeComponent();
        }

        public void RestartApp(Window sender)
        {
        }

        protected override void WndProc(ref Message m)
        {
            // Default handling runs first for every message, so the early return below never skips
            // it.
            base.WndProc(ref m);

            int evType = m.Msg;

            if (evType != WM_DEVICECHANGE) return;

            // WParam contains the Event type
            if(m.LParam != IntPtr.Zero)
            {
                // Events such as DBT_DEVNODES_CHANGED carry no structure and leave LParam zero.
                // When present, every DEV_BROADCAST structure begins with this 12-byte header, so
                // reading only the header is valid before the device type is known.
                var commonBroadcastHeader = (DEV_BROADCAST_COMMON)Marshal.PtrToStructure(m.LParam, typeof(DEV_BROADCAST_COMMON));
                switch (commonBroadcastHeader.dbcc_devicetype)
                {
                    case DBT_DEVTYP_OEM:
                            break;
                     case DBT_DEVTYP_VOLUME:
                            break;

                    case DBT_DEVTYP_PORT:
                        break;
                    case DBT_DEVTYP_DEVICEINTERFACE:
                        break;
                    case DBT_DEVTYP_HANDLE:
                        break;

                }
            }

            // The event code is read from WParam whether or not LParam held a structure.
            switch (m.WParam.ToInt32())
            {
                case DBT_CONFIGCHANGECANCELED:
                    break;

                case DBT_CONFIGCHANGED:
                    break;

                case DBT_CUSTOMEVENT:
                    break;

                case DBT_DEVICETYPESPECIFIC:
                    break;

                case DBT_DEVNODES_CHANGED:


                    // BeginInvoke with no callback runs the scanner check on a thread-pool thread,
                    // so the window's message loop is not held up while devices are re-examined.
                    ScanCheckerDelegate scanCheckerDelegate = GaitScanChecker.Instance.CheckScannerStatus;
                    var AsyncScanCheckerDelegate = scanCheckerDelegate.BeginInvoke(null, "");

                    
                    break;

                case DBT_QUERYCHANGECONFIG:
                    break;

                case DBT_USERDEFINED:
                    break;

                case DBT_DEVICEREMOVECOMPLETE:
                    break;

                case DBT_DEVICEARRIVAL:
                    break;
            }
        }
        
        // Struct for parameters of the WM_DEVICECHANGE message
        [StructLayout(LayoutKind.Sequential)]
        private class DEV_BROADCAST_COMMON
        {
            /// <summary>
            /// Defaults to the marshalled size, three uints or 12 bytes; PtrToStructure replaces it
            /// with the value found in native memory.
            /// </summary>
            public uint dbcc_size = (uint)Marshal.SizeOf(typeof(DEV_BROADCAST_COMMON));
            public uint dbcc_devicetype = 0;
            public uint dbcc_reserved = 0;
        }

        // Struct for other devices
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class DEV_BROADCAST_PORT
        {
            public uint dbcc_size = (uint)Marshal.SizeOf(typeof(DEV_BROADCAST_PORT));
            public uint dbcc_devicetype = 0;
            public uint dbcc_reserved = 0;
            /// <summary>
            /// The port name is marshalled as a fixed inline buffer of 255 UTF-16 characters,
            /// matching CharSet.Unicode.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            public string dbcp_name;
        }

        // Struct for other devices
        [StructLayout(LayoutKind.Sequential)]
        public class DEV_BROADCAST_DEVICEINTERFACE
        {
            public uint dbcc_size;
            public uint dbcc_devicetype;
            public uint dbcc_reserved;
            public Guid dbcc_classguid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
            public short dbcc_name;
        }

        // Struct for OEM devices
        public struct DEV_BROADCAST_OEM
        {
            public uint dbcc_size;
            public uint dbcc_devicetype;
            public uint dbcc_reserved;
            public uint dbco_identifier;
            public uint dbco_suppfunc;
        }


        // Struct for volume
        public struct DEV_BROADCAST_VOLUME
        {
            public uint dbcc_size;
            public uint dbcc_devicetype;
            public uint dbcc_reserved;
            /// <summary>
            /// Bit mask of drive letters: bit 0 is A, bit 1 is B, and so on.
            /// </summary>
            public uint dbcv_unitmask;
            public uint dbcv_flags;
        }

    }
}
