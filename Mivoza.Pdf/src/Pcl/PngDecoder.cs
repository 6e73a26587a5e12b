using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Imaging.Png;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// PNG image decoder.
    /// </summary>
    internal class PngDecoder
    {
        private int width; // image width
        private int height; // image height
        private int bitDepth; // image bits per component
        /// <summary>
        /// Raw PLTE bytes, three per entry. This stays null when the image has no palette.
        /// </summary>
        private Core.PdfBlockStream palette; // PLTE chunk
        /// <summary>
        /// Raw tRNS bytes. This stays null when the chunk is absent.
        /// </summary>
        private Core.PdfBlockStream transparency; // tRNS chunk
        private int colorType; // color type
        /// <summary>
        /// Collects IDAT bytes across chunks. After Read it holds the inflated pixel rows with
        /// their filters undone.
        /// </summary>
        private Core.PdfBlockStream imageData;

        /// <summary>
        /// Initializes new instance of the PNG image decoder.
        /// </summary>
        internal PngDecoder()
        {
            imageData = new Core.PdfBlockStream();
        }

        #region Methods

        /// <summary>
        /// Reads and decodes the PNG image from the stream.
        /// </summary>
        internal void Read(Stream input)
        {
            // One buffer is reused for every chunk copy. Reads never ask for more than its 1024
            // bytes.
            var bufffer = new byte[1024];
            // The first 8 bytes must match the PNG signature.
            input.Read(bufffer, 0, 8);

            if (bufffer[0] != 137 ||
                bufffer[1] != 80 ||
                bufffer[2] != 78 ||
                bufffer[3] != 71 ||
                bufffer[4] != 13 ||
                bufffer[5] != 10 ||
                bufffer[6] != 26 ||
                bufffer[7] != 10)
            {
                throw new PngDecodeException("Invalid PNG image, unknown PNG signature.");
            }

            // 
            // Predictor filter parameters for FlateDecode filter 
            // 
            var predictor = new PdfCosDictionary();
            // Predictor 15 selects per-row PNG filtering, where each row carries its own filter
            // byte. IHDR fills in Columns and BitsPerComponent.
            predictor[PdfNames.Predictor] = new PdfCosNumber(15);
            // This holds color components per pixel, not bytes. IHDR sets it for the color type,
            // and pixelSize below is also computed from it.
            var bytesPerPixel = new PdfCosNumber(3);
            predictor[PdfNames.Colors] = bytesPerPixel;

            var viewManager = new BigEndianReader(input);
            var count = bufffer.Length;
            var readed = 0;

            int interlaceMethod = 0;
            bool end = true;
            // Each chunk is a 4-byte length and a 4-byte type, read big-endian, followed by the
            // data and a 4-byte CRC.
            while (end)
            {
                int chunkLength = viewManager.ReadInt32();
                int chunkType = viewManager.ReadInt32();

                if (chunkLength < 0)
                {
                    throw new PngDecodeException("Invalid PNG image, invalid chunk length.");
                }

                if (chunkType == 0)
                {
                    throw new PngDecodeException("Invalid PNG image, missing IEND chunk.");
                }

                // end of png stream
                if (chunkType == 1229278788)
                {
                    // The end chunk's CRC is not consumed, and nothing after it is read.
                    end = false;
                    continue;
                }

                switch (chunkType)
                {
                    // load data from IHDR chunk
                    case 1229472850:
                        {
                            width = viewManager.ReadInt32();
                            predictor[PdfNames.Columns] = new PdfCosNumber(width);

                            height = viewManager.ReadInt32();

                            bitDepth = viewManager.ReadByte();
                            predictor[PdfNames.BitsPerComponent] = new PdfCosNumber(bitDepth);

                            colorType = viewManager.ReadByte();
                            //
                            // Number of color components per pixel
                            // 
                            switch (colorType)
                            {
                                case 0: // grayscale
                                case 3: // indexed color
                                    bytesPerPixel.Value = 1;
                                    break;
                                case 2: // truecolor
                                    bytesPerPixel.Value = 3;
                                    break;
                                case 4: // grayscale with alpha
                                    bytesPerPixel.Value = 2;
                                    break;
                                case 6: // truecolor with alpha
                                    bytesPerPixel.Value = 4;
                                    break;
                            }

                            // compression and filter methods are not used
                            viewManager.ReadByte();
                            viewManager.ReadByte();
                            // A non-zero interlace method sends the data through Deinterlace
                            // instead of ApplyPredictor.
                            interlaceMethod = viewManager.ReadByte();
                            break;
                        }
                    // load data from PLTE chunk
                    case 1347179589:
                        {
                            palette = new PdfBlockStream();
                            // A short read leaves the palette truncated, without an error.
                            while (chunkLength > 0)
                            {
                                count = Math.Min(chunkLength, bufffer.Length);
                                readed = input.Read(bufffer, 0, count);
                                if (readed <= 0)
                                {
                                    break;
                                }

                                palette.Write(bufffer, 0, readed);
                                chunkLength -= readed;
                            }
                            break;
                        }
                    // load data from IDAT chunk
                    case 1229209940:
                        {
                            // The IDAT chunks form one compressed stream. They are appended here
                            // and inflated together only after the end chunk.
                            var idat = new PdfBlockStream();

                            while (chunkLength > 0)
                            {
                                count = Math.Min(chunkLength, bufffer.Length);
                                readed = input.Read(bufffer, 0, count);

                                // Unlike for PLTE and tRNS, a short IDAT read is an error.
                                if (readed != count)
                                {
                                    throw new PngDecodeException("Invalid PNG image, missing chunk data.");
                                }

                                idat.Write(bufffer, 0, count);
                                chunkLength -= count;
                            }

                            idat.WriteTo(imageData);
                            break;
                        }
                    // load data from tRNS chunk
                    case 1951551059:
                        {
                            transparency = new PdfBlockStream();
                            while (chunkLength > 0)
                            {
                                count = Math.Min(chunkLength, bufffer.Length);
                                readed = input.Read(bufffer, 0, count);
                                if (readed <= 0)
                                {
                                    break;
                                }

                                transparency.Write(bufffer, 0, readed);
                                chunkLength -= readed;
                            }
                            break;
                        }
                    default:
                        {
                            // This skips the data and the CRC together, so continue bypasses the
                            // CRC skip below.
                            input.Seek(chunkLength + 4, SeekOrigin.Current);
                            continue;
                        }
                }

                // skip chunk CRC
                input.Seek(4, SeekOrigin.Current);
            }

            // decode image data
            imageData.Position = 0;
            // The data is inflated first, and the row filters are undone afterwards.
            imageData = StreamFilters.DecodeFlate(imageData);

            if (interlaceMethod == 0)
            {
                imageData = StreamFilters.ApplyPredictor(imageData, predictor);
                return;
            }

            // bytes per complete pixel
            var pixelSize = (bitDepth * (int)bytesPerPixel.Value + 7) / 8;

            // deinterlace pixel data
            imageData = StreamFilters.Deinterlace(imageData, width, height, pixelSize);
        }

        /// <summary>
        /// Decodes image into the ordinary PDF stream.
        /// </summary>
        /// <returns>Image PDF stream.</returns>
        internal PdfCosStream CreateImageStream()
        {
            // Call this after Read. The color data is compressed again. Alpha, whether from tRNS
            // or from an alpha channel, becomes a separate 8-bit gray soft mask.
            var image = new PdfCosStream();
            image[PdfNames.Subtype] = PdfNames.Image;
            image[PdfNames.Width] = new PdfCosNumber(width);
            image[PdfNames.Height] = new PdfCosNumber(height);
            image[PdfNames.BitsPerComponent] = new PdfCosNumber(bitDepth);

            imageData.Position = 0;
            PdfBlockStream alpha = null;

            switch (colorType)
            {
                case 0: // grayscale
                    image[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                    break;
                case 2: // truecolor
                    image[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                    break;
                case 3: // indexed color
                    {
                        // create indexed color space for png indexed color
                        var ctable = new PdfCosStream();
                        ctable.InternalStream = StreamFilters.EncodeFlate(palette);

                        ctable[PdfNames.Filter] = PdfNames.FlateDecode;

                        var csIndexed = new PdfCosArray();
                        csIndexed.Add(PdfNames.Indexed);
                        csIndexed.Add(PdfNames.DeviceRGB);
                        // The highest palette index: a 768-byte palette gives 255.
                        csIndexed.Add(new PdfCosNumber(palette.Length / 3 - 1));
                        csIndexed.Add(ctable);

                        image[PdfNames.ColorSpace] = csIndexed;

                        // apply transparency
                        if (transparency != null)
                        {
                            alpha = new PdfBlockStream();

                            // generate alpha channel using trns data 
                            var trns = transparency.ToArray();
                            // Packed indices per row, rounded up: width 10 at 4 bits gives 5
                            // bytes.
                            var rowBytes = (width * bitDepth + 7) / 8;
                            var row = new byte[rowBytes];
                            for (var y = 0; y < height; y++)
                            {
                                var rowReaded = imageData.Read(row, 0, rowBytes);
                                for (var x = 0; x < width; x++)
                                {
                                    var pos = x * bitDepth / 8;
                                    // Index bits are taken from the high end of each byte first.
                                    // For example, at 4-bit depth with x = 3, the index is in byte
                                    // 1 with a shift of 8 - 4 - 4 = 0, so it is the low nibble.
                                    // Pixels beyond the bytes read get -1.
                                    var index = pos < rowReaded ? (row[pos] >> (8 - bitDepth - x * bitDepth % 8)) & ((1 << bitDepth) - 1) : -1;
                                    // Indices without a tRNS entry are opaque.
                                    if (index >= 0 && index < trns.Length)
                                    {
                                        alpha.WriteByte(trns[index]);
                                    }
                                    else
                                    {
                                        alpha.WriteByte(255);
                                    }
                                }
                            }

                            // Both streams are rewound so that the encoding below starts at their
                            // beginning.
                            alpha.Position = 0;
                            imageData.Position = 0;
                        }
                        break;
                    }
                case 4: // grayscale with alpha
                    {
                        // remove alpha channel from image data

                        alpha = new PdfBlockStream();
                        // This replaces imageData with the color-only samples and fills alpha.
                        imageData = RemoveAlphaChannel(imageData, alpha);

                        image[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                        break;
                    }
                case 6: // truecolor with alpha
                    {
                        // remove alpha channel from image data

                        alpha = new PdfBlockStream();
                        imageData = RemoveAlphaChannel(imageData, alpha);

                        image[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                        break;
                    }
            }

            image[PdfNames.Filter] = PdfNames.FlateDecode;
            image.InternalStream = StreamFilters.EncodeFlate(imageData);

            // An empty alpha, where every pixel is opaque, produces no soft mask.
            if (alpha != null && alpha.Length > 0)
            {
                var imask = new PdfCosStream();
                imask[PdfNames.Width] = new PdfCosNumber(width);
                imask[PdfNames.Height] = new PdfCosNumber(height);
                imask[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

                imask[PdfNames.Filter] = PdfNames.FlateDecode;
                imask[PdfNames.Subtype] = PdfNames.Image;
                imask[PdfNames.ColorSpace] = PdfNames.DeviceGray;

                imask.InternalStream = StreamFilters.EncodeFlate(alpha);

                image[PdfNames.SMask] = imask;
            }

            return image;
        }

        /// <summary>
        /// Splits rows of interleaved color and alpha into a color stream and one alpha byte per
        /// pixel. It is used only for color types 4 and 6, and alpha is taken only at bit depths 8
        /// and 16.
        /// </summary>
        private PdfBlockStream RemoveAlphaChannel(Stream input, Stream alpha)
        {
            var colorStream = new PdfBlockStream();

            var hasAlpha = false;

            var colorComps = (colorType == 4 ? 1 : 3);
            
            // Row sizes with and without alpha. For example, RGBA at 8 bits and width 10 gives 40
            // and 30 bytes.
            var dataComponents = (colorComps + 1) * width * bitDepth / 8;
            var colorComponents = colorComps * width * bitDepth / 8;

            var aBuffer = new byte[dataComponents];
            var cBuffer = new byte[colorComponents];

            byte alphaCov;
            byte alphaValue = 255;

            // Each pass reads one row, and the loop ends when no bytes are left.
            while (input.Read(aBuffer, 0, aBuffer.Length) > 0)
            {
                for (var x = 0; x < width; x++)
                {
                    Array.Copy(aBuffer, x * (colorComps + 1) * bitDepth / 8, cBuffer, x * colorComps * bitDepth / 8, colorComps * bitDepth / 8);
                }

                if (alpha != null)
                {
                    for (var x = 0; x < width; x++)
                    {
                        if (bitDepth == 8)
                        {
                            alphaValue = aBuffer[x * (colorComps + 1) + colorComps];
                        }
                        if (bitDepth == 16)
                        {
                            // For 16-bit samples only the first, high-order alpha byte is kept, so
                            // 0x80FF becomes 0x80.
                            alphaCov = aBuffer[x * (colorComps + 1) * 16 / 8 + colorComps * 16 / 8];
                            alphaValue = alphaCov;
                        }
                        alpha.WriteByte(alphaValue);

                        if (alphaValue != 255)
                        {
                            hasAlpha = true;
                        }
                    }
                }

                colorStream.Write(cBuffer, 0, cBuffer.Length);
            }

            // A fully opaque image drops its alpha, so no soft mask is written.
            if (!hasAlpha)
            {
                alpha.SetLength(0);
            }

            colorStream.Position = 0;
            return colorStream;
        }

        #endregion
    }
}
