using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines a DeviceN color.
	/// </summary>
	public class PdfDeviceNColor : PdfColor
	{
		double[] colorComponents;
		/// <summary>
		/// Initializes new instance of PdfDeviceNColor class.
		/// </summary>
		/// <param name="colorSpace">Color space.</param>
		/// <exception cref="System.ArgumentNullException">
		/// <para>The exception that is thrown when colorSpace is null.</para>
		/// </exception>
		public PdfDeviceNColor(PdfDeviceNColorSpace colorSpace)
			:base(colorSpace)
		{
            if(colorSpace == null)
                throw new ArgumentNullException("colorSpace", "colorSpace cannot be null");
            // Starts with one zero component for each colorant the space has.
            colorComponents = new double[colorSpace.ColorantNames.Count];
		}

		/// <summary>
		/// Gets or sets the color components for the current color.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">
		/// <para>The exception that is thrown when ColorComponents is null.</para>
		/// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The exception that is thrown when length of the ColorComponents is not equal to the ColorantNames length.</para>
        /// </exception>
		public double[] ColorComponents
		{
			get { return colorComponents; }
			set 
			{
				if(value == null)
					throw new System.ArgumentNullException("ColorComponents", "ColorComponents cannot be null.");
				PdfDeviceNColorSpace colorSpace = this.ColorSpace as PdfDeviceNColorSpace;
                // Length must equal the colorant count at the time of assignment; later changes to
                // the names are not checked again.
                if (value.Length != colorSpace.ColorantNames.Count)
                    throw new ArgumentOutOfRangeException("ColorComponents", "ColorComponents length must be equal to the number of DeviceN colorant names.");
				
				// The array is kept by reference, so later edits by the caller change this color.
				colorComponents = value; 
			}
		}

		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		/// <param name="obj">The object to compare to the currrent object.</param>
		/// <returns>true if the specified object is equal to the current object; otherwise false.</returns>
		public override bool Equals(object obj)
		{
			PdfDeviceNColor pdfDeviceNColor = obj as PdfDeviceNColor;
			if (pdfDeviceNColor == null)
				return false;

			if (!this.ColorSpace.Equals(pdfDeviceNColor.ColorSpace))
				return false;

			if (this.ColorComponents.Length != pdfDeviceNColor.ColorComponents.Length)
				return false;

			bool equals = true;
			for (int i = 0; i < this.ColorComponents.Length; i++)
			{
				if (this.ColorComponents[i] != pdfDeviceNColor.ColorComponents[i])
				{
					equals = false;
					break;
				}
			}

			return equals;
		}

		/// <summary>
		/// Gets the hash code for the current object.
		/// </summary>
		public override int GetHashCode()
		{
			int n = 1;
			double result = 0.0;
			for (int i = 0; i < this.colorComponents.Length; i++)
			{
				// Component i is weighted by 10^i, so colors with equal components hash equally.
				result += this.colorComponents[i] * n;
				n *= 10;
			}

			return result.GetHashCode();
		}

		internal override int GetComponents(double[] output, int offset)
		{
			int length = this.colorComponents.Length;
			Array.Copy(this.colorComponents, 0, output, offset, length);
			return length;
		}

		/// <summary>
		/// Makes a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public override PdfColor Copy()
		{
			PdfDeviceNColor d = new PdfDeviceNColor(this.ColorSpace as PdfDeviceNColorSpace);
			// A new array is made so the copy does not share component storage with the original.
			d.ColorComponents = new double[this.colorComponents.Length];
			Array.Copy(this.colorComponents, d.ColorComponents, this.colorComponents.Length);
			return d;
		}
	}
}
