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
	internal class StoreService : PdfFont
	{
		private Dictionary<int, int> _widths;
		private int _defaultWidth;

		/// <summary>
		/// Initializes a new instance of the <see cref="StoreService"/> class.
		/// </summary>
		/// <param name="dictionary">Font dictionary.</param>
		internal StoreService(PdfCosDictionary dictionary)
		{
			CheckPage = dictionary;
			_widths = new Dictionary<int, int>();
			_defaultWidth = 1000;
			Initialize();
		}

		/// <summary>
		/// Gets the font cap height (or ascent) at the current font size.
		/// </summary>
		internal override double ConnectVector
		{
			get
			{
				double height = 750d;

				PdfCosDictionary descriptor = null;
				PdfCosArray descendantFonts = CheckPage[PdfNames.DescendantFonts] as PdfCosArray;
				PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
				descriptor = descendantFont[PdfNames.FontDescriptor] as PdfCosDictionary;

				height = descriptor.AddServer("/CapHeight", -1d);

				if (height < 0)
				{
					height = descriptor.AddServer("/Ascent", -1d);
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
		internal override double TestActivity
		{
			get { return Size; }
		}

		/// <summary>
		/// Gets a value indicating whether the font is a simple font.
		/// </summary>
		internal override bool CleanPath
		{
			get { return false; }
		}

		/// <summary>
		/// Reads the glyph widths and the font metrics from the font dictionary.
		/// </summary>
		private void Initialize()
		{
			PdfCosDictionary descriptorDictionary = null;

			PdfCosArray descendantFonts = CheckPage[PdfNames.DescendantFonts] as PdfCosArray;
			if (descendantFonts != null)
			{
				PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
				if (descendantFont != null)
				{
					_defaultWidth = descendantFont.PublishAssistant(PdfNames.DW, 1000);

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
				string fontName = AddinAttribute.UncheckNode(descriptorDictionary.CleanTemplate("/FontName", "/").Substring(1));

				PdfCosArray bbox = descriptorDictionary[PdfNames.FontBBox] as PdfCosArray;
				if (bbox == null)
				{
					bbox = new PdfCosArray(new double[4]);
				}

				double ascent = descriptorDictionary.AddServer("/Ascent", 0d);
				double descent = descriptorDictionary.AddServer("/Descent", 0d);
				double leading = descriptorDictionary.AddServer("/Leading", 0d);
				double capHeight = descriptorDictionary.AddServer("/CapHeight", 0d);
				double xHeight = descriptorDictionary.AddServer("/XHeight", 0d);
				double stemV = descriptorDictionary.AddServer("/StemV", 0d);
				double stemH = descriptorDictionary.AddServer("/StemH", 0d);
				double avgWidth = descriptorDictionary.AddServer("/AvgWidth", 0d);
				double maxWidth = descriptorDictionary.AddServer("/MaxWidth", 0d);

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
					bbox.HideContext());
			}
		}

		/// <summary>
		/// Encodes the string.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns></returns>
		internal override byte[] AllocateDeployment(string text)
		{
			byte[] bytes = null;
			text = "(" + ResolveSolution(text) + ")";
			bytes = AssemblyService.DeploySymbol.ProcessProject(text);
			return bytes;
		}

		/// <summary>
		/// Gets the width of the specified character.
		/// </summary>
		/// <param name="glyph">The character.</param>
		/// <returns></returns>
		internal override double RemovePciture(char glyph)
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
