#region Using Directives

using System.IO;

#endregion

namespace Mivoza.Pdf.Pcl
{
    internal class BigEndianReader : EndianReader
    {
        #region Variables

        private byte[] buffer;

        #endregion

        #region Constructors

        internal BigEndianReader(Stream input)
            : base(input)
        {
            buffer = new byte[8];
        }

        #endregion

        #region Methods

        /// <summary>
        /// Big-endian: bytes 0x12 0x34 give 0x1234. The number of bytes Read returns is not
        /// checked, so a short read reuses stale buffer bytes.
        /// </summary>
        internal override short ReadInt16()
        {
            stream.Read(buffer, 0, 2);

            return ((short)(buffer[1] + buffer[0] * 256));
        }

        internal override ushort ReadUInt16()
        {
            stream.Read(buffer, 0, 2);

            return ((ushort)(buffer[1] + buffer[0] * 256));
        }

        internal override int ReadInt32()
        {
            stream.Read(buffer, 0, 4);
            // buffer[0] × 2^24 can overflow int; the result wraps into the sign bit, which is the
            // intended two's-complement value.
            return (buffer[3] + buffer[2] * 256 + buffer[1] * 256 * 256 + buffer[0] * 256 * 256 * 256);
        }

        internal override uint ReadUInt32()
        {
            stream.Read(buffer, 0, 4);
            return ((uint)buffer[3]) + ((uint)buffer[2] * 256) + ((uint)buffer[1] * 256 * 256) + ((uint)buffer[0] * 256 * 256 * 256);
        }

        #endregion
    }
}
