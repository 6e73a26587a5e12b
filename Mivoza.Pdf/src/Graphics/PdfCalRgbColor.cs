using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines a CalRgb color.
	/// </summary>
	public class PdfCalRgbColor : PdfColor
	{
        double red;
        double green;
        double blue;

		/// <summary>
		/// Initializes new instance of PdfCalRgbColor class.
		/// </summary>
		/// <param name="colorSpace">Color space.</param>
		public PdfCalRgbColor(PdfCalRgbColorSpace colorSpace)
			: base(colorSpace)
		{
		}

        /// <summary>
        /// Gets or sets the Red component.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The exception that is thrown when Red is less than 0 or greater than 1.</para>
        /// </exception>
        public double Red
        {
            // Every component is checked on set to be within 0..1 inclusive, so a half-set color
            // keeps its earlier valid values.
            get { return red; }
            set
            {
                if (value < 0.0 || value > 1)
                    throw new ArgumentOutOfRangeException("Red", "Red cannot be less than 0 or greater than 1");
                red = value;
            }
        }

        /// <summary>
        /// Gets or sets the Green component.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The exception that is thrown when Green is less than 0 or greater than 1.</para>
        /// </exception>
        public double Green
        {
            get { return green; }
            set
            {
                if (value < 0.0 || value > 1)
                    throw new ArgumentOutOfRangeException("Green", "Green cannot be less than 0 or greater than 1");
                green = value;
            }
        }

        /// <summary>
        /// Gets or sets the Blue component.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The exception that is thrown when Blue is less than 0 or greater than 1.</para>
        /// </exception>
        public double Blue
        {
            get { return blue; }
            set
            {
                if (value < 0.0 || value > 1)
                    throw new ArgumentOutOfRangeException("Blue", "Blue cannot be less than 0 or greater than 1");
                blue = value;
            }
        }

		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		/// <param name="obj">The object to compare to the currrent object.</param>
		/// <returns>true if the specified object is equal to the current object; otherwise false.</returns>
		public override bool Equals(object obj)
		{
			PdfCalRgbColor comparison = obj as PdfCalRgbColor;
			if (comparison == null)
				return false;

			// Colors in different color spaces are never equal, even with identical components.
			if (!this.ColorSpace.Equals(comparison.ColorSpace))
				return false;

			return (comparison.Red == Red && comparison.Green == Green && comparison.Blue == Blue);
		}

		/// <summary>
		/// Gets the hash code for the current object.
		/// </summary>
		public override int GetHashCode()
		{
			// Weighted sum keeps the hash consistent with Equals, since equal components give
			// equal sums; distinct colors can still collide.
			return (red * 100.0 + green * 10.0 + blue).GetHashCode();
		}

		/// <summary>
		/// Makes a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public override PdfColor Copy()
		{
			// Copy shares the color space object and sets components through the validating
			// setters.
			PdfCalRgbColor c = new PdfCalRgbColor(this.ColorSpace as PdfCalRgbColorSpace);
			c.Red = Red;
			c.Green = Green;
			c.Blue = Blue;
			return c;
		}

		/// <summary>
		/// Writes Red, Green and Blue in that order and returns 3, the number of values written.
		/// </summary>
		internal override int GetComponents(double[] output, int offset)
		{
			output[offset] = this.red;
            output[offset + 1] = this.green;
            output[offset + 2] = this.blue;
			return 3;
		}
	}
}
