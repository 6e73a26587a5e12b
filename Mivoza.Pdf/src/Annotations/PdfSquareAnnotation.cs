/*
 * Represents a rectangle annotation whose border color, interior color, border width and rectangle
 * live in the annotation dictionary under C, IC, BS and Rect. Setters that change these call
 * GenerateAppearance. GenerateAppearance reads the values back through the getters and rebuilds a
 * Form XObject that draws the rectangle, storing it as the normal appearance. The dictionary-based
 * constructor only records the type, so an annotation loaded from a file keeps its existing
 * appearance until a property is changed.
 */
namespace Mivoza.Pdf.Annotations
{
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;
	using Mivoza.Pdf.Graphics;

	/// <summary>
	/// Describes a rectangle on the page.
	/// </summary>
	public class PdfSquareAnnotation : PdfMarkupAnnotation
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfSquareAnnotation"/> class.
		/// </summary>
		public PdfSquareAnnotation()
		{
			// A new square is a 1 by 1 rectangle with an RGB red border (1, 0, 0 reads back as
			// 255, 0, 0), no interior fill and the default border width of 1.
			this.AnnotationDictionary[PdfNames.Subtype] = PdfNames.Square;
			this.AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
			this.AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });
			this.annotationType = PdfAnnotationType.Square;
			this.GenerateAppearance();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfSquareAnnotation"/> class.
		/// </summary>
		/// <param name="dictionary">Source PdfDictionary that contains annotation data.</param>
		internal PdfSquareAnnotation(PdfCosDictionary dictionary)
			: base(dictionary)
		{
			this.annotationType = PdfAnnotationType.Square;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets interior color.
		/// </summary>
		public PdfColor InteriorColor
		{
			get
			{
				PdfColor iCColor = null;

				PdfCosArray array = this.AnnotationDictionary[PdfNames.IC] as PdfCosArray;

				if (array != null)
				{
					// Only arrays of 1, 3 or 4 numbers give a color; other lengths return null,
					// which GenerateAppearance treats as no fill.
					double[] values = array.ToDoubleArray();

					switch (values.Length)
					{
						case 1:
							iCColor = new PdfGrayColor(values[0]);
							break;

						case 3:
							iCColor = new PdfRgbColor((byte)((255 * values[0]) + 0.5), (byte)((255 * values[1]) + 0.5), (byte)((255 * values[2]) + 0.5));
							break;

						case 4:
							iCColor = new PdfCmykColor(values[0], values[1], values[2], values[3]);
							break;
					}
				}

				return iCColor;
			}

			set
			{
				if (this.InteriorColor != value)
				{
					if (value != null)
					{
						if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
						{
							throw new System.ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
						}

						double[] values = value.Components;
						this.AnnotationDictionary[PdfNames.IC] = new PdfCosArray(values);
					}
					else
					{
						// With IC cleared, the getter returns null and GenerateAppearance leaves
						// the interior unfilled.
						this.AnnotationDictionary[PdfNames.IC] = null;
					}

					this.GenerateAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets border color.
		/// </summary>
		public PdfColor BorderColor
		{
			get
			{
				PdfColor colorBorder = null;
				PdfCosArray array = this.AnnotationDictionary[PdfNames.C] as PdfCosArray;

				if (array != null)
				{
					// A null result, from a missing C entry or an unsupported length, makes
					// GenerateAppearance skip the border color and the stroke.
					double[] values = array.ToDoubleArray();

					switch (values.Length)
					{
						case 1:
							colorBorder = new PdfGrayColor(values[0]);
							break;

						case 3:
							colorBorder = new PdfRgbColor((byte)((255 * values[0]) + 0.5), (byte)((255 * values[1]) + 0.5), (byte)((255 * values[2]) + 0.5));
							break;

						case 4:
							colorBorder = new PdfCmykColor(values[0], values[1], values[2], values[3]);
							break;
					}
				}

				return colorBorder;
			}

			set
			{
				if (value != null)
				{
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new System.ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
					}

					double[] values = value.Components;
					this.AnnotationDictionary[PdfNames.C] = new PdfCosArray(values);
				}
				else
				{
					this.AnnotationDictionary[PdfNames.C] = null;
				}

				this.GenerateAppearance();
			}
		}

		/// <summary>
		/// Gets or sets border width. 
		/// </summary>
		public double BorderWidth
		{
			get
			{
				// A width of 1 is assumed when there is no BS dictionary or it lacks W.
				double borderWidth = 1;
				PdfCosDictionary borderStyle = this.AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;

				if (borderStyle != null)
				{
					borderWidth = borderStyle.GetKeyValueAsNumber("/W", 1);
				}

				return borderWidth;
			}

			set
			{
				// Zero is allowed and produces an appearance with no stroke; a BS dictionary is
				// created on first use when the file had none.
				if (value < 0)
				{
					throw new System.ArgumentOutOfRangeException("BorderWidth");
				}

				if (value != this.BorderWidth)
				{
					PdfCosDictionary borderStyle = this.AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;

					if (borderStyle == null)
					{
						borderStyle = new PdfCosDictionary();
						this.AnnotationDictionary[PdfNames.BS] = borderStyle;
						borderStyle[PdfNames.S] = PdfNames.S;
					}

					borderStyle[PdfNames.W] = new PdfCosNumber(value);
					this.GenerateAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets Rect array of the annotation.
		/// </summary>
		internal override PdfStandardRectangle Rectangle
		{
			get
			{
				return base.Rectangle;
			}

			set
			{
				// The appearance is rebuilt after every rectangle change so its bounding box
				// matches the new size.
				base.Rectangle = value;
				this.GenerateAppearance();
			}
		}

		#endregion

		/// <summary>
		/// Copies annotation panes.
		/// </summary>
		internal override void GenerateAppearance()
		{
			// Each call builds a fresh stream and replaces the whole AP dictionary, so only a
			// normal (N) appearance remains afterwards.
			PdfCosStream appearanceStream = new PdfCosStream();
			appearanceStream[PdfNames.Type] = PdfNames.XObject;
			appearanceStream[PdfNames.Subtype] = PdfNames.Form;
			appearanceStream[PdfNames.FormType] = new PdfCosNumber(1);

			PdfCosArray procSet = new PdfCosArray();
			procSet.Add(PdfNames.PDF);
			PdfCosDictionary resources = new PdfCosDictionary();
			resources[PdfNames.ProcSet] = procSet;

			string opacityOperator = string.Empty;

			// Opacity in [0, 1) adds an ExtGState resource named Opacity with stroke and fill
			// alpha, and selects it at the start of the content; at 1 or outside that range
			// nothing is written.
			if (this.Opacity < 1 && this.Opacity >= 0)
			{
				PdfCosDictionaryContainer extGState = new PdfCosDictionaryContainer();
				extGState[PdfNames.Type] = PdfNames.ExtGState;
				extGState[PdfNames.CA] = new PdfCosNumber(this.Opacity);
				extGState[PdfNames.ca] = new PdfCosNumber(this.Opacity);
				PdfCosDictionary graphicsState = new PdfCosDictionary();
				graphicsState["/Opacity"] = extGState;
				resources[PdfNames.ExtGState] = graphicsState;
				opacityOperator = "/Opacity gs\r\n";
			}

			appearanceStream[PdfNames.Resources] = resources;
			PdfStandardRectangle matrixRect = this.Rectangle;
			double width = matrixRect.Width;
			double height = matrixRect.Height;
			int rotation = this.Rotation;

			// For quarter turns the box is laid out with swapped sides, so a 100 by 50 Rect
			// rotated 90 gives a 50 by 100 BBox, which is then passed to GetRotationMatrix with
			// the rotation.
			if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
			{
				width = matrixRect.Height;
				height = matrixRect.Width;
			}

			double[] bBox = new double[] { 0, 0, width, height };
			appearanceStream[PdfNames.BBox] = new PdfCosArray(bBox);

			double[] matrix = Mivoza.Pdf.Pcl.PdfContentStreamWriter.GetRotationMatrix(bBox, rotation);
			appearanceStream[PdfNames.Matrix] = new PdfCosArray(matrix);

			appearanceStream.InternalStream = new PdfBlockStream();
			Mivoza.Pdf.Pcl.ContentStreamWriter.WriteString(appearanceStream.InternalStream, opacityOperator);

			double borderWidth = this.BorderWidth;

			// The painting operator is picked by index. A visible border sets 2 (S, stroke), and
			// an interior color adds 1. Both together give 3 (B, fill and stroke), interior only
			// gives 1 (f, fill), and neither gives the empty string.
			string[] drawingActions = new string[] { string.Empty, "f", "S", "B" };
			int actionNumber = 0;

			if (this.BorderColor != null && borderWidth > 0)
			{
				// doubleBuffer receives the color components and GetComponents returns how many
				// were written, so only that many are emitted; the border color is written with
				// the flag true and the interior with false.
				int valueLength = this.BorderColor.GetComponents(this.doubleBuffer, 0);
				Mivoza.Pdf.Pcl.ContentStreamWriter.WriteColor(appearanceStream.InternalStream, this.doubleBuffer, 0, valueLength, true);
				actionNumber = 2;
			}

			if (this.InteriorColor != null)
			{
				int valueLength = this.InteriorColor.GetComponents(this.doubleBuffer, 0);
				Mivoza.Pdf.Pcl.ContentStreamWriter.WriteColor(appearanceStream.InternalStream, this.doubleBuffer, 0, valueLength, false);
				actionNumber++;
			}

			if (borderWidth > 0)
			{
				Mivoza.Pdf.Pcl.ContentStreamWriter.WriteNumbers(appearanceStream.InternalStream, new double[] { borderWidth });
				Mivoza.Pdf.Pcl.ContentStreamWriter.WriteString(appearanceStream.InternalStream, "w\n");
			}

			// The rectangle is inset by half the line width so the stroke, centred on the path,
			// stays inside the BBox; a 100 by 50 box with width 2 writes 1 1 98 48 re.
			Mivoza.Pdf.Pcl.ContentStreamWriter.WriteNumbers(appearanceStream.InternalStream, new double[] { borderWidth / 2, borderWidth / 2, width - borderWidth, height - borderWidth });
			Mivoza.Pdf.Pcl.ContentStreamWriter.WriteString(appearanceStream.InternalStream, "re\n");
			Mivoza.Pdf.Pcl.ContentStreamWriter.WriteString(appearanceStream.InternalStream, drawingActions[actionNumber] + "\n");
			// The content is Flate-compressed only after all operators are written, and Filter is
			// set to match.
			appearanceStream.InternalStream = Mivoza.Pdf.Pcl.StreamFilters.EncodeFlate(appearanceStream.InternalStream);
			appearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;

			PdfCosDictionary appearance = new PdfCosDictionary();
			appearance[PdfNames.N] = appearanceStream;
			this.AnnotationDictionary[PdfNames.AP] = appearance;
		}
	}
}
