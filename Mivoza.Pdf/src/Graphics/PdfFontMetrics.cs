/*
 * Builds width and vertical metrics for a font from its PDF font dictionary and holds them as
 * read-only values. GetFontMetrics picks one of three paths. Type3 fonts and fonts with a
 * /FontDescriptor get a 256-entry width array in a Type1FontMetrics. Fonts with /DescendantFonts
 * get a sparse code-to-width map in a Type0FontMetrics. Fonts with neither use the built-in
 * FontData tables, found by /BaseFont name. Callers read widths through the virtual GetCharWidth,
 * which the base class answers with 0.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a metrics of the PDF font.
	/// </summary>
	public class PdfFontMetrics
	{
		#region Fields

		private string m_name;
		private double m_ascent;
		private double m_descent;
		private double m_leading;
		private double m_capHeignt;
		private double m_xHeignt;
		private double m_stemV;
		private double m_stemH;
		private double m_averageWidth;
		private double m_maxWidth;
		private PdfStandardRectangle m_boundingBox;

		#endregion // Fields

		#region Contructors

		/// <summary>
		/// The bounding box takes the first four entries of bBox, so the array needs at least four
		/// elements; GetFontMetrics passes a fresh four-element array when it has no box.
		/// </summary>
		internal PdfFontMetrics(string name, double ascent, double descent, double leading, double capHeignt, double xHeignt, double stemV, double stemH, double averageWidth, double maxWidth, double[] bBox)
		{
			m_name = name;
			m_ascent = ascent;
			m_descent = descent;
			m_leading = leading;
			m_capHeignt = capHeignt;
			m_xHeignt = xHeignt;
			m_stemV = stemV;
			m_stemH = stemH;
			m_averageWidth = averageWidth;
			m_maxWidth = maxWidth;
			m_boundingBox = new PdfStandardRectangle(bBox[0], bBox[1], bBox[2], bBox[3]);
		}

		internal PdfFontMetrics(PdfFontMetrics fontMetrics)
		{
			m_name = fontMetrics.m_name;
			m_ascent = fontMetrics.m_ascent;
			m_descent = fontMetrics.m_descent;
			m_leading = fontMetrics.m_leading;
			m_capHeignt = fontMetrics.m_capHeignt;
			m_xHeignt = fontMetrics.m_xHeignt;
			m_stemV = fontMetrics.m_stemV;
			m_stemH = fontMetrics.m_stemH;
			m_averageWidth = fontMetrics.m_averageWidth;
			m_maxWidth = fontMetrics.m_maxWidth;
			m_boundingBox = fontMetrics.m_boundingBox;
		}

		#endregion // Contructors

		#region Properties

		/// <summary>
		/// Gets a font name.
		/// </summary>
		public String Name
		{
			get
			{
				return m_name;
			}
		}

		/// <summary>
		/// Gets a maximum height above the baseline reached by glyphs in this font.
		/// </summary>
		public Double Ascent
		{
			get
			{
				return m_ascent;
			}
		}

		/// <summary>
		/// Gets a maximum depth below the baseline reached by glyphs in this font.
		/// </summary>
		public Double Descent
		{
			get
			{
				return m_descent;
			}
		}

		/// <summary>
		/// Gets a spacing between baselines of consecutive lines of text.
		/// </summary>
		public Double Leading
		{
			get
			{
				return m_leading;
			}
		}

		/// <summary>
		/// Gets a height of the letter H.
		/// </summary>
		public Double CapHeight
		{
			get
			{
				return m_capHeignt;
			}
		}

		/// <summary>
		/// Gets a height of the letter x.
		/// </summary>
		public Double XHeight
		{
			get
			{
				return m_xHeignt;
			}
		}

		/// <summary>
		/// Gets a thickness of the dominant vertical stems of glyphs in the font.
		/// </summary>
		public Double StemV
		{
			get
			{
				return m_stemV;
			}
		}

		/// <summary>
		/// Gets a thickness of the dominant horizontal stems of glyphs in the font.
		/// </summary>
		public Double StemH
		{
			get
			{
				return m_stemH;
			}
		}

		/// <summary>
		/// Gets an average width of glyphs in the font.
		/// </summary>
		public Double AverageWidth
		{
			get
			{
				return m_averageWidth;
			}
		}

		/// <summary>
		/// Gets a maximum width of glyphs in the font.
		/// </summary>
		public Double MaxWidth
		{
			get
			{
				return m_maxWidth;
			}
		}

		/// <summary>
		/// Gets a bounding box.
		/// </summary>
		public PdfStandardRectangle BoundingBox
		{
			get
			{
				return m_boundingBox;
			}
		}

		#endregion // Properties

		#region Internal Methods

		/// <summary>
		/// The base answer for any code is 0; Type1FontMetrics and Type0FontMetrics override it
		/// with their own width data.
		/// </summary>
		internal virtual int GetCharWidth(int value)
		{
			return 0;
		}

		/// <summary>
		/// Returns null when the dictionary has neither /DescendantFonts nor /FontDescriptor and
		/// its /BaseFont matches no table entry or alias. The name always comes from the top-level
		/// dictionary, even on the descendant-font path.
		/// </summary>
		internal static PdfFontMetrics GetFontMetrics(PdfCosDictionary fontDictionary)
		{
			PdfFontMetrics fm = null;

			string name = fontDictionary.GetKeyValueAsString("/BaseFont", "");

			string type = fontDictionary.GetKeyValueAsString(PdfNames.Subtype, "");

			if (type == "/Type3")
			{
				double capHeight = 750;
				double descent = 0;
				double ascent = 750;

				if (fontDictionary[PdfNames.FontBBox] is PdfCosArray bboxe && bboxe.Length == 4)
				{
					double[] dbboxe = bboxe.ToDoubleArray();
					// Uses the box height, top minus bottom, for both ascent and cap height: [0
					// -200 1000 800] gives |800 - (-200)| = 1000.
					capHeight = Math.Abs(dbboxe[3] - dbboxe[1]);
					ascent = capHeight;
				}
				// The same value fills the ascent and cap height slots, so their order here
				// changes nothing; descent stays 0.
				var type3Fm = new Type1FontMetrics(name, capHeight, descent, 0, ascent, 0, 0, 0, 0, 0, new double[4]);
				type3Fm.Metrics = new int[byte.MaxValue + 1];

				int[] widths = FontData.ms_type1FontWidths[8];

				if (fontDictionary[PdfNames.Widths] is PdfCosArray ws)
				{
					widths = ws.ToIntArray();
				}
				int f = fontDictionary.GetKeyValueAsInteger("/FirstChar", 0);
				int l = fontDictionary.GetKeyValueAsInteger("/LastChar", byte.MaxValue);
				// Example: FirstChar 32, LastChar 34 and Widths [250 300] give code 32 = 250, 33 =
				// 300, and 34 = 300 because the last width repeats past the end; every other code
				// gets 500. With an empty Widths array, codes in range stay 0.
				for ( int i = 0; i < type3Fm.Metrics.Length; i++)
				{
					if (i < f || i > l)
					{
						type3Fm.Metrics[i] = 500;
					}
					else if (widths.Length > 0)
					{
						type3Fm.Metrics[i] = (i - f) < widths.Length ? widths[i - f] : widths[widths.Length - 1];
					}
				}
				fm = type3Fm;
			}
			else
			{
				PdfCosDictionary fontDescriptor = null;
				PdfCosArray font = fontDictionary[PdfNames.DescendantFonts] as PdfCosArray;

				if (font == null)
				{
					fontDescriptor = fontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;

					if (fontDescriptor == null)
					{
						// Without a descriptor, /BaseFont is looked up in the built-in name table,
						// and two names absent from it are mapped onto fixed indices.
						int i = Array.IndexOf(FontData.ms_fontNames, name);
						if (i == -1)
						{
							if (name == "/Arial")
							{
								i = 0;
							}

							if (name == "/TimesNewRoman")
							{
								i = 4;
							}
						}

						if (i != -1)
						{
							// Leading, stems and max width are not in the tables and stay 0;
							// Metrics takes the table row's array reference.
							var standardFm = new Type1FontMetrics(name, FontData.ms_type1FontAscent[i], FontData.ms_type1FontDescent[i], 0, FontData.ms_type1FontCapHeight[i], FontData.ms_type1FontXHeight[i], 0, 0, FontData.ms_type1FontAverageWidth[i], 0, FontData.ms_type1FontBBox[i]);
							standardFm.Metrics = FontData.ms_type1FontWidths[i];
							fm = standardFm;
						}
					}
					else
					{
						// Missing descriptor keys default to 750, -250 and 750; the width fill
						// below follows the Type3 rule but falls back to table row 0.
						double ascent = fontDescriptor.GetKeyValueAsNumber("/Ascent", 750);
						double descent = fontDescriptor.GetKeyValueAsNumber("/Descent", -250);
						double capHeight = fontDescriptor.GetKeyValueAsNumber("/CapHeight", 750);
						var type1Fm = new Type1FontMetrics(name, ascent, descent, 0, capHeight, 0, 0, 0, 0, 0, new double[4]);
						type1Fm.Metrics = new int[byte.MaxValue + 1];

						int[] widths = FontData.ms_type1FontWidths[0];

						if (fontDictionary[PdfNames.Widths] is PdfCosArray ws)
						{
							widths = ws.ToIntArray();
						}
						int f = fontDictionary.GetKeyValueAsInteger("/FirstChar", 0);
						int l = fontDictionary.GetKeyValueAsInteger("/LastChar", byte.MaxValue);
						for (int i = 0; i < type1Fm.Metrics.Length; i++)
						{
							if (i < f || i > l)
							{
								type1Fm.Metrics[i] = 500;
							}
							else if (widths.Length > 0)
							{
								type1Fm.Metrics[i] = (i - f) < widths.Length ? widths[i - f] : widths[widths.Length - 1];
							}
						}
						fm = type1Fm;
					}
				}
				else
				{
					// Only the first descendant is read, and fontDictionary now refers to it, so
					// /DW and /W come from the descendant.
					fontDictionary = font[0] as PdfCosDictionary;
					fontDescriptor = fontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;

					double ascent = fontDescriptor.GetKeyValueAsNumber("/Ascent", 750);
					double descent = fontDescriptor.GetKeyValueAsNumber("/Descent", -250);
					double capHeight = fontDescriptor.GetKeyValueAsNumber("/CapHeight", 750);
					var type0Fm = new Type0FontMetrics(name, ascent, descent, 0, capHeight, 0, 0, 0, 0, 0, new double[4]);

					// Used by GetCharWidth for any code not set from /W; 1000 when /DW is absent.
					type0Fm.DefaultWidth = fontDictionary.GetKeyValueAsNumber("/DW", 1000);

					var widths = fontDictionary[PdfNames.W] as PdfCosArray;

					if (widths != null)
					{
						// /W groups are either "c [w1 w2 ...]" for consecutive codes from c, or
						// "cFirst cLast w" for a range. Example: [1 [500 600] 10 20 700] sets code
						// 1 = 500, 2 = 600 and codes 10 through 20 = 700. A number followed by
						// neither form is passed over.
						for (int i = 0; i < widths.Length; i++)
						{
							PdfCosNumber n1 = widths[i] as PdfCosNumber;

							if (n1 != null)
							{
								int f = (int)n1.Value;

								if (i + 1 < widths.Length)
								{
									var subarr = widths[i + 1] as PdfCosArray;

									if (subarr != null)
									{
										double[] metrics = subarr.ToDoubleArray();

										for (int j = 0; j < metrics.Length; j++)
										{
											type0Fm.Metrics[f + j] = metrics[j];
										}
										i++;
									}
									else
									{
										var l = widths[i + 1] as PdfCosNumber;

										if (l != null)
										{
											if (i + 2 < widths.Length)
											{
												var m = widths[i + 2] as PdfCosNumber;

												if (m != null)
												{
													// The range end is capped at 65535 and the start
													// raised to 0, and together with the loop's own
													// increment, i += 2 moves to the next group.
													int last = Math.Min((int)l.Value, (int)ushort.MaxValue);
													double sWidth = m.Value;

													for (int j = Math.Max(f, 0); j <= last; j++)
													{
														type0Fm.Metrics[j] = sWidth;
													}
													i+=2;
												}
											}
										}
									}
								}
							}
						}
					}

					fm = type0Fm;
				}
			}
			return fm;
		}

		#endregion // Internal Methods
	}
}
