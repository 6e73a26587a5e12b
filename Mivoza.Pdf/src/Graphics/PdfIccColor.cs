/*
 * Stores the component values of a color in an ICC-based space. The array length must equal the
 * space's /N count when assigned. Equality needs an equal space and equal values position by
 * position. Copies get their own array.
 */
namespace Mivoza.Pdf.Graphics
{
    using System;

    // PDF ICC based color class.
    public class PdfIccColor : PdfColor
    {
        double[] colorComponents;

        public PdfIccColor(PdfIccColorSpace colorSpace)
            : base(colorSpace)
        {
            if (colorSpace == null)
            {
                throw new ArgumentNullException(nameof(colorSpace), "colorSpace cannot be null");
            }
        }

        public double[] ColorComponents
        {
            get
            {
                return this.colorComponents;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(ColorComponents), "ColorComponents cannot be null.");
                }

                PdfIccColorSpace colorSpace = (PdfIccColorSpace)this.ColorSpace;
                // The length must match /N in the ICC profile stream. For example, an RGB profile
                // with /N 3 rejects a four-element array.
                if (value.Length != colorSpace.ColorComponents)
                {
                    throw new ArgumentOutOfRangeException(nameof(ColorComponents), "ColorComponents length must be equal to number of color components defined on the ICC colorspace.");
                }

                // The caller's array is stored by reference, not copied.
                this.colorComponents = value;
            }
        }

        public override bool Equals(object obj)
        {
            PdfIccColor anotherColor = obj as PdfIccColor;

            if (anotherColor == null)
            {
                return false;
            }

            if (!this.ColorSpace.Equals(anotherColor.ColorSpace))
            {
                return false;
            }

            // Arrays of different length are unequal before any value is compared.
            if (this.colorComponents.Length != anotherColor.ColorComponents.Length)
            {
                return false;
            }

            bool equal = true;
            for (int x = 0; x < this.colorComponents.Length; x++)
            {
                if (this.colorComponents[x] != anotherColor.ColorComponents[x])
                {
                    equal = false;
                    break;
                }
            }

            return (equal);
        }

        public override int GetHashCode()
        {
            // Weights each component by a power of ten and hashes the sum. For example, (0.1, 0.2,
            // 0.3) gives 0.1 + 2 + 30 = 32.1.
            int ordinal = 1;
            double colorValue = 0;

            for (int x = 0; x < this.colorComponents.Length; x++)
            {
                colorValue += this.colorComponents[x] * ordinal;
                ordinal *= 10;
            }

            return colorValue.GetHashCode();
        }
        internal override int GetComponents(double[] componentBuffer, int bufferOffset)
        {
            int numComponents = this.colorComponents.Length;
            // Copies every component into the buffer and returns how many slots were written.
            Array.Copy(this.colorComponents, 0, componentBuffer, bufferOffset, numComponents);
            return numComponents;
        }
        public override PdfColor Copy()
        {
            var color = new PdfIccColor(this.ColorSpace as PdfIccColorSpace);
            // The setter keeps this new array, so the Array.Copy below fills that stored array
            // rather than one shared with the source.
            color.ColorComponents = new double[this.colorComponents.Length];
            Array.Copy(this.colorComponents, color.ColorComponents, this.colorComponents.Length);
            return color;
        }
    }
}
