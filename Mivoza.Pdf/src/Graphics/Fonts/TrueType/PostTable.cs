/*
 * Holds post table values: version, italic angle, underline position and thickness, a fixed-pitch
 * flag and glyph names.
 */
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics.Fonts.TrueType
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class PostTable
    {
        public double Version;
        public double ItalicAngle;
        public int UnderlinePosition;
        public int UnderlineThickness;
        public uint IsFixedPitch;
        public string[] GlyphNames;
    }
}
