/*
 * Holds one color in a CIE L*a*b* space as three doubles. L is limited to 0..100, while a and b
 * are checked against the space's Range only when that Range is set. Equality needs an equal space
 * and equal values, and the three values are written out as the color's components in L, a, b
 * order.
 */
namespace Mivoza.Pdf.Graphics
{
    using System;

    // PDF CIE LAB color class.
    public class PdfLabColor : PdfColor
    {
        double l;
        double a;
        double b;

        public PdfLabColor(PdfLabColorSpace colorSpace)
            : base(colorSpace)
        {

        }

        public double L
        {
            get
            {
                return l;
            }
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(nameof(L), "L cannot be less than 0 or greater than 100");
                }

                l = value;
            }
        }

        public double A
        {
            get
            {
                return a;
            }
            set
            {
                PdfLabColorSpace colorSpace = (PdfLabColorSpace)this.ColorSpace;

                if (colorSpace.Range != null)
                {
                    // Range[0] and Range[1] bound a; when Range is null, any value is accepted.
                    if (value < colorSpace.Range[0] || value > colorSpace.Range[1])
                    {
                        throw new ArgumentOutOfRangeException(nameof(A), "A cannot be outside the Lab colorspace range.");
                    }
                }

                a = value;
            }
        }

        public double B
        {
            get
            {
                return b;
            }
            set
            {
                PdfLabColorSpace colorSpace = (PdfLabColorSpace)this.ColorSpace;

                if (colorSpace.Range != null)
                {
                    // Range[2] and Range[3] bound b.
                    if (value < colorSpace.Range[2] || value > colorSpace.Range[3])
                    {
                        throw new ArgumentOutOfRangeException(nameof(B), "B cannot be outside the Lab colorspace range.");
                    }
                }

                b = value;
            }
        }

        public override bool Equals(object obj)
        {
            PdfLabColor anotherColor = obj as PdfLabColor;

            if (anotherColor == null)
            {
                return false;
            }

            if (!this.ColorSpace.Equals(anotherColor.ColorSpace))
            {
                return false;
            }

            return ((anotherColor.L == l) && (anotherColor.a == a) && (anotherColor.b == b));
        }

        public override int GetHashCode()
        {
            // Folds the three values into one weighted sum. For example, L = 50, a = 1, b = 2
            // gives 5000 + 10 + 2 = 5012.
            return (l * 100 + a * 10 + b).GetHashCode();
        }

        public override PdfColor Copy()
        {
            // The copy goes through the setters, so all three values are checked again against the
            // same space's Range.
            var color = new PdfLabColor(this.ColorSpace as PdfLabColorSpace);
            color.L = this.L;
            color.A = this.A;
            color.B = this.B;
            return color;
        }

        internal override int GetComponents(double[] componentBuffer, int bufferOffset)
        {
            // L, a and b fill three consecutive slots, and 3 is returned.
            componentBuffer[bufferOffset] = this.l;
            componentBuffer[bufferOffset + 1] = this.a;
            componentBuffer[bufferOffset + 2] = this.b;

            return 3;

        }
    }
}
