/*
 * Generates the normal appearance of a text-box form field widget. It sizes a box from the widget
 * rectangle, paints the background and border, and clips drawing to the area inside the border. It
 * then writes a marked-content text object using the widget's font. The font may be swapped for a
 * duplicate when the text cannot be encoded in a single byte per character. A zero font size is
 * auto-fitted and restored afterwards. Text is placed either as aligned lines, with wrapping when
 * the field is multiline, or as one character centred in each comb cell. The Align property reads
 * the Q value, inherited through parent dictionaries, and re-runs the generation when it changes.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Pcl;

//<exclude>
namespace Mivoza.Pdf.Forms
//</exclude>
{
	public class PdfTextBoxWidget : PdfFieldWidget
	{
		public PdfTextBoxWidget() : base()
		{

		}

		/// <param name="widgetDictionary">Widget dictionary.</param>
		internal PdfTextBoxWidget(PdfCosDictionary widgetDictionary) : base(widgetDictionary)
		{
		}

		/// <summary>
		/// Represents the underlying text box field object.
		/// </summary>
		internal PdfTextBoxField TextBoxField
		{
			get
			{
				return this.Field as PdfTextBoxField;
			}
		}

		/// <summary>
		/// The widget's own Q is read first, then each ancestor reached through /Parent until one
		/// has Q. If no dictionary in the chain has Q, the value 0 is used.
		/// </summary>
		public PdfStringHorizontalAlign Align
		{
			get
			{
				PdfCosDictionary textNode = this.AnnotationDictionary[PdfNames.Parent] as PdfCosDictionary;
				int alignment = this.AnnotationDictionary.GetKeyValueAsInteger(PdfNames.Q, -1);

				while (alignment == -1 && textNode != null)
				{
					alignment = textNode.GetKeyValueAsInteger(PdfNames.Q, -1);
					textNode = textNode[PdfNames.Parent] as PdfCosDictionary;
				}

				if (alignment == -1)
				{
					alignment = 0;
				}

				return (PdfStringHorizontalAlign)alignment;
			}

			set
			{
                // The comparison is against the effective value, which may be inherited. So
                // setting the value a parent already supplies writes no Q to the widget and skips
                // regeneration.
                if (value != this.Align)
                {
                    this.AnnotationDictionary[PdfNames.Q] = new PdfCosNumber((int)value);
                    this.GenerateAppearance();
                }
			}
		}

        /// <summary>
        /// Recreates the content of the annotation widget.
        /// </summary>
		internal override void GenerateAppearance()
        {
			// When the rectangle is empty, nothing is generated and any existing NormalAppearance
			// is left as it was.
			if (this.Rectangle.IsEmpty)
			{
				return;
			}

			PdfStandardRectangle rectangle = this.Rectangle;
			int rotation = this.Rotation;

            double width = rectangle.Width;
            double height = rectangle.Height;

            // A quarter-turn swaps the box dimensions, so a 100 wide by 20 high rectangle at
            // rotation 90 yields a 20 by 100 box. Rotation 180 and any other value keep the
            // rectangle's width and height.
            switch (rotation)
            {
                case 90:
                case 270:
                case -90:
                case -270:

                    double temp = width;
                    width = height;
                    height = temp;

                    break;
            }

            // A new appearance is created on every call, so content from an earlier generation is
            // discarded rather than appended to.
            this.NormalAppearance = new PdfAnnotationAppearance(width, height);
			this.NormalAppearance.Graphics.Reset();

			PdfCosArray matrix = GetAppearanceMatrix();

            appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

            this.DrawBackground(appearance);

            // The border insets are used as left, bottom, right and top. The clip rectangle starts
            // at (borders[0], borders[1]) and is narrowed by the two horizontal and the two
            // vertical insets.
            double[] borders = this.DrawBorder(appearance, false);

            PdfContentStreamWriter.RotatedRectangle(appearance.Graphics.ContentStream.InternalStream, borders[0], borders[1], width - borders[0] - borders[2], height - borders[1] - borders[3], 0.0);
            PdfContentStreamWriter.SetClipNonZero(appearance.Graphics.ContentStream.InternalStream);
			
			double cellWidth = 0.0;

			// Comb cells split the full width evenly, for example 100 / 5 = 20 per cell. Separator
			// lines at 20, 40, 60 and 80 are drawn only when the field dictionary has /XFld and
			// the left inset is positive.
			if (this.TextBoxField.Comb && this.TextBoxField.MaxLength > 0)
			{
				cellWidth = width / this.TextBoxField.MaxLength;

				if ( this.TextBoxField.FieldDictionary["/XFld"] != null && borders[0] > 0.0)
				{
					PdfPen pen = new PdfPen(this.BorderColor, 1.0);

					for (int j = 1; j < this.TextBoxField.MaxLength; j++)
					{
						appearance.Graphics.DrawLine(pen, j * cellWidth, 0, j * cellWidth, height);
					}
				}
			}
				
			// Without a font, the appearance holds only the background, border and comb
			// separators.
			if (this.Font == null)
			{
				return;
			}
				
			PdfCosDictionary defaultResources = this.AnnotationDictionary[PdfNames.DR] as PdfCosDictionary;

			if (defaultResources == null)
			{
				defaultResources = new PdfCosDictionary();
				this.AnnotationDictionary[PdfNames.DR] = defaultResources;
			}
				
			// A fresh Font dictionary replaces any existing one, so DR lists only this font, keyed
			// by its base name without a subset tag. DA is rebuilt from the same font and the text
			// colour.
			PdfCosDictionary defaultFonts = new PdfCosDictionary();
			defaultResources[PdfNames.Font] = defaultFonts;
			defaultFonts[this.Font.BaseFontWithoutSubsetTag] = this.Font.FontDictionary;
            string defaultAppearance = this.BuildDefaultAppearance(this.Font, this.TextColor);
            this.AnnotationDictionary[PdfNames.DA] = new PdfCosString(defaultAppearance);
                
			string _text = this.TextBoxField.Text ?? "";
				
            // An explicit appearanceFont takes precedence and only has its subset updated with the
            // text. Otherwise the widget Font is used as it is, unless it is TrueType and needs a
            // duplicate.
            PdfFont font = this.appearanceFont;

            if (font == null)
            {
                font = this.Font;
					
				if (font is PdfTrueTypeFont)
				{
						bool flag = false;
						
						// Any character above 255 cannot be encoded with a single-byte font, so
						// that case switches to the font returned by Duplicate.
						for (int i = 0; i < _text.Length; i++)
						{
							if (_text[i] > 255)
							{
								flag = true;
								break;
							}
						}
						
						// The duplicate is also used when the font's single-byte encoding reports
						// it cannot encode the text, even if every character is at most 255. The
						// duplicate's subset is then filled with this text.
						if (flag || !((PdfTrueTypeFont)font).FontEncoding.CanEncode(_text))
						{
							font = ((PdfTrueTypeFont)font).Duplicate();
							font.UpdateTextSubset(_text);
						}
				}
            }
			else
            {
                font.UpdateTextSubset(_text);
            }

            PdfCosDictionary resources = appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (resources == null)
            {
                resources = new PdfCosDictionary();
                appearance.ContentStreamContainer[PdfNames.Resources] = resources;
            }

            PdfCosDictionary fontResources = resources[PdfNames.Font] as PdfCosDictionary;
				
			if (fontResources == null)
			{
				fontResources = new PdfCosDictionary();
				resources[PdfNames.Font] = fontResources;
			}
				
			// The appearance resources name the font actually used for drawing, which may be the
			// duplicate rather than the font registered in DR.
			fontResources[font.BaseFontWithoutSubsetTag] = font.FontDictionary;
            PdfCosArray procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);
            procSet.Add(PdfNames.Text);
            procSet.Add(PdfNames.ImageC);
            procSet.Add(PdfNames.ImageB);
            procSet.Add(PdfNames.ImageI);

            resources[PdfNames.ProcSet] = procSet;
				
			// The "/Tx BMC" marked content and the text object it opens stay open until the
			// "ET\nEMC" written at the end.
			ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, "/Tx BMC\nBT\n");

			string textAppearance = this.BuildDefaultAppearance(font, this.TextColor);

            // A font size of 0 means auto size, and the layout starts at 10. Multiline or empty
            // text keeps 10. Single-line text is scaled to fill the width minus 4 points.
            bool autoSize = this.Font.Size == 0;

			if (autoSize)
			{
				font.Size = 10;
				
				if (!this.TextBoxField.Multiline && _text != "")
				{
					// For example, a text width of 50 at size 10 in a 104 wide box gives a scale
					// of (104 - 4) / 50 = 2, so the size becomes 20. Any result below 4 is raised
					// to 4.
					double textWidth = font.GetTextWidth(_text);
					double scale = (width - 4) / textWidth;
					font.Size = font.Size * scale;

					if (font.Size < 4)
					{
						font.Size = 4;
					}

					// The glyph height is the bounding box span in 1000-unit glyph space times the
					// size. If it reaches the box height, the size is cut so the glyphs fill 80%
					// of that height.
					double fontHeight = (font.Metrics.BoundingBox.URY - font.Metrics.BoundingBox.LLY) * font.Size / 1000;

					if (fontHeight >= height)
					{
						font.Size = font.Size * (0.8 * height) / fontHeight;
					}
				}

				textAppearance = this.BuildDefaultAppearance(font, this.TextColor);
			}

			ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, textAppearance);
			ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, "\n");
			// XFA presence only changes where the first multiline baseline goes.
			bool hasXfa = this.Field.Form != null ? this.Field.Form.CosDictionary[PdfNames.XFA] != null : false;
			List<string> lines = null;
			double startY = 0.0;
			// The line advance is this factor times the font size, for example 12 points at size
			// 10.
			double lineSpacing = 1.20000004768372;
				
			if (this.TextBoxField.Multiline)
			{
				PdfStringLayoutOptions layoutOptions = new PdfStringLayoutOptions();
				layoutOptions.Width = width - 4;
				layoutOptions.SplitLongWords = true;
				lines = PdfStringTools.SplitText(_text, font, layoutOptions);

				if (!hasXfa)
				{
					// Without XFA the first baseline sits one line advance below a 2 point top
					// margin; with XFA it uses ScaledAscent below a 1 point margin.
					startY = height  - 2 - font.Size * lineSpacing;
				}
				else
				{
					startY = height - 1 - font.ScaledAscent;
				}
			}
			else
			{
				lines = new List<string>();
				lines.Add(_text);
				// A single line is centred vertically using the ascent. For example, height 20
				// with ascent 8 gives a baseline at 6.
				startY = (height - font.ScaledAscent) / 2;
			}

			// A negative start, for text taller than the box, is replaced by 1 so the baseline
			// stays inside.
			if (startY < 0)
			{
				startY = 1;
			}

			double offsetY = startY;
			double x = borders[0] * 2;
			double previousX = 0;

			// Td moves are relative. The x operand is the difference from the previous line's x.
			// The y operand is startY for the first line and then -size × 1.2, one line down, for
			// each following line. Justified is placed like Left, Center ignores the borders, and
			// Right keeps the right inset plus 2 points clear.
			if (!this.TextBoxField.Comb || this.TextBoxField.MaxLength <= 0)
			{
				for (int i = 0; i < lines.Count; i++)
				{
					switch (this.Align)
					{
						case PdfStringHorizontalAlign.Left:
						case PdfStringHorizontalAlign.Justified:
							x = Math.Max(borders[0] * 2, 2);
							break;
						case PdfStringHorizontalAlign.Center:
							x = (width - font.GetTextWidth(lines[i])) / 2;
							break;
						case PdfStringHorizontalAlign.Right:
							x = width - (borders[2] + 2) - font.GetTextWidth(lines[i]);
							break;
					}

					ContentStreamWriter.WriteNumbers(appearance.Graphics.ContentStream.InternalStream, new double[] { x - previousX, offsetY });
					ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, "Td\n");

					// Trailing carriage returns and line feeds are removed from each line before
					// it is encoded and shown.
					byte[] lineBytes = font.EncodeDelimitedString(lines[i].TrimEnd('\r', '\n'));
					this.appearance.Graphics.ContentStream.InternalStream.Write(lineBytes, 0, lineBytes.Length);
					ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, " Tj\n");

					previousX = x;
					offsetY = -font.Size * lineSpacing;
				}
			}
			else
			{
				// Only Right shifts the comb start. Left, Center and Justified all begin at cell
				// 0.
				int firstCell = 0;
				
                switch (this.Align)
				{
					case PdfStringHorizontalAlign.Left:
						firstCell = 0;
						break;
					case PdfStringHorizontalAlign.Right:
						// Right alignment fills the last cells, so with MaxLength 5 and the text
						// "ab" the characters land in cells 3 and 4.
						firstCell = this.TextBoxField.MaxLength - _text.Length;
						break;
				}

				double previousCharX = 0;

				for (int i = 0; i < _text.Length; i++)
				{
					string _b = this.TextBoxField.Text.Substring(i, 1);
					double charWidth = font.GetTextWidth(_b);
					// Each character is centred in its cell. For example, with cellWidth 20, a
					// character width of 6 and cell 3, charX = 60 + 7 = 67. Td receives 67 minus
					// the previous charX, and startY only on the first move, because later moves
					// stay on the same baseline.
					double charX = (firstCell + i) * cellWidth + (cellWidth - charWidth) / 2;
					double offsetX =  charX - previousCharX;
					ContentStreamWriter.WriteNumbers(this.appearance.Graphics.ContentStream.InternalStream, new double[] { offsetX, offsetY });
					ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, "Td\n");
					byte[] charBytes = font.EncodeDelimitedString(_text.Substring(i, 1));
					this.appearance.Graphics.ContentStream.InternalStream.Write(charBytes, 0, charBytes.Length);
					ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, " Tj\n");

					previousCharX = charX;
					offsetY = 0;
				}
			}

			// Auto sizing changed the size on the font object itself. The zero size is restored
			// only when that object is the widget Font. A duplicate or appearanceFont keeps the
			// computed size.
			if (autoSize && font == this.Font)
			{
				this.Font.Size = 0;
			}

			ContentStreamWriter.WriteString(this.appearance.Graphics.ContentStream.InternalStream, "ET\nEMC\n");
			// The content stream is finished here, after the text object and marked content are
			// closed.
			this.appearance.Graphics.CompressAndClose();
        }
	}
}
