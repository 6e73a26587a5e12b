namespace Mivoza.Pdf.Annotations
{
	using Core;
	using Core.Cos;
	using Graphics;

	/// <summary>
	/// Represents 3D rendering parameters of a 3D annotation.
	/// </summary>
	public class Pdf3DRendering
	{
		/// <summary>
		/// Wraps the render mode dictionary; every property reads and writes it directly, so the
		/// wrapper keeps no state of its own.
		/// </summary>
		private PdfCosDictionary cosDictionary;

		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		public Pdf3DRendering()
		{
			// A new render mode starts as Solid with opacity 0.5 and crease value 45, the same
			// values the Mode, Opacity and CreaseValue getters fall back to when an entry is
			// absent.
			cosDictionary = new PdfCosDictionaryContainer();
			cosDictionary[PdfNames.Type] = PdfNames._3DRenderMode;
			cosDictionary[PdfNames.Subtype] = PdfNames.GetMatchingName("/Solid");
			cosDictionary[PdfNames.O] = new PdfCosNumber(0.5);
			cosDictionary[PdfNames.CV] = new PdfCosNumber(45);
		}

		internal Pdf3DRendering(PdfCosDictionary cosDictionary)
		{
			this.cosDictionary = cosDictionary;
		}

		internal PdfCosDictionary CosDictionary
		{
			get { return cosDictionary; }
			set { cosDictionary = value; }
		}

		/// <summary>
		/// Gets or sets colors used by some rendering modes.
		/// </summary>
		/// <value>The color used by some rendering modes.</value>
		public PdfRgbColor AuxiliaryColor
		{
			get
			{
				PdfRgbColor result = null;
				// The colour is stored as a four-element array: the colour space name first, then
				// red, green and blue as fractions from 0 to 1.
				PdfCosArray cosArray = cosDictionary[PdfNames.AC] as PdfCosArray;
				// Arrays of any other length, or a missing entry, read back as null rather than as
				// a partial colour.
				if (cosArray != null && cosArray.Length == 4)
				{
					// Element 0 holds the colour space name, so the components start at index 1;
					// adding 0.5 rounds to the nearest byte, e.g. 0.5 * 255 + 0.5 = 128.
					byte r = (byte)(cosArray.GetElementAsNumber(1) * 255 + 0.5);
					byte g = (byte)(cosArray.GetElementAsNumber(2) * 255 + 0.5);
					byte b = (byte)(cosArray.GetElementAsNumber(3) * 255 + 0.5);
					result = new PdfRgbColor(r, g, b);
				}
				return result;
			}
			set
			{
				if (value != null)
				{
					PdfCosArray cosCaption = new PdfCosArray();  // Represents color.
					cosCaption.Add(PdfNames.DeviceRGB);
					// Bytes are scaled to 0..1, e.g. 128 / 255 gives about 0.502, which the getter
					// turns back into 128.
					cosCaption.Add(new PdfCosNumber(value.R / 255.0));
					cosCaption.Add(new PdfCosNumber(value.G / 255.0));
					cosCaption.Add(new PdfCosNumber(value.B / 255.0));
					cosDictionary[PdfNames.AC] = cosCaption;
				}
				else
					cosDictionary[PdfNames.AC] = null;
			}
		}

		/// <summary>
		/// Gets or sets the color to use when the Solid or SolidWireframe render mode is specified
		/// </summary>
		/// <value>The color to use when the Solid or SolidWireframe render mode is specified.</value>
		public PdfRgbColor FaceColor
		{
			get
			{
				PdfRgbColor result = null;
				// Same layout and rounding as AuxiliaryColor: colour space name, then three
				// components from 0 to 1.
				PdfCosArray cosArray = cosDictionary[PdfNames.FC] as PdfCosArray;
				if (cosArray != null && cosArray.Length == 4)
				{
					byte r = (byte)(cosArray.GetElementAsNumber(1) * 255 + 0.5);
					byte g = (byte)(cosArray.GetElementAsNumber(2) * 255 + 0.5);
					byte b = (byte)(cosArray.GetElementAsNumber(3) * 255 + 0.5);
					result = new PdfRgbColor(r, g, b);
				}
				return result;
			}
			set
			{
				if (value != null)
				{
					PdfCosArray cosCaption = new PdfCosArray();  // Represents color.
					cosCaption.Add(PdfNames.DeviceRGB);
					cosCaption.Add(new PdfCosNumber(value.R / 255.0));
					cosCaption.Add(new PdfCosNumber(value.G / 255.0));
					cosCaption.Add(new PdfCosNumber(value.B / 255.0));
					cosDictionary[PdfNames.FC] = cosCaption;
				}
				else
					cosDictionary[PdfNames.FC] = null;
			}
		}

		/// <summary>
		/// Gets or sets the 3D render mode.
		/// </summary>
		/// <value>The 3D render mode.</value>
		public Pdf3DRenderingMode Mode
		{
			get
			{
				Pdf3DRenderingMode result = Pdf3DRenderingMode.Solid;
				// A missing subtype reads as Solid, and a name that matches none of the branches
				// below also falls back to Solid.
				string cosCaption = cosDictionary.GetKeyValueAsString("/Subtype", "/Solid");
				if (cosCaption == "/Solid")
				{
					result = Pdf3DRenderingMode.Solid;
				}
				else if (cosCaption == "/SolidWireframe")
				{
					result = Pdf3DRenderingMode.SolidWireframe;
				}
				else if (cosCaption == "/Transparent")
				{
					result = Pdf3DRenderingMode.Transparent;
				}
				else if (cosCaption == "/TransparentWireframe")
				{
					result = Pdf3DRenderingMode.TransparentWireframe;
				}
				else if (cosCaption == "/BoundingBox")
				{
					result = Pdf3DRenderingMode.BoundingBox;
				}
				else if (cosCaption == "/TransparentBoundingBox")
				{
					result = Pdf3DRenderingMode.TransparentBoundingBox;
				}
				else if (cosCaption == "/TransparentBoundingBoxOutline")
				{
					result = Pdf3DRenderingMode.TransparentBoundingBoxOutline;
				}
				else if (cosCaption == "/Wireframe")
				{
					result = Pdf3DRenderingMode.Wireframe;
				}
				else if (cosCaption == "/ShadedWireframe")
				{
					result = Pdf3DRenderingMode.ShadedWireframe;
				}
				else if (cosCaption == "/HiddenWireframe")
				{
					result = Pdf3DRenderingMode.HiddenWireframe;
				}
				else if (cosCaption == "/Vertices")
				{
					result = Pdf3DRenderingMode.Vertices;
				}
				else if (cosCaption == "/ShadedVertices")
				{
					result = Pdf3DRenderingMode.ShadedVertices;
				}
				else if (cosCaption == "/Illustration")
				{
					result = Pdf3DRenderingMode.Illustration;
				}
				else if (cosCaption == "/SolidOutline")
				{
					result = Pdf3DRenderingMode.SolidOutline;
				}
				else if (cosCaption == "/ShadedIllustration")
				{
					result = Pdf3DRenderingMode.ShadedIllustration;
				}
				return result;

			}
			// The stored name is the enum member's name with a leading slash, so enum members must
			// keep names that match the subtype names read back above.
			set { cosDictionary[PdfNames.Subtype] = PdfNames.GetMatchingName("/" + value.ToString()); }
		}

		/// <summary>
		/// Gets or sets the opacity of the rendered 3D annotation.
		/// </summary>
		/// <value>The opacity of the rendered 3D annotation.</value>
		public double Opacity
		{
			get { return cosDictionary.GetKeyValueAsNumber("/O", 0.5); }
			set
			{
				// Opacity is clamped to 0..1 instead of throwing, e.g. 1.3 is stored as 1.0.
				if (value < 0.0)
					value = 0.0;
				if (value > 1.0)
					value = 1.0;
				cosDictionary[PdfNames.O] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets a value used to facet the shading of the 3D object.
		/// </summary>
		/// <value>The value used to facet the shading of the 3D object.</value>
		public double CreaseValue
		{
			get { return cosDictionary.GetKeyValueAsNumber("/CV", 45.0); }
			set
			{
				// The crease value is clamped to 0..360, e.g. -10 is stored as 0.
				if (value < 0.0)
					value = 0.0;
				if (value > 360.0)
					value = 360.0;
				cosDictionary[PdfNames.CV] = new PdfCosNumber(value);
			}
		}
	}

}
