/*
 * Holds the current package's details as static properties, so the whole process shares one set;
 * TCSClient's installer reads ExtractPath and PackagePath from here, so these must be set first.
 */
namespace BelleRo
{ 
    internal class PackageDetails
    {
        #region Properties
        public static string PackageName { get; set; }
        public static string BuildVersion { get; set; }
        public static string Password { get; set; }
        public static string MinimumVersion { get; set; }
        public static string Checksum { get; set; }
        public static string DownloadUrl { get; set; }
        public static string InstallationCommand { get; set; }
        public static string PackagePath { get; set; }
        public static string ExtractPath { get; set; }
        public static string SubcriberName { get; set; }
        #endregion
    }
}
