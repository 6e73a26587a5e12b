/*
 * Holds a color as an index into the color table of an indexed color space. The index is checked
 * against the space's color count when set. The index is also the color's single component.
 */
namespace Mivoza.Pdf.Graphics
{
    using System;

    // PDF Indexed color class.
    public class PdfIndexedColor : PdfColor
    {
        int colorIndex;

        public PdfIndexedColor(PdfIndexedColorSpace colorSpace)
            : base(colorSpace)
        {
            if (colorSpace == null)
            {
                throw new ArgumentNullException(nameof(colorSpace), "colorSpace cannot be null");
            }
        }

        public int ColorIndex
        {
            get
            {
                return this.colorIndex;
            }
            set
            {
                // The check reads the incoming value, so only indices within the color table
                // get assigned.
                PdfIndexedColorSpace colorSpace = (PdfIndexedColorSpace)this.ColorSpace;

                if (value < 0 || value >= colorSpace.ColorCount)
                {
                    throw new ArgumentOutOfRangeException(nameof(ColorIndex), "ColorIndex cannot be less than 0 or greater than number of colors defined in the colorspace.");
                }

                this.colorIndex = value;
            }
        }

        public override bool Equals(object obj)
        {
            PdfIndexedColor anotherColor = obj as PdfIndexedColor;

            if (anotherColor == null)
            {
                return false;
            }

            // Colors from different indexed spaces are unequal even if their indexes match.
            if (!anotherColor.ColorSpace.Equals(this.ColorSpace))
            {
                return false;
            }

            return (anotherColor.ColorIndex == colorIndex);
        }

        public override int GetHashCode()
        {
            return colorIndex.GetHashCode();
        }

        public override PdfColor Copy()
        {
            var color = new PdfIndexedColor(this.ColorSpace as PdfIndexedColorSpace);
            // Copying goes through the ColorIndex setter, so the index is checked again against
            // the same space.
            color.ColorIndex = this.ColorIndex;
            return color;
        }

        internal override int GetComponents(double[] componentBuffer, int bufferOffset)
        {
            // The index is written as a double in one slot, and 1 is returned.
            componentBuffer[bufferOffset] = this.colorIndex;
            return 1;
        }
    }
}
