using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// CCITTFaxDecode filter: runs the fax decoder (FaxDecoder) over the whole stream with the
    /// /K, /Columns, /Rows and /BlackIs1 decode parameters. K &lt; 0 is Group 4, K = 0 Group 3
    /// one-dimensional, K &gt; 0 Group 3 two-dimensional.
    /// </summary>
    internal class CcittFaxDecoder
    {
        private PdfCosDictionary parms;

        internal CcittFaxDecoder(PdfCosDictionary parms)
        {
            this.parms = parms ?? new PdfCosDictionary();
        }

        internal PdfBlockStream Decode(Stream input)
        {
            int k = parms.GetKeyValueAsInteger("/K", 0);
            int columns = parms.GetKeyValueAsInteger("/Columns", 1728);
            int rows = parms.GetKeyValueAsInteger("/Rows", 0);
            bool blackIs1 = parms.GetKeyValueAsBool("/BlackIs1", false);

            MemoryStream data = new MemoryStream();
            input.CopyTo(data);
            TiffCompression compression = k < 0 ? TiffCompression.CcittGroup4 : (k > 0 ? TiffCompression.CcittGroup3 : TiffCompression.CcittRle);
            FaxDecoder decoder = new FaxDecoder(compression, columns, rows, 0, new List<byte[]> { data.ToArray() }, 1);
            PdfBlockStream output = decoder.Decode();

            if (!blackIs1)
            {
                // The decoder writes black as 1; without /BlackIs1 the PDF image wants black as 0.
                output.Position = 0;
                int b;
                while ((b = output.ReadByte()) >= 0)
                {
                    output.Position--;
                    output.WriteByte((byte)~b);
                }
            }
            output.Position = 0;
            return output;
        }

        internal void Reset()
        {
        }
    }

    /// <summary>
    /// Stand-in for a JBIG2 decoder (JBIG2Decode filter): no decoder is available, so decoding
    /// reports the data as unsupported and the caller drops the image data.
    /// </summary>
    internal class Jbig2Decoder
    {
        internal Jbig2Decoder(PdfCosDictionary parms)
        {
        }

        internal PdfBlockStream Decode(Stream input)
        {
            throw new NotSupportedException("JBIG2 image data cannot be decoded.");
        }
    }

    /// <summary>
    /// Stand-in for a JPEG 2000 decoder (JPXDecode filter): no decoder is available, so decoding
    /// reports the data as unsupported and the caller drops the image data.
    /// </summary>
    internal class JpxDecoder
    {
        internal PdfBlockStream Decode(Stream input)
        {
            throw new NotSupportedException("JPEG 2000 image data cannot be decoded.");
        }
    }
}
