/*
 * Models a free-text markup annotation whose text is painted directly into its own appearance
 * stream. Font and text color live in the annotation dictionary as a default-appearance (DA)
 * string plus a DR font resource, border width lives in the BS dictionary, and interior color
 * lives in the C array. Most setters write that state and then call GenerateAppearance, which
 * rebuilds the normal appearance stream in this order: opacity state, border, clip, background,
 * then wrapped text lines. BorderColor has no storage of its own and reads and writes the DA
 * color, so it is always the same value as TextColor. Annotations loaded from a dictionary recover
 * their font by parsing DA in ParseAppearance.
 */
namespace Mivoza.Pdf.Annotations
{
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Pcl;

	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	/// <summary>
	/// Represents a text annotation that displays text directly on the page and does not use a popup window.
	/// </summary>
	public class PdfFreeTextAnnotation : PdfMarkupAnnotation
	{

		/// <summary>
		/// Cached font object; the Font setter writes it into DA and DR, and ParseAppearance fills
		/// it back from DA and the font resources.
		/// </summary>
		private PdfFont font;

		/// <summary>
		/// Initializes a new instance of the PdfFreeTextAnnotation class.
		/// </summary>
		public PdfFreeTextAnnotation()
		{
			this.AnnotationDictionary[PdfNames.Subtype] = PdfNames.FreeText;
			this.AnnotationDictionary[PdfNames.DA] = new PdfCosString("/Courier 12 Tf 0 0 0 rg");
			// BorderColor writes through TextColor, and the font is still null here, so DA briefly
			// holds only a color operator until the Font assignment below adds the Tf part.
			this.BorderColor = new PdfRgbColor(0, 0, 0);
			// The BorderWidth getter already returns 1 when BS is absent, so this assignment
			// matches the current value, changes nothing and creates no BS dictionary.
			this.BorderWidth = 1;
			this.Font = new PdfStandardFont(PdfStandardFontFace.Courier, 12);
			this.annotationType = PdfAnnotationType.FreeText;
		}

		/// <summary>
		/// Wraps an existing dictionary and recovers the font from its DA string; no new appearance
		/// is generated here.
		/// </summary>
		internal PdfFreeTextAnnotation(PdfCosDictionary dictionary)
			:base(dictionary)
		{
			this.annotationType = PdfAnnotationType.FreeText;
			this.ParseAppearance();
		}

		public override string Contents
		{
			get
			{
				return base.Contents;
			}

			set
			{
				// Assigning the current text again skips regeneration.
				if (value != this.Contents)
				{
					if (value != null)
					{
						this.AnnotationDictionary[PdfNames.Contents] = new PdfCosString(value);
					}
					else
					{
						this.AnnotationDictionary[PdfNames.Contents] = null;
					}

					this.GenerateAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets background color of the annotation. It could be expressed in Gray, RGB, or CMYK.
		/// </summary>
		public PdfColor InteriorColor
		{
			get
			{
				PdfColor color = null;
				// The number of entries in C selects the color space; any other length, such as 0
				// or 2, yields null.
				PdfCosArray c = this.AnnotationDictionary[PdfNames.C] as PdfCosArray;
				if (c != null)
				{
					double[] data = c.ToDoubleArray();
					switch (data.Length)
					{
						case 1:
							color = new PdfGrayColor(data[0]);
							break;
						case 3:
							// Components in 0..1 are scaled and rounded to bytes, for example 0.5
							// becomes (byte)128.0 = 128.
							color = new PdfRgbColor((byte)(255 * data[0] + 0.5), (byte)(255 * data[1] + 0.5), (byte)(255 * data[2] + 0.5));
							break;
						case 4:
							color = new PdfCmykColor(data[0], data[1], data[2], data[3]);
							break;
					}
				}

				return color;
			}

			set
			{
				if (value != null)
				{
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
					}

					double[] values = value.Components;
					this.AnnotationDictionary[PdfNames.C] = new PdfCosArray(values);
				}
				else
				{
					this.AnnotationDictionary[PdfNames.C] = null;
				}

				// Regenerates on every assignment, even when the color is unchanged.
				this.GenerateAppearance();
			}
		}

		/// <summary>
		/// Gets or sets border color of the annotation.
		/// </summary>
		public PdfColor BorderColor
		{
			get
			{
				return this.TextColor;
			}

			set
			{
				if (value != null && value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
				{
					throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
				}

				TextColor = value;
			}
		}

		/// <summary>
		/// Gets or sets border width of the annotation.
		/// </summary>
		public double BorderWidth
		{
			get
			{
				// Falls back to 1 when either BS or its /W entry is missing.
				double width = 1;
				PdfCosDictionary dict = this.AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
				if (dict != null)
				{
					width = dict.GetKeyValueAsNumber("/W", 1);
				}

				return width;
			}

			set
			{
				if (value < 0.0)
				{
					throw new ArgumentOutOfRangeException("BorderWidth");
				}

				// Both the range check and this comparison use the getter, so a value equal to the
				// default of 1 writes nothing on an annotation without BS.
				if (value != this.BorderWidth)
				{
					PdfCosDictionary bsDictionary = this.AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
					if (bsDictionary == null)
					{
						bsDictionary = new PdfCosDictionary();
						this.AnnotationDictionary[PdfNames.BS] = bsDictionary;
						// A newly created BS dictionary also gets its style entry set to the S
						// name.
						bsDictionary[PdfNames.S] = PdfNames.S;
					}

					bsDictionary[PdfNames.W] = new PdfCosNumber(value);
					this.GenerateAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets a font of the annotation.
		/// </summary>
		public PdfFont Font
		{
			get
			{
				return this.font;
			}

			set
			{
				this.font = value;
				// The current text color is read back from the old DA before DA is replaced, so
				// the color survives a font change.
				this.UpdateDefaultAppearance(this.font, this.TextColor);
				this.GenerateAppearance();
			}
		}

		/// <summary>
		/// Gets or sets text color of the annotation.
		/// </summary>
		public PdfColor TextColor
		{
			get
			{
				PdfColor color = null;
				// Tokens are scanned from the end and the loop stops at the first recognised
				// color, so the last color operator in DA wins.
				string resources = PdfFieldFactory.GetDefaultAppearance(this.AnnotationDictionary);
				if (resources != "")
				{
					string[] dataArray = resources.Split(new char[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
					for (int i = dataArray.Length - 1; i >= 0; i--)
					{
						switch (dataArray[i])
						{
							case "g":
								double gray = double.Parse(dataArray[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture);
								color = new PdfGrayColor(gray);
								break;
							case "rg":
								// Operands precede the operator, so for "1 0.5 0 rg" i-1 yields 0,
								// i-2 yields 0.5 and i-3 yields 1; the constructor call below
								// receives them as (1, 0.5, 0), in written order.
								double red = double.Parse(dataArray[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture);
								double green = double.Parse(dataArray[i - 2], NumberStyles.Float, CultureInfo.InvariantCulture);
								double blue = double.Parse(dataArray[i - 3], NumberStyles.Float, CultureInfo.InvariantCulture);
								color = new PdfRgbColor((byte)(blue * 255 + 0.5), (byte)(green * 255 + 0.5), (byte)(red * 255 + 0.5));
								break;
							case "k":
								double black = double.Parse(dataArray[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture);
								double yellow = double.Parse(dataArray[i - 2], NumberStyles.Float, CultureInfo.InvariantCulture);
								double magenta = double.Parse(dataArray[i - 3], NumberStyles.Float, CultureInfo.InvariantCulture);
								double cyan = double.Parse(dataArray[i - 4], NumberStyles.Float, CultureInfo.InvariantCulture);
								color = new PdfCmykColor(cyan, magenta, yellow, black);
								break;
							case "sc":
								// Collects the run of numeric tokens directly before sc; the first
								// non-number stops it, so "/F 12 Tf 0.2 0.4 0.6 sc" gives three
								// values and an RGB color.
								List<double> values = new List<double>();
								for (int j = i - 1; j >= 0; j--)
								{
									double number = 0;
									if (double.TryParse(dataArray[j], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
									{
										values.Insert(0, number);
									}
									else
									{
										break;
									}
								}

								switch (values.Count)
								{
									case 1:
										color = new PdfGrayColor(values[0]);
										break;
									case 3:
										color = new PdfRgbColor((byte)(values[0] * 255 + 0.5), (byte)(values[1] * 255 + 0.5), (byte)(values[2] * 255 + 0.5));
										break;
									case 4:
										color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
										break;
								}

								break;
						}

						if (color != null)
						{
							break;
						}
					}
				}

				return color;
			}

			set
			{
				if (value != null && value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
				{
					throw new ArgumentOutOfRangeException("TextColor", "TextColor must be Gray, RGB or CMYK.");
				}

				// Keeps the current font and only swaps the color part of DA.
				this.UpdateDefaultAppearance(this.font, value);
				this.GenerateAppearance();
			}
		}

		internal override PdfStandardRectangle Rectangle
		{
			get
			{
				return base.Rectangle;
			}

			set
			{
				base.Rectangle = value;
				// Moving or resizing the annotation rebuilds its appearance for the new size.
				this.GenerateAppearance();
			}
		}

		internal override void ParseAppearance()
		{
			base.ParseAppearance();

			string fontName = "";
			double fontSize = 0;
			string resources = PdfFieldFactory.GetDefaultAppearance(this.AnnotationDictionary);
			if (resources != "")
			{
				// Splits on spaces only, whereas the TextColor getter also splits on line breaks.
				string[] dataArray = resources.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				// The loop does not stop at a match, so when DA holds several Tf operators the one
				// nearest the start of the string sets the result.
				for (int i = dataArray.Length - 1; i >= 0; i--)
				{
					if (dataArray[i] == "Tf")
					{
						if (i - 2 >= 0)
						{
							fontName = dataArray[i - 2];
						}

						// If the size token does not parse, TryParse leaves fontSize at 0.
						double.TryParse(dataArray[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize);
					}
				}
			}

			if (fontName != "")
			{
				// The font is recreated only when a resource with the DA name is found; otherwise
				// the field keeps its previous value.
				PdfCosDictionary fontRootDictionary = PdfFieldFactory.FindFontResource(this.AnnotationDictionary, fontName);
				if (fontRootDictionary != null)
				{
					this.font = PdfFont.CreateFont(fontRootDictionary);
					if (this.font != null)
					{
						this.font.Size = fontSize;
					}
				}
			}
		}

		private void UpdateDefaultAppearance(PdfFont textFont, PdfColor color)
		{
			string daContent = this.BuildDefaultAppearance(textFont, color);
			this.AnnotationDictionary[PdfNames.DA] = new PdfCosString(daContent);

			if (textFont != null)
			{
				PdfCosDictionary drDictionary = this.AnnotationDictionary[PdfNames.DR] as PdfCosDictionary;
				if (drDictionary == null)
				{
					drDictionary = new PdfCosDictionary();
					this.AnnotationDictionary[PdfNames.DR] = drDictionary;
				}

				// The Font entry is replaced by a new dictionary holding only this font, so fonts
				// listed there before are dropped from DR.
				PdfCosDictionary fontDictionary = new PdfCosDictionary();
				fontDictionary[textFont.BaseFontWithoutSubsetTag] = textFont.FontDictionary;
				drDictionary[PdfNames.Font] = fontDictionary;
			}
		}

		private string BuildDefaultAppearance(PdfFont textFont, PdfColor color)
		{
			string contentResult = "";
			if (textFont != null)
			{
				// The format keeps up to six decimals and drops trailing zeros, so a size of 12
				// prints as "12" and 10.5 as "10.5".
				contentResult = string.Format(CultureInfo.InvariantCulture, @"{0} {1:0.######} Tf ", textFont.BaseFontWithoutSubsetTag, textFont.Size);
			}

			string contentBorder = "";
			if (color != null)
			{
				double[] components = color.Components;
				switch (components.Length)
				{
					case 1:
						// "1 g"
						contentBorder = string.Format(CultureInfo.InvariantCulture, @"{0:0.######} g ", components[0]);
						break;
					case 3:
						//1 0 0 rg
						contentBorder = string.Format(CultureInfo.InvariantCulture, @"{0:0.######} {1:0.######} {2:0.######} rg ", components[0], components[1], components[2]);
						break;
					case 4:
						contentBorder = string.Format(CultureInfo.InvariantCulture, @"{0:0.######} {1:0.######} {2:0.######} {3:0.######} k ", components[0], components[1], components[2], components[3]);
						break;
				}
			}

			// For a 12-point font and a three-component color (0, 0, 0) this returns "<base-font
			// name> 12 Tf 0 0 0 rg "; a null font or color leaves its part empty.
			return contentResult + contentBorder;
		}

		internal override void GenerateAppearance()
		{
			// Without a rectangle no appearance is built or replaced.
			if (this.Rectangle.IsEmpty)
			{
				return;
			}

			PdfStandardRectangle rect = this.Rectangle;
			int rotation = this.Rotation;
			double width = rect.Width;
			double height = rect.Height;
			// A quarter-turn rotation swaps the form size, so a 200 by 50 rectangle at 90 degrees
			// gets a 50 wide, 200 tall form.
			switch (rotation)
			{
				case 90:
				case 270:
				case -90:
				case -270:
					{
						double temp = width;
						width = height;
						height = temp;
					}

					break;
			}

			this.NormalAppearance = new PdfAnnotationAppearance(width, height);
			this.NormalAppearance.Graphics.Reset();

			// The matrix from GetAppearanceMatrix is stored on the appearance stream so that it is
			// mapped back into the annotation rectangle with the same rotation.
			PdfCosArray array = this.GetAppearanceMatrix();

			// The matrix from GetAppearanceMatrix is stored on the appearance stream so that the
			// form is mapped back into the annotation rectangle with the same rotation.
			this.appearance.ContentStreamContainer[PdfNames.Matrix] = array;

			PdfCosDictionary resDic = this.appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resDic == null)
			{
				resDic = new PdfCosDictionary();
				this.appearance.ContentStreamContainer[PdfNames.Resources] = resDic;
			}

			PdfCosArray procSetArray = new PdfCosArray();
			procSetArray.Add(PdfNames.PDF);
			procSetArray.Add(PdfNames.Text);
			procSetArray.Add(PdfNames.ImageC);
			procSetArray.Add(PdfNames.ImageB);
			procSetArray.Add(PdfNames.ImageI);
			resDic[PdfNames.ProcSet] = procSetArray;

			// An opacity of 1, or one outside 0..1, writes no graphics state and draws fully
			// opaque.
			if (this.Opacity < 1 && this.Opacity >= 0)
			{
				PdfCosDictionaryContainer opacityRootDict = new PdfCosDictionaryContainer();
				opacityRootDict[PdfNames.Type] = PdfNames.ExtGState;
				opacityRootDict[PdfNames.CA] = new PdfCosNumber(this.Opacity);
				opacityRootDict[PdfNames.ca] = new PdfCosNumber(this.Opacity);
				PdfCosDictionary gsDictionary = new PdfCosDictionary();
				gsDictionary["/Opacity"] = opacityRootDict;
				resDic[PdfNames.ExtGState] = gsDictionary;
				// The gs operator is written before any drawing so it applies to the border, the
				// background and the text alike.
				ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, "/Opacity gs\r\n");
			}

			double[] margins = this.DrawBorder(this.appearance, false);
			// Clips to the area inside the border; with a 100 by 40 form and a border of 2 the
			// clip is at (2, 2), 96 by 36.
			PdfContentStreamWriter.RotatedRectangle(this.appearance.Graphics.ContentStream.InternalStream, margins[0], margins[1], width - margins[0] - margins[2], height - margins[1] - margins[3], 0);
			PdfContentStreamWriter.SetClipNonZero(this.appearance.Graphics.ContentStream.InternalStream);

			// The background is filled after the clip is set, so it stays inside the stroked
			// border.
			PdfColor bgColor = this.InteriorColor;
			if (bgColor != null)
			{
				this.DrawBackground(this.appearance, bgColor);
			}

			if (this.Font == null)
			{
				return;
			}

			PdfCosDictionary drRootDict = this.AnnotationDictionary[PdfNames.DR] as PdfCosDictionary;
			if (drRootDict == null)
			{
				drRootDict = new PdfCosDictionary();
				this.AnnotationDictionary[PdfNames.DR] = drRootDict;
			}

			PdfCosDictionary fontDict = new PdfCosDictionary();
			// DR is given a fresh font dictionary holding only the current font, mirroring
			// UpdateDefaultAppearance.
			drRootDict[PdfNames.Font] = fontDict;

			fontDict[this.Font.BaseFontWithoutSubsetTag] = this.Font.FontDictionary;
			string daContent = this.BuildDefaultAppearance(this.Font, this.TextColor);
			this.AnnotationDictionary[PdfNames.DA] = new PdfCosString(daContent);

			string contentText = this.Contents;

			// When GetSubstituteFont returns a different font object, that font's subset is
			// updated with the text before its dictionary is referenced below.
			PdfFont fCopy = PdfFieldFactory.GetSubstituteFont(this.Font, contentText, null);

			if ((object)fCopy != (object)this.Font)
			{
				fCopy.UpdateTextSubset(contentText);
			}

			PdfCosDictionary fontDictionary = resDic[PdfNames.Font] as PdfCosDictionary;
			if (fontDictionary == null)
			{
				fontDictionary = new PdfCosDictionary();
				resDic[PdfNames.Font] = fontDictionary;
			}

			fontDictionary[fCopy.BaseFontWithoutSubsetTag] = fCopy.FontDictionary;

			// The text is wrapped in /Tx marked content, and the DA string built for the
			// substitute font selects its font and color inside BT.
			ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, "/Tx BMC\nBT\n");

			string contentAppereance = this.BuildDefaultAppearance(fCopy, this.TextColor);
			ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, contentAppereance);
			ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, "\n");

			List<string> lines = null;
			double y = 0;

			PdfStringLayoutOptions options = new PdfStringLayoutOptions();
			options.Width = width;

			// The float literal 1.2f widens to roughly 1.2000000477 as a double; it is the line
			// height as a multiple of the font size.
			double factor = 1.2f;

			lines = PdfStringTools.SplitText(contentText, fCopy, options);
			// The first baseline sits one line height below the top minus 2: a 50 high form with a
			// 12-point font gives 50 - 2 - 14.4 = 33.6; a negative result is raised to 1.
			y = height - 2 - (fCopy.Size * factor);

			if (y < 0)
			{
				y = 1;
			}

			double yTopStart = y;
			double x0 = margins[0] * 2;
			double x = 0;
			for (int i = 0; i < lines.Count; ++i)
			{
				// The left inset is twice the border width but at least 2, so a 1-point border
				// gives 2 and a 3-point border gives 6.
				x0 = Math.Max(margins[0] * 2, 2);
				// Td is relative; the first line moves to (x0, yTopStart), and later lines move by
				// (x0 - x) = 0 horizontally and one line height down.
				ContentStreamWriter.WriteNumbers(this.appearance.Graphics.ContentStream.InternalStream, new double[] { x0 - x, yTopStart });
				ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, "Td\n");
				byte[] textBuffer = fCopy.EncodeDelimitedString(lines[i].TrimEnd('\r', '\n'));
				this.appearance.Graphics.ContentStream.InternalStream.Write(textBuffer, 0, textBuffer.Length);
				ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, " Tj\n");
				x = x0;
				// After the first line every Td steps down by one line height, for example -14.4
				// for a 12-point font.
				yTopStart = -fCopy.Size * factor;
			}

			ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, "ET\nEMC\n");
			// Finishes the content stream of the appearance.
			this.appearance.Graphics.CompressAndClose();
		}

		private double[] DrawBorder(PdfAnnotationAppearance annotationAppearance, bool flag)
		{
			PdfColor borderColor = this.BorderColor;
			double width = this.BorderWidth;
			double leftMargin = 0;
			double topMargin = 0;
			double rightMargin = 0;
			double bottomMargin = 0;

			if (borderColor != null && width > 0)
			{
				double w = annotationAppearance.Width;
				double h = annotationAppearance.Height;

				// The path is inset by half the line width so the stroke stays inside the form:
				// with w = 100 and width 2 the corners are at 1 and 99.
				PdfContentStreamWriter.MoveTo(annotationAppearance.Graphics.ContentStream.InternalStream, width / 2, width / 2);

				PdfContentStreamWriter.LineTo(annotationAppearance.Graphics.ContentStream.InternalStream, w - width / 2, width / 2);
				PdfContentStreamWriter.LineTo(annotationAppearance.Graphics.ContentStream.InternalStream, w - width / 2, h - width / 2);
				PdfContentStreamWriter.LineTo(annotationAppearance.Graphics.ContentStream.InternalStream, width / 2, h - width / 2);

				PdfContentStreamWriter.ClosePath(annotationAppearance.Graphics.ContentStream.InternalStream);

				PdfContentStreamWriter.SetStrokeColorSpace(annotationAppearance.Graphics.ContentStream.InternalStream, borderColor.ColorSpace.DeviceName);

				// The color components are copied into the shared buffer, and the returned count
				// tells SetStrokeColor how many to use.
				int borderLength = borderColor.GetComponents(this.doubleBuffer, 0);

				PdfContentStreamWriter.SetStrokeColor(annotationAppearance.Graphics.ContentStream.InternalStream, borderColor.ColorSpace, this.doubleBuffer, 0, borderLength);
				PdfContentStreamWriter.SetLineWidth(annotationAppearance.Graphics.ContentStream.InternalStream, width);
				PdfContentStreamWriter.Stroke(annotationAppearance.Graphics.ContentStream.InternalStream);

				// Each margin equals the full border width; with no color or a zero width all
				// margins stay 0 and no border is drawn.
				topMargin = width;
				bottomMargin = width;
				rightMargin = width;
				leftMargin = width;
			}

			return new double[] { leftMargin, topMargin, rightMargin, bottomMargin };
		}

		private void DrawBackground(PdfAnnotationAppearance annotationAppearance, PdfColor color)
		{
			double w = annotationAppearance.Width;
			double h = annotationAppearance.Height;

			// Fills the whole form box; the caller's clip keeps the fill inside the border.
			PdfContentStreamWriter.MoveTo(annotationAppearance.Graphics.ContentStream.InternalStream, 0, 0);

			PdfContentStreamWriter.LineTo(annotationAppearance.Graphics.ContentStream.InternalStream, w, 0);
			PdfContentStreamWriter.LineTo(annotationAppearance.Graphics.ContentStream.InternalStream, w, h);
			PdfContentStreamWriter.LineTo(annotationAppearance.Graphics.ContentStream.InternalStream, 0, h);

			PdfContentStreamWriter.ClosePath(annotationAppearance.Graphics.ContentStream.InternalStream);

			PdfContentStreamWriter.SetFillColorSpace(annotationAppearance.Graphics.ContentStream.InternalStream, color.ColorSpace.DeviceName);

			int bgLength = color.GetComponents(this.doubleBuffer, 0);

			PdfContentStreamWriter.SetFillColor(annotationAppearance.Graphics.ContentStream.InternalStream, color.ColorSpace, this.doubleBuffer, 0, bgLength);
			PdfContentStreamWriter.Fill(annotationAppearance.Graphics.ContentStream.InternalStream);
		}
	}
}
