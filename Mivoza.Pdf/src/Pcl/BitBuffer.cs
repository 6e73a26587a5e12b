/*
 * Stores an append-only sequence of bits, packed most significant bit first, in a byte array that
 * doubles in length when full. The size field counts the bits written. AppendBits and
 * AppendBitBuffer add bits through AppendBit or AppendByte, and GetBit and ToBitString read back
 * only the first size bits.
 */
using System;
using System.Text;

namespace Mivoza.Pdf.Pcl
{
    internal sealed class BitBuffer
    {

        /// <summary>
        /// Used both as the initial byte capacity and as the most bits AppendBits accepts in one
        /// call.
        /// </summary>
        private const int BITS = 32;        
        private int size = 0;
        private byte[] bytes;

        internal BitBuffer()
        {
            this.size = 0;
            bytes = new byte[BITS];
        }

        internal int GetBit(int index)
        {
            if (index < 0 || index >= size)
                throw new IndexOutOfRangeException("index");
            
            // Bit 0 of the buffer is the high bit of byte 0. For example, index 10 reads byte 1,
            // bit 5 counted from the low end.
            int value = bytes[index >> 3] & 0xff;
            return (value >> (7 - (index & 0x07))) & 0x01;
        }

        internal int GetSize()
        {
            return size;
        }

        internal int GetSizeInBytes()
        {
            // Rounds up to whole bytes; for example, 9 bits need 2.
            return (size + 7) >> 3;
        }

        internal void AppendBit(int bit)
        {
            if (bit != 0 && bit != 1)
                throw new ArgumentOutOfRangeException("bit");
            
            int offset = size & 0x7;
            // At a byte boundary a zero byte is appended, growing storage if needed. size is then
            // wound back by 8 so it still counts only the bits actually written.
            if (offset == 0)
            {
                AppendByte(0);
                this.size -= 8;
            }

            bytes[size >> 3] |= (byte)(bit << (7 - offset));
            size++;
        }

        internal void AppendBits(int value, int numberOfBits)
        {
            if (numberOfBits < 0 || numberOfBits > BITS)
                throw new ArgumentOutOfRangeException("numberOfBits");
            
            int numBitsLeft = numberOfBits;
            while (numBitsLeft > 0)
            {
                // Have we filled the bucket? If yes, act - append byte ,but we need to go thru arguments
                if (((this.size & 0x07) == 0) && (numBitsLeft >= 8))
                {
                    // When aligned with at least 8 bits pending, the next 8 bits from the top of
                    // value are written as one byte. For example, AppendBits(0x1A5, 9) on an empty
                    // buffer writes 0xD2 and then the single bit 1.
                    int theByte = (value >> (numBitsLeft - 8)) & 0xFF;
                    AppendByte(theByte);
                    numBitsLeft -= 8;
                }
                else
                {
                    int bit = ((value >> (numBitsLeft - 1)) & 0x01) == 1 ? 1 : 0;
                    AppendBit(bit);
                    numBitsLeft--;
                }
            }
        }

        internal void AppendBitBuffer(BitBuffer other)
        {
            int lenBits = other.GetSize();
            for (int i = 0; i < lenBits; i++)
                this.AppendBit(other.GetBit(i));
        }

        /// <summary>
        /// Do a XOR operation with the Bits we already have
        /// </summary>
        /// <param name="other"></param>
        internal void Xor(BitBuffer other)
        {
            int bitCount = size;
            System.Diagnostics.Debug.Assert(bitCount == other.GetSize(), "Sizes do not match");
            int sizeInBytes = (size + 7) >> 3;
            // XORs whole bytes, so spare bits in the last partial byte are combined too. The size
            // check is a Debug.Assert and does not run in release builds.
            for (int i = 0; i < sizeInBytes; i++)            
                bytes[i] ^= other.bytes[i];            
        }
        public string ToBitString()
        {
            int stringBuilderSize = size;

            StringBuilder sb = new StringBuilder(stringBuilderSize);
            for (int len = 0; len < size; len++)
            {
                if (GetBit(len) == 0)
                    sb.Append('0');
                else if (GetBit(len) == 1)
                    sb.Append('1');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns backing store
        /// </summary>
        internal byte[] GetArray()
        {
            // Returns the live backing array, which can be longer than GetSizeInBytes. After
            // growth it is replaced, so an array returned earlier no longer reflects later
            // appends.
            return bytes;
        }

        private void AppendByte(int value)
        {
            // Full storage doubles in length. The byte is then written whole at the current
            // position; callers here only reach this with size a multiple of 8.
            if ((size >> 3) == bytes.Length)
            {
                byte[] newArray = new byte[bytes.Length << 1];

                System.Array.Copy(bytes, 0, newArray, 0, bytes.Length);
                bytes = newArray;
            }
            bytes[size >> 3] = (byte)value;
            size += 8;
        }
    }
}
