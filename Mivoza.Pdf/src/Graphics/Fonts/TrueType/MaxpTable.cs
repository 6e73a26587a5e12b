/*
 * Holds the maxp table's version and the font's glyph count.
 */
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics.Fonts.TrueType
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class MaxpTable
    {
        public double Version;
        public uint NumGlyphs;
    }
}
