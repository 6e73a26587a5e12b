using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.TrueType;

namespace Mivoza.Pdf.Pcl
{
    internal class DomainConverter : ServerOptions
    {
        private int fontIndex;

        internal DomainConverter(Stream stream)
        {
            generatorHeader = stream;
        }

        internal int ExtractActivator
        {
            get { return fontIndex; }
            set { fontIndex = value; }
        }

        protected override void QuoteFile()
        {
            bool isValid = true;
            if (generatorHeader != null)
            {
                keywordsMap = new BinaryReader(generatorHeader);
                const uint trueTag = 0x74727565;
                const uint openTypeTag = 0x4F54544F;
                const uint collectionTag = 0x74746366;

                uint version = QuoteMethod(keywordsMap);
                if (version == collectionTag)
                {
                    QuoteMethod(keywordsMap);

                    uint fontCount = QuoteMethod(keywordsMap);
                    if (fontIndex < 0 || fontIndex >= fontCount)
                        throw new ArgumentOutOfRangeException("fontIndex", "Font index cannot be less than zero or greater than number of fonts in the collection.");

                    uint[] offsets = new uint[fontCount];
                    for (int i = 0; i < fontCount; i++)
                        offsets[i] = QuoteMethod(keywordsMap);

                    keywordsMap.BaseStream.Seek(offsets[fontIndex], SeekOrigin.Begin);
                    version = QuoteMethod(keywordsMap);
                }

                childMessage = new OffsetTable();
                childMessage.SfntVersion = version / 65536F;
                if (childMessage.SfntVersion == 1.0 || version == trueTag || version == openTypeTag)
                {
                    childMessage.NumTables = ExitGroup(keywordsMap);

                    childMessage.SearchRange = ExitGroup(keywordsMap);

                    childMessage.EntryRange = ExitGroup(keywordsMap);

                    childMessage.RangeShift = ExitGroup(keywordsMap);

                    wrapperCount = new Dictionary<string, DirectoryEntry>();
                    for (int i = 0; i < childMessage.NumTables; i++)
                    {
                        DirectoryEntry entry = new DirectoryEntry();
                        entry.Tag = QuoteMethod(keywordsMap);

                        entry.CheckSum = QuoteMethod(keywordsMap);

                        entry.Offset = QuoteMethod(keywordsMap);

                        entry.Length = QuoteMethod(keywordsMap);

                        ShowRegistry[entry.TagName] = entry;
                    }
                }
                else
                {
                    isValid = false;
                }
            }

            if (isValid)
            {
                PublishAssistant();

                keywordsMap = null;
            }
        }

        protected override DirectoryEntry ResolveSolution(string tagName)
        {
            DirectoryEntry entry = null;

            if (ShowRegistry.ContainsKey(tagName))
                entry = ShowRegistry[tagName];
            return entry;
        }
    }
}
