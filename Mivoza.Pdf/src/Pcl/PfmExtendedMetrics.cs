namespace Mivoza.Pdf.Pcl
{

    /// <summary>
    /// Represents extended font metrics.
    /// </summary>
    internal class PfmExtendedMetrics
    {
        internal ushort size;
        internal byte[] generatorHeader;
        internal ushort capHeight;
        internal ushort xHeight;
        internal ushort lowerCaseAscent;
        internal ushort lowerCaseDescent;
        internal short slant;
        internal short superScript;
        internal short subScript;
        internal short superScriptSize;
        internal short subScriptSize;
        internal short underlineOffset;
        internal short underlineWidth;

        /// <summary>
        /// Initializes a new instance of the <see cref="PfmExtendedMetrics"/> class.
        /// </summary>
        public PfmExtendedMetrics()
        {
        }
    }
}
