namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a color in PdfSeparationColorSpace.
    /// </summary>
    public class PdfSeparationColor : PdfColor
    {
        /// <summary>
        /// New colours start at full tint.
        /// </summary>
        private double tint = 1.0;

        /// <summary>
        /// Initializes a new instance of the PdfSeparationColor class with specified color space.
        /// </summary>
        /// <param name="colorSpace">Color space.</param>
        public PdfSeparationColor(PdfSeparationColorSpace colorSpace)
            : base(colorSpace)
        {
        }

        /// <summary>
        /// Gets or sets Tint value.
        /// </summary>
        public double Tint
        {
            get
            {
                return tint;
            }
            set
            {
                // Values are clamped into 0..1, so -0.5 is stored as 0 and 2 is stored as 1.
                // Callers never see an out-of-range value.
                tint = value;

                if (tint < 0)
                {
                    tint = 0;
                }

                if (tint > 1)
                {
                    tint = 1;
                }
            }
        }

        /// <summary>
        /// Check equality of this and other PdfSeparationColor objects.
        /// </summary>
        /// <param name="obj">Other object</param>
        public override bool Equals(object obj)
        {
            PdfSeparationColor otherColor = obj as PdfSeparationColor;

            if (otherColor == null)
            {
                return false;
            }
            
            // Color spaces are compared by reference. Two spaces with identical contents but
            // different instances are treated as unequal.
            if ((object)ColorSpace != (object)otherColor.ColorSpace)
            {
                return false;
            }

            // Exact comparison of doubles, with no tolerance.
            if (otherColor.Tint != Tint)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets hash code for this object.
        /// </summary>
        public override int GetHashCode()
        {
            // Only the tint is hashed. This is consistent with Equals, because equal colours
            // always share the same tint.
            int hashCode = tint.GetHashCode();

            return hashCode;
        }

        internal override int GetComponents(double[] color, int offset)
        {
            // A separation colour has a single component. The return value is the number of items
            // written.
            color[offset] = tint;

            return 1;
        }

        /// <summary>
        /// Returns a copy of this PdfSeparationColor.
        /// </summary>
        /// <returns>A copy of this PdfSeparationColor.</returns>
        public override PdfColor Copy()
        {
            // The copy shares this colour's space instance, which keeps it equal to the original
            // under Equals.
            PdfSeparationColor result = new PdfSeparationColor(ColorSpace as PdfSeparationColorSpace);

            // Assigning through the property re-clamps the value, but it is already within 0..1.
            result.Tint = this.Tint;

            return result;
        }
    }
}
