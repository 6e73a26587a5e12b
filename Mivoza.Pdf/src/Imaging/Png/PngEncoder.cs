/*
 * Writes raw pixel bytes read from a PdfStream as a PNG file: the signature, IHDR, an optional
 * PLTE, one IDAT and IEND, in the order Encode calls them. GetIhdrData chooses the PNG color type
 * and the bytes per pixel from the palette, the color space and the input length. WriteImageData
 * then uses that bytes-per-pixel value to size each scanline. Every chunk is framed as a
 * big-endian length, the four-byte type, the data and a CRC-32 over the type and data.
 */
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Imaging.Png;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Imaging.Png
{
    /// <summary>
    /// PNG image encoder.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PngEncoder : ImageEncoder
    {
        // palette data for indexed images
        private byte[] palette;

        private PdfColorSpaceType colorSpaceType;
        
        /// <summary>
        /// The fixed eight-byte PNG signature, which Encode writes before any chunk.
        /// </summary>
        private static readonly byte[] PngFileHeader = { 0x89, 0x50, 0x4e, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };


        /// <summary>
        /// Initializes new instance of the PNG image encoder.
        /// </summary>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        /// <param name="input">Image stream.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PngEncoder(int width, int height, PdfStream input) : base(width, height, input)
        {
            // Sample depth starts at 8 bits; GetIhdrData treats a depth of 1 as grayscale, and
            // WriteImageData uses the depth to size each row.
            bitsPerComponent = 8;
        }


        #region Properties

        /// <summary>
        /// Gets or sets indexed palette values.
        /// </summary>
        internal byte[] Palette
        {
            get
            {
                return palette;
            }
            set
            {
                palette = value;
            }
        }

        /// <summary>
        /// Gets or sets image device color space type.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfColorSpaceType ColorSpaceType
        {
            get
            {
                return colorSpaceType;
            }
            set
            {
                colorSpaceType = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// PNG image encoder.
        /// </summary>
        /// <param name="outputStream">Output stream.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Encode(Stream outputStream)
        {
            outputStream.Write(PngFileHeader, 0, PngFileHeader.Length);

            var bytesPerPixel = 1;
            // IHDR must be the first chunk after the signature, and the bytesPerPixel it derives
            // is reused for the row size of the image data.
            var ihdrData = GetIhdrData(out bytesPerPixel);

            WriteChunk(outputStream, "IHDR", ihdrData);

            // PLTE must sit between IHDR and IDAT; when a palette is set, GetIhdrData has already
            // chosen color type 3.
            if (palette != null)
            {
                // write palette
                WriteChunk(outputStream, "PLTE", palette);
            }

            WriteImageData(outputStream, bytesPerPixel);

            // IEND carries no data, so WriteChunk writes length 0, the type and a CRC of the type
            // bytes alone.
            WriteChunk(outputStream, "IEND", null);
        }

        private void WriteChunk(Stream output, string type, byte[] data)
        {
            // write data length 
            var dataLength = data != null ? data.Length : 0;
            // The length is written big-endian, most significant byte first; for example, the
            // 13-byte IHDR becomes 00 00 00 0D.
            output.WriteByte((byte)((dataLength >> 24) & 255));
            output.WriteByte((byte)((dataLength >> 16) & 255));
            output.WriteByte((byte)((dataLength >> 8) & 255));
            output.WriteByte((byte)(dataLength & 255));

            var buff = WinAnsiEncoding.Instance.Encode(type);

            // write chunk type
            output.Write(buff, 0, buff.Length);

            // write chunk data
            if (data != null)
                output.Write(data, 0, data.Length);

            // write CRC
            var crc = new Crc32();
            // The CRC covers the type and data but not the length field.
            crc.Update(buff, 0, buff.Length);
            if (data != null)
                crc.Update(data, 0, data.Length);
            var crcData = crc.Value;

            output.WriteByte((byte)((crcData >> 24) & 255));
            output.WriteByte((byte)((crcData >> 16) & 255));
            output.WriteByte((byte)((crcData >> 8) & 255));
            output.WriteByte((byte)(crcData & 255));
        }

        /// <summary>
        /// Writes the IDAT chunk with the compressed scanlines of a non-interlaced image.
        /// </summary>
        /// <param name="output">Stream to write the chunk to.</param>
        /// <param name="bytesPerPixel">Bytes per pixel.</param>
        private void WriteImageData(Stream output, int bytesPerPixel)
        {
            var count = 65536;
            var buffer = new byte[count];
            var memory = new PdfBlockStream();

            // Row size in bytes, rounded up for depths below 8 bits; for example, width 10 RGB at
            // 8 bits gives (240+7)/8 = 30, and width 10 at 1 bit gives (10+7)/8 = 2.
            var pixelSize = (width * bytesPerPixel * bitsPerComponent + 7) / 8;
            var bitmap = new byte[pixelSize];

            int y;
            for (y = 0; y < height; y++)
            {
                // Each row starts with filter type 0, so rows are stored unfiltered, as the filter
                // method 0 in IHDR allows.
                memory.WriteByte((byte)0);

                input.Read(bitmap, 0, bitmap.Length);
                memory.Write(bitmap, 0, bitmap.Length);
            }

            // All rows are compressed together and sent as a single IDAT chunk rather than split
            // into several.
            memory = StreamFilters.EncodeFlate(memory);

            // The compressed length must fit in the signed 32-bit chunk length field.
            var length = (int)memory.Length;

            // write data length 
            output.WriteByte((byte)((length >> 24) & 255));
            output.WriteByte((byte)((length >> 16) & 255));
            output.WriteByte((byte)((length >> 8) & 255));
            output.WriteByte((byte)(length & 255));

            // write chunk type
            var idat = new byte[] { 73, 68, 65, 84 };
            // These bytes are the ASCII chunk type IDAT.
            output.Write(idat, 0, idat.Length);

            // write chunk data
            memory.WriteTo(output);

            // write CRC
            var crc = new Crc32();
            crc.Update(idat, 0, idat.Length);

            // WriteTo has already copied the data out, so the stream is rewound and read back in
            // 65536-byte blocks to feed the CRC.
            memory.Position = 0;
            var readed = memory.Read(buffer, 0, buffer.Length);
            while (readed > 0)
            {
                crc.Update(buffer, 0, readed);
                readed = memory.Read(buffer, 0, buffer.Length);
            }

            var crcData = crc.Value;
            output.WriteByte((byte)((crcData >> 24) & 255));
            output.WriteByte((byte)((crcData >> 16) & 255));
            output.WriteByte((byte)((crcData >> 8) & 255));
            output.WriteByte((byte)(crcData & 255));
        }

        /// <summary>
        /// Generates IHDR chunk data.
        /// </summary>
        /// <param name="bytesPerPixel">Bytes per pixel of the source data.</param>
        /// <returns>IHDR chunk data.</returns>
        private byte[] GetIhdrData(out int bytesPerPixel)
        {
            bytesPerPixel = 1;
            var colorType = (byte)0;

            // The order of the tests decides the type: a palette wins, then grayscale; for
            // example, with width 4 and height 2, an input of 8 bytes gives gray, 32 bytes gives
            // RGBA and any other length gives RGB.
            if (palette != null)
            {
                // indexed color
                colorType = 3;
                bytesPerPixel = 1;
            }
            else if (colorSpaceType == PdfColorSpaceType.Gray || input.Length == width * height || bitsPerComponent == 1)
            {
                // grayscale color
                colorType = 0;
                bytesPerPixel = 1;
            }
            else if (input.Length == width * height * 4)
            {
                // color and mask
                colorType = 6;
                // Color type 6 is RGB plus alpha, four samples per pixel.
                bytesPerPixel = 4;
            }
            else
            {
                // rgb color
                colorType = 2;
                // Any input length not matched above falls back to three samples per pixel.
                bytesPerPixel = 3;
            }

            // IHDR data is always 13 bytes: big-endian width and height, then bit depth, color
            // type, compression, filter and interlace.
            var data = new byte[13];

            data[0] = (byte)((width >> 24) & 255);
            data[1] = (byte)((width >> 16) & 255);
            data[2] = (byte)((width >> 8) & 255);
            data[3] = (byte)(width & 255);

            data[4] = (byte)((height >> 24) & 255);
            data[5] = (byte)((height >> 16) & 255);
            data[6] = (byte)((height >> 8) & 255);
            data[7] = (byte)(height & 255);

            data[8] = (byte)bitsPerComponent;
            data[9] = colorType;
            // All three are zero: deflate compression, the standard filter method with a filter
            // byte per row, and no interlacing, which matches how WriteImageData lays out rows.
            data[10] = 0; // compression
            data[11] = 0; // filter
            data[12] = 0; // interlace

            return data;
        }

        #endregion
    }
}
