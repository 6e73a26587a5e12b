using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Represents font metrics file and operations with it.
    /// </summary>
    internal class PfmParser
    {
        /// <summary>
        /// Font metrics file path.
        /// </summary>
        protected string filePath;


        /// <summary>
        /// Initializes a new instance of the <see cref="PfmParser"/> class.
        /// </summary>
        /// <param name="filePath">The font metrics file path.</param>
        internal PfmParser(string filePath)
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Reads font information from font metrics stream.
        /// </summary>
        /// <param name="metricsStream">The font metrics stream.</param>
        /// <returns>Font information.</returns>
        internal Type1FontInfo Parse(Stream metricsStream)
        {
            // All multi-byte values in the metrics file are little-endian.
            LittleEndianReader reader = new LittleEndianReader(metricsStream);

            // The header must be read first, because the later reads seek to offsets it supplies.
            PfmHeader header = this.ReadHeader(reader);

            PfmExtendedMetrics extMetrics = this.ReadExtendedMetrics(reader, (long)header.extMetricsOffset);

            string title = this.ReadFontName(reader, (long)header.driverInfo);
            // With no stored name, the file name without its folder and extension is used, so
            // C:\Fonts\Sample.pfm gives Sample. Only a backslash is treated as a folder separator
            // here.
            if (title == "")
            {
                int startPos = this.filePath.LastIndexOf("\\");
                startPos = startPos == -1 ? 0 : startPos + 1;
                int endPos = this.filePath.LastIndexOf(".");
                endPos = endPos == -1 ? this.filePath.Length : endPos;

                title = this.filePath.Substring(startPos, endPos - startPos);
            }

            int[] widths = this.ReadWidths(reader, (long)header.extentTable, header.firstChar, header.lastChar);

            // The font is fixed pitch when bit 0 of pitchAndFamily is set or when the average and
            // maximum widths are equal.
            Type1FontInfo information = new Type1FontInfo()
            {
                FontName = title,
                IsFixedPitch = (header.pitchAndFamily & 1) == 1 || header.avgWidth == header.maxWidth,
                Ascender = header.ascent,
                CapHeight = extMetrics.capHeight,
                Descender = extMetrics.lowerCaseDescent
            };
            // The box is estimated from the metrics with fixed margins. For example, a
            // proportional font with maxWidth 1000, ascent 800 and descent 200 gives {-100, -205,
            // 1010, 805}.
            information.FontBBox = new double[4] { information.IsFixedPitch ? -20 : -100, -(extMetrics.lowerCaseDescent + 5), header.maxWidth + 10, header.ascent + 5 };
            // slant is divided by ten, so -120 becomes -12.0.
            information.ItalicAngle = extMetrics.slant / 10.0f;
            // This is a fixed value; nothing in the metrics feeds it.
            information.StdVW = 80.0;
            information.XHeight = extMetrics.xHeight;
            information.FirstChar = header.firstChar;
            information.LastChar = header.lastChar;


            double spaceWidth = 0.0;

            // Widths is indexed by character code, so it must hold at least lastChar + 1 entries.
            // The local widths array is indexed from firstChar.
            for (int i = header.firstChar; i <= header.lastChar; i++)
            {
                information.Widths[i] = widths[i - header.firstChar];
                if (i == 32)
                {
                    spaceWidth = widths[i - header.firstChar];
                }
            }

            // The default width is the width of code 32 when that code lies in range, otherwise 0.
            information.DefaultWidth = spaceWidth;

            return information;
        }

        /// <summary>
        /// Reads the font metrics header.
        /// </summary>
        /// <param name="reader">The font metrics reader.</param>
        /// <returns>The font metrics header.</returns>
        private PfmHeader ReadHeader(EndianReader reader)
        {
            PfmHeader header = new PfmHeader()
            {
                version = reader.ReadUInt16(),
                size = reader.ReadUInt32(),
                copyright = reader.ReadBytes(60),
                type = reader.ReadUInt16(),
                points = reader.ReadUInt16(),
                vertRes = reader.ReadUInt16(),
                horizRes = reader.ReadUInt16(),
                ascent = reader.ReadUInt16(),
                internalLeading = reader.ReadUInt16(),
                externalLeading = reader.ReadUInt16(),
                italic = (byte)reader.ReadByte(),
                underline = (byte)reader.ReadByte(),
                strikeOut = (byte)reader.ReadByte(),
                weight = reader.ReadUInt16(),
                charSet = (byte)reader.ReadByte(),
                pixWidth = reader.ReadUInt16(),
                pixHeight = reader.ReadUInt16(),
                pitchAndFamily = (byte)reader.ReadByte(),
                avgWidth = reader.ReadUInt16(),
                maxWidth = reader.ReadUInt16(),
                firstChar = (byte)reader.ReadByte(),
                lastChar = (byte)reader.ReadByte(),
                defaultChar = (byte)reader.ReadByte(),
                breakChar = (byte)reader.ReadByte(),
                widthBytes = reader.ReadUInt16(),
                device = reader.ReadUInt32(),
                face = reader.ReadUInt32(),
                bitsPointer = reader.ReadUInt32(),
                bitsOffset = reader.ReadUInt32(),
                sizeFields = reader.ReadUInt16(),
                extMetricsOffset = reader.ReadUInt32(),
                extentTable = reader.ReadUInt32(),
                originTable = reader.ReadUInt32(),
                pairKernTable = reader.ReadUInt32(),
                trackKernTable = reader.ReadUInt32(),
                driverInfo = reader.ReadUInt32()
            };

            return header;
        }

        /// <summary>
        /// Reads the extended font metrics.
        /// </summary>
        /// <param name="reader">The font metrics reader.</param>
        /// <param name="offset">Extended metrics start position.</param>
        /// <returns>The extended font metrics.</returns>
        private PfmExtendedMetrics ReadExtendedMetrics(EndianReader reader, long offset)
        {
            // The seek is absolute, so the stream must be seekable and the offset counts from its
            // start.
            reader.BaseStream.Seek(offset, SeekOrigin.Begin);

            PfmExtendedMetrics extMetrics = new PfmExtendedMetrics()
            {
                size = reader.ReadUInt16(),
                generatorHeader = reader.ReadBytes(12),
                capHeight = reader.ReadUInt16(),
                xHeight = reader.ReadUInt16(),
                lowerCaseAscent = reader.ReadUInt16(),
                lowerCaseDescent = reader.ReadUInt16(),
                slant = reader.ReadInt16(),
                superScript = reader.ReadInt16(),
                subScript = reader.ReadInt16(),
                superScriptSize = reader.ReadInt16(),
                subScriptSize = reader.ReadInt16(),
                underlineOffset = reader.ReadInt16(),
                underlineWidth = reader.ReadInt16()
            };

            return extMetrics;
        }

        /// <summary>
        /// Reads the font name.
        /// </summary>
        /// <param name="reader">The font metrics reader.</param>
        /// <param name="offset">The font name start position.</param>
        /// <returns>The font name.</returns>
        private string ReadFontName(EndianReader reader, long offset)
        {
            // The name is read from a fixed 256-byte window and cut at the first zero byte.
            // Without a zero byte, all 256 bytes are decoded.
            reader.BaseStream.Seek(offset, SeekOrigin.Begin);
            byte[] titleData = reader.ReadBytes(256);

            int len = 0;
            for (; len < 256; len++)
            {
                if (titleData[len] == 0)
                {
                    break;
                }
            }

            string title = WinAnsiEncoding.Instance.Decode(titleData, 0, len);

            return title;
        }

        /// <summary>
        /// Reads character widths.
        /// </summary>
        /// <param name="reader">The font metrics reader.</param>
        /// <param name="offset">Widths table start position.</param>
        /// <param name="firstChar">The first character code.</param>
        /// <param name="lastChar">The last character code.</param>
        /// <returns>Character widths.</returns>
        private int[] ReadWidths(EndianReader reader, long offset, byte firstChar, byte lastChar)
        {
            // There is one 16-bit width per code from firstChar to lastChar inclusive, so 32..255
            // gives 224 entries. A lastChar below firstChar gives a negative size, and the array
            // creation fails.
            int[] widths = new int[lastChar - firstChar + 1];

            reader.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < widths.Length; i++)
            {
                widths[i] = reader.ReadUInt16();
            }

            return widths;
        }
    }
}
