/*
 * Holds one package row as read by BelleRoDAC.GetPackageDetails, with the version fields kept as
 * raw database strings.
 */
using System;

namespace OBDAVIO.Classes.Common
{
    class DownloadedPackageDetails
    {
        public string BuildVersion { get; set; }
        public string MinimumVersion { get; set; }
        public string DownloadPath { get; set; }
        public bool IsInstalled { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }

    }
}
