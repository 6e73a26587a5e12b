using System.Resources;
using System.Runtime.CompilerServices;

namespace Mivoza.Pdf.Pcl
{
    internal class VersionInfo
    {
        // Versionable base with no revision.
        private const string BaseVersion = "7.1.0";

        // Full version with revision.
        internal const string FullVersion = "7.1.0.1";

        internal const string ProductVersion = "7.1.0";

        public VersionInfo()
        {
        }
    }
}
