/*
 * Builds a machine identifier by hashing four values: baseboard serial numbers, processor IDs, the
 * volume serial of a local fixed disk and the current user's SID. GetPcIdentifier reads them in
 * that order and stops at the first empty one, returning an empty string. A single failed query
 * therefore means no identifier at all. Each WMI reader catches its own errors and returns empty
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;

namespace OBDAVIO.Classes.Common
{
    public static class PcIdFetcher
    {
        /// <summary>
        /// The four strings are joined without separators, ASCII-encoded and hashed with MD5, and
        /// the 16 hash bytes become 32 uppercase hex characters. Because the user SID is part of
        /// the input, different Windows accounts on the same machine get different identifiers.
        /// </summary>
        public static string GetPcIdentifier()
        {
            var mbSid = GetMbId();
            if (string.IsNullOrEmpty(mbSid)) return string.Empty;

            var cpuId = GetCpuId();
            if (string.IsNullOrEmpty(cpuId)) return string.Empty;

            var hdSid = GetHdId();
            if (string.IsNullOrEmpty(hdSid)) return string.Empty;

            var windowsSid = GetWindowsSid2();
            if (string.IsNullOrEmpty(windowsSid)) return string.Empty;

            var md5 = MD5.Create();
            var pcIdBytes = md5.ComputeHash(Encoding.ASCII.GetBytes(mbSid + cpuId + hdSid + windowsSid));

            return string.Join("", pcIdBytes.Select(s => s.ToString("X2")).ToArray());
        }

        private static string GetMbId()
        {
            try
            {
                string serialNumber = string.Empty;
                var win32Baseboard = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_baseboard");
                var searcher1 = win32Baseboard.Get();
                if (searcher1.Count > 0)
                {
                    // Several baseboards are concatenated in enumeration order. With none, the
                    // result stays empty and GetPcIdentifier gives up.
                    serialNumber = searcher1.Cast<ManagementBaseObject>().Aggregate(serialNumber,
                        (current, m) => current + m["SerialNumber"].ToString());
                }
                return serialNumber;
            }
            catch
            {
                return string.Empty;
            }
        }
        
        private static string GetCpuId()
        {
            try
            {
                var query = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor");
                var properties = query.Get();
                var processorId = string.Empty;

                if (properties.Count > 0)
                {
                    // Each processor's ID is appended, so a machine reporting two processors
                    // yields both IDs joined together.
                    processorId = properties.Cast<ManagementBaseObject>().Aggregate(processorId,
                        (current, c) => current + c["ProcessorId"].ToString());
                }
                return processorId;
            }
            catch
            {
                return string.Empty;
            }
        }

        private static string GetHdId()
        {
            try
            {
                // DriveType 3 selects local fixed disks. Only the first one WMI returns is used,
                // so that volume's serial feeds the hash.
                var query = new ManagementObjectSearcher("SELECT VolumeSerialNumber FROM Win32_logicalDisk WHERE DriveType=3");
                var devices = query.Get();
                var disk = devices.Cast<ManagementBaseObject>().FirstOrDefault();

                return disk != null ? disk.Properties["VolumeSerialNumber"].Value.ToString() : string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        private static string GetWindowsSid()
        {
            DirectoryEntry mc = new DirectoryEntry("WinNT://" + Environment.MachineName + ",Computer");
            var childEntriy = mc.Children.Cast<DirectoryEntry>().FirstOrDefault();
            if (childEntriy != null)
            {
                var bytes = (byte[])childEntriy.Properties["objectSID"][0];
                if (bytes != null)
                {
                    SecurityIdentifier secId = new SecurityIdentifier(bytes, 0);
                    return secId.Value.Remove(secId.Value.LastIndexOf('-'), 4);
                }
            }
            return string.Empty;
        }

        private static string GetWindowsSid2()
        {
            // Takes the SID of the account running the process, not a machine SID.
            var securityIdentifier = WindowsIdentity.GetCurrent().User;
            var sidString = securityIdentifier.Value;
            return sidString;
        }
    }
}
