/*
 * Holds one calibrated gray value between 0 and 1, tied to a PdfCalGrayColorSpace. The setter
 * rejects values outside that range. Two colours are equal only when both the colour space and the
 * value match, and Copy builds a new colour on the same colour space object.
 */
using System;

#pragma warning disable 1591

namespace Mivoza.Pdf.Graphics.ColorSpace.Calibrated
{
	public class PdfCalGrayColor : PdfColor
	{
		private double gray;

		public PdfCalGrayColor(PdfCalGrayColorSpace colorSpace)
			: base(colorSpace)
		{
		}

		public double Gray
		{
			get
			{
				return gray;
			}
			set
			{
				if (value < 0 || value > 1)
				{
					throw new ArgumentOutOfRangeException("Gray", "Gray cannot be less than 0 or greater than 1");
				}

				gray = value;
			}
		}

		public override bool Equals(object obj)
		{
			PdfCalGrayColor other = obj as PdfCalGrayColor;

			if (other == null)
			{
				return false;
			}

			if (ColorSpace.Equals(other.ColorSpace) == false)
			{
				return false;
			}

			return (other.Gray == Gray);
		}

		/// <summary>
		/// Hashes only the gray value, so colours that compare equal also get equal hashes.
		/// </summary>
		public override int GetHashCode()
		{
			return gray.GetHashCode();
		}

		public override PdfColor Copy()
		{
			PdfCalGrayColor newColor = new PdfCalGrayColor(ColorSpace as PdfCalGrayColorSpace);

			newColor.Gray = Gray;

			return newColor;
		}

		internal override int GetComponents(double[] components, int offset)
		{
			// Writes the single gray value at offset and reports that one component was written.
			components[offset] = this.gray;

			return 1;
		}
	}
}
