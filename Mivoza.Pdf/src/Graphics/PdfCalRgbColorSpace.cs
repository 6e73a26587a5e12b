/*
 * Models a calibrated RGB color space as a two-element COS array whose second element is a
 * parameter dictionary, and converts three 0..1 components to display RGB. The WhitePoint,
 * BlackPoint, Gamma and Matrix properties read and write that dictionary directly, so every get
 * reflects the current document object. Both conversions apply per-component gamma with 8-bit
 * quantization, mix through Matrix into A, B, C, apply a fixed 3x3 matrix, then apply sRGB
 * encoding with clamping. ConvertToRgb rounds the result to bytes, while ToDeviceComponents leaves
 * it as doubles.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines CalRgb color space.
	/// </summary>
	public class PdfCalRgbColorSpace : PdfColorSpace
	{
		/// <summary>
		/// Scratch buffer that both conversions fill with the input components. Only the first
		/// three slots are used, and every call on the same instance shares it.
		/// </summary>
		double[] dRGB;

		#region constructor

		/// <summary>
		/// Wraps an existing array. The property getters assume its element 1 is the parameter
		/// dictionary.
		/// </summary>
		internal PdfCalRgbColorSpace(PdfCosArray array)
			:base(array)
		{
			type = PdfColorSpaceType.CalRgb;
			dRGB = new double[32];
		}

		/// <summary>
		/// Initializes a new instance of PdfCalRgbColorSpace class with default WhtiePoint color.
		/// </summary>
		public PdfCalRgbColorSpace() :
            base(new PdfCosArray())
		{
			// The name goes first and the dictionary second, because every property reads
			// CosArray[1].
			CosArray.Add(PdfNames.CalRGB);
			CosArray.Add(new PdfCosDictionary());
            // Only WhitePoint is stored here. Gamma and Matrix stay absent, and the conversions
            // fall back to defaults for them.
            WhitePoint = new double[] { 0.9505, 1.0, 1.089 };
			type = PdfColorSpaceType.CalRgb;
			dRGB = new double[32];
		}

		#endregion

		internal PdfCosArray CosArray
		{
			get { return this.ColorSpaceObject as PdfCosArray; }
		}

		/// <summary>
		/// Gets or sets the WhitePoint array of the CalRgb color space.
		/// </summary>
		public double[] WhitePoint
		{
			// Returns an array built from the stored COS array, or null when the key is missing or
			// does not hold an array.
			get
			{
				double[] arr = null;
				PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
				PdfCosArray a = dict[PdfNames.WhitePoint] as PdfCosArray;
				if (a != null)
					arr = a.ToDoubleArray();
				return arr;
			}
			set
			{
                // Unlike the optional entries, WhitePoint cannot be cleared: null, or any length
                // other than 3, throws.
                if (value == null || value.Length != 3)
					throw new System.ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");
				PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
                dict[PdfNames.WhitePoint] = new PdfCosArray(value);
			}
		}

		/// <summary>
		/// Gets or sets the BlackPoint array of the CalRgb color space.
		/// </summary>
		public double[] BlackPoint
		{
			get
			{
				double[] arr = null;
				PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
				PdfCosArray a = dict[PdfNames.BlackPoint] as PdfCosArray;
				if (a != null)
					arr = a.ToDoubleArray();
				return arr;
			}
			set
			{
                // Null stores null under the key; otherwise exactly three values are required.
                if (value != null && value.Length != 3)
					throw new System.ArgumentOutOfRangeException("BlackPoint", "BlackPoint array must have 3 elements.");
				PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
				if (value != null)
                    dict[PdfNames.BlackPoint] = new PdfCosArray(value);
                else
                    dict[PdfNames.BlackPoint] = null;
			}
		}

		/// <summary>
		/// Gets or sets the Gamma array of the CalRgb color space.
		/// </summary>
		public double[] Gamma
		{
			get
			{
				double[] arr = null;
				PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
				PdfCosArray a = dict[PdfNames.Gamma] as PdfCosArray;
				if (a != null)
					arr = a.ToDoubleArray();
				return arr;
			}
			set
			{
                // One exponent per component. When Gamma is null, the conversions use 1 for each,
                // so the gamma step then only quantizes.
                if (value != null && value.Length != 3)
					throw new System.ArgumentOutOfRangeException("Gamma", "Gamma array must have 3 elements.");
                PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
                if (value != null)
				    dict[PdfNames.Gamma] = new PdfCosArray(value);
                else
                    dict[PdfNames.Gamma] = null;
			}
		}

		/// <summary>
		/// Gets or sets the Matrix array of the CalRgb color space.
		/// </summary>
		public double[] Matrix
		{
			get
			{
				double[] arr = null;
				PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
				PdfCosArray a = dict[PdfNames.Matrix] as PdfCosArray;
				if (a != null)
					arr = a.ToDoubleArray();
				return arr;
			}
			set
			{
                // Nine values read as columns: m[0..2] are the A, B, C contributions of the first
                // component, m[3..5] of the second and m[6..8] of the third.
                if(value != null && value.Length != 9)
					throw new System.ArgumentOutOfRangeException("Matrix", "Matrix array must have 9 elements.");
				PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
                if (value != null)
				    dict[PdfNames.Matrix] = new PdfCosArray(value);
                else
                    dict[PdfNames.Matrix] = null;
			}
		}

		/// <summary>
		/// Gets color components count.
		/// </summary>
		public override int ColorComponentCount
		{
			get
			{
				return 3;
			}
		}

		internal override PdfColorSpaceType DeviceType
		{
			get { return PdfColorSpaceType.Rgb; }
		}

		/// <summary>
		/// Converts CalRgb color to Rgb color.
		/// </summary>
		/// <param name="color">Input color array.</param>
		/// <param name="colorOffset">Starting position in color array.</param>
		/// <param name="rgb">Output rgb array.</param>
		/// <param name="rgbOffset">Starting position in the rgb array.</param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
            double[] gamma = this.Gamma;
            if (gamma == null)
                gamma = new double[] { 1, 1, 1 };

            // Copies exactly three components starting at colorOffset, so color must hold at least
            // colorOffset + 3 values.
            Array.Copy(color, colorOffset, dRGB, 0, 3);

			int i = 0;
			for (; i < 3; i++)
			{
                // Rounds to an integer step 0..255, raises it to the component's gamma, rounds
                // again and scales back to 0..1. For 0.5 with gamma 2.2: 128, 128/255 ≈ 0.50196,
                // ^2.2 ≈ 0.2195, ×255 + 0.5 → 56, giving 56/255 ≈ 0.2196.
                dRGB[i] = (int)(255.0 * dRGB[i] + 0.5);
                dRGB[i] = (int)(255.0 * System.Math.Pow(dRGB[i] / 255.0, gamma[i]) + 0.5);
                dRGB[i] = dRGB[i] / 255.0;
			}

			double[] m = this.Matrix;
			// Without a Matrix the identity is used, so A, B, C equal the gamma-adjusted
			// components.
			if (m == null)
				m = new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

            double A = m[0] * dRGB[0] + m[3] * dRGB[1] + m[6] * dRGB[2];
            double B = m[1] * dRGB[0] + m[4] * dRGB[1] + m[7] * dRGB[2];
            double C = m[2] * dRGB[0] + m[5] * dRGB[1] + m[8] * dRGB[2];

			double[] XYZ = new double[3];

			// A fixed matrix maps A, B, C to three linear channel values, which are stored in XYZ.
			XYZ[0] = 3.240479 * A + -1.537150 * B + -0.498535 * C;
			XYZ[1] = -0.969256 * A + 1.875992 * B + 0.041556 * C;
			XYZ[2] = 0.055648 * A + -0.204043 * B + 1.057311 * C;

			for(i = 0; i <3; i++)
			{
				// sRGB encoding: values up to 0.0031308, negatives included, are scaled by 12.92,
				// and larger ones use the 1/2.4 power curve. The clamp that follows turns
				// negatives into 0 and caps values at 1.
				XYZ[i] = (XYZ[i] <= 0.0031308) ? 12.92 * XYZ[i] : 1.055 * System.Math.Pow(XYZ[i], (1.0 / 2.4)) - 0.055;
				XYZ[i] =  (XYZ[i] > 1.0) ? 1.0 : (XYZ[i] < 0.0) ? 0.0 : XYZ[i];
			}

			// Adding 0.5 before the byte cast rounds to the nearest value (0.5 → 128.0 → 128), and
			// the clamp keeps the result within 0..255.
			rgb[rgbOffset] = (byte)(255.0 * XYZ[0] + 0.5);
			rgb[rgbOffset + 1] = (byte)(255.0 * XYZ[1] + 0.5);
			rgb[rgbOffset + 2] = (byte)(255.0 * XYZ[2] + 0.5);
		}

		/// <summary>
		/// Same pipeline as ConvertToRgb, but writes the clamped 0..1 doubles to
		/// output[outputOffset..outputOffset+2] instead of bytes, encoding them in place.
		/// </summary>
		internal override void ToDeviceComponents(double[] color, int colorOffset, double[] output, int outputOffset)
		{
            double[] gamma = this.Gamma;
            if (gamma == null)
                gamma = new double[] { 1, 1, 1 };

			Array.Copy(color, colorOffset, this.dRGB, 0, 3);

			int i = 0;
			for (; i < 3; i++)
			{
                this.dRGB[i] = (int)(255.0 * this.dRGB[i] + 0.5);
                this.dRGB[i] = (int)(255.0 * System.Math.Pow(this.dRGB[i] / 255.0, gamma[i]) + 0.5);
                this.dRGB[i] = this.dRGB[i] / 255.0;
			}

			double[] m = this.Matrix;
			if (m == null)
				m = new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

            double A = m[0] * this.dRGB[0] + m[3] * this.dRGB[1] + m[6] * this.dRGB[2];
			double B = m[1] * this.dRGB[0] + m[4] * this.dRGB[1] + m[7] * this.dRGB[2];
			double C = m[2] * this.dRGB[0] + m[5] * this.dRGB[1] + m[8] * this.dRGB[2];

			output[outputOffset] =     3.240479 * A + -1.537150 * B + -0.498535 * C;
			output[outputOffset + 1] = -0.969256 * A + 1.875992 * B + 0.041556 * C;
			output[outputOffset + 2] = 0.055648 * A + -0.204043 * B + 1.057311 * C;

			for (i = 0; i < 3; i++)
			{
				output[outputOffset + i] = (output[outputOffset + i] <= 0.0031308) ? 12.92 * output[outputOffset + i] : 1.055 * System.Math.Pow(output[outputOffset + i], (1.0 / 2.4)) - 0.055;
				output[outputOffset + i] = (output[outputOffset + i] > 1.0) ? 1.0 : (output[outputOffset + i] < 0.0) ? 0.0 : output[outputOffset + i];
			}
		}

		internal override PdfColor CreateColor(double[] components)
		{
			// The color's setters throw ArgumentOutOfRangeException for any component outside
			// 0..1.
			PdfCalRgbColor c = new PdfCalRgbColor(this);
			c.Red = components[0];
			c.Green = components[1];
			c.Blue = components[2];
			return c;
		}
	}
}
