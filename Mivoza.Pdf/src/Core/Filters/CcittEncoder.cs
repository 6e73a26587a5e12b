using System;
using System.IO;
using BitMiracle.LibTiff.Classic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core.Filters
{
    /// <summary>
    /// CCITT Group 4 (T.6) encoder for 1-bit images (rows padded to whole bytes, 1 = black) on
    /// BitMiracle.LibTiff.NET: the image is written as a one-strip G4 TIFF in memory and the
    /// strip's compressed bytes are returned.
    /// </summary>
    internal class CcittEncoder
    {
        private readonly int width;
        private readonly int height;
        private readonly Stream data;

        internal CcittEncoder(int width, int height, Stream data)
        {
            this.width = width;
            this.height = height;
            this.data = data;
        }

        internal PdfBlockStream Encode()
        {
            int rowBytes = (width + 7) / 8;
            MemoryStream tiffData = new MemoryStream();
            using (Tiff tiff = Tiff.ClientOpen("ccitt", "w", tiffData, new TiffStream()))
            {
                tiff.SetField(TiffTag.IMAGEWIDTH, width);
                tiff.SetField(TiffTag.IMAGELENGTH, height);
                tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                tiff.SetField(TiffTag.ROWSPERSTRIP, height);
                tiff.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
                tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                tiff.SetField(TiffTag.FILLORDER, FillOrder.MSB2LSB);
                byte[] row = new byte[rowBytes];
                data.Position = 0;
                for (int y = 0; y < height; y++)
                {
                    Array.Clear(row, 0, rowBytes);
                    data.Read(row, 0, rowBytes);
                    tiff.WriteScanline(row, y);
                }
                tiff.WriteDirectory();
            }

            // Closing the writer closes the memory stream; its bytes are read again from a copy.
            tiffData = new MemoryStream(tiffData.ToArray());
            PdfBlockStream result = new PdfBlockStream();
            using (Tiff tiff = Tiff.ClientOpen("ccitt", "r", tiffData, new TiffStream()))
            {
                byte[] strip = new byte[tiff.RawStripSize(0)];
                int length = tiff.ReadRawStrip(0, strip, 0, strip.Length);
                result.Write(strip, 0, length);
            }
            result.Position = 0;
            return result;
        }
    }
}
