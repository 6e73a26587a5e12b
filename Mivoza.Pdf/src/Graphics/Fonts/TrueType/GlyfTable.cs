/*
 * Holds one glyph's outline data: a GlyfTable carries the contour count, bounding box, contour
 * end-point indices, points and per-point flags, while CompositeGlyph records describe components
 * that refer to other glyphs by index.
 */
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics.Fonts.TrueType
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class CompositeGlyph
    {
        public int Flags;
        public int GlyphIndex;
        public int Argument1;
        public int Argument2;
        /// <summary>
        /// XScale, Scale01, Scale10 and YScale together hold the component's 2x2 transform.
        /// </summary>
        public double XScale;
        public double YScale;
        public double Scale01;
        public double Scale10;
    }


    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class GlyfTable
    {
        public int NumberOfContours;
        public int XMin;
        public int YMin;
        public int XMax;
        public int YMax;
        public ushort[] EndPtsOfContours;
        public PdfPoint[] Points;
        public byte[] Flags;
        public CompositeGlyph[] Composites;

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
