using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Fonts.TrueType;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// TrueType font program: reads the tables a PDF font needs (head, hhea, hmtx, maxp, cmap,
    /// name, OS/2, post), maps characters to glyphs, gives glyph widths, builds the PDF font
    /// dictionary (Type0/Identity-H or simple TrueType/WinAnsi) and supplies the font program and
    /// a ToUnicode map for embedding. The whole font program is embedded (no subsetting).
    /// </summary>
    internal abstract class TrueTypeFontProgram
    {
        protected Stream fontStream;
        protected BinaryReader reader;
        protected OffsetTable offsetTable;
        protected Dictionary<string, DirectoryEntry> tableDirectory;

        private bool loaded;
        private byte[] fontProgram;
        private int unitsPerEm = 1000;
        private short[] bbox = new short[4];
        private short ascender, descender, capHeight, xHeight;
        private double italicAngle;
        private bool fixedPitch;
        private ushort[] advances = new ushort[0];
        private Dictionary<int, int> cmap = new Dictionary<int, int>();
        /// <summary>
        /// Sorted by glyph, so the ToUnicode map lists glyphs in ascending order.
        /// </summary>
        private readonly SortedDictionary<int, char> usedChars = new SortedDictionary<int, char>();
        private string name = "";
        private bool subset = true;

        protected Dictionary<string, DirectoryEntry> TableDirectory
        {
            get { return tableDirectory; }
        }

        protected abstract void ReadFont();

        protected abstract DirectoryEntry GetTable(string tagName);

        /// <summary>
        /// Font data is big-endian. At end of stream ReadBytes returns fewer bytes, and indexing
        /// the array then throws.
        /// </summary>
        protected static uint ReadUInt32(BinaryReader reader)
        {
            byte[] b = reader.ReadBytes(4);
            // For example, bytes 00 01 00 00 give 65536.
            return (uint)((b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3]);
        }

        protected static ushort ReadUInt16(BinaryReader reader)
        {
            byte[] b = reader.ReadBytes(2);
            return (ushort)((b[0] << 8) | b[1]);
        }

        /// <summary>
        /// Font name without spaces (the PostScript name when the font has one).
        /// </summary>
        internal string FontName
        {
            get { Load(); return name; }
        }

        /// <summary>
        /// Whether the font is treated as a subset; the font program is embedded whole either way.
        /// </summary>
        internal bool Subset
        {
            get { return subset; }
            set { subset = value; }
        }

        internal bool CloseDatabase
        {
            get { return false; }
        }

        /// <summary>
        /// Reads the font once.
        /// </summary>
        internal void Load()
        {
            if (!loaded)
            {
                // Set before reading, so a read that throws is not retried on later calls.
                loaded = true;
                MemoryStream copy = new MemoryStream();
                // The stream must be seekable. Copying it keeps the embedded bytes identical to
                // the parsed ones and gives ReadFont a seekable stream.
                fontStream.Position = 0;
                fontStream.CopyTo(copy);
                fontProgram = copy.ToArray();
                fontStream = new MemoryStream(fontProgram);
                ReadFont();
            }
        }

        /// <summary>
        /// Reads the tables after the table directory (called by ReadFont).
        /// </summary>
        protected void ReadTables()
        {
            BinaryReader r = reader;
            if (Seek("head"))
            {
                // Skips the head fields up to unitsPerEm at offset 18, then the two 8-byte dates
                // to reach the bounding box at offset 36.
                r.ReadBytes(18);
                unitsPerEm = ReadUInt16(r);
                r.ReadBytes(16);
                for (int i = 0; i < 4; i++)
                {
                    bbox[i] = (short)ReadUInt16(r);
                }
            }
            int numberOfHMetrics = 0;
            if (Seek("hhea"))
            {
                r.ReadBytes(4);
                ascender = (short)ReadUInt16(r);
                descender = (short)ReadUInt16(r);
                // Skips from lineGap through metricDataFormat, thirteen 16-bit fields, to reach
                // numberOfHMetrics at offset 34.
                r.ReadBytes(26);
                numberOfHMetrics = ReadUInt16(r);
            }
            // Without maxp the glyph count falls back to numberOfHMetrics.
            int numGlyphs = numberOfHMetrics;
            if (Seek("maxp"))
            {
                r.ReadBytes(4);
                numGlyphs = ReadUInt16(r);
            }
            advances = new ushort[Math.Max(numGlyphs, numberOfHMetrics)];
            if (Seek("hmtx"))
            {
                for (int i = 0; i < numberOfHMetrics; i++)
                {
                    advances[i] = ReadUInt16(r);
                    r.ReadBytes(2);
                }
                // Glyphs past numberOfHMetrics reuse the last advance. The guard avoids index -1
                // when hhea is missing or zero.
                for (int i = numberOfHMetrics; i < advances.Length && numberOfHMetrics > 0; i++)
                {
                    advances[i] = advances[numberOfHMetrics - 1];
                }
            }
            // Cap height falls back to the ascender when OS/2 is missing or older than version 2.
            capHeight = ascender;
            if (Seek("OS/2"))
            {
                ushort version = ReadUInt16(r);
                r.ReadBytes(66);
                if (version >= 2)
                {
                    r.ReadBytes(20);
                    xHeight = (short)ReadUInt16(r);
                    capHeight = (short)ReadUInt16(r);
                }
            }
            if (Seek("post"))
            {
                r.ReadBytes(4);
                // The Fixed value is signed, so 0xFFF40000 gives -786432 / 65536 = -12.0 degrees.
                italicAngle = (int)ReadUInt32(r) / 65536.0;
                r.ReadBytes(4);
                fixedPitch = ReadUInt32(r) != 0;
            }
            ReadCmap(r);
            ReadName(r);
        }

        private bool Seek(string tag)
        {
            DirectoryEntry entry = GetTable(tag);
            if (entry == null)
            {
                return false;
            }
            reader.BaseStream.Position = entry.Offset;
            return true;
        }

        private void ReadCmap(BinaryReader r)
        {
            DirectoryEntry entry = GetTable("cmap");
            if (entry == null)
            {
                return;
            }
            Seek("cmap");
            r.ReadBytes(2);
            int count = ReadUInt16(r);
            long best = -1;
            int bestRank = 0;
            for (int i = 0; i < count; i++)
            {
                int platform = ReadUInt16(r);
                int encoding = ReadUInt16(r);
                uint offset = ReadUInt32(r);
                // Prefers Windows full Unicode (3,10), then Windows BMP (3,1), then any Unicode
                // platform (0), then Windows symbol (3,0). Other subtables are never used, and on
                // equal rank the first one wins.
                int rank = platform == 3 && encoding == 10 ? 4 : platform == 3 && encoding == 1 ? 3 : platform == 0 ? 2 : platform == 3 && encoding == 0 ? 1 : 0;
                if (rank > bestRank)
                {
                    bestRank = rank;
                    best = entry.Offset + offset;
                }
            }
            // No usable subtable leaves the map empty, so every lookup returns -1.
            if (best < 0)
            {
                return;
            }
            r.BaseStream.Position = best;
            int format = ReadUInt16(r);
            if (format == 4)
            {
                r.ReadBytes(4);
                int segCount = ReadUInt16(r) / 2;
                r.ReadBytes(6);
                int[] end = new int[segCount], start = new int[segCount], delta = new int[segCount], rangeOffset = new int[segCount];
                for (int i = 0; i < segCount; i++) end[i] = ReadUInt16(r);
                r.ReadBytes(2);
                for (int i = 0; i < segCount; i++) start[i] = ReadUInt16(r);
                for (int i = 0; i < segCount; i++) delta[i] = (short)ReadUInt16(r);
                // idRangeOffset is relative to its own slot, so slot i lies at rangeBase + i*2.
                // For i = 1, offset 6 and c - start = 2, the glyph is read at rangeBase + 2 + 6 +
                // 4.
                long rangeBase = r.BaseStream.Position;
                for (int i = 0; i < segCount; i++) rangeOffset[i] = ReadUInt16(r);
                for (int i = 0; i < segCount; i++)
                {
                    // 0xFFFF ends the final segment and is never mapped.
                    for (int c = start[i]; c <= end[i] && c != 0xFFFF; c++)
                    {
                        int glyph;
                        if (rangeOffset[i] == 0)
                        {
                            glyph = (c + delta[i]) & 0xFFFF;
                        }
                        else
                        {
                            r.BaseStream.Position = rangeBase + i * 2 + rangeOffset[i] + (c - start[i]) * 2;
                            glyph = ReadUInt16(r);
                            glyph = glyph == 0 ? 0 : (glyph + delta[i]) & 0xFFFF;
                        }
                        // Glyph 0 means no glyph, so such characters stay absent and lookups
                        // return -1.
                        if (glyph != 0)
                        {
                            cmap[c] = glyph;
                        }
                    }
                }
            }
            else if (format == 12)
            {
                // Skips reserved, length and language, 10 bytes, after the format.
                r.ReadBytes(10);
                uint groups = ReadUInt32(r);
                for (uint g = 0; g < groups; g++)
                {
                    uint first = ReadUInt32(r), last = ReadUInt32(r), glyph = ReadUInt32(r);
                    // Codes above 0xFFFF are dropped because lookups are by char. A group starting
                    // at 0x41 with glyph 36 maps 0x43 to 38.
                    for (uint c = first; c <= last && c <= 0xFFFF; c++)
                    {
                        cmap[(int)c] = (int)(glyph + c - first);
                    }
                }
            }
            else if (format == 0)
            {
                r.ReadBytes(4);
                for (int c = 0; c < 256; c++)
                {
                    cmap[c] = r.ReadByte();
                }
            }
        }

        private void ReadName(BinaryReader r)
        {
            DirectoryEntry entry = GetTable("name");
            if (entry == null)
            {
                return;
            }
            Seek("name");
            r.ReadBytes(2);
            int count = ReadUInt16(r);
            int storage = ReadUInt16(r);
            string family = null;
            for (int i = 0; i < count; i++)
            {
                int platform = ReadUInt16(r), encoding = ReadUInt16(r);
                r.ReadBytes(2);
                int nameId = ReadUInt16(r), length = ReadUInt16(r), offset = ReadUInt16(r);
                if (nameId != 6 && nameId != 1)
                {
                    continue;
                }
                // The record position is saved and restored so the loop continues with the next
                // 12-byte record.
                long keep = r.BaseStream.Position;
                r.BaseStream.Position = entry.Offset + storage + offset;
                byte[] data = r.ReadBytes(length);
                r.BaseStream.Position = keep;
                // Unicode and Windows names are UTF-16 big-endian; other platforms are read as
                // ASCII.
                string text = platform == 3 || platform == 0 ? Encoding.BigEndianUnicode.GetString(data) : Encoding.ASCII.GetString(data);
                // Name ID 6 wins. Name ID 1 is used only when no ID 6 exists, and the first record
                // of each kind is kept.
                if (nameId == 6 && name.Length == 0)
                {
                    name = text;
                }
                else if (nameId == 1 && family == null)
                {
                    family = text;
                }
            }
            if (name.Length == 0 && family != null)
            {
                name = family;
            }
            // Spaces are removed because the result is used as a PDF name. Stays empty if the
            // table has neither ID.
            name = name.Replace(" ", "");
        }

        /// <summary>
        /// Glyph of a character, or -1 when the font has none.
        /// </summary>
        internal int GetGlyphIndex(char character)
        {
            Load();
            int glyph;
            return cmap.TryGetValue(character, out glyph) ? glyph : -1;
        }

        /// <summary>
        /// Advance width of a glyph in font units.
        /// </summary>
        internal ushort GetAdvanceWidth(int glyph)
        {
            Load();
            // -1 and other out-of-range glyphs get width 0.
            return glyph >= 0 && glyph < advances.Length ? advances[glyph] : (ushort)0;
        }

        /// <summary>
        /// Advance width of a glyph in thousandths of the font size.
        /// </summary>
        internal double GetGlyphWidth(int glyph)
        {
            // With unitsPerEm 2048, an advance of 1229 gives about 600.1.
            return GetAdvanceWidth(glyph) * 1000.0 / unitsPerEm;
        }

        internal void RecordUsedChars(int[] glyphs)
        {
        }

        /// <summary>
        /// Records the characters shown, for the ToUnicode map.
        /// </summary>
        internal void RecordUsedChars(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                int glyph = GetGlyphIndex(text[i]);
                // The first character shown for a glyph is kept. Characters without a glyph are
                // skipped.
                if (glyph >= 0 && !usedChars.ContainsKey(glyph))
                {
                    usedChars[glyph] = text[i];
                }
            }
        }

        /// <summary>
        /// The font program to embed.
        /// </summary>
        internal PdfBlockStream GetFontProgram()
        {
            Load();
            PdfBlockStream stream = new PdfBlockStream();
            stream.Write(fontProgram, 0, fontProgram.Length);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// ToUnicode CMap for the glyphs shown so far.
        /// </summary>
        internal PdfCosStream CreateToUnicodeMap()
        {
            StringBuilder map = new StringBuilder();
            map.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n");
            List<KeyValuePair<int, char>> pairs = new List<KeyValuePair<int, char>>(usedChars);
            // A bfchar block holds at most 100 entries, so 250 pairs give blocks of 100, 100 and
            // 50.
            for (int i = 0; i < pairs.Count; i += 100)
            {
                int n = Math.Min(100, pairs.Count - i);
                map.Append(n).Append(" beginbfchar\n");
                for (int j = i; j < i + n; j++)
                {
                    // Keys are glyph indices, which equal CIDs under the Identity CIDToGIDMap.
                    map.AppendFormat(CultureInfo.InvariantCulture, "<{0:X4}> <{1:X4}>\n", pairs[j].Key, (int)pairs[j].Value);
                }
                map.Append("endbfchar\n");
            }
            map.Append("endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n");
            PdfCosStream stream = new PdfCosStream();
            stream.InternalStream = new PdfBlockStream();
            ContentStreamWriter.WriteString(stream.InternalStream, map.ToString());
            return stream;
        }

        /// <summary>
        /// Builds the font dictionary: Type0 with Identity-H for Unicode text, otherwise a simple
        /// TrueType font with WinAnsiEncoding. When embed is set the dictionary carries this
        /// object, so the font program is added when the document is saved.
        /// </summary>
        internal PdfCosDictionary CreateFontDictionary(bool embed, bool unicode)
        {
            Load();
            // Converts font units to the 1000-unit glyph space PDF expects.
            double scale = 1000.0 / unitsPerEm;
            PdfCosDictionary descriptor = new PdfCosDictionary();
            descriptor[PdfNames.Type] = PdfNames.FontDescriptor;
            descriptor[PdfNames.FontName] = new PdfCosName("/" + name);
            // The font flags are FixedPitch (1), Nonsymbolic (32) and Italic (64).
            descriptor[PdfNames.Flags] = new PdfCosNumber((fixedPitch ? 1 : 0) | 32 | (italicAngle != 0 ? 64 : 0));
            descriptor[PdfNames.FontBBox] = new PdfCosArray(new double[] { bbox[0] * scale, bbox[1] * scale, bbox[2] * scale, bbox[3] * scale });
            descriptor[PdfNames.ItalicAngle] = new PdfCosNumber(italicAngle);
            descriptor[PdfNames.Ascent] = new PdfCosNumber(ascender * scale);
            descriptor[PdfNames.Descent] = new PdfCosNumber(descender * scale);
            descriptor[PdfNames.CapHeight] = new PdfCosNumber(capHeight * scale);
            descriptor[PdfNames.XHeight] = new PdfCosNumber(xHeight * scale);
            descriptor[PdfNames.StemV] = new PdfCosNumber(80);

            PdfCosDictionary font = new PdfCosDictionary();
            font[PdfNames.Type] = PdfNames.Font;
            font[PdfNames.BaseFont] = new PdfCosName("/" + name);
            if (unicode)
            {
                PdfCosDictionary cidSystemInfo = new PdfCosDictionary();
                cidSystemInfo[PdfNames.Registry] = new PdfCosString("Adobe");
                cidSystemInfo[PdfNames.Ordering] = new PdfCosString("Identity");
                cidSystemInfo[PdfNames.Supplement] = new PdfCosNumber(0);

                PdfCosDictionary cidFont = new PdfCosDictionary();
                cidFont[PdfNames.Type] = PdfNames.Font;
                cidFont[PdfNames.Subtype] = PdfNames.CIDFontType2;
                cidFont[PdfNames.BaseFont] = new PdfCosName("/" + name);
                cidFont[PdfNames.CIDSystemInfo] = cidSystemInfo;
                cidFont[PdfNames.FontDescriptor] = descriptor;
                cidFont[PdfNames.DW] = new PdfCosNumber(1000);
                cidFont[PdfNames.W] = new PdfCosArray();
                // CIDs are glyph indices, so text must be written as two-byte glyph ids under
                // Identity-H.
                cidFont[PdfNames.CIDToGIDMap] = PdfNames.Identity;

                PdfCosArray descendants = new PdfCosArray();
                descendants.Add(cidFont);
                font[PdfNames.Subtype] = PdfNames.Type0;
                font[PdfNames.Encoding] = PdfNames.IdentityH;
                font[PdfNames.DescendantFonts] = descendants;
            }
            else
            {
                // One width for each code from 32 to 255.
                double[] widths = new double[224];
                for (int code = 32; code < 256; code++)
                {
                    byte[] bytes = WinAnsiEncoding.Instance.Encode(((char)code).ToString());
                    string text = WinAnsiEncoding.Instance.Decode(new byte[] { (byte)code }, 0, 1);
                    // Codes that Encode returns null for, and characters without a glyph, get
                    // width 0.
                    widths[code - 32] = bytes != null ? GetGlyphWidth(GetGlyphIndex(text[0])) : 0;
                }
                font[PdfNames.Subtype] = PdfNames.TrueType;
                font[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                font[PdfNames.FirstChar] = new PdfCosNumber(32);
                font[PdfNames.LastChar] = new PdfCosNumber(255);
                font[PdfNames.Widths] = new PdfCosArray(widths);
                font[PdfNames.FontDescriptor] = descriptor;
            }

            if (embed)
            {
                font["/XFPDF:P"] = new SurrogateObject(this);
            }
            return font;
        }

        /// <summary>
        /// Opens the installed font file whose name matches, or returns null.
        /// </summary>
        internal static Stream OpenInstalledFont(string fontName, int index)
        {
            // "/Arial,Bold" becomes "arial-bold" and is compared with the file name without
            // spaces, lowercased.
            string wanted = (fontName ?? "").TrimStart('/').Replace(" ", "").Replace(",", "-").ToLowerInvariant();
            foreach (string folder in new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts" })
            {
                // GetFolderPath can return an empty string, and a folder may not exist, so both
                // are skipped.
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    continue;
                }
                // Only .ttf files are searched, and the first match wins.
                foreach (string file in Directory.GetFiles(folder, "*.ttf", SearchOption.AllDirectories))
                {
                    if (Path.GetFileNameWithoutExtension(file).Replace(" ", "").ToLowerInvariant() == wanted)
                    {
                        // The whole file is read into memory, so no file handle stays open.
                        return new MemoryStream(File.ReadAllBytes(file));
                    }
                }
            }
            return null;
        }
    }
}
