using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.ColorSpace.Calibrated;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines CalGray color space.
	/// </summary>
	public class PdfCalGrayColorSpace : PdfColorSpace
	{
		#region constructor
		
		internal PdfCalGrayColorSpace(PdfCosArray array)
			:base(array)
		{
			type = PdfColorSpaceType.CalGray;
		}

		/// <summary>
		/// Initializes a new instance of PdfCalGrayColorSpace class with default color of WhitePoint, Gamma.
		/// </summary>
		public PdfCalGrayColorSpace()
			: base(new PdfCosArray())
		{
			// The array is laid out as [/CalGray, parameter dictionary]; every property reads
			// index 1, so the dictionary must stay second.
			CosArray.Add(PdfNames.CalGray);
			CosArray.Add(new PdfCosDictionary());
			// Setting WhitePoint also enforces its three-element rule, so a default space always
			// has one and ConvertToRgb can index it.
			WhitePoint = new double[] { 0.9505, 1.0, 1.089 };
			Gamma = 1.0;
			type = PdfColorSpaceType.CalGray;
		}

		#endregion

		internal PdfCosArray CosArray
		{
			get { return this.ColorSpaceObject as PdfCosArray; }
		}

		/// <summary>
		/// Gets or sets the WhitePoint array of CalGray color space.
		/// </summary>
		public double[] WhitePoint
		{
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
                // WhitePoint is the one required entry, so null is rejected here, while BlackPoint
                // and Gamma accept null to remove the entry.
                if (value == null || value.Length != 3)
					throw new System.ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");
				PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
                dict[PdfNames.WhitePoint] = new PdfCosArray(value);
			}
		}

		/// <summary>
		/// Gets or sets the BlackPoint array of the color space.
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
                if(value != null && value.Length != 3)
					throw new System.ArgumentOutOfRangeException("BlackPoint", "BlackPoint array must have 3 elements.");
				PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
                if (value != null)
				    dict[PdfNames.BlackPoint] = new PdfCosArray(value);
                else
                    dict[PdfNames.BlackPoint] = null;
			}
		}

		/// <summary>
		/// Gets or sets the Gamma parameter of the color space. Default value is 1.0.
		/// </summary>
		public double Gamma
		{
			get
			{
				PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
				// Falls back to 1.0 when the dictionary has no Gamma entry, matching the default
				// set by the public constructor.
				return dict.GetKeyValueAsNumber("/Gamma", 1.0);
			}
			set
			{
				PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
				dict[PdfNames.Gamma] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets color components count.
		/// </summary>
		public override int ColorComponentCount
		{
			get
			{
				return 1;
			}
		}

		internal override PdfColorSpaceType DeviceType
		{
			get { return PdfColorSpaceType.Gray; }
		}

		/// <summary>
		/// Converts Gray colors to Rgb colors.
		/// </summary>
		/// <param name="color">Input color array.</param>
		/// <param name="colorOffset">Starting position in color array.</param>
		/// <param name="rgb">Output rgb array.</param>
		/// <param name="rgbOffset">Starting position in the rgb array.</param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
			// The gray value scales all three white point components equally; Gamma is not applied
			// in this conversion.
			double[] wp = this.WhitePoint;
			double A = wp[0] * color[colorOffset];
			double B = wp[1] * color[colorOffset];
			double C = wp[2] * color[colorOffset];

			double[] XYZ = new double[3];

			// XYZ to linear RGB matrix. For the default white point and gray 1.0 this gives
			// roughly (1.0, 1.0, 1.0), i.e. white.
			XYZ[0] = (A * 3.2410) - (B * 1.5374) - (C * 0.4986);
			XYZ[1] = -(A * 0.9692) + (B * 1.8760) - (C * 0.0416);
			XYZ[2] = (A * 0.0556) - (B * 0.2040) + (C * 1.0570);

			for(int i = 0; i < 3; i++)
			{
				// sRGB transfer curve: linear below 0.0031308, power 1/2.4 above, then clamped to
				// 0..1 so the byte cast cannot wrap.
				XYZ[i] = (XYZ[i] <= 0.0031308) ? 12.92 * XYZ[i] : 1.055 * System.Math.Pow(XYZ[i], (1.0 / 2.4)) - 0.055;
				XYZ[i] = (XYZ[i] > 1.0) ? 1.0 : (XYZ[i] < 0.0) ? 0.0 : XYZ[i];
			}

			// Adding 0.5 before the cast rounds to nearest; e.g. 0.5 * 255 = 127.5 becomes 128.
			rgb[rgbOffset]     = (byte)(255.0 * XYZ[0] + 0.5);
			rgb[rgbOffset + 1] = (byte)(255.0 * XYZ[1] + 0.5);
			rgb[rgbOffset + 2] = (byte)(255.0 * XYZ[2] + 0.5);
		}

		/// <summary>
		/// Same pipeline as ConvertToRgb, but the three channels are collapsed to one gray value
		/// with fixed luma weights 0.21, 0.72 and 0.07, which sum to 1.0.
		/// </summary>
		internal override void ToDeviceComponents(double[] color, int colorOffset, double[] output, int outputOffset)
		{
			double[] wp = this.WhitePoint;
			double A = wp[0] * color[colorOffset];
			double B = wp[1] * color[colorOffset];
			double C = wp[2] * color[colorOffset];

			double[] XYZ = new double[3];

			XYZ[0] = (A * 3.2410) - (B * 1.5374) - (C * 0.4986);
			XYZ[1] = -(A * 0.9692) + (B * 1.8760) - (C * 0.0416);
			XYZ[2] = (A * 0.0556) - (B * 0.2040) + (C * 1.0570);

			for(int i = 0; i < 3; i++)
			{
				XYZ[i] = (XYZ[i] <= 0.0031308) ? 12.92 * XYZ[i] : 1.055 * System.Math.Pow(XYZ[i], (1.0 / 2.4)) - 0.055;
				XYZ[i] = (XYZ[i] > 1.0) ? 1.0 : (XYZ[i] < 0.0) ? 0.0 : XYZ[i];
			}

			output[outputOffset] = 0.21 * XYZ[0] + 0.72 * XYZ[1] + 0.07 * XYZ[2];
		}

		/// <summary>
		/// Only components[0] is read; extra entries are ignored.
		/// </summary>
		internal override PdfColor CreateColor(double[] components)
		{
			PdfCalGrayColor c = new PdfCalGrayColor(this);
			c.Gray = components[0];
			return c;
		}
	}
}
