/*
 * Declares internal static array fields, shared by the whole assembly, as jagged char arrays, flat
 * char arrays and string arrays; none has an initializer, so each reads as null until something
 * assigns it.
 */
namespace Mivoza.Pdf.Pcl
{
    internal partial class StringPrepTables
    {
        /// <summary>
        /// Being jagged, each entry is its own char array, so entries may differ in length.
        /// </summary>
        internal static char[][] TableA1;
        internal static char[] TableB1;
        internal static char[] keywordsMap;
        /// <summary>
        /// Each entry is a whole string, unlike the char-based fields around it.
        /// </summary>
        internal static string[] filterToken;
        internal static char[] activeOutput;
        internal static string[] childMessage;
        internal static char[] valuesID;
        internal static char[] TableC12;
        internal static char[][] TableC21;
        internal static char[][] TableC22;
        internal static char[][] TableC3;
        internal static char[][] TableC4;
        internal static char[][] TableC5;
        internal static char[][] TableC6;
        internal static char[][] TableC7;
        internal static char[][] TableC8;
        internal static char[][] TableD1;
        internal static char[][] TableD2;
    }
}
