using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Splits a PFB font file into its three sections and concatenates the section bodies, without
    /// their headers, into one stream.
    /// </summary>
    internal class PfbReader
    {
        public PfbReader()
        {
        }

        /// <summary>
        /// sectionLengths receives the lengths declared in the headers. The returned stream holds
        /// only section data. A bad marker, type or length throws.
        /// </summary>
        internal static PdfBlockStream ReadSections(Stream pfbStream, out int[] sectionLengths)
        {
            int streamLength = (int)pfbStream.Length;

            int len = 0;
            PdfBlockStream fontData = new PdfBlockStream();
            sectionLengths = new int[3];
            // The expected type byte for each section, in order: two type-1 sections around one
            // type-2 section.
            byte[] sectionTypes = new byte[] { 1, 2, 1 };
            for (int i = 0; i < 3; i++)
            {
                if (pfbStream.ReadByte() != 128)
                {
                    throw new Exception("Section " + i + " identifier is invalid in PDF stream");
                }
                if (pfbStream.ReadByte() != sectionTypes[i])
                {
                    throw new Exception("Section " + i + " type is invalid in PFB stream");
                }

                // Four-byte little-endian length. For example, bytes 10 27 00 00 give 0x2710 =
                // 10000.
                len = pfbStream.ReadByte();
                len += pfbStream.ReadByte() << 8;
                len += pfbStream.ReadByte() << 16;
                len += pfbStream.ReadByte() << 24;

                sectionLengths[i] = len;

                int readLen = len;
                if (i == 2)
                {
                    // The last section is read to the end of the stream instead of to its declared
                    // length. The 18 is three 6-byte headers (marker, type and 4 length bytes).
                    // For example, a 20000-byte file with sections of 5000 and 12000 leaves 2982.
                    readLen = streamLength - 18 - sectionLengths[0] - sectionLengths[1];
                }

                // This rejects negative lengths, which come from a high bit in the fourth byte,
                // and lengths longer than what remains in the stream.
                if (readLen < 0 || readLen > streamLength - pfbStream.Position)
                {
                    throw new Exception("Section " + i + " length is invalid in PFB stream");
                }

                byte[] sectionData = new byte[readLen];

                pfbStream.Read(sectionData, 0, sectionData.Length);
                fontData.Write(sectionData, 0, readLen);
            }

            return fontData;
        }
    }
}
