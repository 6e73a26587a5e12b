/*
 * Static helpers convert between CMYK and RGB with every component on a 0..1 scale.
 * ConvertCmykToRgb interpolates between fixed RGB values at the ink on/off corners of the CMYK
 * cube. ConvertRgbToCmyk takes black from the brightest RGB channel and rescales the rest.
 */
using System;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class PdfColorUtility
	{
		/// <summary>
		/// Converts Cmyk color to Rgb color.
		/// </summary>
		/// <param name="cmyk">Cmyk color values.</param>
		/// <param name="cmykOffset">Initial position.</param>
		/// <param name="r">Red component.</param>
		/// <param name="g">Green component.</param>
		/// <param name="b">Blue component.</param>
		public static void ConvertCmykToRgb(double[] cmyk, int cmykOffset, ref double r, ref double g, ref double b)
		{
			// From 6.4 Equation (6.7-6.9) LCMS Color Sorcery

			double c = 1 - cmyk[cmykOffset];
			double m = 1 - cmyk[cmykOffset + 1];
			double y = 1 - cmyk[cmykOffset + 2];
			// c, m, y and k hold the complement of each ink. Each product below is the weight of
			// one corner, where each ink is either absent (its complement) or full (its raw
			// value); for inputs in 0..1 the weights sum to 1.
			double k = 1 - cmyk[cmykOffset + 3];

			// The no-ink corner adds full weight to all three channels, so all-zero input gives r
			// = g = b = 1.
			double l = c * m * y * k;
			r = g = b = l;

			// The black-only corner. With K = 1 and the rest 0, this is the only nonzero weight,
			// giving r = 0.1373, g = 0.1216, b = 0.1255.
			l = c * m * y * cmyk[cmykOffset + 3];
			r += 0.1373 * l;
			g += 0.1216 * l;
			b += 0.1255 * l;

			l = c * m * cmyk[cmykOffset + 2] * k;
			r += l;
			g += 0.9490 * l;

			l = c * m * cmyk[cmykOffset + 2] * cmyk[cmykOffset + 3];
			r += 0.1098 * l;
			g += 0.1020 * l;

			l = c * cmyk[cmykOffset + 1] * y * k;
			r += 0.9255 * l;
			b += 0.5490 * l;

			l = c * cmyk[cmykOffset + 1] * y * cmyk[cmykOffset + 3];
			r += 0.1412 * l;

			l = c * cmyk[cmykOffset + 1] * cmyk[cmykOffset + 2] * k;
			r += 0.9294 * l;
			g += 0.1098 * l;
			b += 0.1412 * l;

			l = c * cmyk[cmykOffset + 1] * cmyk[cmykOffset + 2] * cmyk[cmykOffset + 3];
			r += 0.1333 * l;

			l = cmyk[cmykOffset] * m * y * k;
			g += 0.6784 * l;
			b += 0.9373 * l;

			l = cmyk[cmykOffset] * m * y * cmyk[cmykOffset + 3];
			g += 0.0588 * l;
			b += 0.1412 * l;

			l = cmyk[cmykOffset] * m * cmyk[cmykOffset + 2] * k;
			g += 0.6510 * l;
			b += 0.3137 * l;

			l = cmyk[cmykOffset] * m * cmyk[cmykOffset + 2] * cmyk[cmykOffset + 3];
			g += 0.0745 * l;

			l = cmyk[cmykOffset] * cmyk[cmykOffset + 1] * y * k;
			r += 0.1804 * l;
			g += 0.1922 * l;
			b += 0.5725 * l;

			l = cmyk[cmykOffset] * cmyk[cmykOffset + 1] * y * cmyk[cmykOffset + 3];
			b += 0.0078 * l;

			// The corner with all four inks has no term, so it adds 0 to every channel.
			l = cmyk[cmykOffset] * cmyk[cmykOffset + 1] * cmyk[cmykOffset + 2] * k;
			r += 0.2118 * l;
			g += 0.2119 * l;
			b += 0.2235 * l;
		}

		internal static void ConvertRgbToCmyk(double r, double g, double b, out double c, out double m, out double y, out double k)
		{
			// LCMS Color Sorcery
			// section 6.3.1
			// Undercolor Removal and Gray Component Replacement

			if (r == 0 && g == 0 && b == 0)
			{
				// Black returns early, before the divisions below, where 1 - k would be 0.
				c = m = y = 0.0;
				k = 1.0;
				return;
			}

			// For example, r = 1, g = 0.5, b = 0 gives k = 0, c = 0, m = 0.5, y = 1.
			k = 1.0 - System.Math.Max(r, System.Math.Max(g, b));
			c = (1.0 - r - k) / (1.0 - k);
			m = (1.0 - g - k) / (1.0 - k);
			y = (1.0 - b - k) / (1.0 - k);
		}
	}
}
