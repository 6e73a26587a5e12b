using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.TrueType;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Reads the offset table and table directory of a single font file, or of one font in a
    /// collection chosen by FontIndex.
    /// </summary>
    internal class TrueTypeFontFile : TrueTypeFontProgram
    {
        private int fontIndex;

        internal TrueTypeFontFile(Stream stream)
        {
            fontStream = stream;
        }

        internal int FontIndex
        {
            get { return fontIndex; }
            set { fontIndex = value; }
        }

        protected override void ReadFont()
        {
            bool isValid = true;
            if (fontStream != null)
            {
                reader = new BinaryReader(fontStream);
                const uint trueTag = 0x74727565;
                const uint openTypeTag = 0x4F54544F;
                const uint collectionTag = 0x74746366;

                uint version = ReadUInt32(reader);
                // A collection starts with its own header; the font's offset table sits at a
                // per-font offset instead of at the start of the stream.
                if (version == collectionTag)
                {
                    // Skips the collection header version.
                    ReadUInt32(reader);

                    uint fontCount = ReadUInt32(reader);
                    // Checked before the offsets are read, so a bad index throws before any seek.
                    if (fontIndex < 0 || fontIndex >= fontCount)
                        throw new ArgumentOutOfRangeException("fontIndex", "Font index cannot be less than zero or greater than number of fonts in the collection.");

                    uint[] offsets = new uint[fontCount];
                    for (int i = 0; i < fontCount; i++)
                        offsets[i] = ReadUInt32(reader);

                    // Offsets are from the start of the file, so the seek is absolute.
                    reader.BaseStream.Seek(offsets[fontIndex], SeekOrigin.Begin);
                    version = ReadUInt32(reader);
                }

                offsetTable = new OffsetTable();
                offsetTable.SfntVersion = version / 65536F;
                // Version 0x00010000 divided by 65536 gives 1.0; trueTag and openTypeTag are also
                // accepted.
                if (offsetTable.SfntVersion == 1.0 || version == trueTag || version == openTypeTag)
                {
                    offsetTable.NumTables = ReadUInt16(reader);

                    offsetTable.SearchRange = ReadUInt16(reader);

                    offsetTable.EntryRange = ReadUInt16(reader);

                    offsetTable.RangeShift = ReadUInt16(reader);

                    tableDirectory = new Dictionary<string, DirectoryEntry>();
                    for (int i = 0; i < offsetTable.NumTables; i++)
                    {
                        DirectoryEntry entry = new DirectoryEntry();
                        entry.Tag = ReadUInt32(reader);

                        entry.CheckSum = ReadUInt32(reader);

                        entry.Offset = ReadUInt32(reader);

                        entry.Length = ReadUInt32(reader);

                        // A duplicated tag keeps the last entry.
                        TableDirectory[entry.TagName] = entry;
                    }
                }
                else
                {
                    isValid = false;
                }
            }

            // When the version is not accepted, ReadTables is skipped and every metric keeps its
            // default.
            if (isValid)
            {
                ReadTables();

                // All table reads happen inside ReadTables, so the reader is not needed
                // afterwards.
                reader = null;
            }
        }

        protected override DirectoryEntry GetTable(string tagName)
        {
            DirectoryEntry entry = null;

            if (TableDirectory.ContainsKey(tagName))
                entry = TableDirectory[tagName];
            return entry;
        }
    }
}
