/*
 * Abstract base for fonts that turns text into encoded PDF string bytes, measures text and works
 * out how much of a string fits on a line. Each instance gets a random subset-style label when it
 * is constructed. Subclasses supply character widths, delimited encoding, ascent and adjusted
 * size, and this class builds text widths, justified strings and line fitting on top of
 * GetCharWidth and GetTextWidth. Bold, Italic and Size are stored values, but they feed into every
 * width that GetTextWidth computes. CreateFont picks a concrete subclass from an existing font
 * dictionary's Subtype and BaseFont entries, and returns null for subtypes it does not handle.
 */
using System;
using System.Globalization;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>Represents a font used to draw text. This is an abstract class. Please use one of the following fonts: PdfStandardFont, PdfTrueTypeFont or PdfType1Font.</summary>
    public abstract class PdfFont
    {
        /// <summary>
        /// Holds a tag of the form "/ABCDEF+": a slash, six uppercase letters and a plus sign,
        /// built in the constructor.
        /// </summary>
        protected string label;
        protected PdfEncoding encoding;
        protected PdfFontMetrics fontMetrics;
        private PdfCosDictionary fontDictionary;
        private double size;
        private bool bold;
        private bool italic;
        private bool underline;
        private bool strikethrough;
        private double strikethroughOffset;
        private PdfTextRenderingMode textRenderingMode = PdfTextRenderingMode.Default;
        internal PdfFont()
        {
            // The seed mixes the GUID bytes, each weighted by a power of two from 2^15 down to
            // 2^0, with Environment.TickCount, so fonts created within the same tick still get
            // differently seeded generators.
            var bytes = Guid.NewGuid().ToByteArray();
            var seed = 0;
            for (var index = 0; index < bytes.Length; index++)
                seed += bytes[index] * (1 << (15 - index));
            var random = new Random(Environment.TickCount + seed);
            // Random.Next(26) returns 0 to 25, so adding 65 gives a character code from 'A' to
            // 'Z'.
            var letter1 = random.Next(26) + 65;
            var letter2 = random.Next(26) + 65;
            var letter3 = random.Next(26) + 65;
            var letter4 = random.Next(26) + 65;
            var letter5 = random.Next(26) + 65;
            var letter6 = random.Next(26) + 65;
            label = string.Format(CultureInfo.InvariantCulture, "/{0}{1}{2}{3}{4}{5}+", (char)letter1, (char)letter2, (char)letter3, (char)letter4, (char)letter5, (char)letter6);
        }
        /// <summary>Defines how text should be rendered.</summary>
        public PdfTextRenderingMode TextRenderingMode
        {
            get
            {
                return textRenderingMode;
            }
            set
            {
                textRenderingMode = value;
            }
        }
        internal PdfEncoding FontEncoding
        {
            get
            {
                return encoding;
            }
            set
            {
                encoding = value;
            }
        }
        /// <summary>Metrics for the font.</summary>
        public PdfFontMetrics Metrics
        {
            get
            {
                return fontMetrics;
            }
        }
        internal PdfCosDictionary FontDictionary
        {
            get
            {
                return fontDictionary;
            }
            set
            {
                fontDictionary = value;
            }
        }
        internal string BaseFontWithoutSubsetTag
        {
            get
            {
                // Strips a subset tag, so "/ABCDEF+Arial" becomes "/Arial"; a name without "+" is
                // returned unchanged.
                var baseFont = BaseFont;
                var plusIndex = baseFont.IndexOf("+");
                if (plusIndex >= 0)
                    baseFont = "/" + baseFont.Substring(plusIndex + 1);
                return baseFont;
            }
        }
        internal string BaseFont
        {
            get
            {
                // FontDictionary must be set before this is read; a missing /BaseFont key yields
                // an empty string.
                return fontDictionary.GetKeyValueAsString("/BaseFont", "");
            }
        }
        internal abstract double ScaledAscent
        {
            get;
        }
        internal abstract double AdjustedSize
        {
            get;
        }
        /// <summary>Encodes a string to an array of bytes.</summary>
        /// <param name="text">String to encode.</param>
        /// <returns>Encoded string.</returns>
        /// <exception cref="T:System.ArgumentNullException">Text string is null reference.</exception>
        public virtual byte[] EncodeString(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            // EncodeDelimitedString returns the text with one delimiter byte at each end, and the
            // copy drops the first and last byte so only the encoded text is returned.
            var array = EncodeDelimitedString(text);
            var dst = new byte[array.Length - 2];
            Array.Copy(array, 1, dst, 0, dst.Length);
            return dst;
        }
        internal abstract bool IsSimpleFont
        {
            get;
        }
        internal abstract byte[] EncodeDelimitedString(string text);
        internal virtual byte[] EncodeJustifiedString(string text, double width)
        {
            // Spaces are counted before escaping, and EscapeString never adds spaces, so the count
            // still matches the escaped text.
            int spaceCount = 0;
            int index;
            for (index = 0; index < text.Length; ++index)
            {
                if (text[index] == ' ')
                    ++spaceCount;
            }
            text = EscapeString(text);
            double spacing = 0.0;
            if (spaceCount > 0)
            {
                // The spare width is spread over the spaces in thousandths of the font size: width
                // 100, text width 90, 2 spaces and Size 10 give 1000 * 10 / 2 / 10 = 500. Each
                // space then becomes a string break followed by -500. Invariant culture keeps '.'
                // as the decimal point, with at most six decimals.
                spacing = 1000.0 * (width - GetTextWidth(text)) / spaceCount / Size;
                text = text.Replace(" ", string.Format(CultureInfo.InvariantCulture, ")-{0:0.######}( ", spacing));
            }
            // The outer parentheses open the first piece and close the last one, so "a b c" ends
            // up as "(a)-500( b)-500( c)".
            text = "(" + text + ")";
            return WinAnsiEncoding.Instance.Encode(text);
        }
        internal virtual string EscapeString(string text)
        {
            var sb = new StringBuilder(text);
            // Backslashes are doubled first, because doing it later would also double the
            // backslashes that the following replacements insert.
            sb.Replace("\\", "\\\\");
            sb.Replace("\n", "\\n");
            sb.Replace("\r", "\\r");
            sb.Replace("\t", "\\t");
            sb.Replace("\b", "\\b");
            sb.Replace("\f", "\\f");
            sb.Replace("(", "\\(");
            sb.Replace(")", "\\)");
            return sb.ToString();
        }

        /// <summary>
        /// The base version does nothing.
        /// </summary>
        internal virtual void UpdateTextSubset(string text)
		{ }

        /// <summary>Calculates fit text length for the font.</summary>
        protected internal virtual int GetFittedTextLength(string text, double width, PdfStringLayoutOptions slo)
        {
            // Returns how many characters of text fit in width. The text is consumed in segments,
            // each of which is a word, a single separator or a "\r\n" pair. For example, with
            // "Hello"=30, " "=5, "world"=35 and width 60, "Hello" brings the count to 5 and the
            // space to 6, while "world" would reach 70, so 6 is returned.
            int fittedLength = 0;
            int segmentLength = 0;
            int trimmedLength = 0;
            double lineWidth = 0.0;
            var spaces = new[]
			{
				' '
			};
            var separators = new[]
			{
				' ',
				'\r',
				'\n'
			};
            var isWord = false;
            var isFirstWord = true;
            string remaining;
            // For justified text, leading spaces are skipped while measuring, and trimmedLength
            // adds them back to the returned count.
            if (slo.HorizontalAlign == PdfStringHorizontalAlign.Justified)
            {
                remaining = text.TrimStart(spaces);
                trimmedLength = text.Length - remaining.Length;
            }
            else
                remaining = text;
            do
            {
                var separatorIndex = remaining.IndexOfAny(separators);
                string segment;
                if (separatorIndex >= 0)
                {
                    if (separatorIndex == 0)
                    {
                        segmentLength = 1;
                        // A "\r\n" pair is taken as one two-character segment, so the line break
                        // is counted whole.
                        if (remaining[0] == '\r' && remaining.Length > 1 && remaining[1] == '\n')
                            segmentLength = 2;
                        isWord = false;
                    }
                    else
                    {
                        segmentLength = separatorIndex;
                        isWord = true;
                    }
                    segment = remaining.Substring(0, segmentLength);
                    remaining = remaining.Substring(segmentLength);
                }
                else
                {
                    segment = remaining;
                    segmentLength = segment.Length;
                    remaining = "";
                    isWord = true;
                }
                var segmentWidth = GetTextWidth(segment);
                // Only words can stop the loop here, and never the first word, whose overflow is
                // handled below. Separators are always added, so a trailing space may push
                // lineWidth past width.
                if (isWord && lineWidth + segmentWidth > width && !isFirstWord)
                    break;
                lineWidth += segmentWidth;
                fittedLength += segmentLength;
                if (isWord && isFirstWord)
                {
                    isFirstWord = false;
                    // A first word that is wider than the line is either split by characters or
                    // reported as a negative length.
                    if (segmentWidth > width)
                    {
                        if (slo.SplitLongWords)
                        {
                            var fittedWidth = 0.0;
                            // Counting starts from zero again and adds characters while they fit;
                            // if even the first character is too wide, fittedLength stays 0.
                            for (fittedLength = 0; fittedLength < segment.Length; ++fittedLength)
                            {
                                var charWidth = GetTextWidth(segment.Substring(fittedLength, 1));
                                if (fittedWidth + charWidth > width)
                                    break;
                                fittedWidth += charWidth;
                            }
                            break;
                        }
                        // A negative count tells the caller that the first word does not fit. For
                        // an 11-character word with nothing before it this gives -11, and
                        // trimmedLength is still added on return.
                        fittedLength = -fittedLength;
                        break;
                    }
                }
                // A line-break segment has already been counted, so it ends the line with its
                // characters included.
                if (segment != "" && (segment[0] == '\r' || segment[0] == '\n'))
                    break;
            }
            while (!(remaining == ""));
            return fittedLength + trimmedLength;
        }
        /// <summary>Gets or sets the size of the font.</summary>
        public double Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }
        /// <summary>Gets or sets a value describing whether the text is bold.</summary>
        public virtual bool Bold
        {
            get
            {
                return bold;
            }
            set
            {
                bold = value;
            }
        }
        /// <summary>Gets or sets a value describing whether the text is italic.</summary>
        public virtual bool Italic
        {
            get
            {
                return italic;
            }
            set
            {
                italic = value;
            }
        }
        /// <summary>Gets or sets a value that indicates whether the text is underlined.</summary>
        public bool Underline
        {
            get
            {
                return underline;
            }
            set
            {
                underline = value;
            }
        }
        /// <summary>Gets or sets a value that indicates whether the text is striked.</summary>
        public bool Strikethrough
        {
            get
            {
                return strikethrough;
            }
            set
            {
                strikethrough = value;
            }
        }
        /// <summary>
        /// Gets or sets the vertical offset between strikeout line and text baseline.
        /// </summary>
        public double StrikethroughOffset
        {
            get
            {
                return strikethroughOffset;
            }
            set
            {
                strikethroughOffset = value;
            }
        }
        internal virtual double GetTextWidth(string text)
        {
            // GetCharWidth values are summed in thousandths of the font size and then scaled: two
            // characters of width 500 at Size 12 give 1000 * 12 / 1000 = 12.
            double textWidth = 0.0;
            if (text != null)
            {
                int index;
                for (index = 0; index < text.Length; ++index)
                    textWidth += GetCharWidth(text[index]);
            }
            double boldItalicExtra = 0.0;
            // When both Bold and Italic are set, Size / 10 * 0.39 is added once per call, not per
            // character; at Size 12 that is 0.468.
            if (Bold && Italic)
                boldItalicExtra = (Size / 10.0) * 0.39;
            return textWidth * Size / 1000.0 + boldItalicExtra;
        }

        internal abstract double GetCharWidth(char character);

        internal static PdfFont CreateFont(PdfCosDictionary fontDictionary)
        {
            // Subtypes other than /Type1, /TrueType and /Type0 match no case, so the result stays
            // null.
            PdfFont pdfFont = null;
            string subtype = fontDictionary.GetKeyValueAsString("/Subtype", "");
            string baseFont = fontDictionary.GetKeyValueAsString("/BaseFont", "");
            switch (subtype)
            {
                case "/Type1":
                    if (fontDictionary[PdfNames.FontDescriptor] is PdfCosDictionary)
                    {
                        // A name in the standard-font list with no /Widths entry becomes a
                        // PdfStandardFont; a name outside the list, or one that carries its own
                        // widths, becomes a PdfType1Font.
                        if (Array.IndexOf(FontData.ms_fontNames, baseFont) != -1 && fontDictionary[PdfNames.Widths] == null)
                            pdfFont = new PdfStandardFont(fontDictionary);
                        else
                            pdfFont = new PdfType1Font(fontDictionary);
					}
                    else
                    {
                        // Without a descriptor the font is treated as standard, and a missing
                        // /Encoding is written into the passed dictionary as WinAnsiEncoding.
                        pdfFont = new PdfStandardFont(fontDictionary);
                        if (fontDictionary[PdfNames.Encoding] == null)
                            fontDictionary[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                    }
                    break;
                case "/TrueType":
                    pdfFont = new PdfTrueTypeFont(fontDictionary, false);
					break;
                case "/Type0":
                    // A BaseFont at a positive index in the CJK name list becomes a
                    // CjkStandardFont; any other /Type0 font is chosen by its first descendant
                    // font.
                    if (Array.IndexOf(CjkFontData.ms_fontNames, baseFont) > 0)
                    {
                        pdfFont = new CjkStandardFont(fontDictionary);
					}
                    else
                    {
                        PdfCosArray descendantFonts = fontDictionary.GetKeyValueAsArray("/DescendantFonts", null);
                        if (descendantFonts != null)
                        {
                            PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
                            subtype = descendantFont.GetKeyValueAsString("/Subtype", "");
                            // A /CIDFontType2 descendant is handled as a TrueType font, and any
                            // other subtype becomes a CompositeFont. A /Type0 font without
                            // /DescendantFonts leaves the result null.
                            if (subtype == "/CIDFontType2")
                            {
                                pdfFont = new PdfTrueTypeFont(fontDictionary, false);
                            }
                            else
                            {
                                pdfFont = new CompositeFont(fontDictionary);
                            }
                        }
                    } break;
            }
            return pdfFont;
        }
    }
}
