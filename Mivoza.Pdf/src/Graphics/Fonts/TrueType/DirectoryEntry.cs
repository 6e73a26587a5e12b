/*
 * Describes one entry of a TrueType table directory: a four-byte tag, checksum, offset, length and
 * the table's raw bytes.
 */
using System.ComponentModel;
using System.Globalization;

namespace Mivoza.Pdf.Graphics.Fonts.TrueType
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class DirectoryEntry
    {
        public uint Tag;
        public uint CheckSum;
        public uint Offset;
        public uint Length;

        public byte[] TableData;

        public string TagName
        {
            // Unpacks the tag's four bytes from most to least significant into characters, so Tag
            // 0x41424344 reads as "ABCD".
            get { return string.Format("{0}{1}{2}{3}", (char)((Tag >> 24) & 0xFF), (char)((Tag >> 16) & 0xFF), (char)((Tag >> 8) & 0xFF), (char)(Tag & 0xFF)); }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}; Tag: {1}; Offset: {2}; Length: {3}", TagName, Tag, Offset, Length);
        }
    }
}
