using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Defines the Cmyk color.
    /// </summary>
    public class PdfCmykColor : PdfColor
    {
        double c;
        double m;
        double y;
        double k;

        /// <summary>
        /// Initializes new instance of PdfCmykColor class with black color.
        /// </summary>
        public PdfCmykColor()
            :base(new PdfCmykColorSpace())
        {
            // The parameterless form is black: C, M and Y stay 0 and K is 1.
            k = 1.0;
        }

        /// <summary>
        /// Initializes new instance of PdfCmykColor class.
        /// </summary>
        /// <param name="c">Cyan color.</param>
        /// <param name="m">Magenta color.</param>
        /// <param name="y">Yellow color.</param>
        /// <param name="k">Black color.</param>
        public PdfCmykColor(double c, double m, double y, double k)
            :this()
        {
            // This constructor writes the fields directly, so values outside 0..1 are accepted
            // here while the property setters would reject them.
            this.c = c;
            this.m = m;
            this.y = y;
            this.k = k;
        }

        /// <summary>
        /// Gets or sets the Cyan component of this PdfCmykColor.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The exception that is thrown when C is less than 0 or greater than 1.</para>
        /// </exception>
        public double C
        {
            get { return c; }
            set
            {
                // The range 0..1 is inclusive at both ends.
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException("C", "Value must be between 0 and 1");
                c = value;
            }
        }

        /// <summary>
        /// Gets or sets the Magenta component of this PdfCmykColor.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The exception that is thrown when M is less than 0 or greater than 1.</para>
        /// </exception>
        public double M
        {
            get { return m; }
            set
            {
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException("M", "Value must be between 0 and 1");
                m = value;
            }
        }

        /// <summary>
        /// Gets or sets the Yellow component of this PdfCmykColor.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The exception that is thrown when Y is less than 0 or greater than 1.</para>
        /// </exception>
        public double Y
        {
            get { return y; }
            set
            {
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException("Y", "Value must be between 0 and 1");
                y = value;
            }
        }

        /// <summary>
        /// Gets or sets the Black component of this PdfCmykColor.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The exception that is thrown when K is less than 0 or greater than 1.</para>
        /// </exception>
        public double K
        {
            get { return k; }
            set
            {
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException("K", "Value must be between 0 and 1");
                k = value;
            }
        }

		/// <summary>
		/// Determines whether the specified Object is equal to the current PdfCmykColor.
		/// </summary>
		/// <param name="obj">An object.</param>
		/// <returns>true if the specifed object is equal to the current object; otherwise false.</returns>
        public override bool Equals(object obj)
        {
			PdfCmykColor comparison = obj as PdfCmykColor;
			if (comparison == null)
				return false;

            // Equality ignores the color space, since every PdfCmykColor builds its own
            // PdfCmykColorSpace.
            return comparison.C == this.c && comparison.M == this.m && comparison.Y == this.y && comparison.K == this.k;
        }

        /// <summary>
        /// Gets the hash code fot the current PdfCmykColor.
        /// </summary>
        /// <returns>Hash code for the current PdfCmykColor.</returns>
		public override int GetHashCode()
		{
            // Weighted sum keeps equal colors at equal hashes; different colors may collide, e.g.
            // C 0.1 and M 1.0 both add 100.
            return (c * 1000.0 + m * 100.0 + y * 10.0 + k).GetHashCode();
		}

		/// <summary>
		/// Makes a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public override PdfColor Copy()
		{
			// Goes through the field-writing constructor, so a copy holds exactly the same values
			// as the original.
			return new PdfCmykColor(c, m, y, k);
		}

		/// <summary>
		/// Writes C, M, Y and K in that order and returns 4.
		/// </summary>
		internal override int GetComponents(double[] output, int offset)
		{
			output[offset] = this.c;
			output[offset + 1] = this.m;
			output[offset + 2] = this.y;
			output[offset + 3] = this.k;
			return 4;
		}
    }
}
