/*
 * Fields of a TrueType head table: version and revision, flags, units per em, two-part creation
 * and modification stamps, the bounding box as a double array, style, direction and the loca and
 * glyph data formats.
 */
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics.Fonts.TrueType
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class HeadTable
    {
        public double Version;
        public double FontRevision;
        public ushort Flags;
        public ushort UnitsPerEm;
        public int Created1;
        public int Created2;
        public int Modified1;
        public int Modified2;
        public double[] Bounds;
        public ushort MacStyle;
        public short FontDirection;
        public int IndexToLocFormat;
        public int GlyphDataFormat;
    }
}
