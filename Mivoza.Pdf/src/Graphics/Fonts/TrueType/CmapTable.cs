/*
 * Plain data holders for a TrueType cmap table: a CmapTable carries a version, a table count and
 * an array of EncodingRecord objects, each with platform and encoding IDs, offset, format, a
 * PdfFontEncoding and a per-character integer map.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.Graphics.Fonts.TrueType
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class EncodingRecord
    {
        public ushort PlatformID;
        public ushort EncodingID;
        public int Offset;
        public ushort Language;
        public ushort Format;
        public PdfFontEncoding Encoding;
        public Dictionary<char, int> EncodingMap = new Dictionary<char, int>();
    }
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class CmapTable
    {
        public double Version;
        public ushort NumTables;
        public EncodingRecord[] EncodingRecords;
    }
}
