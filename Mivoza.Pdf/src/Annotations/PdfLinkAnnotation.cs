/*
 * A PDF link annotation whose action and destination fields mirror the /A and /Dest entries of the
 * annotation dictionary, and setting either one clears the other. The internal constructor reads
 * an existing dictionary once, building the action from /A and choosing a destination type from
 * the form of /Dest. The border color, border width and rectangle setters write their entry first
 * and then call GenerateAppearance. GenerateAppearance reads Rectangle, Rotation, BorderWidth and
 * BorderColor back and replaces /AP with a new normal appearance stream.
 */
using System;

using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a PDFLinkAnnotation.
	/// </summary>
	public class PdfLinkAnnotation : PdfAnnotation
	{
		PdfAction action;
		PdfDestination destination;

		/// <summary>
		/// Creates a new instance of PdfLinkAnnotation class.
		/// </summary>
		public PdfLinkAnnotation()
		{	
			//set defaults
			AnnotationDictionary[PdfNames.Subtype] = PdfNames.Link;
			// New links default to inverted highlighting and a 1x1 placeholder rectangle at the
			// origin.
			AnnotationDictionary[PdfNames.H] = PdfNames.I;
			AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[4] { 0, 0, 1, 1 });
			
			annotationType = PdfAnnotationType.Link;
		}

		/// <summary>
		/// The action and destination are built here only, and the getters return these cached
		/// objects rather than rereading /A or /Dest.
		/// </summary>
		internal PdfLinkAnnotation(PdfCosDictionary dictionary) : base(dictionary)
		{
			PdfCosDictionary actionDict = AnnotationDictionary[PdfNames.A] as PdfCosDictionary;

			// create action
			if (actionDict != null)
			{
				this.action = PdfAction.CreateAction(actionDict);
			}

			// create destination
			PdfCosArray dList = AnnotationDictionary[PdfNames.Dest] as PdfCosArray;

			if (dList != null)
			{
				// An array whose first element is a number, such as [0 /Fit], becomes a
				// page-number destination, and any other array becomes a PdfPageDirectDestination.
				if (dList[0] is PdfCosNumber)
				{
					this.destination = new PdfPageNumberDestination(dList);
				}
				else
				{
					this.destination = new PdfPageDirectDestination(dList);
				}
			}
			else
			{
				// A string or a name in /Dest both give a named destination that keeps the raw COS
				// object in NameObj.
				PdfCosString dString = AnnotationDictionary[PdfNames.Dest] as PdfCosString;

				if (dString != null)
				{
					this.destination = new PdfNamedDestination();
					(this.destination as PdfNamedDestination).NameObj = dString;
				}
				else
				{
					PdfCosName dName = AnnotationDictionary[PdfNames.Dest] as PdfCosName;

					if (dName != null)
					{
						this.destination = new PdfNamedDestination();
						(this.destination as PdfNamedDestination).NameObj = dName;
					}
				}
			}

			annotationType = PdfAnnotationType.Link;
		}

		/// <summary>
		/// Gets or sets Action.
		/// Optional.
		/// </summary>
		public PdfAction Action
		{
			get { return action; }
			set
			{
				// Reference comparison: assigning the instance already held leaves the dictionary
				// untouched.
				if (this.action != value)
				{
					this.action = value;

					if (this.action != null)
					{
						// A non-null action removes /Dest and the cached destination, so the
						// setters never leave both in place.
						AnnotationDictionary[PdfNames.A] = this.action.CosAction;
						AnnotationDictionary[PdfNames.Dest] = null;
						this.destination = null;
					}
					else
					{
						// Clearing removes only /A, and any destination is left as it is.
						AnnotationDictionary[PdfNames.A] = null;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets Destination.
		/// Optional.
		/// </summary>
		public PdfDestination Destination
		{
			get { return this.destination; }
			set
			{
				if (this.destination != value)
				{
					this.destination = value;

					if (this.destination == null)
					{
						AnnotationDictionary[PdfNames.Dest] = null;
					}
					else
					{
						// This mirrors the Action setter: storing a destination drops /A and the
						// cached action.
						AnnotationDictionary[PdfNames.Dest] = this.destination.CosArray;
						AnnotationDictionary[PdfNames.A] = null;
						this.action = null;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating annotation highlight style.
		/// Optional.
		/// </summary>	
		public PdfLinkAnnotationHighlightStyle HighlightStyle
		{
			get
			{
				// A missing or unrecognised /H reads as None, but new links read Invert because
				// the constructor writes /I.
				PdfLinkAnnotationHighlightStyle value = PdfLinkAnnotationHighlightStyle.None;

				string highlightStyle = AnnotationDictionary.GetKeyValueAsString("/H", "");

				switch (highlightStyle)
				{
					case "/I":
						value = PdfLinkAnnotationHighlightStyle.Invert;
						break;

					case "/O":
						value = PdfLinkAnnotationHighlightStyle.Outline;
						break;

					case "/P":
						value = PdfLinkAnnotationHighlightStyle.Push;
						break;
				}

				return value;
			}
			set
			{
				// Writes a slash plus the first letter of the enum name: Invert gives /I, Outline
				// gives /O, Push gives /P and None gives /N.
				AnnotationDictionary[PdfNames.H] = new PdfCosName("/" + value.ToString().Substring(0, 1));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating border color.
		/// Optional.
		/// </summary>
		public Graphics.PdfColor BorderColor
		{
			get
			{
				Graphics.PdfColor value = null;

				PdfCosArray colorList = AnnotationDictionary[PdfNames.C] as PdfCosArray;

				if (colorList != null)
				{
					double[] colorValues = colorList.ToDoubleArray();

					// The component count selects the color type: 1 is gray, 3 is RGB and 4 is
					// CMYK, and any other length returns null. RGB values are scaled to 0-255 with
					// rounding, so 0.5 becomes (byte)128.0, which is 128.
					switch (colorValues.Length)
					{
						case 1:
							value = new Graphics.PdfGrayColor(colorValues[0]);
							break;

						case 3:
							value = new Graphics.PdfRgbColor(
											(byte)(255 * colorValues[0] + 0.5),
											(byte)(255 * colorValues[1] + 0.5),
											(byte)(255 * colorValues[2] + 0.5));
							break;

						case 4:
							value = new Graphics.PdfCmykColor(colorValues[0], colorValues[1], colorValues[2], colorValues[3]);
							break;
					}
				}

				return value;
			}
			set
			{
				if (value != null)
				{
					// Only the three color spaces the getter can read back are accepted.
					if (value.ColorSpace.Type != Graphics.PdfColorSpaceType.Gray && value.ColorSpace.Type != Graphics.PdfColorSpaceType.Rgb && value.ColorSpace.Type != Graphics.PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
					}

					double[] colorValues = value.Components;

					AnnotationDictionary[PdfNames.C] = new PdfCosArray(colorValues);
				}
				else
				{
					AnnotationDictionary[PdfNames.C] = null;
				}

				// The appearance is regenerated on null too, and with no color it is an empty
				// stream.
				GenerateAppearance();
			}
		}

		/// <summary>
		/// Gets or sets border width.
		/// Optional.
		/// </summary>	
		public double BorderWidth
		{
			get
			{
				// Falls back to 1 when /BS or its /W is missing.
				double width = 1;

				PdfCosDictionary borderStyle = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;

				if (borderStyle != null)
				{
					width = borderStyle.GetKeyValueAsNumber("/W", 1);
				}

				return width;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("BorderWidth");
				}

				// Setting 1 on a link without /BS therefore creates no /BS and skips regeneration.
				if (value != this.BorderWidth)
				{
					PdfCosDictionary borderStyle = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;

					if (borderStyle == null)
					{
						borderStyle = new PdfCosDictionary();
						AnnotationDictionary[PdfNames.BS] = borderStyle;
						// A newly created border style dictionary gets style /S, which is solid in
						// PDF.
						borderStyle[PdfNames.S] = PdfNames.S;
					}

					borderStyle[PdfNames.W] = new PdfCosNumber(value);
					GenerateAppearance();
				}
			}
		}

		internal override Graphics.PdfStandardRectangle Rectangle
		{
			get
			{
				return base.Rectangle;
			}
			set
			{
				// The base rectangle must be stored first because GenerateAppearance reads the new size back
				// through this property.
				base.Rectangle = value;
				GenerateAppearance();
			}
		}

		internal override void GenerateAppearance()
		{
			PdfCosStream appearanceStream = new PdfCosStream();
			appearanceStream[PdfNames.Type] = PdfNames.XObject;
			appearanceStream[PdfNames.Subtype] = PdfNames.Form;
			appearanceStream[PdfNames.FormType] = new PdfCosNumber(1);

			PdfCosArray procSet = new PdfCosArray();
			procSet.Add(PdfNames.PDF);

			PdfCosDictionary resourceDictionary = new PdfCosDictionary();
			resourceDictionary[PdfNames.ProcSet] = procSet;
			appearanceStream[PdfNames.Resources] = resourceDictionary;

			Graphics.PdfStandardRectangle rectangle = Rectangle;
			double x = rectangle.Width;
			double y = rectangle.Height;

			int rotation = Rotation;

			// Quarter turns swap the sides, so a 100x20 rectangle at 90 degrees gets the bbox 0 0
			// 20 100.
			if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
			{
				x = rectangle.Height;
				y = rectangle.Width;
			}

			double[] bBox = new double[4] { 0, 0, x, y };
			appearanceStream[PdfNames.BBox] = new PdfCosArray(bBox);

			double[] matrix = PdfContentStreamWriter.GetRotationMatrix(bBox, rotation);
			appearanceStream[PdfNames.Matrix] = new PdfCosArray(matrix);
			
			appearanceStream.InternalStream = new PdfBlockStream();

			double lineWidth = BorderWidth;

			// A border is drawn only when there is a color and the width is positive. Otherwise
			// the stream stays empty.
			if (BorderColor != null && lineWidth > 0)
			{
				// doubleBuffer is shared scratch space. The returned count tells WriteColor how
				// many components to use.
				int byteCount = BorderColor.GetComponents(doubleBuffer, 0);

				ContentStreamWriter.WriteColor(appearanceStream.InternalStream, doubleBuffer, 0, byteCount, true);
				ContentStreamWriter.WriteNumbers(appearanceStream.InternalStream, lineWidth);
				ContentStreamWriter.WriteString(appearanceStream.InternalStream, "w\n");
				// The rectangle is inset by half the line width so the stroke stays inside the
				// bbox. For example, width 2 on a 100x20 box writes 1 1 98 18.
				ContentStreamWriter.WriteNumbers(appearanceStream.InternalStream, lineWidth / 2d, lineWidth / 2d, x - lineWidth, y - lineWidth);
				ContentStreamWriter.WriteString(appearanceStream.InternalStream, "re S\n");
			}

			// The content is compressed only after all operators have been written.
			appearanceStream.InternalStream = StreamFilters.EncodeFlate(appearanceStream.InternalStream);
			// The /Filter entry is set to match the stream that EncodeFlate returns.
			appearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;

			// Each call replaces the whole /AP with a dictionary that holds only the /N
			// appearance.
			PdfCosDictionary appearanceDictionary = new PdfCosDictionary();
			appearanceDictionary[PdfNames.N] = appearanceStream;
			AnnotationDictionary[PdfNames.AP] = appearanceDictionary;
		}
	}
}
