using System;
using System.IO;
using System.IO.Compression;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// zlib stream (RFC 1950) over the framework's DeflateStream. ZlibMode.Compress
    /// compresses what is written into the output stream (2-byte header, deflate data, Adler-32);
    /// ZlibMode.Decompress collects compressed bytes and inflates them into the output
    /// stream when finished. The output stream is left open.
    /// </summary>
    internal class ZlibStream
    {
        private readonly Stream output;
        private readonly bool compress;
        private readonly MemoryStream input;
        private DeflateStream deflater;
        private uint adlerA = 1, adlerB;
        private bool written;

        internal ZlibStream(Stream output, ZlibMode mode, ZlibCompressionLevel level)
        {
            this.output = output;
            this.compress = mode == ZlibMode.Compress;
            if (compress)
            {
                output.WriteByte(0x78);
                output.WriteByte(0x9C);
                deflater = new DeflateStream(output, level == ZlibCompressionLevel.None ? CompressionLevel.NoCompression : CompressionLevel.Optimal, true);
            }
            else
            {
                input = new MemoryStream();
            }
        }

        /// <summary>
        /// Takes count bytes; returns the number of them left unused (always 0 here).
        /// </summary>
        internal int Write(byte[] buffer, int offset, int count)
        {
            if (compress)
            {
                for (int i = offset; i < offset + count; i++)
                {
                    adlerA = (adlerA + buffer[i]) % 65521;
                    adlerB = (adlerB + adlerA) % 65521;
                }
                deflater.Write(buffer, offset, count);
                written |= count > 0;
            }
            else
            {
                input.Write(buffer, offset, count);
            }
            return 0;
        }

        /// <summary>
        /// Finishes: ends the deflate data and writes the checksum, or inflates what was collected.
        /// </summary>
        internal void Finish()
        {
            if (compress)
            {
                if (deflater != null)
                {
                    deflater.Dispose();
                    deflater = null;
                    if (!written)
                    {
                        // The framework writes nothing for empty input; an empty final block is
                        // still needed.
                        output.WriteByte(0x03);
                        output.WriteByte(0x00);
                    }
                    uint adler = (adlerB << 16) | adlerA;
                    output.WriteByte((byte)(adler >> 24));
                    output.WriteByte((byte)(adler >> 16));
                    output.WriteByte((byte)(adler >> 8));
                    output.WriteByte((byte)adler);
                }
            }
            else if (input.Length > 0)
            {
                byte[] data = input.ToArray();
                input.SetLength(0);
                // A zlib header has compression method 8 and a check value dividing by 31;
                // data without one is taken as raw deflate.
                int start = (data.Length >= 2 && (data[0] & 0x0F) == 8 && ((data[0] << 8) | data[1]) % 31 == 0) ? 2 : 0;
                using (DeflateStream inflater = new DeflateStream(new MemoryStream(data, start, data.Length - start), CompressionMode.Decompress))
                {
                    byte[] buffer = new byte[16384];
                    int read;
                    while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                    }
                }
            }
        }

        internal void Close()
        {
            Finish();
        }
    }
}
