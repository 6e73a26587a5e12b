using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Pcl
{

	/// <summary>
	/// Represents a composite font whose glyph widths are read from its descendant font.
	/// </summary>
	internal class CompositeFont : PdfFont
	{
		private Dictionary<int, int> _widths;
		private int _defaultWidth;

		/// <summary>
		/// Initializes a new instance of the <see cref="CompositeFont"/> class.
		/// </summary>
		/// <param name="dictionary">Font dictionary.</param>
		internal CompositeFont(PdfCosDictionary dictionary)
		{
			FontDictionary = dictionary;
			_widths = new Dictionary<int, int>();
			_defaultWidth = 1000;
			Initialize();
		}

		/// <summary>
		/// Gets the font cap height (or ascent) at the current font size.
		/// </summary>
		internal override double ScaledAscent
		{
			get
			{
				double height = 750d;

				PdfCosDictionary descriptor = null;
				PdfCosArray descendantFonts = FontDictionary[PdfNames.DescendantFonts] as PdfCosArray;
				PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
				descriptor = descendantFont[PdfNames.FontDescriptor] as PdfCosDictionary;

				height = descriptor.GetKeyValueAsNumber("/CapHeight", -1d);

				if (height < 0)
				{
					height = descriptor.GetKeyValueAsNumber("/Ascent", -1d);
					if (height < 0)
					{
						height = 750d;
					}
				}

				return Size * height / 1000d;
			}
		}

		/// <summary>
		/// Gets the adjusted font size.
		/// </summary>
		internal override double AdjustedSize
		{
			get { return Size; }
		}

		/// <summary>
		/// Gets a value indicating whether the font is a simple font.
		/// </summary>
		internal override bool IsSimpleFont
		{
			get { return false; }
		}

		/// <summary>
		/// Reads the glyph widths and the font metrics from the font dictionary.
		/// </summary>
		private void Initialize()
		{
			PdfCosDictionary descriptorDictionary = null;

			PdfCosArray descendantFonts = FontDictionary[PdfNames.DescendantFonts] as PdfCosArray;
			if (descendantFonts != null)
			{
				PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
				if (descendantFont != null)
				{
					_defaultWidth = descendantFont.GetKeyValueAsInteger(PdfNames.DW, 1000);

					PdfCosArray w = descendantFont[PdfNames.W] as PdfCosArray;
					if (w != null)
					{
						int length = w.Length;
						int i = 0;
						while (i < length)
						{
							int cFirst = (int)w.GetElementAsNumber(i);

							PdfCosArray widthList = w[i + 1] as PdfCosArray;
							if (widthList != null)
							{
								for (int j = 0; j < widthList.Length; j++)
								{
									_widths[cFirst + j] = (int)widthList.GetElementAsNumber(j);
								}

								i += 2;
							}
							else
							{
								int cLast = (int)w.GetElementAsNumber(i + 1);
								int width = (int)w.GetElementAsNumber(i + 2);

								int rangeStart = Math.Max(cFirst, (int)char.MinValue);
								int rangeEnd = Math.Min(cLast, (int)char.MaxValue);

								for (int c = rangeStart; c <= rangeEnd; c++)
								{
									_widths[c] = width;
								}

								i += 3;
							}
						}
					}

					descriptorDictionary = descendantFont[PdfNames.FontDescriptor] as PdfCosDictionary;
				}
			}

			if (descriptorDictionary != null)
			{
				string fontName = PdfUtils.UnescapeName(descriptorDictionary.GetKeyValueAsString("/FontName", "/").Substring(1));

				PdfCosArray bbox = descriptorDictionary[PdfNames.FontBBox] as PdfCosArray;
				if (bbox == null)
				{
					bbox = new PdfCosArray(new double[4]);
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
		/// Encodes the string.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns></returns>
		internal override byte[] EncodeDelimitedString(string text)
		{
			byte[] bytes = null;
			text = "(" + EscapeString(text) + ")";
			bytes = IdentityEncoding.Instance.Encode(text);
			return bytes;
		}

		/// <summary>
		/// Gets the width of the specified character.
		/// </summary>
		/// <param name="glyph">The character.</param>
		/// <returns></returns>
		internal override double GetCharWidth(char glyph)
		{
			int width = _defaultWidth;
			if (!_widths.TryGetValue(glyph, out width))
			{
				width = _defaultWidth;
			}

			return width;
		}
	}
}
