namespace Mivoza.Pdf.Pcl
{
    internal partial class PaneAttribute
    {
        /// <summary>
        /// These tables are static and not readonly, so every instance shares them and any code can
        /// replace them. Each holds null until assigned, and jagged tables may have rows of
        /// different lengths.
        /// </summary>
        internal static char[][] rootCaption;
        internal static char[] generatorHeader;
        internal static char[] keywordsMap;
        internal static string[] filterToken;
        internal static char[] activeOutput;
        internal static string[] childMessage;
        internal static char[] valuesID;
        internal static char[] addressCollection;
        internal static char[][] wrapperCount;
        internal static char[][] generatorList;
        internal static char[][] namesEnabled;
        internal static char[][] cancelHeader;
        internal static char[][] currentMessage;
        internal static char[][] idCount;
        internal static char[][] sessionToken;
        internal static char[][] userDataLength;
        internal static char[][] nextFont;
        internal static char[][] nextAddress;
    }
}
