using System;
using System.Text;
using System.Globalization;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// A built-in Asian CID font. It writes a Type0 font with a single CIDFontType2 descendant, and
    /// uses fixed widths for measuring.
    /// </summary>
    internal class CjkStandardFont : PdfFont
    {
        private CjkFontFace fontFace;

        internal CjkStandardFont(PdfStandardFontFace standardFontFace, double size)
        {
            var faceIndex = (int)standardFontFace;
            // Assumes the standard face values for these fonts start at 100 and map one to one
            // onto CjkFontFace values.
            fontFace = (CjkFontFace)(faceIndex - 100);
            Size = size;
            FontDictionary = CreateFontDictionary();
            LoadFontMetrics();
        }

        internal CjkStandardFont(CjkFontFace face, double size)
        {
            fontFace = face;
            Size = size;
            FontDictionary = CreateFontDictionary();
            LoadFontMetrics();
        }

        internal CjkStandardFont(PdfCosDictionary fontDictionary)
        {
            FontDictionary = fontDictionary;
            LoadFontMetrics();
        }

        internal CjkFontFace FontFace
        {
            get
            {
                return fontFace;
            }
            set
            {
                if (value == fontFace)
                    return;
                fontFace = value;
                // The dictionary is rebuilt on a face change, but the metrics are not reloaded.
                FontDictionary = CreateFontDictionary();
            }
        }

        internal override double GetCharWidth(char character)
        {
            return GetFixedCharWidth(character);
        }

      
        internal double GetFixedCharWidth(char character)
        {
            // Half width for characters below 256 and full width above, in thousandths of the font
            // size.
            if (character < 256)
                return 500.0;
            return 1000.0;
        }

        private PdfCosDictionaryContainer CreateFontDictionary()
        {
            var faceIndex = (int)fontFace;
            // Faces come in groups of four per family, so family-level tables are indexed by face
            // / 4 and name tables by the face itself. For example, face 6 uses family 1.
            var familyIndex = faceIndex / 4;
            var style = new PdfCosDictionary();
            style[PdfNames.Panose] = new PdfCosString(CjkFontData.ms_cidSystemInfo[familyIndex][3]);
            var descriptor = new PdfCosDictionaryContainer();
            descriptor[PdfNames.Type] = PdfNames.FontDescriptor;
            descriptor[PdfNames.FontName] = new PdfCosName(CjkFontData.ms_fontNames[faceIndex]);
            descriptor[PdfNames.Flags] = new PdfCosNumber(CjkFontData.ms_flags[familyIndex]);
            descriptor[PdfNames.FontBBox] = new RawCosObject(CjkFontData.ms_fontBBoxes[familyIndex]);
            descriptor[PdfNames.ItalicAngle] = new PdfCosNumber(CjkFontData.ms_fontDescriptorValues[familyIndex][0]);
            descriptor[PdfNames.Ascent] = new PdfCosNumber(CjkFontData.ms_fontDescriptorValues[familyIndex][1]);
            descriptor[PdfNames.Descent] = new PdfCosNumber(CjkFontData.ms_fontDescriptorValues[familyIndex][2]);
            descriptor[PdfNames.Leading] = new PdfCosNumber(CjkFontData.ms_fontDescriptorValues[familyIndex][3]);
            descriptor[PdfNames.CapHeight] = new PdfCosNumber(CjkFontData.ms_fontDescriptorValues[familyIndex][4]);
            descriptor[PdfNames.XHeight] = new PdfCosNumber(CjkFontData.ms_fontDescriptorValues[familyIndex][5]);
            descriptor[PdfNames.StemV] = new PdfCosNumber(CjkFontData.ms_fontDescriptorValues[familyIndex][6]);
            descriptor[PdfNames.StemH] = new PdfCosNumber(CjkFontData.ms_fontDescriptorValues[familyIndex][7]);
            descriptor[PdfNames.AvgWidth] = new PdfCosNumber(CjkFontData.ms_fontDescriptorValues[familyIndex][8]);
            descriptor[PdfNames.MaxWidth] = new PdfCosNumber(CjkFontData.ms_fontDescriptorValues[familyIndex][9]);
            descriptor[PdfNames.MissingWidth] = new PdfCosNumber(CjkFontData.ms_fontDescriptorValues[familyIndex][10]);
            descriptor[PdfNames.Style] = style;
            var systemInfo = new PdfCosDictionary();
            systemInfo[PdfNames.Registry] = new PdfCosString(CjkFontData.ms_cidSystemInfo[familyIndex][0]);
            systemInfo[PdfNames.Ordering] = new PdfCosString(CjkFontData.ms_cidSystemInfo[familyIndex][1]);
            systemInfo[PdfNames.Supplement] = new RawCosObject(CjkFontData.ms_cidSystemInfo[familyIndex][2]);
            var cidFont = new PdfCosDictionaryContainer();
            cidFont[PdfNames.Type] = PdfNames.Font;
            cidFont[PdfNames.Subtype] = PdfNames.CIDFontType2;
            cidFont[PdfNames.BaseFont] = new PdfCosName(CjkFontData.ms_fontNames[faceIndex]);
            cidFont[PdfNames.CIDSystemInfo] = systemInfo;
            cidFont[PdfNames.FontDescriptor] = descriptor;
            cidFont[PdfNames.W] = new RawCosObject(CjkFontData.ms_widths[familyIndex]);
            cidFont[PdfNames.DW] = new PdfCosNumber(1000.0);
            var type0Font = new PdfCosDictionaryContainer();
            type0Font[PdfNames.Type] = PdfNames.Font;
            type0Font[PdfNames.Subtype] = PdfNames.Type0;
            type0Font[PdfNames.Encoding] = new PdfCosName(CjkFontData.ms_encodings[familyIndex]);
            type0Font[PdfNames.BaseFont] = new PdfCosName(CjkFontData.ms_fontNames[faceIndex]);
            var descendantFonts = new PdfCosArray();
            descendantFonts.Add(cidFont);
            type0Font[PdfNames.DescendantFonts] = descendantFonts;
            return type0Font;
        }

        private void LoadFontMetrics()
        {
            var descendantFonts = FontDictionary[PdfNames.DescendantFonts] as PdfCosArray;
            var cidFont = descendantFonts[0] as PdfCosDictionary;
            var descriptor = cidFont[PdfNames.FontDescriptor] as PdfCosDictionary;
            // Reads the /FontName without its leading slash; a missing entry yields "/", which
            // becomes an empty name.
            var fontName = PdfUtils.UnescapeName(descriptor.GetKeyValueAsString("/FontName", "/").Substring(1));
            var fontBBox = descriptor[PdfNames.FontBBox] as PdfCosArray;
            if (fontBBox == null)
            {
                // The bounding box may be stored as bracketed text rather than an array; it is
                // parsed only when it holds exactly four numbers.
                var bboxText = descriptor[PdfNames.FontBBox] as RawCosObject;
                if (bboxText != null)
                {
                    var parts = bboxText.Value.Split(new[]
					{
						' ',
						'[',
						']'
					}, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 4)
                    {
                        fontBBox = new PdfCosArray();
                        var result = 0.0;
                        for (var index = 0; index < parts.Length; ++index)
                        {
                            // A number that does not parse is stored as 0.
                            double.TryParse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture, out result);
                            fontBBox.Add(new PdfCosNumber(result));
                        }
                    }
                }
            }
            if (fontBBox == null)
            {
                // The fallback box is 0 0 1000 1000.
                var defaultBBox = new double[4];
                defaultBBox[2] = 1000.0;
                defaultBBox[3] = 1000.0;
                fontBBox = new PdfCosArray(defaultBBox);
            }
            var ascent = descriptor.GetKeyValueAsNumber("/Ascent", 0.0);
            var descent = descriptor.GetKeyValueAsNumber("/Descent", 0.0);
            var leading = descriptor.GetKeyValueAsNumber("/Leading", 0.0);
            var capHeightValue = descriptor.GetKeyValueAsNumber("/CapHeight", 0.0);
            var xHeigthUppercaseValue = descriptor.GetKeyValueAsNumber("/XHeight", 0.0);
            var stemV = descriptor.GetKeyValueAsNumber("/StemV", 0.0);
            var stemH = descriptor.GetKeyValueAsNumber("/StemH", 0.0);
            var avgWidth = descriptor.GetKeyValueAsNumber("/AvgWidth", 0.0);
            var maxWidth = descriptor.GetKeyValueAsNumber("/MaxWidth", 0.0);
            fontMetrics = new PdfFontMetrics(fontName, ascent, descent, leading, capHeightValue, xHeigthUppercaseValue, stemV, stemH, avgWidth, maxWidth, fontBBox.ToDoubleArray());
        }

        internal override double ScaledAscent
        {
            get
            {
                var familyIndex = (int)fontFace / 4;
                // Uses family table entry 4, the same value written as /CapHeight, scaled by Size.
                return Size * CjkFontData.ms_fontDescriptorValues[familyIndex][4] / 1000.0;
            }
        }

        internal override double AdjustedSize
        {
            get
            {
                return Size;
            }
        }

        internal override bool IsSimpleFont
        {
            get
            {
                return false;
            }
        }

        protected internal override int GetFittedTextLength(string text, double width, PdfStringLayoutOptions slo)
        {
            // Breaks at the first character that does not fit, going back to the last space when
            // there is one. A line break is included in the returned count.
            var length = text.Length;
            var index = 0;
            var lastIndex = 0;
            var lastSpace = 0;
            var lineBreak = -1;
            var charWidth = 0.0;
            var lineWidth = 0.0;
            var fittedLength = 0;
            var separators = new[]
			{
				' ',
				'\r',
				'\n'
			};
            while (index < length)
            {
                if (text[index] == ' ')
                {
                    lastSpace = index;
                    lastIndex = index;
                }
                if (text[index] == '\r' || text[index] == '\n')
                {
                    lineBreak = index;
                    break;
                }
                charWidth = (GetCharWidth(text[index]) * Size) / 1000.0;
                if (lineWidth + charWidth > width)
                    break;
                lineWidth += charWidth;
                ++index;
            }
            // True only when the loop stopped on a CR or LF; the result takes the break character
            // itself. Because lineBreak starts at -1, it cannot match otherwise.
            if (lineBreak == index)
                fittedLength = lineBreak + 1;
            else if ((index > 0 && (lastIndex == index || lastSpace == 0)) || index == length)
                fittedLength = index;
            else if (lastIndex == 0)
            {
                if (lastSpace == 0)
                {
                    int separatorIndex = text.IndexOfAny(separators, lastSpace);
                    fittedLength = separatorIndex != -1 ? separatorIndex + 1 : text.Length;
                }
                else
                    fittedLength = lastSpace + 1;
            }
            else
                fittedLength = lastIndex + 1;
            return fittedLength;
        }

        internal override byte[] EncodeDelimitedString(string text)
        {
            var stringBuilder = new StringBuilder("<");
            for (var index = 0; index < text.Length; ++index)
            {
                var character = text[index];
                // Each UTF-16 code unit is written as four hex digits, high byte first.
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (character >> 8) & byte.MaxValue, character & byte.MaxValue);
            }
            stringBuilder.Append(">");
            var encoded = WinAnsiEncoding.Instance.Encode(stringBuilder.ToString());
            return encoded;
        }

        internal override byte[] EncodeJustifiedString(string text, double width)
        {
            byte[] data = null;
            var spaceCount = 0;
            int index;
            for (index = 0; index < text.Length; ++index)
            {
                if (text[index] == ' ')
                    ++spaceCount;
            }
            var separateSequence = "";
            if (spaceCount > 0)
            {
                var spacing = 1000.0 * (width - GetTextWidth(text)) / spaceCount / Size;
                // Closes the hex string, adds the negative spacing and reopens it, so the spacing
                // is inserted before each space's own code.
                separateSequence = string.Format(CultureInfo.InvariantCulture, ">-{0:0.######}<", spacing);
            }
            var stringBuilder = new StringBuilder("<");
            for (index = 0; index < text.Length; ++index)
            {
                if (text[index] == ' ')
                    stringBuilder.Append(separateSequence);
                var character = text[index];
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (character >> 8) & byte.MaxValue, character & byte.MaxValue);
            }
            stringBuilder.Append(">");
            data = WinAnsiEncoding.Instance.Encode(stringBuilder.ToString());
            return data;
        }
    }
}
