/*
 * Holds a single gray level as a color tied to a new DeviceGray color space, and reports that
 * level as its one component.
 */
namespace Mivoza.Pdf.Graphics
{
    using System;

    // PDF grayscale color class.
    public class PdfGrayColor : PdfColor
    {
        double g;

        public PdfGrayColor()
            : base(new PdfGrayColorSpace())
        {
            this.g = 0;
        }

        /// <summary>
        /// This overload writes the field directly and does not go through the 0..1 check in G.
        /// </summary>
        public PdfGrayColor(double g)
            : this()
        {
            this.g = g;
        }

        public double G
        {
            get
            {
                return this.g;
            }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException(nameof(G), "G cannot be less than 0 or greater than 1");
                }

                this.g = value;
            }
        }

        public override bool Equals(object obj)
        {
            PdfGrayColor anotherColor = obj as PdfGrayColor;

            if (anotherColor == null)
            {
                return false;
            }

            // Only the gray level is compared. Both colors always use a DeviceGray space.
            return ((anotherColor.g == this.g));
        }

        public override int GetHashCode()
        {
            return this.g.GetHashCode();
        }

        public override PdfColor Copy()
        {
            var color = new PdfGrayColor(this.g);
            return color;
        }

        /// <summary>
        /// Writes one value at bufferOffset and returns 1, the number of slots it used.
        /// </summary>
        internal override int GetComponents(double[] componentBuffer, int bufferOffset)
        {
            componentBuffer[bufferOffset] = this.g;

            return 1;
        }
    }
}
