/*
 * Builds and reads the appearance of a push-button form widget, keeping its settings in the
 * widget's annotation dictionary. Rollover and down appearances go under /AP, while caption, icon
 * and icon layout go under /MK, and a sub-dictionary is removed once its last key is cleared.
 * ParseAppearance fills the cached appearances, icon and icon size from an existing dictionary
 * without rewriting it. Changes to caption, icon, icon size, layout or alignment call
 * GenerateAppearance. GenerateAppearance sizes a new normal appearance from the rotated rectangle
 * and has BuildStream draw the background, border, clip, icon and caption text into it.
 */
using System;
using System.Linq;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Forms
{
	public class PdfPushButtonWidget : PdfFieldWidget
	{
		public PdfPushButtonWidget()
		{
		}

		internal PdfPushButtonWidget(PdfCosDictionary widgetDictionary)
			: base(widgetDictionary)
		{
		}

		/// <summary>
		/// Null when the owning field is not a PdfPushButtonField, because the cast uses as.
		/// </summary>
		internal PdfPushButtonField PushButtonField
		{
			get
			{
				return (Field as PdfPushButtonField);
			}
		}

		PdfAnnotationAppearance rolloverAppearance;

		public PdfAnnotationAppearance RolloverAppearance
		{
			get
			{
				return rolloverAppearance;
			}
			// Assigning the same reference does nothing. A non-null value stores its stream under
			// /AP /R, creating /AP if it is absent. Null removes /R and also drops /AP when that
			// leaves it empty. Unlike caption or icon changes, this setter does not regenerate the
			// normal appearance.
			set
			{
				if (rolloverAppearance != value)
				{
					rolloverAppearance = value;
					if (rolloverAppearance != null)
					{
						PdfCosDictionary apDictionary = AnnotationDictionary[PdfNames.AP] as PdfCosDictionary;
						if (apDictionary == null)
						{
							apDictionary = new PdfCosDictionary();
							AnnotationDictionary[PdfNames.AP] = apDictionary;
						}
						apDictionary[PdfNames.R] = rolloverAppearance.ContentStreamContainer;
					}
					else
					{
						PdfCosDictionary apDictionary = AnnotationDictionary[PdfNames.AP] as PdfCosDictionary;
						if (apDictionary != null)
						{
							apDictionary[PdfNames.R] = null;

							if (apDictionary.Count == 0)
								AnnotationDictionary[PdfNames.AP] = null;
						}
					}
				}
			}
		}

		PdfAnnotationAppearance downAppearance;

		public PdfAnnotationAppearance DownAppearance
		{
			get
			{
				return downAppearance;
			}
			// Works like RolloverAppearance but uses the /D key, and it also leaves the normal
			// appearance untouched.
			set
			{
				if (downAppearance != value)
				{
					downAppearance = value;
					if (downAppearance != null)
					{
						PdfCosDictionary apDictionary = AnnotationDictionary[PdfNames.AP] as PdfCosDictionary;
						if (apDictionary == null)
						{
							apDictionary = new PdfCosDictionary();
							AnnotationDictionary[PdfNames.AP] = apDictionary;
						}
						apDictionary[PdfNames.D] = downAppearance.ContentStreamContainer;
					}
					else
					{
						PdfCosDictionary apDictionary = AnnotationDictionary[PdfNames.AP] as PdfCosDictionary;
						if (apDictionary != null)
						{
							apDictionary[PdfNames.D] = null;

							if (apDictionary.Count == 0)
								AnnotationDictionary[PdfNames.AP] = null;
						}
					}
				}
			}
		}

		public PdfPushButtonHighlightMode HighlightMode
		{
			get
			{
				// Maps the /H name to the enum, falling back to None when the key is missing or
				// holds any other name.
				PdfPushButtonHighlightMode highlightMode = PdfPushButtonHighlightMode.None;

				string PdfName = AnnotationDictionary.GetKeyValueAsString("/H", "");

				switch (PdfName)
				{
					case "/I":
						highlightMode = PdfPushButtonHighlightMode.Invert;
						break;
					case "/O":
						highlightMode = PdfPushButtonHighlightMode.Outline;
						break;
					case "/P":
						highlightMode = PdfPushButtonHighlightMode.Push;
						break;
				}

				return highlightMode;
			}
			set
			{
				// Writes "/" followed by the first letter of the enum member's name, so Invert
				// gives /I, Outline /O and Push /P, which are the names the getter reads back.
				AnnotationDictionary[PdfNames.H] = new PdfCosName("/" + value.ToString().Substring(0, 1));
			}
		}

		public string Caption
		{
			get
			{
				string retval = "";

				PdfCosDictionary mkDictionary = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
				if (mkDictionary != null)
				{
					retval = mkDictionary.GetKeyValueAsString("/CA", "");
				}
				return retval;
			}
			set
			{
				// A null or empty caption removes /CA and drops /MK if that empties it; any other
				// value is stored as a string. The appearance is regenerated either way, even when
				// the caption did not change.
				if (!String.IsNullOrEmpty(value))
				{
					PdfCosDictionary mkDictionary = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
					if (mkDictionary == null)
					{
						mkDictionary = new PdfCosDictionary();
						AnnotationDictionary[PdfNames.MK] = mkDictionary;
					}
					mkDictionary[PdfNames.CA] = new PdfCosString(value);
				}
				else
				{
					PdfCosDictionary mkDictionary = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
					if (mkDictionary != null)
					{
						mkDictionary[PdfNames.CA] = null;

						if (mkDictionary.Count == 0)
							AnnotationDictionary[PdfNames.MK] = null;
					}
				}

				GenerateAppearance();
			}
		}

		PdfFormXObject icon;

		public PdfFormXObject Icon
		{
			get
			{
				return icon;
			}
			set
			{
				// The appearance is regenerated only when the reference changes. A new icon is
				// stored as /MK /I, and null removes that key and drops /MK when it becomes empty.
				if (icon != value)
				{
					icon = value;

					if (icon != null)
					{
						// The size is taken from the icon only when none is set or both sides are
						// zero, so an explicit IconSize survives a new icon. For example, a 24x16
						// icon with no prior size sets IconSize to 24x16.
						if (iconSize == null || (iconSize.Height == 0 && iconSize.Width == 0))
							iconSize = new PdfSize(icon.Width, icon.Height);

						PdfCosDictionary mkDictionary = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
						if (mkDictionary == null)
						{
							mkDictionary = new PdfCosDictionary();
							AnnotationDictionary[PdfNames.MK] = mkDictionary;
						}
						mkDictionary[PdfNames.I] = value.ContentStreamContainer;
					}
					else
					{
						PdfCosDictionary mkDictionary = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
						if (mkDictionary != null)
						{
							mkDictionary[PdfNames.I] = null;

							if (mkDictionary.Count == 0)
							{
								AnnotationDictionary[PdfNames.MK] = null;
							}
						}
					}

					GenerateAppearance();
				}
			}
		}
		
		PdfSize iconSize;
																	
		public PdfSize IconSize
		{
			get
			{
				return iconSize;
			}
			set
			{
				// Regenerates only when the new size differs from the current one under PdfSize's
				// != operator.
				if (iconSize != value)
				{
					iconSize = value;
					GenerateAppearance();
				}
			}
		}
		
		public PdfPushButtonIconLayout IconLayout
		{
			get
			{
				// Without /MK the result is NoIcon. With /MK but no /TP, the result is the enum
				// member whose value is 0.
				PdfPushButtonIconLayout retval = PdfPushButtonIconLayout.NoIcon;
				PdfCosDictionary mkDictionary = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
				if (mkDictionary != null)
				{
					retval = (PdfPushButtonIconLayout)mkDictionary.GetKeyValueAsInteger("/TP", 0);
				}
				return retval;
			}
			set
			{
				// Compares against the stored layout, so setting the current value writes nothing
				// and skips regeneration. Otherwise /TP is written, and /MK is created if needed.
				if (IconLayout != value)
				{
					PdfCosDictionary mkDictionary = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
					if (mkDictionary == null)
					{
						mkDictionary = new PdfCosDictionary();
						AnnotationDictionary[PdfNames.MK] = mkDictionary;
					}
					mkDictionary[PdfNames.TP] = new PdfCosNumber((int)value);
					GenerateAppearance();
				}
			}
		}

		public PdfStringHorizontalAlign Align
		{
			get
			{
				// /Q holds the alignment as an integer, and a missing key reads as 1.
				return (PdfStringHorizontalAlign)AnnotationDictionary.GetKeyValueAsInteger("/Q", 1);
			}
			set
			{
				if (value != Align)
				{
					AnnotationDictionary[PdfNames.Q] = new PdfCosNumber((int)value);
					GenerateAppearance();
				}
			}
		}

		internal override void ParseAppearance()
		{
			base.ParseAppearance ();

			// After the base parse, the normal, rollover and down streams are wrapped directly
			// into the backing fields. Because the setters are bypassed, the dictionary is not
			// rewritten and no appearance is generated.
			PdfCosDictionary apDictionary = AnnotationDictionary[PdfNames.AP] as PdfCosDictionary;

			if (apDictionary != null)
			{
				PdfCosStream normalStream = apDictionary[PdfNames.N] as PdfCosStream;
				if (normalStream != null)
				{
					appearance = new PdfAnnotationAppearance(normalStream);
				}
				PdfCosStream rolloverStream = apDictionary[PdfNames.R] as PdfCosStream;
				if (rolloverStream != null)
				{
					rolloverAppearance = new PdfAnnotationAppearance(rolloverStream);
				}
				PdfCosStream downStream = apDictionary[PdfNames.D] as PdfCosStream;

				if (downStream != null)
				{
					downAppearance = new PdfAnnotationAppearance(downStream);
				}
			}

			PdfCosDictionary mkDictionary = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;

			if (mkDictionary != null)
			{
				PdfCosStream icon = mkDictionary[PdfNames.I] as PdfCosStream;
				if (icon != null)
				{
					this.icon = new PdfFormXObject(icon);
					// The icon size is reset to the icon's own width and height, replacing any
					// size set earlier.
					iconSize = new PdfSize(this.icon.Width, this.icon.Height);
				}
			}
		}

		internal override void GenerateAppearance()
		{
			// No redraw happens while the rectangle's IsEmpty flag is set.
			if (Rectangle.IsEmpty)
				return;

			var standardRectangle = Rectangle;

			int effRotation = Rotation;
			
			double width = standardRectangle.Width;
			double height = standardRectangle.Height;

			// A rotation of plus or minus 90 or 270 swaps width and height, so the appearance is
			// laid out in the unrotated frame. For example, a 100x20 rectangle at 90 degrees gives
			// a 20x100 appearance. Any other rotation value keeps the rectangle's size.
			switch (effRotation)
			{
				case 90:
				case 270:
				case -90:
				case -270:
					{
						double tmpW = width;
						width = height;
						height = tmpW;
					}
					break;
			}

			// Each call replaces the normal appearance with a fresh one, so nothing drawn earlier
			// carries over.
			NormalAppearance = new PdfAnnotationAppearance(width, height);
			NormalAppearance.Graphics.Reset();

			// The matrix is stored as the stream's /Matrix before drawing. Only the /N state is
			// built here; the rollover and down streams are left as they are.
			PdfCosArray matrix = GetAppearanceMatrix();

			appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

			BuildStream(appearance, "/N");
		}

		/// <summary>
		/// Draws in a fixed order: background, border, then a clip to the area inside the border.
		/// Then, only when both a font and a caption exist, it adds the resources, icon and text
		/// and compresses the stream.
		/// </summary>
		void BuildStream(PdfAnnotationAppearance appearance, string appearanceState)
		{
			double width = appearance.Width;
			double height = appearance.Height;

			DrawBackground(appearance);

			// The four returned insets are used as left, bottom, right and top. The /D state asks
			// DrawBorder for the pressed look.
			double[] binding = DrawBorder(appearance, appearanceState == "/D");

			// With insets of 2 on every side, a 100x20 appearance clips to the 96x16 rectangle at
			// (2,2).
			PdfContentStreamWriter.RotatedRectangle(appearance.Graphics.ContentStream.InternalStream, binding[0], binding[1], width - binding[0] - binding[2], height - binding[1] - binding[3], 0);
			PdfContentStreamWriter.SetClipNonZero(appearance.Graphics.ContentStream.InternalStream);

			string text = Caption;

			// Without a font or a caption, drawing stops after the clip, so neither the icon nor
			// any text is drawn.
			if (Font == null || String.IsNullOrEmpty(text))
				return;

			// The appearance font takes priority when it is set, and its subset is updated with
			// the caption text.
			PdfFont font = appearanceFont != null ? appearanceFont : Font;

			font.UpdateTextSubset(text);

			PdfCosDictionary resourceDictionary = appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resourceDictionary == null)
			{
				resourceDictionary = new PdfCosDictionary();
				appearance.ContentStreamContainer[PdfNames.Resources] = resourceDictionary;
			}
			
			PdfCosDictionary fontDictionary = resourceDictionary[PdfNames.Font] as PdfCosDictionary;

			if (fontDictionary == null)
			{
				fontDictionary = new PdfCosDictionary();
				resourceDictionary[PdfNames.Font] = fontDictionary;
			}

			// The font is keyed by its base name without the subset tag. /ProcSet is replaced with
			// a fresh array on each build.
			fontDictionary[font.BaseFontWithoutSubsetTag] = font.FontDictionary;

			PdfCosArray procSetArray = new PdfCosArray();
			procSetArray.Add(PdfNames.PDF);
			procSetArray.Add(PdfNames.Text);
			procSetArray.Add(PdfNames.ImageC);
			procSetArray.Add(PdfNames.ImageB);
			procSetArray.Add(PdfNames.ImageI);

			resourceDictionary[PdfNames.ProcSet] = procSetArray;

			ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, "BT\n");
			string fontOperator = BuildDefaultAppearance(font, TextColor);

			// A size of 0 is changed to 10 on the font object itself and the operator is rebuilt,
			// so the new size stays on that font afterwards.
			if (font.Size == 0d)
			{
				font.Size = 10;
				fontOperator = BuildDefaultAppearance(font, TextColor);
			}
			
			ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, fontOperator + "\n");

			// Centres the text on the ascent and clamps the result to 1 when the ascent exceeds
			// the height. For example, height 20 with ascent 8 gives 6, and height 6 with ascent 8
			// gives 1. The metrics come from Font, not from the chosen appearance font.
			double textLocationY = ((height - Font.ScaledAscent) / 2);

			if (textLocationY < 0)
			{
				textLocationY = 1;
			}

			// This centred value is kept only for alignments the switch does not list. Left and
			// Justified use twice the left inset with a floor of 2 (inset 1 gives 2, inset 3 gives
			// 6). Center centres on the full width, and Right leaves the right inset plus 2 after
			// the text.
			double textLocationX = (width - (binding[0] + 2) - (binding[1] + 2) - Font.GetTextWidth(text)) / 2;

			switch (Align)
			{
				case PdfStringHorizontalAlign.Left:
				case PdfStringHorizontalAlign.Justified:
					textLocationX = Math.Max(binding[0] * 2, 2);
					break;
				case PdfStringHorizontalAlign.Center:
					textLocationX = (width - Font.GetTextWidth(text)) / 2;
					break;
				case PdfStringHorizontalAlign.Right:
					textLocationX = (width - (binding[2] + 2) - Font.GetTextWidth(text));
					break;
			}

			// The appearance is drawn with y upwards, so each icon is drawn flipped to stand upright.
			if (icon != null && iconSize.Width > 0 && iconSize.Height > 0)
			{
				switch (IconLayout)
				{
					case PdfPushButtonIconLayout.IconBottom:
						{
							// Icon and ascent are centred together as one column. For example,
							// height 40, ascent 8 and icon height 20 give icon y 6 and text y 27.
							double iconY = (height - Font.ScaledAscent - iconSize.Height) / 2;

							appearance.Graphics.DrawFormXObject(icon, (appearance.Width - iconSize.Width) / 2, iconY, iconSize.Width, iconSize.Height, PdfFlipDirection.VerticalFlip);

							// The text baseline sits one unit above the icon's top edge.
							textLocationY = iconY + iconSize.Height + 1;
						}
						break;
					case PdfPushButtonIconLayout.IconTop:
						{
							// The same column with the icon on top: height 40, ascent 8 and icon
							// 20 give icon y 15 and text baseline 7.
							double iconY = (height - Font.ScaledAscent - iconSize.Height) / 2 + Font.ScaledAscent + 1;

							appearance.Graphics.DrawFormXObject(icon, (appearance.Width - iconSize.Width) / 2, iconY, iconSize.Width, iconSize.Height, PdfFlipDirection.VerticalFlip);

							textLocationY = iconY - Font.ScaledAscent;
						}
						break;
					case PdfPushButtonIconLayout.IconLeft:
						{
							// The icon is centred vertically. For Left, the icon takes the text's
							// x and the text moves right by the icon width plus 1. For Center, the
							// icon starts half its width before the text, which moves right by
							// half the width plus 1. For Right, the icon ends one unit before the
							// text, which stays in place.
							double iconY = (height - iconSize.Height) / 2;

							switch (Align)
							{
								case PdfStringHorizontalAlign.Left:
								case PdfStringHorizontalAlign.Justified:
									appearance.Graphics.DrawFormXObject(icon, textLocationX, iconY, iconSize.Width, iconSize.Height, PdfFlipDirection.VerticalFlip);
									textLocationX += iconSize.Width + 1;
									break;
								case PdfStringHorizontalAlign.Center:
									appearance.Graphics.DrawFormXObject(icon, (textLocationX - iconSize.Width / 2), iconY, iconSize.Width, iconSize.Height, PdfFlipDirection.VerticalFlip);
									textLocationX += iconSize.Width / 2 + 1;
									break;
								case PdfStringHorizontalAlign.Right:
									appearance.Graphics.DrawFormXObject(icon, (textLocationX - iconSize.Width - 1), iconY, iconSize.Width, iconSize.Height, PdfFlipDirection.VerticalFlip);
									break;
							}
						}
						break;
					case PdfPushButtonIconLayout.IconRight:
						{
							// The icon is centred vertically and drawn one unit past the end of
							// the text. Center and Right first shift the text left by half or all
							// of the icon width to make room.
							double iconY = (height - iconSize.Height) / 2;
							switch (Align)
							{
								case PdfStringHorizontalAlign.Left:
								case PdfStringHorizontalAlign.Justified:
									appearance.Graphics.DrawFormXObject(icon, textLocationX + Font.GetTextWidth(text) + 1, iconY, iconSize.Width, iconSize.Height, PdfFlipDirection.VerticalFlip);
									break;
								case PdfStringHorizontalAlign.Center:
									textLocationX -= iconSize.Width / 2;
									appearance.Graphics.DrawFormXObject(icon, textLocationX + Font.GetTextWidth(text) + 1, iconY, iconSize.Width, iconSize.Height, PdfFlipDirection.VerticalFlip);
									break;
								case PdfStringHorizontalAlign.Right:
									textLocationX -= iconSize.Width;
									appearance.Graphics.DrawFormXObject(icon, textLocationX + Font.GetTextWidth(text) + 1, iconY, iconSize.Width, iconSize.Height, PdfFlipDirection.VerticalFlip);
									break;
							}
						}
						break;
					case PdfPushButtonIconLayout.IconOnly:
					case PdfPushButtonIconLayout.IconOverlay:
						// Both layouts centre the icon in the appearance; only IconOnly also
						// suppresses the caption below.
						appearance.Graphics.DrawFormXObject(icon, (appearance.Width - iconSize.Width) / 2, (appearance.Height - iconSize.Height) / 2, iconSize.Width, iconSize.Height, PdfFlipDirection.VerticalFlip);
						break;
				}
			}

			if (IconLayout != PdfPushButtonIconLayout.IconOnly)
			{
				// The caption is positioned with Td at the computed point, written as a
				// font-encoded delimited string with Tj, and the text block is closed with ET.
				ContentStreamWriter.WriteNumbers(appearance.Graphics.ContentStream.InternalStream, new double[] { textLocationX, textLocationY });
                ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, "Td\n");

				byte[] buffer = font.EncodeDelimitedString(text);

				appearance.Graphics.ContentStream.InternalStream.Write(buffer, 0, buffer.Length);

                ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, " Tj\n");
                ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, "ET\n");
			}

			appearance.Graphics.CompressAndClose();
		}
	}
}
