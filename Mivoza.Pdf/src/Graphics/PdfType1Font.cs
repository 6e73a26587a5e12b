/*
 * Builds and wraps a simple PDF Type 1 font. One path parses AFM or PFM metrics and writes a new
 * font dictionary with a descriptor, a 256-entry /Widths array and, when embedding, a
 * Flate-compressed font program, fixing the encoding to WinAnsi. The other path adopts an existing
 * font dictionary and reads its /Widths and /Encoding back. Both paths end in LoadFontMetrics,
 * which needs FontDictionary already set. Character widths come from encoding a character to a
 * byte code and indexing the widths array with it.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    public class PdfType1Font : PdfFont
    {
        /// <summary>
        /// One width per single-byte code, 256 entries when set; stays null when an existing
        /// dictionary has no /Widths array, which makes every width 0.
        /// </summary>
        private double[] widths;

        internal PdfType1Font(Stream metricsStream, bool isAfm, Stream fontStream, double size, bool embed)
        {
            Size = size;
            Type1FontInfo metrics;
            // AFM metrics are parsed through a static call, while PFM needs a parser instance.
            if (isAfm)
                metrics = AfmParser.Parse(metricsStream);
            else
            {
                PfmParser pfmParser = new PfmParser("");
                metrics = pfmParser.Parse(metricsStream);
            }

            // Also fills the widths field as a side effect; with embed false no font stream is
            // passed, so no /FontFile is written.
            FontDictionary = CreateFontDictionary(metrics, embed ? fontStream : null);
            // Must match the /WinAnsiEncoding name written into the dictionary, since widths are
            // looked up by the codes this encoding produces.
            encoding = WinAnsiEncoding.Instance;
            LoadFontMetrics();
        }

        /// <summary>
        /// Size is not set by this constructor.
        /// </summary>
        internal PdfType1Font(PdfCosDictionary fontDictionary)
        {
            FontDictionary = fontDictionary;

            PdfCosArray widthsArray = fontDictionary[PdfNames.Widths] as PdfCosArray;
            if (widthsArray != null)
            {
                double[] values = widthsArray.ToDoubleArray();

                // Missing /FirstChar and /LastChar default to the full 0..255 range.
                int firstChar = fontDictionary.GetKeyValueAsInteger("/FirstChar", 0);
                int lastChar = fontDictionary.GetKeyValueAsInteger("/LastChar", 0xFF);

                // Codes are clamped to 0..255 and each takes values[code - firstChar]; e.g.
                // FirstChar 32 with 95 values fills codes 32..126 and leaves the rest 0. The
                // subtraction is done in long so an extreme negative FirstChar cannot overflow,
                // and index < values.Length drops codes past a short array.
                widths = new double[0x100];
                int first = Math.Max(firstChar, 0);
                int last = Math.Min(lastChar, widths.Length - 1);
                for (int code = first; code <= last; code++)
                {
                    long index = (long)code - firstChar;
                    if (index < values.Length)
                        widths[code] = values[index];
                }
            }

            // Encoding is read from the dictionary here, unlike the metrics path, which fixes
            // WinAnsi.
            encoding = PdfEncoding.FromCosObject(fontDictionary[PdfNames.Encoding]);
            LoadFontMetrics();
        }

        public static PdfType1Font CreateWithAfmMetrics(Stream metricsStream, Stream fontStream, double size, bool embed)
        {
            return new PdfType1Font(metricsStream, true, fontStream, size, embed);
        }

        public static PdfType1Font CreateWithPfmMetrics(Stream metricsStream, Stream fontStream, double size, bool embed)
        {
            return new PdfType1Font(metricsStream, false, fontStream, size, embed);
        }

        private PdfCosDictionaryContainer CreateFontDictionary(Type1FontInfo metrics, Stream fontStream)
        {
            // Every code gets a width: the metrics value if present, otherwise the font's default
            // width.
            widths = new double[0x100];
            for (int code = 0; code < 0x100; code++)
            {
                if (metrics.Widths.ContainsKey(code))
                    widths[code] = metrics.Widths[code];
                else
                    widths[code] = metrics.DefaultWidth;
            }

            PdfCosDictionaryContainer descriptor = new PdfCosDictionaryContainer();
            descriptor[PdfNames.Type] = PdfNames.FontDescriptor;
            // Font names are escaped and prefixed with a slash; LoadFontMetrics undoes this with
            // Substring(1) and UnescapeName.
            descriptor[PdfNames.FontName] = new PdfCosName("/" + PdfUtils.EscapeName(metrics.FontName));
            descriptor[PdfNames.CapHeight] = new PdfCosNumber(metrics.CapHeight);
            descriptor[PdfNames.Ascent] = new PdfCosNumber(metrics.Ascender);
            descriptor[PdfNames.Descent] = new PdfCosNumber(metrics.Descender);
            descriptor[PdfNames.ItalicAngle] = new PdfCosNumber(metrics.ItalicAngle);
            descriptor[PdfNames.StemV] = new PdfCosNumber(metrics.StdVW);
            descriptor[PdfNames.FontBBox] = new PdfCosArray(metrics.FontBBox);
            descriptor[PdfNames.Flags] = new PdfCosNumber(metrics.Flags);
            if (fontStream != null)
            {
                int[] lengths = new int[3];
                // The reader returns the font data plus the three section lengths, which are
                // written as /Length1 to /Length3.
                PdfBlockStream fontData = PfbReader.ReadSections(fontStream, out lengths);

                PdfCosStream fontFile = new PdfCosStream();
                // The data is Flate-compressed, and the uncompressed block stream is disposed once
                // it has been encoded.
                fontFile.InternalStream = StreamFilters.EncodeFlate(fontData);
                fontData.Dispose();
                fontData = null;
                fontFile[PdfNames.Filter] = PdfNames.FlateDecode;
                fontFile[PdfNames.Length1] = new PdfCosNumber(lengths[0]);
                fontFile[PdfNames.Length2] = new PdfCosNumber(lengths[1]);
                fontFile[PdfNames.Length3] = new PdfCosNumber(lengths[2]);
                descriptor[PdfNames.FontFile] = fontFile;
            }

            PdfCosDictionaryContainer fontDictionary = new PdfCosDictionaryContainer();
            fontDictionary[PdfNames.Type] = PdfNames.Font;
            fontDictionary[PdfNames.Subtype] = PdfNames.Type1;
            fontDictionary[PdfNames.BaseFont] = new PdfCosName("/" + PdfUtils.EscapeName(metrics.FontName));
            fontDictionary[PdfNames.Name] = new PdfCosName("/" + PdfUtils.EscapeName(metrics.FontName));
            fontDictionary[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
            // FirstChar 0 and LastChar 255 line the 256 widths up one-to-one with codes, which the
            // dictionary constructor relies on when reading them back.
            fontDictionary[PdfNames.FirstChar] = new PdfCosNumber(0);
            fontDictionary[PdfNames.LastChar] = new PdfCosNumber(0xFF);
            PdfCosArray widthsArray = new PdfCosArray(widths);
            fontDictionary[PdfNames.Widths] = widthsArray;
            fontDictionary[PdfNames.FontDescriptor] = descriptor;
            return fontDictionary;
        }

        private void LoadFontMetrics()
        {
            // Without a descriptor, fontMetrics is left unchanged.
            PdfCosDictionary descriptor = FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
            if (descriptor != null)
            {
                // The "/" default makes Substring(1) yield an empty name rather than fail.
                string fontName = PdfUtils.UnescapeName(descriptor.GetKeyValueAsString("/FontName", "/").Substring(1));
                PdfCosArray bbox = descriptor[PdfNames.FontBBox] as PdfCosArray;
                if (bbox == null)
                    bbox = new PdfCosArray(new double[4]);

                double ascent = descriptor.GetKeyValueAsNumber("/Ascent", 0);
                double descent = descriptor.GetKeyValueAsNumber("/Descent", 0);
                double leading = descriptor.GetKeyValueAsNumber("/Leading", 0);
                double capHeight = descriptor.GetKeyValueAsNumber("/CapHeight", 0);
                double xHeight = descriptor.GetKeyValueAsNumber("/XHeight", 0);
                double stemV = descriptor.GetKeyValueAsNumber("/StemV", 0);
                double stemH = descriptor.GetKeyValueAsNumber("/StemH", 0);
                double avgWidth = descriptor.GetKeyValueAsNumber("/AvgWidth", 0);
                double maxWidth = descriptor.GetKeyValueAsNumber("/MaxWidth", 0);

                fontMetrics = new PdfFontMetrics(fontName, ascent, descent, leading, capHeight, xHeight, stemV, stemH, avgWidth, maxWidth, bbox.ToDoubleArray());
            }
        }


        internal override double ScaledAscent
        {
            get
            {
                // CapHeight is preferred, then Ascent, then 750, and negative values count as
                // missing; e.g. Size 12 with CapHeight 700 gives 12 * 700 / 1000 = 8.4.
                double height = 750;
                PdfCosDictionary descriptor = FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
                if (descriptor != null)
                {
                    height = descriptor.GetKeyValueAsNumber("/CapHeight", -1);
                    if (height < 0)
                    {
                        height = descriptor.GetKeyValueAsNumber("/Ascent", -1);
                        if (height < 0)
                            height = 750;
                    }
                }

                return (Size * height) / 1000;
            }
        }

        internal override double AdjustedSize
        {
            get { return Size; }
        }

        internal override bool IsSimpleFont
        {
            get { return true; }
        }

        internal override byte[] EncodeDelimitedString(string text)
        {
            // Text passes through EscapeString before the parentheses are added, so only the
            // delimiters stay literal; the whole literal string is then encoded.
            text = "(" + EscapeString(text) + ")";
            byte[] bytes = encoding.Encode(text);
            return bytes;
        }

        internal override double GetCharWidth(char ch)
        {
            // Only the first encoded byte indexes widths, and the result is not scaled by Size;
            // e.g. 'A' under WinAnsi gives widths[65].
            byte[] bytes = encoding.Encode(ch.ToString());
            double width = 0;
            if (widths != null && bytes[0] < widths.Length)
                width = widths[bytes[0]];

            return width;
        }

    }
}
