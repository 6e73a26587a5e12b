/*
 * Represents one of the fixed standard font faces and supplies its PDF font dictionary, encoding,
 * metrics and glyph widths. Face values below 100 are served from the built-in FontData tables
 * with WinAnsi encoding. Other values are delegated to a CjkStandardFont built for the face and
 * size. Every width, ascent, size and string-encoding member checks m_fontProgramStandardFont to
 * choose between the two. Changing FontFace, directly or through the Bold and Italic setters,
 * rebuilds the dictionary, encoding and metrics together through CreateFontDictionary.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a standard PDF font.
	/// </summary>
	public class PdfStandardFont : PdfFont
	{
		#region Fields

		/// <summary>
		/// Non-null only for face values of 100 and above; null selects the table-driven path.
		/// </summary>
		private CjkStandardFont m_fontProgramStandardFont;
		private PdfStandardFontFace m_fontFace;

		#endregion // Fields

		#region Constructors

		/// <summary>
		/// Wraps a font dictionary read from a document. The dictionary is kept as given rather
		/// than rebuilt, and /BaseFont picks the face; a name not listed leaves m_fontFace at the
		/// enum's default. Metrics come from the tables because no CjkStandardFont is created here.
		/// </summary>
		internal PdfStandardFont(PdfCosDictionary cosObject)
		{
			FontDictionary = cosObject;
			string baseFont = cosObject.GetKeyValueAsString("/BaseFont", null);

			if (baseFont == "/Helvetica")
			{
				m_fontFace = PdfStandardFontFace.Helvetica;
			}
			else if (baseFont == "/Helvetica-Bold")
			{
				m_fontFace = PdfStandardFontFace.HelveticaBold;
			}
			else if (baseFont == "/Helvetica-Oblique")
			{
				m_fontFace = PdfStandardFontFace.HelveticaItalic;
			}
			else if (baseFont == "/Helvetica-BoldOblique")
			{
				m_fontFace = PdfStandardFontFace.HelveticaBoldItalic;
			}
			else if (baseFont == "/Times-Roman")
			{
				m_fontFace = PdfStandardFontFace.TimesRoman;
			}
			else if (baseFont == "/Times-Bold")
			{
				m_fontFace = PdfStandardFontFace.TimesRomanBold;
			}
			else if (baseFont == "/Times-Italic")
			{
				m_fontFace = PdfStandardFontFace.TimesRomanItalic;
			}
			else if (baseFont == "/Times-BoldItalic")
			{
				m_fontFace = PdfStandardFontFace.TimesRomanBoldItalic;
			}
			else if (baseFont == "/Courier")
			{
				m_fontFace = PdfStandardFontFace.Courier;
			}
			else if (baseFont == "/Courier-Bold")
			{
				m_fontFace = PdfStandardFontFace.CourierBold;
			}
			else if (baseFont == "/Courier-Oblique")
			{
				m_fontFace = PdfStandardFontFace.CourierItalic;
			}
			else if (baseFont == "/Courier-BoldOblique")
			{
				m_fontFace = PdfStandardFontFace.CourierBoldItalic;
			}
			else if (baseFont == "/Symbol")
			{
				m_fontFace = PdfStandardFontFace.Symbol;
			}
			else if (baseFont == "/ZapfDingbats")
			{
				m_fontFace = PdfStandardFontFace.ZapfDingbats;
			}
			InitFontMetrics();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfStandardFont"/> class.
		/// </summary>
		public PdfStandardFont() : this(PdfStandardFontFace.Helvetica, 10)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfStandardFont"/> class.
		/// </summary>
		/// <param name="fontFace">A font face of the PDF font.</param>
		/// <param name="size">A size of the PDF font</param>
		public PdfStandardFont(PdfStandardFontFace fontFace, double size)
		{
			// Size is set before CreateFontDictionary, which passes it to CjkStandardFont for the
			// larger face values.
			Size = size;
			m_fontFace = fontFace;
			Underline = false;
			Strikethrough = false;
			FontDictionary = CreateFontDictionary();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfStandardFont"/> class.
		/// </summary>
		/// <param name="font">The PDF font</param>
		public PdfStandardFont(PdfStandardFont font)
		{
			// Italic and Bold are set after the face and already match it, so their setters only
			// record the flags in the base class and never switch the face; the dictionary is then
			// built once.
			Size = font.Size;
			m_fontFace = font.FontFace;
			Italic = font.Italic;
			Bold = font.Bold;
			Underline = font.Underline;
			Strikethrough = font.Strikethrough;
			FontDictionary = CreateFontDictionary();
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets or sets a font face of the font.
		/// </summary>
		public PdfStandardFontFace FontFace
		{
			get
			{
				return m_fontFace;
			}
			set
			{
				// Rebuilding happens only on a real change, so assigning the current face keeps
				// the existing dictionary, including one supplied to the internal constructor.
				if (m_fontFace != value)
				{
					m_fontFace = value;
					FontDictionary = CreateFontDictionary();
				}
			}
		}

		/// <summary>
		/// Specifies whether a font is bold or not.
		/// </summary>
		public override bool Bold
		{
			get
			{
				// The result comes from the face, not a stored flag: the listed regular and italic
				// faces report false, and every other face reports true.
				bool bold = true;

				switch (m_fontFace)
				{
					case PdfStandardFontFace.Helvetica:
					case PdfStandardFontFace.HelveticaItalic:
					case PdfStandardFontFace.TimesRoman:
					case PdfStandardFontFace.TimesRomanItalic:
					case PdfStandardFontFace.Courier:
					case PdfStandardFontFace.CourierItalic:
					case PdfStandardFontFace.Symbol:
					case PdfStandardFontFace.ZapfDingbats:
						bold = false;
						break;
					default:
						break;
				}
				return bold;
			}
			set
			{
				// The flag is recorded in the base class even when the face cannot change.
				base.Bold = value;

				var fontFace = m_fontFace;

				// Maps the face to its bold or non-bold counterpart within the same family and
				// keeps italics, so HelveticaItalic with value true becomes HelveticaBoldItalic.
				// Symbol, ZapfDingbats and unlisted faces keep their face.
				switch (m_fontFace)
				{
					case PdfStandardFontFace.Helvetica:
						if (value)
						{
							fontFace = PdfStandardFontFace.HelveticaBold;
						}
						break;
					case PdfStandardFontFace.HelveticaBold:
						if (!value)
						{
							fontFace = PdfStandardFontFace.Helvetica;
						}
						break;
					case PdfStandardFontFace.HelveticaItalic:
						if (value)
						{
							fontFace = PdfStandardFontFace.HelveticaBoldItalic;
						}
						break;
					case PdfStandardFontFace.HelveticaBoldItalic:
						if (!value)
						{
							fontFace = PdfStandardFontFace.HelveticaItalic;
						}
						break;
					case PdfStandardFontFace.Courier:
						if (value)
						{
							fontFace = PdfStandardFontFace.CourierBold;
						}
						break;
					case PdfStandardFontFace.CourierBold:
						if (!value)
						{
							fontFace = PdfStandardFontFace.Courier;
						}
						break;
					case PdfStandardFontFace.CourierItalic:
						if (value)
						{
							fontFace = PdfStandardFontFace.CourierBoldItalic;
						}
						break;
					case PdfStandardFontFace.CourierBoldItalic:
						if (!value)
						{
							fontFace = PdfStandardFontFace.CourierItalic;
						}
						break;
					case PdfStandardFontFace.TimesRoman:
						if (value)
						{
							fontFace = PdfStandardFontFace.TimesRomanBold;
						}
						break;
					case PdfStandardFontFace.TimesRomanBold:
						if (!value)
						{
							fontFace = PdfStandardFontFace.TimesRoman;
						}
						break;
					case PdfStandardFontFace.TimesRomanItalic:
						if (value)
						{
							fontFace = PdfStandardFontFace.TimesRomanBoldItalic;
						}
						break;
					case PdfStandardFontFace.TimesRomanBoldItalic:
						if (!value)
						{
							fontFace = PdfStandardFontFace.TimesRomanItalic;
						}
						break;
					case PdfStandardFontFace.Symbol:
					case PdfStandardFontFace.ZapfDingbats:
						fontFace = m_fontFace;
						break;
					default:
						break;
				}

				// Going through FontFace rather than the field rebuilds the dictionary, encoding
				// and metrics for the new face.
				if (fontFace != m_fontFace)
				{
					FontFace = fontFace;
				}
			}
		}

		/// <summary>
		/// Specifies whether a font is italic or not.
		/// </summary>
		public override bool Italic
		{
			get
			{
				// Follows the same scheme as Bold: the listed upright faces report false, and all
				// others report true.
				bool italic = true;

				switch (m_fontFace)
				{
					case PdfStandardFontFace.Helvetica:
					case PdfStandardFontFace.HelveticaBold:
					case PdfStandardFontFace.TimesRoman:
					case PdfStandardFontFace.TimesRomanBold:
					case PdfStandardFontFace.Courier:
					case PdfStandardFontFace.CourierBold:
					case PdfStandardFontFace.Symbol:
					case PdfStandardFontFace.ZapfDingbats:
						italic = false;
						break;
					default:
						break;
				}
				return italic;
			}
			set
			{
				base.Italic = value;

				var fontFace = m_fontFace;

				// Mirrors the Bold switch along the italic axis, so TimesRomanBold with value true
				// becomes TimesRomanBoldItalic.
				switch (m_fontFace)
				{
					case PdfStandardFontFace.Helvetica:
						if (value)
						{
							fontFace = PdfStandardFontFace.HelveticaItalic;
						}
						break;
					case PdfStandardFontFace.HelveticaBold:
						if (value)
						{
							fontFace = PdfStandardFontFace.HelveticaBoldItalic;
						}
						break;
					case PdfStandardFontFace.HelveticaItalic:
						if (!value)
						{
							fontFace = PdfStandardFontFace.Helvetica;
						}
						break;
					case PdfStandardFontFace.HelveticaBoldItalic:
						if (!value)
						{
							fontFace = PdfStandardFontFace.HelveticaBold;
						}
						break;
					case PdfStandardFontFace.Courier:
						if (value)
						{
							fontFace = PdfStandardFontFace.CourierItalic;
						}
						break;
					case PdfStandardFontFace.CourierBold:
						if (value)
						{
							fontFace = PdfStandardFontFace.CourierBoldItalic;
						}
						break;
					case PdfStandardFontFace.CourierItalic:
						if (!value)
						{
							fontFace = PdfStandardFontFace.Courier;
						}
						break;
					case PdfStandardFontFace.CourierBoldItalic:
						if (!value)
						{
							fontFace = PdfStandardFontFace.CourierBold;
						}
						break;
					case PdfStandardFontFace.TimesRoman:
						if (value)
						{
							fontFace = PdfStandardFontFace.TimesRomanItalic;
						}
						break;
					case PdfStandardFontFace.TimesRomanBold:
						if (value)
						{
							fontFace = PdfStandardFontFace.TimesRomanBoldItalic;
						}
						break;
					case PdfStandardFontFace.TimesRomanItalic:
						if (!value)
						{
							fontFace = PdfStandardFontFace.TimesRoman;
						}
						break;
					case PdfStandardFontFace.TimesRomanBoldItalic:
						if (!value)
						{
							fontFace = PdfStandardFontFace.TimesRomanBold;
						}
						break;
					case PdfStandardFontFace.Symbol:
					case PdfStandardFontFace.ZapfDingbats:
						fontFace = m_fontFace;
						break;
					default:
						break;
				}

				if (fontFace != m_fontFace)
				{
					FontFace = fontFace;
				}
			}
		}

		#endregion // Properties

		#region Internal Methods

		internal override double GetCharWidth(char c)
		{
			// On the table path, the character is encoded with WinAnsi, and the first byte of the
			// result indexes the width row chosen by the face's numeric value.
			if (m_fontProgramStandardFont == null)
			{
				byte[] enc = WinAnsiEncoding.Instance.Encode(c.ToString());
				return FontData.ms_type1FontWidths[(int)m_fontFace][enc[0]];
			}

			return m_fontProgramStandardFont.GetCharWidth(c);
		}

		internal override double ScaledAscent
		{
			get
			{
				if (m_fontProgramStandardFont == null)
				{
					// Scales the cap height table value, not the ascent, by size over 1000: a
					// table value of 700 at size 12 gives 8.4.
					return Size * FontData.ms_type1FontCapHeight[(int)m_fontFace] / 1000;
				}

				return m_fontProgramStandardFont.ScaledAscent;
			}
		}

		internal override double AdjustedSize
		{
			get
			{
				if (m_fontProgramStandardFont == null)
				{
					return Size;
				}

				return m_fontProgramStandardFont.AdjustedSize;
			}
		}

		internal override bool IsSimpleFont
		{
			get 
			{
				if (m_fontProgramStandardFont == null)
				{
					return true;
				}

				return m_fontProgramStandardFont.IsSimpleFont;
			}
		}

		/// <summary>
		/// Builds the dictionary for the current face and, as side effects, sets the inherited
		/// encoding and the CJK delegate and refreshes the metrics. Each caller shown assigns the
		/// result to FontDictionary. Example: a face value of 5 yields /Type /Font /Subtype /Type1
		/// /Encoding /WinAnsiEncoding and a /BaseFont taken from the name table.
		/// </summary>
		private PdfCosDictionaryContainer CreateFontDictionary()
		{
			PdfCosDictionaryContainer fontDictionary = null;
			int i = (int)m_fontFace;

			if (i < 100)
			{
				fontDictionary = new PdfCosDictionaryContainer();

				fontDictionary[PdfNames.Type] = PdfNames.Font;
				fontDictionary[PdfNames.Subtype] = PdfNames.Type1;

				// Only face values below 12 get an explicit /Encoding entry; values from 12 to 99
				// are written without one.
				if (i < 12)
				{
					fontDictionary[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
				}
				fontDictionary[PdfNames.BaseFont] = new PdfCosName(FontData.ms_fontNames[i]);

				encoding = new WinAnsiEncoding();
				// Cleared so that a switch from a CJK face back to a table face stops delegating.
				m_fontProgramStandardFont = null;
			}
			else
			{
				// Values of 100 and above delegate to a CjkStandardFont, which supplies the
				// dictionary, and IdentityEncoding replaces WinAnsi.
				m_fontProgramStandardFont = new CjkStandardFont(m_fontFace, Size);
				fontDictionary = m_fontProgramStandardFont.FontDictionary as PdfCosDictionaryContainer;

				encoding = new IdentityEncoding();
			}
			// This call must follow the assignment of m_fontProgramStandardFont, because
			// InitFontMetrics branches on it.
			InitFontMetrics();
			return fontDictionary;
		}

		private void InitFontMetrics()
		{
			// The table path fills a fresh PdfFontMetrics from the FontData rows for the face;
			// leading, stems and max width are not in the tables and stay 0.
			if (m_fontProgramStandardFont == null)
			{
				int i = (int)m_fontFace;

				// Drops the first character of the table name, so Name differs by that character
				// from the /BaseFont value CreateFontDictionary writes.
				string name = FontData.ms_fontNames[i].Substring(1); 
				double[] bBox = FontData.ms_type1FontBBox[i];
				double ascent = FontData.ms_type1FontAscent[i];
				double descent = FontData.ms_type1FontDescent[i];
				double leading = 0;
				double capHeignt = FontData.ms_type1FontCapHeight[i];
				double xHeignt = FontData.ms_type1FontXHeight[i];
				double stemH = 0;
				double stemV = 0;
				double avWidth = FontData.ms_type1FontAverageWidth[i];
				double maxWidth = 0;

				fontMetrics = new PdfFontMetrics(name, ascent, descent, leading, capHeignt, xHeignt, stemV, stemH, avWidth, maxWidth, bBox);
			}
			else
			{
				// CJK faces reuse the delegate's own metrics object.
				fontMetrics = m_fontProgramStandardFont.Metrics;
			}
		}

		internal override byte[] EncodeDelimitedString(string value)
		{
			if (m_fontProgramStandardFont == null)
			{
				// The table path writes a PDF literal string: the text is escaped, wrapped in
				// parentheses, then encoded with WinAnsi.
				value = '(' + EscapeString(value) + ')';
				return WinAnsiEncoding.Instance.Encode(value);
			}

			return m_fontProgramStandardFont.EncodeDelimitedString(value);
		}

		#endregion // Internal Methods
	}
}
