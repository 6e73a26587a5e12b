#if WindowsCE || WindowsMobile || COMPACTFRAMEWORK
extern alias mscore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Resources;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;
#endif
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents PDF font of TrueType type.
	/// </summary>
	public class PdfTrueTypeFont : PdfFont
	{
		private TrueTypeFontProgram _fontFile = null;
		private ushort[] _widths;
		private string _name = null;
		private bool EmbeddedFont = false;
		protected bool enableTextCopy;
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfTrueTypeFont"/> class.
		/// </summary>
		/// <param name="dictionary">Font dictionary.</param>
		/// <param name="header">Reads font data from PDF file if font descriptor is present.</param>
		internal PdfTrueTypeFont(PdfCosDictionary dictionary, bool header)
		{

			FontDictionary = dictionary;

			var descriptorDictionary = FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
			if (descriptorDictionary != null)
			{
				var fontFile = descriptorDictionary[PdfNames.FontFile2] as PdfCosStream;
				if (fontFile != null && header)
				{
					_fontFile = new TrueTypeFontFile(fontFile.DecodedStream);
					_name = _fontFile.FontName;
				}
				else
				{
					_name = dictionary.GetKeyValueAsString("/BaseFont", "/").Substring(1);
					int plusIndex;
					plusIndex = _name.IndexOf("+");
					if (plusIndex != -1)
					{
						_name = _name.Substring(plusIndex + 1);
					}
				}
			}

			var encodingName = dictionary[PdfNames.Encoding] as PdfCosName;

			if (encodingName == null)
			{
				var encodingDictionary = dictionary[PdfNames.Encoding] as PdfCosDictionary;
				if (encodingDictionary != null)
				{
					encodingName = encodingDictionary[PdfNames.BaseEncoding] as PdfCosName;
				}
			}

			var encodingValue = encodingName != null ? encodingName.Value : "";

			encoding = PdfEncoding.FromName(encodingValue);

			enableTextCopy = true;

			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfTrueTypeFont"/> class.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="size">The font size in pt.</param>
		/// <param name="embed">if set to <c>true</c> [embed].</param>
		internal PdfTrueTypeFont(Stream stream, double size, bool embed) : this(stream, size, embed, false) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfTrueTypeFont"/> class.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="size">The font size in pt.</param>
		/// <param name="embed">if set to <c>true</c> [embed].</param>
		/// <param name="deviceName">if set to <c>true</c> [device name].</param>
		internal PdfTrueTypeFont(Stream stream, double size, bool embed, bool deviceName)
		{
			Size = size;
			_fontFile = new TrueTypeFontFile(stream);
			Create(embed, deviceName);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfTrueTypeFont"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		internal PdfTrueTypeFont(PdfTrueTypeFont font)
		{
			Size = font.Size;
			_fontFile = font.FontFile;
			FontDictionary = font.FontDictionary;
			fontMetrics = font.fontMetrics;
			encoding = font.FontEncoding;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfTrueTypeFont"/> class.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="index">The index.</param>
		/// <param name="size">The font size in pt.</param>
		/// <param name="embed">if set to <c>true</c> [embed].</param>
		/// <param name="deviceName">if set to <c>true</c> [device name].</param>
		internal PdfTrueTypeFont(Stream stream, int index, double size, bool embed, bool deviceName)
		{
			Size = size;
			_fontFile = new TrueTypeFontFile(stream);
			(_fontFile as TrueTypeFontFile).FontIndex = index;
			Create(embed, deviceName);
		}

		/// <summary>
		/// Gets or sets the font file.
		/// </summary>
		/// <value>The font file.</value>
		internal TrueTypeFontProgram FontFile
		{
			get { return _fontFile; }
			set { _fontFile = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the font is subset.
		/// Once cleared, the value cannot be set again.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if the font is subset; otherwise, <c>false</c>.
		/// </value>
		internal bool IsSubset
		{
			get { return EmbeddedFont; }
			set
			{
				if (EmbeddedFont)
				{
					EmbeddedFont = value;
					_fontFile.Subset = EmbeddedFont;

					if (!EmbeddedFont)
					{
						string baseFont = FontDictionary.GetKeyValueAsString("/BaseFont", "");

						int plusIndex = baseFont.IndexOf("+");
						if (plusIndex >= 0)
						{
							baseFont = "/" + baseFont.Substring(plusIndex + 1);
						}

						FontDictionary[PdfNames.BaseFont] = new PdfCosName(baseFont);
						FontDictionary[PdfNames.Name] = new PdfCosName(baseFont);
					}
				}
			}
		}

		/// <summary>
		/// Gets the font ascent at the current font size.
		/// </summary>
		/// <value>The scaled ascent.</value>
		internal override double ScaledAscent
		{
			get
			{
				double ascent = 750d;

				PdfCosDictionary descriptor = null;
				if (IsSimpleFont)
				{
					descriptor = FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
				}
				else
				{
					PdfCosArray descendantFonts = FontDictionary[PdfNames.DescendantFonts] as PdfCosArray;
					PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
					descriptor = descendantFont[PdfNames.FontDescriptor] as PdfCosDictionary;
				}

				ascent = descriptor.GetKeyValueAsNumber("/Ascent", -1d);

				if (ascent < 0)
				{
					ascent = descriptor.GetKeyValueAsNumber("/CapHeight", -1d);
					if (ascent < 0)
					{
						ascent = 750d;
					}
				}

				return Size * ascent / 1000d;
			}
		}

		/// <summary>
		/// Gets the adjusted font size.
		/// </summary>
		/// <value>The adjusted font size.</value>
		internal override double AdjustedSize
		{
			get
			{
				double size = Size;

				double ascent = fontMetrics.Ascent + Math.Abs(fontMetrics.Descent);

				if (ascent > 1000d)
				{
					size = ascent / 1000d * Size;
				}

				return size;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the font is a simple TrueType font.
		/// </summary>
		internal override bool IsSimpleFont
		{
			get { return FontDictionary.GetKeyValueAsString("/Subtype", "") == "/TrueType"; }
		}

		/// <summary>
		/// Gets the Name of the font.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Initializes the specified embed.
		/// </summary>
		/// <param name="embed">if set to <c>true</c> [embed].</param>
		/// <param name="deviceName">if set to <c>true</c> [device name].</param>
		private void Create(bool embed, bool deviceName)
		{
			EmbeddedFont = true;
			enableTextCopy = true;
			encoding = WinAnsiEncoding.Instance;

			_fontFile.Load();
			_name = _fontFile.FontName;

			FontDictionary = _fontFile.CreateFontDictionary(embed, deviceName);

			Initialize();
		}

		/// <summary>
		/// Initializes the private members from font object data.
		/// </summary>
		private void Initialize()
		{
			ParseWidths();

			PdfCosDictionary descriptorDictionary = FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;

			if (descriptorDictionary == null)
			{
				PdfCosArray descendantFonts = FontDictionary[PdfNames.DescendantFonts] as PdfCosArray;
				if (descendantFonts != null)
				{
					PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
					if (descendantFont != null)
					{
						descriptorDictionary = descendantFont[PdfNames.FontDescriptor] as PdfCosDictionary;
					}
				}
			}

			if (descriptorDictionary != null)
			{
				string fontName = PdfUtils.UnescapeName(descriptorDictionary.GetKeyValueAsString("/FontName", "/").Substring(1));

				//fix problem with subsetted fonts that have no bbox declared.
				PdfCosArray bbox = descriptorDictionary[PdfNames.FontBBox] as PdfCosArray;
				if (bbox == null)
				{
					bbox = new PdfCosArray(new double[] { 0, 0, 0, 0 });
				}

				double ascent = descriptorDictionary.GetKeyValueAsNumber("/Ascent", 0d);
				double descent = descriptorDictionary.GetKeyValueAsNumber("/Descent", 0d);
				double leading = descriptorDictionary.GetKeyValueAsNumber("/Leading", 0d);
				double capHeight = descriptorDictionary.GetKeyValueAsNumber("/CapHeight", 0d);
				double xHeight = descriptorDictionary.GetKeyValueAsNumber("/XHeight", 0d);
				double stemV = descriptorDictionary.GetKeyValueAsNumber("/StemV", 0d);
				double stemH = descriptorDictionary.GetKeyValueAsNumber("/StemH", 0d);
				double avgWidth = descriptorDictionary.GetKeyValueAsNumber("/AvgWidth", 0d);
				double maxWidth = descriptorDictionary.GetKeyValueAsNumber("/MaxWidth", 0d);

				fontMetrics = new PdfFontMetrics(
					fontName,
					ascent,
					descent,
					leading,
					capHeight,
					xHeight,
					stemV,
					stemH,
					avgWidth,
					maxWidth,
					bbox.ToDoubleArray());
			}
		}

		/// <summary>
		/// Parses the widths.
		/// </summary>
		private void ParseWidths()
		{
			List<ushort> widths = new List<ushort>();

			PdfCosArray w = null;
			PdfCosNumber dw = null;

			PdfCosArray wDictionary = FontDictionary[PdfNames.Widths] as PdfCosArray;

			if (wDictionary == null)
			{
				PdfCosArray descendantFonts = FontDictionary[PdfNames.DescendantFonts] as PdfCosArray;
				if (descendantFonts != null)
				{
					PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
					if (descendantFont != null)
					{
						w = descendantFont[PdfNames.W] as PdfCosArray;
						dw = descendantFont[PdfNames.DW] as PdfCosNumber;
					}
				}
			}

			if (wDictionary != null)
			{
				int firstChar = FontDictionary.GetKeyValueAsInteger("/FirstChar", 0);

				for (int i = 0; i < wDictionary.Length; i++)
				{
					double width = wDictionary.GetElementAsNumber(i);

					widths.Add((ushort)firstChar); //range start-end, width
					widths.Add((ushort)firstChar);
					widths.Add((ushort)width);

					firstChar++;
				}
			}
			else if (w != null)
			{
				for (int i = 0; i < w.Length; i++)
				{
					ushort cFirst = (ushort)w.GetElementAsNumber(i);

					PdfCosObject nextElement = w[i + 1];
					PdfCosArray warray = nextElement as PdfCosArray;

					if (warray != null)
					{
						for (ushort j = 0; j < warray.Length; j++)
						{
							ushort wWidth = (ushort)warray.GetElementAsNumber(j);

							widths.Add((ushort)(cFirst + j)); //range start-end, width
							widths.Add((ushort)(cFirst + j));
							widths.Add(wWidth);
						}

						i++;
					}
					else
					{
						ushort cLast = (ushort)w.GetElementAsNumber(i + 1);
						ushort wWidth = (ushort)w.GetElementAsNumber(i + 2);

						widths.Add(cFirst);
						widths.Add(cLast);
						widths.Add(wWidth);

						i = i + 2;
					}
				}
			}
			else if (dw != null)
			{
				//set default width for the entire font.
				widths.Add(0);
				widths.Add(65535);
				widths.Add((ushort)dw.Value);
			}

			_widths = widths.ToArray();
		}

		/// <summary>
		/// Duplicates this instance.
		/// </summary>
		/// <returns></returns>
		internal PdfTrueTypeFont Duplicate()
		{
			PdfTrueTypeFont image = new PdfTrueTypeFont(FontDictionary, false);

			if (_fontFile == null)
			{
				PdfCosDictionary descriptorDictionary = FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
				if (descriptorDictionary != null)
				{
					PdfCosStream fontFile2 = descriptorDictionary[PdfNames.FontFile2] as PdfCosStream;
					if (fontFile2 != null)
					{
						_fontFile = new TrueTypeFontFile(fontFile2.DecodedStream);
						_fontFile.Load();
					}
					else
					{
						Stream fontStream = TrueTypeFontProgram.OpenInstalledFont(BaseFontWithoutSubsetTag, 0);
						_fontFile = new TrueTypeFontFile(fontStream);
						_fontFile.Load(); //make sure Font dictionary is created.

						fontStream = null;
					}
				}
			}

			if (_fontFile != null)
			{
				image.FontFile = _fontFile;
				image.FontDictionary = _fontFile.CreateFontDictionary(true, true);
				image.Size = Size;

				image.Initialize();
			}

			return image;
		}

		/// <summary>
		/// Encodes the specified text.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns></returns>
		public override byte[] EncodeString(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			byte[] bytes = null;

			if (IsSimpleFont)
			{
				text = EscapeString(text);
				bytes = WinAnsiEncoding.Instance.Encode(text);
			}
			else if (_fontFile != null)
			{
				bytes = new byte[text.Length * 2];
				for (int i = 0; i < text.Length; i++)
				{
					int glyph = _fontFile.GetGlyphIndex(text[i]);

					if (glyph >= 0)
					{
						bytes[2 * i] = (byte)((glyph >> 8) & 0xFF);
						bytes[2 * i + 1] = (byte)(glyph & 0xFF);
					}
				}
			}
			else
			{
				bytes = encoding.Encode(text);
			}

			return bytes;
		}

		/// <summary>
		/// Encodes the string.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns></returns>
		internal override byte[] EncodeDelimitedString(string text)
		{
			byte[] bytes = null;

			if (IsSimpleFont)
			{
				text = "(" + EscapeString(text) + ")";
				bytes = encoding.Encode(text);
			}
			else
			{
				StringBuilder builder = new StringBuilder("<");

				if (_fontFile != null)
				{
					for (int i = 0; i < text.Length; i++)
					{
						int glyph = _fontFile.GetGlyphIndex(text[i]);
						if (glyph >= 0)
						{
							builder.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", ((glyph >> 8) & 0xFF), (glyph & 0xFF));
						}
					}
				}
				else
				{
					bytes = encoding.Encode(text);
					for (int i = 0; i < bytes.Length; i++)
					{
						builder.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}", bytes[i]);
					}

				}

				builder.Append(">");

				bytes = WinAnsiEncoding.Instance.Encode(builder.ToString());
			}

			return bytes;
		}

		/// <summary>
		/// Encodes the specified glyphs as a hexadecimal string.
		/// </summary>
		/// <param name="glyphs">The glyphs.</param>
		/// <returns></returns>
		internal byte[] EncodeGlyphs(int[] glyphs)
		{
			byte[] bytes = null;
			StringBuilder builder = new StringBuilder("<");

			for (int i = 0; i < glyphs.Length; i++)
			{
				int glyph = glyphs[i];

				if (glyph >= 0)
				{
					builder.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", ((glyph >> 8) & 0xFF), (glyph & 0xFF));
				}
			}

			builder.Append(">");

			bytes = WinAnsiEncoding.Instance.Encode(builder.ToString());

			return bytes;
		}

		/// <summary>
		/// Encodes the text with word spacing adjustments.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="wordSpacing">The target width of the text.</param>
		/// <returns></returns>
		internal override byte[] EncodeJustifiedString(string text, double wordSpacing)
		{
			byte[] bytes = null;

			if (IsSimpleFont)
			{
				bytes = base.EncodeJustifiedString(text, wordSpacing);
			}
			else
			{
				//count number of space characters
				int wordOcurrences = 0;

				for (int i = 0; i < text.Length; i++)
				{
					if (text[i] == ' ')
					{
						wordOcurrences++;
					}
				}

				string adjust = "";

				if (wordOcurrences > 0)
				{
					double w = 1000d * (wordSpacing - GetTextWidth(text)) / wordOcurrences / Size;
					adjust = string.Format(CultureInfo.InvariantCulture, ">-{0:0.######}<", w);
				}

				StringBuilder builder = new StringBuilder("<");

				for (int i = 0; i < text.Length; i++)
				{
					if (text[i] == ' ')
					{
						builder.Append(adjust);
					}

					if (_fontFile == null)
					{
						byte[] charBytes = encoding.Encode(text[i].ToString());
						for (int j = 0; j < charBytes.Length; j++)
						{
							builder.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}", charBytes[j]);
						}
						continue;
					}

					int glyph = _fontFile.GetGlyphIndex(text[i]);

					if (glyph == -1)
					{
						glyph = 0; //set to first character if character index is unknown (not really right but prevents corrupt files that show nothing).
					}

					builder.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", ((glyph >> 8) & 0xFF), (glyph & 0xFF));
				}

				builder.Append(">");

				bytes = WinAnsiEncoding.Instance.Encode(builder.ToString());
			}

			return bytes;
		}

		/// <summary>
		/// Updates the glyphs subset.
		/// </summary>
		/// <param name="glyphs">The glyphs.</param>
		internal void AddGlyphsToSubset(int[] glyphs)
		{
			_fontFile.RecordUsedChars(glyphs);

			if (!IsSimpleFont)
			{
				PdfCosArray descendantFonts = FontDictionary[PdfNames.DescendantFonts] as PdfCosArray;
				PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
				PdfCosArray w = descendantFont[PdfNames.W] as PdfCosArray;

				for (int j = 0; j < glyphs.Length; j++)
				{
					bool
						noMac = false;

					int glyph = glyphs[j];

					if (glyph >= 0)
					{

						for (int i = 0; i < w.Length; i++)
						{
							double first = w.GetElementAsNumber(i);

							var widthListElement = w.GetElement(i + 1) as PdfCosNumber; //check if is a range or a single width in W element
							if (widthListElement != null)
							{
								double last = widthListElement.Value;

								if (first <= glyph && glyph <= last)
								{
									noMac = true;
									break;
								}

								i = i + 2;
							}
							else
							{
								var widthList = w[i + 1] as PdfCosArray;
								if (widthList != null)
								{
									if (first <= glyph && glyph < first + widthList.Length)
									{
										noMac = true;
										break;
									}

									i = i + 1;
								}
							}
						}

						if (!noMac)
						{
							double ptr = _fontFile.GetGlyphWidth(glyph);

							//add width
							PdfCosArray wList = new PdfCosArray(new double[] { ptr });
							w.Add(new PdfCosNumber(glyph));
							w.Add(wList);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the page.
		/// </summary>
		/// <param name="text">The text.</param>
		internal override void UpdateTextSubset(string text)
		{
			if (_fontFile != null)
			{
				List<int> glyphs = new List<int>();

				for (int i = 0; i < text.Length; i++)
				{
					int glyph = _fontFile.GetGlyphIndex(text[i]);

					if (glyph >= 0)
					{
						glyphs.Add(glyph);
					}
				}

				AddGlyphsToSubset(glyphs.ToArray());

				if (enableTextCopy)
				{
					_fontFile.RecordUsedChars(text);
				}
			}
		}

		/// <summary>
		/// Gets the total width of the specified glyphs.
		/// </summary>
		/// <param name="glyphs">The glyphs.</param>
		/// <returns></returns>
		internal int GetGlyphsWidth(int[] glyphs)
		{
			int width = 0;

			for (int i = 0; i < glyphs.Length; i++)
			{
				width = width + GetGlyphWidth(glyphs[i]);
			}

			return width;
		}

		/// <summary>
		/// Gets the width of the specified glyph.
		/// </summary>
		/// <param name="glyph">The glyph.</param>
		/// <returns></returns>
		internal ushort GetGlyphWidth(int glyph)
		{
			ushort width = 0;

			if (_fontFile != null)
			{
				width = _fontFile.GetAdvanceWidth(glyph);
			}

			return width;
		}

		/// <summary>
		/// Gets the width of the glyph EM
		/// </summary>
		/// <param name="glyph">The glyph.</param>
		/// <returns></returns>
		public int GetGlyphEmWidth(int glyph)
		{
			int width = 0;

			if (_fontFile != null)
			{
				width = _fontFile.GetAdvanceWidth(glyph);
				return width;
			}

			return width;
		}

	

		/// <summary>
		/// Updates the chars subset.
		/// </summary>
		/// <param name="chars">The chars.</param>
		public void UpdateCharsSubset(char[] chars)
		{
			var text = new string(chars);
			UpdateTextSubset(text);
		}

		/// <summary>
		/// Updates the glyphs subset.
		/// </summary>
		/// <param name="glyphs">The glyphs.</param>
		public void UpdateGlyphsSubset(int[] glyphs)
		{
			AddGlyphsToSubset(glyphs);
		}

		/// <summary>
		/// Gets the width of the specified character.
		/// </summary>
		/// <param name="glyph">The character.</param>
		/// <returns></returns>
		internal override double GetCharWidth(char glyph)
		{
			double width = 0d;
			if (_fontFile != null)
			{
				int newGlyph = _fontFile.GetGlyphIndex(glyph);
				width = _fontFile.GetGlyphWidth(newGlyph);
			}
			else
			{
				if (_widths != null)
				{
					for (int i = 0; i < _widths.Length; i = i + 3)
					{
						if (glyph >= _widths[i] && glyph <= _widths[i + 1])
						{
							width = _widths[i + 2];
							break;
						}
					}
				}
				if (width == 0d)
				{
					width = 1000d;
				}
			}

			return width;
		}

	}
}
