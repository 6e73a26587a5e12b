using System;
using System.IO;
using BitMiracle.LibJpeg.Classic;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// JPEG (DCT) data: ReadHeader reads the markers up to the frame header (size, component
    /// count, Adobe APP14 marker, EXIF orientation); Decode decodes the samples with
    /// BitMiracle.LibJpeg.NET and writes them row by row.
    /// </summary>
    internal class JpegDecoder
    {
        /// <summary>
        /// Must be seekable: ReadHeader seeks back, and Decode reads from the current position.
        /// </summary>
        private readonly Stream input;
        private bool cmyk;

        internal JpegDecoder(Stream input)
        {
            this.input = input;
            // 1 is the EXIF orientation for an unrotated image, and it is kept when no orientation
            // tag is found.
            Orientation = 1;
        }

        /// <summary>Image width.</summary>
        internal int Width { get; private set; }

        /// <summary>Image height.</summary>
        internal int Height { get; private set; }

        /// <summary>Number of colour components.</summary>
        internal int ComponentCount { get; private set; }

        /// <summary>True when an Adobe APP14 marker is present.</summary>
        internal bool HasAdobeMarker { get; private set; }

        /// <summary>EXIF orientation, 1 when none is given.</summary>
        internal int Orientation { get; private set; }

        internal void ReadHeader()
        {
            // The finally block restores this position, so Decode reads the image from its first
            // byte even after a bad header.
            long start = input.Position;
            try
            {
                // Every JPEG starts with the SOI marker FF D8.
                if (input.ReadByte() != 0xFF || input.ReadByte() != 0xD8)
                {
                    throw new InvalidDataException("Not a JPEG image.");
                }
                while (true)
                {
                    int b = input.ReadByte();
                    // Any number of FF fill bytes may come before a marker code.
                    while (b == 0xFF)
                    {
                        b = input.ReadByte();
                    }
                    if (b < 0)
                    {
                        throw new InvalidDataException("JPEG frame header not found.");
                    }
                    // Big-endian length that counts its own two bytes. Math.Max keeps a truncated
                    // or bogus length from giving a negative array size.
                    int length = (input.ReadByte() << 8) | input.ReadByte();
                    byte[] segment = new byte[Math.Max(length - 2, 0)];
                    input.Read(segment, 0, segment.Length);
                    // SOF0 to SOF15 except DHT (C4), JPG (C8) and DAC (CC). The frame header holds
                    // precision, height, width and component count.
                    if (b >= 0xC0 && b <= 0xCF && b != 0xC4 && b != 0xC8 && b != 0xCC)
                    {
                        Height = (segment[1] << 8) | segment[2];
                        Width = (segment[3] << 8) | segment[4];
                        ComponentCount = segment[5];
                        return;
                    }
                    // APP14 segment tagged "Adobe".
                    if (b == 0xEE && segment.Length >= 5 && segment[0] == 'A' && segment[1] == 'd' && segment[2] == 'o' && segment[3] == 'b' && segment[4] == 'e')
                    {
                        HasAdobeMarker = true;
                    }
                    else if (b == 0xE1 && segment.Length > 14 && segment[0] == 'E' && segment[1] == 'x' && segment[2] == 'i' && segment[3] == 'f')
                    {
                        Orientation = ReadOrientation(segment, 6);
                    }
                }
            }
            finally
            {
                input.Position = start;
            }
        }

        private static int ReadOrientation(byte[] data, int tiff)
        {
            // "II" means little-endian TIFF; anything else is read as big-endian.
            bool little = data[tiff] == 'I';
            Func<int, int> u16 = p => little ? data[p] | (data[p + 1] << 8) : (data[p] << 8) | data[p + 1];
            Func<int, int> u32 = p => little ? u16(p) | (u16(p + 2) << 16) : (u16(p) << 16) | u16(p + 2);
            // The IFD offset is relative to the TIFF header, not to the segment.
            int ifd = tiff + u32(tiff + 4);
            if (ifd + 2 > data.Length)
            {
                return 1;
            }
            int count = u16(ifd);
            // Entries are 12 bytes each. The loop stops at the first entry that would run past the
            // segment.
            for (int i = 0; i < count && ifd + 2 + i * 12 + 10 <= data.Length; i++)
            {
                int entry = ifd + 2 + i * 12;
                // Tag 0x0112 is Orientation, and its SHORT value sits at entry offset 8. Values
                // outside 1 to 8 fall back to 1.
                if (u16(entry) == 0x0112)
                {
                    int value = u16(entry + 8);
                    return value >= 1 && value <= 8 ? value : 1;
                }
            }
            return 1;
        }

        internal void SetCmyk(bool cmyk)
        {
            this.cmyk = cmyk;
        }

        /// <summary>
        /// Decodes the image and writes its samples, component-interleaved, row after row.
        /// </summary>
        internal void Decode(Stream output)
        {
            // Reads from the input's current position, which ReadHeader leaves at the image start.
            jpeg_decompress_struct decoder = new jpeg_decompress_struct();
            decoder.jpeg_stdio_src(input);
            decoder.jpeg_read_header(true);
            decoder.jpeg_start_decompress();
            byte[][] row = new byte[1][];
            // One scanline holds width times components bytes, e.g. 640 × 3 = 1920 for RGB.
            row[0] = new byte[decoder.Output_width * decoder.Output_components];
            while (decoder.Output_scanline < decoder.Output_height)
            {
                decoder.jpeg_read_scanlines(row, 1);
                output.Write(row[0], 0, row[0].Length);
            }
            decoder.jpeg_finish_decompress();
            // Output must be seekable; it is rewound for the caller.
            output.Position = 0;
        }
    }
}
