/*
 * Round-trips image data between LibTiff and the PDF library in memory. The first test fax-codes a
 * 1-bit pattern with LibTiff, places the raw coded strip in a CCITTFaxDecode stream and expects
 * decoding to return the same bytes. The second test draws a gray TIFF with alpha into a saved
 * document and expects the gray and alpha samples to land in the image and its soft mask. The
 * third test reads back the directory written by the library's own TIFF encoder. Bytes reads a
 * whole decoded stream from position 0 and serves the second test.
 */
using System;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Xunit;

namespace Enterprise.Tests
{
    public class FaxDecodeTests
    {
        // A 100 x 20 1-bit pattern (1 = black) is fax-coded by LibTiff, then decoded through a
        // CCITTFaxDecode stream: the T.4 code tables must give the same pixels back.
        [Theory]
        [InlineData(-1)]
        [InlineData(0)]
        public void CcittDataDecodesToTheSamePixels(int k)
        {
            // Rows are padded to whole bytes: 100 pixels take (100 + 7) / 8 = 13 bytes, and the
            // last 4 bits of each row stay 0. The decoder must give back that padding as 0 too,
            // because the whole buffer is compared.
            int width = 100, height = 20, rowBytes = (width + 7) / 8;
            byte[] pixels = new byte[rowBytes * height];
            // The pattern is a checkerboard of 7 x 3 cells plus every pixel where x * y is a
            // multiple of 11. That includes all of row 0 and column 0. Bits go most significant
            // first: x = 9 sets bit 0x80 >> 1 = 0x40 of byte 1.
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    if ((x / 7 + y / 3) % 2 == 0 || (x * y) % 11 == 0)
                        pixels[y * rowBytes + x / 8] |= (byte)(0x80 >> (x % 8));

            MemoryStream tiffData = new MemoryStream();
            using (Tiff tiff = Tiff.ClientOpen("fax", "w", tiffData, new TiffStream()))
            {
                tiff.SetField(TiffTag.IMAGEWIDTH, width);
                tiff.SetField(TiffTag.IMAGELENGTH, height);
                tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
                // One strip holds all 20 rows, so raw strip 0 read back below is the entire coded
                // image.
                tiff.SetField(TiffTag.ROWSPERSTRIP, height);
                // The TIFF compression follows the PDF /K meaning: a negative K is Group 4, and K
                // = 0 is one-dimensional Group 3.
                tiff.SetField(TiffTag.COMPRESSION, k < 0 ? Compression.CCITTFAX4 : Compression.CCITTFAX3);
                // With MINISWHITE a set bit is black in the TIFF, which matches /BlackIs1 true on
                // the PDF side. Both sides therefore agree on the same bits.
                tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                byte[] row = new byte[rowBytes];
                for (int y = 0; y < height; y++)
                {
                    Array.Copy(pixels, y * rowBytes, row, 0, rowBytes);
                    tiff.WriteScanline(row, y);
                }
            }
            byte[] coded;
            // Reading starts only after the writing Tiff has been disposed by its using block, and
            // uses a copy of the written bytes.
            using (Tiff tiff = Tiff.ClientOpen("fax", "r", new MemoryStream(tiffData.ToArray()), new TiffStream()))
            {
                // The raw strip is the compressed data without any TIFF structure, which is the
                // form a CCITTFaxDecode stream carries.
                coded = new byte[tiff.RawStripSize(0)];
                tiff.ReadRawStrip(0, coded, 0, coded.Length);
            }

            PdfCosStream stream = new PdfCosStream();
            stream.InternalStream = new PdfBlockStream();
            stream.InternalStream.Write(coded, 0, coded.Length);
            stream["/Filter"] = new PdfCosName("/CCITTFaxDecode");
            PdfCosDictionary parms = new PdfCosDictionary();
            // The coded data does not carry its own size, so /Columns and /Rows supply it. /K
            // repeats the scheme chosen above.
            parms["/K"] = new PdfCosNumber(k);
            parms["/Columns"] = new PdfCosNumber(width);
            parms["/Rows"] = new PdfCosNumber(height);
            parms["/BlackIs1"] = new PdfCosBoolean(true);
            stream["/DecodeParms"] = parms;
            // DecodedStream applies the /Filter with its /DecodeParms. Its position is reset
            // before the single read.
            PdfStream decoded = stream.DecodedStream;
            byte[] result = new byte[decoded.Length];
            decoded.Position = 0;
            decoded.Read(result, 0, result.Length);

            Assert.Equal(pixels, result);
        }

        // A 4 x 2 grayscale TIFF with an alpha sample: the image keeps its gray bytes and the
        // alpha goes to the soft mask.
        [Fact]
        public void GrayImageWithAlphaKeepsItsPixels()
        {
            // Samples interleave gray and alpha per pixel: 4 x 2 pixels at 2 bytes each gives 16
            // bytes. The first pixel is gray 10 with alpha 255, and the second is gray 20 with
            // alpha 128.
            byte[] samples = { 10, 255, 20, 128, 30, 255, 40, 0, 50, 255, 60, 255, 70, 255, 80, 255 };
            MemoryStream tiffData = new MemoryStream();
            using (Tiff tiff = Tiff.ClientOpen("gray", "w", tiffData, new TiffStream()))
            {
                tiff.SetField(TiffTag.IMAGEWIDTH, 4);
                tiff.SetField(TiffTag.IMAGELENGTH, 2);
                tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, 2);
                // One extra sample, marked as unassociated alpha, turns the second byte of each
                // pixel into alpha rather than a second gray channel.
                tiff.SetField(TiffTag.EXTRASAMPLES, 1, new short[] { (short)ExtraSample.UNASSALPHA });
                tiff.SetField(TiffTag.ROWSPERSTRIP, 2);
                tiff.SetField(TiffTag.COMPRESSION, Compression.NONE);
                tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiff.WriteEncodedStrip(0, samples, samples.Length);
            }

            Mivoza.Pdf.PdfFixedDocument document = new Mivoza.Pdf.PdfFixedDocument();
            document.Pages.Add().Graphics.DrawImage(new Mivoza.Pdf.Graphics.PdfTiffImage(new MemoryStream(tiffData.ToArray())), 0, 0, 40, 20);
            MemoryStream saved = new MemoryStream();
            document.Save(saved);
            // The document is saved and loaded again, so the image is checked as it was written to
            // the file.
            PdfCosDictionary resources = (PdfCosDictionary)new Mivoza.Pdf.PdfFixedDocument(new MemoryStream(saved.ToArray())).Pages[0].ContentStreamContainer[PdfNames.Resources];
            PdfCosDictionary xObjects = (PdfCosDictionary)resources[PdfNames.XObject];
            // Only one image is drawn, so the first XObject key names it.
            PdfCosStream image = (PdfCosStream)xObjects[PdfNames.GetMatchingName(xObjects.Keys[0])];

            Assert.Equal(new byte[] { 10, 20, 30, 40, 50, 60, 70, 80 }, Bytes(image.DecodedStream));
            Assert.Equal(new byte[] { 255, 128, 255, 0, 255, 255, 255, 255 }, Bytes(((PdfCosStream)image[PdfNames.SMask]).DecodedStream));
        }

        // A 1 x 1 RGB pixel with alpha written by the TIFF encoder: the directory's tags must
        // come in ascending order, extra samples (0x0152) last.
        [Fact]
        public void RgbTiffWithAlphaListsItsTagsInAscendingOrder()
        {
            PdfBlockStream pixel = new PdfBlockStream();
            pixel.Write(new byte[] { 255, 0, 0, 255 }, 0, 4);
            // The pixel is 4 bytes: red 255, green 0, blue 0 and alpha 255, for a 1 x 1 image.
            Mivoza.Pdf.Imaging.Tiff.TiffEncoder encoder = new Mivoza.Pdf.Imaging.Tiff.TiffEncoder(1, 1, pixel);
            // In TIFF, photometric value 2 means RGB.
            encoder.PhotometricInterpretation = 2;
            encoder.IncludeAlphaChannel = true;
            MemoryStream tiffData = new MemoryStream();
            encoder.Encode(tiffData);

            byte[] tiff = tiffData.ToArray();
            // The test reads as if the first directory follows the 8-byte header. Its first two
            // bytes give the entry count, read in the machine's byte order.
            int count = BitConverter.ToUInt16(tiff, 8);
            ushort[] tags = new ushort[count];
            for (int i = 0; i < count; i++)
            {
                // Each directory entry is 12 bytes and begins with its tag. Entry i therefore
                // starts at 10 + 12 * i, just past the 2-byte count.
                tags[i] = BitConverter.ToUInt16(tiff, 10 + 12 * i);
            }

            Assert.Equal(16, count);
            Assert.Equal(0x0152, tags[count - 1]);
            // A sorted copy equals the original only when the tags are already in ascending order.
            Assert.Equal(tags.OrderBy(tag => tag), tags);
        }

        /// <summary>
        /// Reads the whole stream from position 0 into a new array. A single Read call is expected
        /// to fill it.
        /// </summary>
        private static byte[] Bytes(PdfStream data)
        {
            byte[] bytes = new byte[data.Length];
            data.Position = 0;
            data.Read(bytes, 0, bytes.Length);
            return bytes;
        }
    }
}
