using System;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Each numeric read reverses the bytes only for big-endian sources; otherwise it falls back to
    /// BinaryReader.
    /// </summary>
    internal class EndianBinaryReader : BinaryReader
    {
        /// <summary>
        /// This is set only by the constructors that take a byte-order flag; every other
        /// constructor leaves it false, so values are read little-endian.
        /// </summary>
        private readonly bool isBigEndian;

        internal EndianBinaryReader(Stream input)
            : base(input)
        {
        }

        internal EndianBinaryReader(Stream input, Encoding encoding)
            : base(input, encoding)
        {
        }

        internal EndianBinaryReader(Stream input, Encoding encoding, bool isBigEndianEncoding)
            : base(input, encoding)
        {
            isBigEndian = isBigEndianEncoding;
        }

        /// <summary>
        /// The flag chooses both the number byte order and the text encoding: big-endian UTF-16
        /// when it is true, UTF-8 otherwise.
        /// </summary>
        internal EndianBinaryReader(Stream input, bool useBigEndianEncoding)
            : base(input, useBigEndianEncoding ? Encoding.BigEndianUnicode : Encoding.UTF8)
        {
            isBigEndian = useBigEndianEncoding;
        }

        public override double ReadDouble()
        {
            if (isBigEndian)
            {
                // ReadBytes returns fewer than 8 bytes at end of stream, so a truncated value
                // makes BitConverter throw ArgumentException here, where the base reader would
                // throw EndOfStreamException.
                byte[] buffer = ReadBytes(8);
                // Reversal turns the stored most-significant-first order into the order
                // BitConverter reads on a little-endian host.
                Array.Reverse(buffer);
                return BitConverter.ToDouble(buffer, 0);
            }
            return base.ReadDouble();
        }

        public override short ReadInt16()
        {
            if (isBigEndian)
            {
                // Example: stored bytes 01 02 become 02 01, which reads as 0x0102 = 258.
                byte[] buffer = ReadBytes(2);
                Array.Reverse(buffer);
                return BitConverter.ToInt16(buffer, 0);
            }
            return base.ReadInt16();
        }

        public override int ReadInt32()
        {
            if (isBigEndian)
            {
                byte[] buffer = ReadBytes(4);
                Array.Reverse(buffer);
                return BitConverter.ToInt32(buffer, 0);
            }
            return base.ReadInt32();
        }

        public override long ReadInt64()
        {
            if (isBigEndian)
            {
                byte[] buffer = ReadBytes(8);
                Array.Reverse(buffer);
                return BitConverter.ToInt64(buffer, 0);
            }
            return base.ReadInt64();
        }

        public override float ReadSingle()
        {
            if (isBigEndian)
            {
                byte[] buffer = ReadBytes(4);
                Array.Reverse(buffer);
                return BitConverter.ToSingle(buffer, 0);
            }
            return base.ReadSingle();
        }

        public override ushort ReadUInt16()
        {
            if (isBigEndian)
            {
                byte[] buffer = ReadBytes(2);
                Array.Reverse(buffer);
                return BitConverter.ToUInt16(buffer, 0);
            }
            return base.ReadUInt16();
        }

        public override uint ReadUInt32()
        {
            if (isBigEndian)
            {
                byte[] buffer = ReadBytes(4);
                Array.Reverse(buffer);
                return BitConverter.ToUInt32(buffer, 0);
            }
            return base.ReadUInt32();
        }

        public override ulong ReadUInt64()
        {
            if (isBigEndian)
            {
                byte[] buffer = ReadBytes(8);
                Array.Reverse(buffer);
                return BitConverter.ToUInt64(buffer, 0);
            }
            return base.ReadUInt64();
        }
    }
}
