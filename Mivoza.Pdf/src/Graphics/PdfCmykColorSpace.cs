using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Defines Cmyk color space.
    /// </summary>
	public class PdfCmykColorSpace : PdfColorSpace
	{
        /// <summary>
        /// Initializes a new instance of the PdfCmykColorSpace class.
        /// </summary>
		public PdfCmykColorSpace()
			:base(PdfNames.DeviceCMYK)
        {
			type = PdfColorSpaceType.Cmyk;
        }

        /// <summary>
        /// true if obj and the current object are both PdfCmykColorSpace class; otherwise false.
        /// </summary>
        /// <param name="obj">An object.</param>
        public override bool Equals(object obj)
        {
			// Every DeviceCMYK space counts as equal to any other, so colors in separate instances
			// still compare equal.
			return !(obj as PdfCmykColorSpace == null);
        }

		internal override string DeviceName
		{
			get { return "/DeviceCMYK"; }
		}

		/// <summary>
		/// Gets the hash code for the current PdfCmykColorSpace.
		/// </summary>
		public override int GetHashCode()
		{
			// Equals treats all instances as equal but this hash comes from the base class; the
			// two match only if the base hash does not vary by instance.
			return base.GetHashCode();
		}

		/// <summary>
		/// Gets color components count.
		/// </summary>
		public override int ColorComponentCount
		{
			get { return 4; }
		}

		internal override PdfColorSpaceType DeviceType
		{
			get { return PdfColorSpaceType.Cmyk; }
		}

		/// <summary>
		/// Converts Cmyk color to Rgb color.
		/// </summary>
		/// <param name="color">Input color array.</param>
		/// <param name="colorOffset">Starting position in color array.</param>
		/// <param name="rgb">Output rgb array.</param>
		/// <param name="rgbOffset">Starting position in the rgb array.</param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
			double r = 0;
			double g = 0;
			double b = 0;

			// The utility returns doubles in roughly 0..1; the +0.5 below rounds to the nearest
			// byte.
			PdfColorUtility.ConvertCmykToRgb(color, colorOffset, ref r, ref g, ref b);

			rgb[rgbOffset] = (byte)(r * 255 + 0.5);
			rgb[rgbOffset + 1] = (byte)(g * 255 + 0.5);
			rgb[rgbOffset + 2] = (byte)(b * 255 + 0.5);
		}

		/// <summary>
		/// CMYK is already the device space, so the four components pass through unchanged.
		/// </summary>
		internal override void ToDeviceComponents(double[] color, int colorOffset, double[] output, int outputOffset)
		{
			output[outputOffset] = color[colorOffset];
			output[outputOffset + 1] = color[colorOffset + 1];
			output[outputOffset + 2] = color[colorOffset + 2];
			output[outputOffset + 3] = color[colorOffset + 3];
		}

		internal override PdfColor CreateColor(double[] components)
		{
			// Uses the constructor that skips range checks, so components from the document are
			// kept as they are.
			PdfCmykColor c = new PdfCmykColor(components[0], components[1], components[2], components[3]);
			return c;
		}
	}
}
