using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Services
{
    /// <summary>
    /// Reads big-endian numeric values from a stream.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfNumberReader
    {
        /// <summary>
        /// Gets the next byte or returns -1 if not available.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>System.Int32.</returns>
        public static int ReadByte(Stream stream)
        {
            return stream.ReadByte();
        }

        /// <summary>
        /// Gets the next value.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns>System.Double.</returns>
        public static double ReadF2Dot14(Stream stream, byte[] buffer)
        {
            // F2Dot14 keeps a signed 2-bit integer part in the top bits and a 14-bit fraction
            // below it. For example, 0x4000 is 1.0 and 0xC000 is -1.0.
            ushort a = ReadUShort(stream, buffer);
            ushort b = (ushort)(a >> 14);
            // When the sign bit of the 2-bit integer is set, all upper bits are filled so the
            // value reads as negative when cast to short.
            if ((b & 0x2) == 2)
            {
                b |= unchecked((ushort)~0x1);
            }
            short c = (short)b;
            // The fraction is the low 14 bits over 2^14 and is always added, so 0xE000 gives -1 +
            // 0.5 = -0.5.
            return (c + ((a & 0x3fff) / 16384.0f));
        }

        /// <summary>
        /// Gets the next unsigned int.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns>System.UInt32.</returns>
        public static uint ReadUInt(Stream stream, byte[] buffer)
        {
            return (uint)ReadInt(stream, buffer);
        }

        /// <summary>
        /// Gets the next int.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns>System.Int32.</returns>
        public static int ReadInt(Stream stream, byte[] buffer)
        {
            // The number of bytes actually read is not checked. At the end of the stream the
            // buffer keeps bytes from an earlier read. The buffer must hold at least 4 bytes.
            stream.Read(buffer, 0, 4);
            return (buffer[0] << 24) + (buffer[1] << 16) + (buffer[2] << 8) + buffer[3];
        }

        /// <summary>
        /// Gets the next unsigned 24-bit int.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns>System.UInt32.</returns>
        public static uint ReadUInt24(Stream stream, byte[] buffer)
        {
            stream.Read(buffer, 0, 3);
            return (uint)(((uint)buffer[0] << 16) + ((uint)buffer[1] << 8) + buffer[2]);
        }

        /// <summary>
        /// Gets the next double.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns>System.Double.</returns>
        public static double ReadFixed(Stream stream, byte[] buffer)
        {
            // 16.16 fixed point read as signed, so 0x00018000 gives 1.5. Negative fixed values
            // keep their sign.
            return (float)ReadInt(stream, buffer) / 65536.0f;
        }

        /// <summary>
        /// Gets the next unsigned short.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns>System.UInt16.</returns>
        public static ushort ReadUShort(Stream stream, byte[] buffer)
        {
            // Big-endian: the first byte is the high byte.
            stream.Read(buffer, 0, 2);
            return (ushort)((buffer[0] << 8) + buffer[1]);
        }

        /// <summary>
        /// Gets the next short.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns>System.Int16.</returns>
        public static short ReadShort(Stream stream, byte[] buffer)
        {
            return (short)ReadUShort(stream, buffer);
        }
    }
}
