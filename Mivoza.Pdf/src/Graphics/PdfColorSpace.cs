/*
 * Represents a PDF colour space with defaults a subclass can override: one component, a gray
 * device type, the SC and sc operators and a random resource name. CreateFromCosColorSpace turns a
 * COS name or array into the matching subclass. ComponentsToRgbColor runs the virtual ConvertToRgb
 * into a shared byte buffer and builds an RGB colour from it.
 */
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.ColorSpace;
using Mivoza.Pdf.Graphics.ColorSpace.Calibrated;

#pragma warning disable 1591

namespace Mivoza.Pdf.Graphics
{
	public class PdfColorSpace
	{
		/// <summary>
		/// Scratch space for ConvertToRgb output. ComponentsToRgbColor reads it right after each
		/// conversion, so its contents last only until the next call.
		/// </summary>
		protected byte[] workBuffer;
		protected string strokeOperator;
		protected string fillOperator;
		private PdfCosObject cosObject;
		protected string name;
		protected PdfColorSpaceType type;

		internal PdfColorSpace(PdfCosObject cosObject)
		{
			this.cosObject = cosObject;

			this.type = PdfColorSpaceType.Unknown;

			// Yields "/CS_" followed by the 32 upper-case hex digits of a new GUID, so each
			// instance gets its own resource name unless ResourceName is set.
			this.name = "/CS_" + Guid.NewGuid().ToString("N").ToUpper();

			this.strokeOperator = "SC";

			this.fillOperator = "sc";

			this.workBuffer = new byte[8];
		}

		internal string StrokeOperator
		{
			get
			{
				return strokeOperator;
			}
		}

		internal string FillOperator
		{
			get
			{
				return fillOperator;
			}
		}

		internal PdfCosObject ColorSpaceObject
		{
			get
			{
				return cosObject;
			}
			set
			{
				cosObject = value;
			}
		}

		public PdfCosObject CosObject
		{
			get
			{
				return cosObject;
			}
		}

		internal virtual string ResourceName
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public PdfColorSpaceType Type
		{
			get
			{
				return type;
			}
			internal set
			{
				type = value;
			}
		}

		public virtual int ColorComponentCount
		{
			get
			{
				return 1;
			}
		}

		internal virtual PdfColorSpaceType DeviceType
		{
			get
			{
				return PdfColorSpaceType.Gray;
			}
		}

		internal virtual PdfRgbColor ComponentsToRgbColor(double[] components)
		{
			ConvertToRgb(components, 0, workBuffer, 0);

			// The first three bytes written by ConvertToRgb become the arguments of the new
			// PdfRgbColor.
			PdfRgbColor rgbColor = new PdfRgbColor(workBuffer[0], workBuffer[1], workBuffer[2]);

			return rgbColor;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void Init()
		{
		}

		internal virtual PdfColor CreateColor(double[] components)
		{
			return null;
		}

		internal virtual void ToDeviceComponents(double[] source, int sourceOffset, double[] destination, int destinationOffset)
		{
		}

		internal virtual string DeviceName
		{
			get { return null; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static PdfColorSpace CreateFromCosColorSpace(PdfCosObject cosColorSpace)
		{
			// Returns null for a null input, an unrecognised name, an empty array or any other
			// object kind, because a null input fails both as casts.
			PdfColorSpace result = null;

			PdfCosName colorSpaceName = cosColorSpace as PdfCosName;

			if (colorSpaceName != null)
			{
				// The bare name form also accepts the short names /RGB, /CMYK and /G.
				if (colorSpaceName.Value == "/DeviceRGB" || colorSpaceName.Value == "/RGB")
				{
					result = new PdfRgbColorSpace();
				}
				else if (colorSpaceName.Value == "/DeviceCMYK" || colorSpaceName.Value == "/CMYK")
				{
					result = new PdfCmykColorSpace();
				}
				else if (colorSpaceName.Value == "/DeviceGray" || colorSpaceName.Value == "/G")
				{
					result = new PdfGrayColorSpace();
				}
			}
			else
			{
				PdfCosArray cosArray = cosColorSpace as PdfCosArray;

				if (cosArray != null)
				{
					if (cosArray.Length > 0)
					{
						// Only the first array element picks the subclass, and the whole array is
						// passed to the constructors that take one.
						string arrayName = cosArray.GetElementAsString(0);

						if (arrayName == "/DeviceRGB")
						{
							result = new PdfRgbColorSpace();
						}
						else if (arrayName == "/DeviceCMYK")
						{
							result = new PdfCmykColorSpace();
						}
						else if (arrayName == "/DeviceGray")
						{
							result = new PdfGrayColorSpace();
						}
						else if (arrayName == "/ICCBased")
						{
							result = new PdfIccColorSpace(cosArray);
						}
						else if (arrayName == "/Indexed" || arrayName == "/I")
						{
							result = new PdfIndexedColorSpace(cosArray);
						}
						else if (arrayName == "/Separation")
						{
							result = new PdfSeparationColorSpace(cosArray);
						}
						else if (arrayName == "/Lab")
						{
							result = new PdfLabColorSpace(cosArray);
						}
						else if (arrayName == "/CalGray")
						{
							result = new PdfCalGrayColorSpace(cosArray);
						}
						else if (arrayName == "/CalRGB")
						{
							result = new PdfCalRgbColorSpace(cosArray);
						}
						else if (arrayName == "/DeviceN")
						{
							result = new PdfDeviceNColorSpace(cosArray);
						}
						else if (arrayName == "/Pattern")
						{
							result = new PdfPatternColorSpace(null);
						}
						else
						{
							// If the array's first name is not listed, the result is still a
							// generic colour space that keeps the array, with its type left as
							// Unknown.
							result = new PdfColorSpace(cosArray);
						}
					}
				}
			}

			return result;
		}
	}
}
