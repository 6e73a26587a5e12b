/*
 * Abstract base for a colour bound to a colour space that must not be null. Subclasses write their
 * values through GetComponents. Components sizes a fresh array from the colour space's
 * ColorComponentCount and fills it from index 0, and ToRgbColor hands that array to the colour
 * space for conversion.
 */
using System;
using Mivoza.Pdf.Graphics.ColorSpace;

#pragma warning disable 1591

namespace Mivoza.Pdf.Graphics
{
	public abstract partial class PdfColor
	{
		private PdfColorSpace colorSpace;

		public PdfColor(PdfColorSpace colorSpace)
		{
			if (colorSpace == null)
			{
				throw new ArgumentNullException("colorSpace", "colorSpace cannot be null.");
			}

			this.colorSpace = colorSpace;
		}

		public PdfColorSpace ColorSpace
		{
			get
			{
				return colorSpace;
			}
		}

		internal double[] Components
		{
			get
			{
				double[] result = new double[colorSpace.ColorComponentCount];

				GetComponents(result, 0);

				return result;
			}
		}

		public abstract PdfColor Copy();

		internal abstract int GetComponents(double[] components, int offset);

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal bool ValidateComponents(double[] components)
		{
			bool isValid = false;

			return isValid;
		}

		public virtual PdfRgbColor ToRgbColor()
		{
			return colorSpace.ComponentsToRgbColor(Components);
		}
	}
}
