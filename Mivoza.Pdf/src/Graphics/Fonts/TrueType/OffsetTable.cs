/*
 * Holds a TrueType font's offset table: the sfnt version, the table count and the directory search
 * fields.
 */
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics.Fonts.TrueType
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class OffsetTable
    {
        public double SfntVersion;
        public ushort NumTables;
        public ushort SearchRange;
        public ushort EntryRange;
        public ushort RangeShift;
    }
}
