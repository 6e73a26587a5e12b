using System;
using System.Text;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// <p>Class to represent bit vectors. Specifically stores bits which can represent a true or false value</p>   
    /// </summary>   
    internal sealed class BitVector
    {
        /// <summary>
        /// Data storage for the vector.
        /// </summary>
        internal int[] bits;
        /// <summary>
        /// Number of bits in use. bits always holds at least this many, rounded up to whole 32-bit
        /// ints.
        /// </summary>
        internal int size;

        /// <summary>
        /// Creates an empty array to store true/false bits.
        /// </summary>
        /// <param name="size">Size of the array.</param>
        /// <exception cref="System.ArgumentException">If size is less than 1.</exception>
        internal BitVector(int size)
        {
            if (size < 1)
                throw new ArgumentException("Array size must be greater than 1.");
            this.size = size;
            this.bits = MakeArray(size);
        }

        /// <summary>
        /// Gets size of the vector.
        /// </summary>
        /// <returns>Size of the array.</returns>
        internal int GetSize()
        {
            return size;
        }

        /// <summary>
        /// Enquires whether the nth bit is set.
        /// </summary>
        /// <param name="i">bit location.</param>
        /// <returns><see langword="true"/> if bit is set; otherwise <see langword="false"/></returns>
        internal bool Get(int i)
        {
            // Bit i lives in int i >> 5 at position i & 31, least significant first. Bit 37 is
            // bits[1], mask 1 << 5.
            return (this.bits[i >> 5] & (1 << (i & 0x1F))) != 0;
        }

        /// <summary>
        /// Converts the nth bit to a value of true.
        /// </summary>
        /// <param name="i">bit location.</param>
        internal void Set(int i)
        {
            this.bits[i >> 5] |= 1 << (i & 0x1F);
        }

        /// <summary>
        /// Converts the nth bit to its complement.
        /// </summary>
        /// <param name="i">bit location.</param>
        internal void Flip(int i)
        {
            this.bits[i >> 5] ^= 1 << (i & 0x1F);
        }

        /// <summary>
        /// Replaces the specified array index with the specified value.
        /// </summary>
        /// <param name="i">Index where to seta value.</param>
        /// <param name="val">New value.</param>
        internal void SetBulk(int i, int val)
        {
            // Replaces the whole 32-bit word containing bit i, so i is meant to be a multiple of
            // 32.
            this.bits[i >> 5] = val;
        }

        /// <summary>
        /// Clears all bits.
        /// </summary>
        internal void Clear()
        {
            for (int i = bits.Length, j = 0; j < i; j++)
                bits[j] = 0;
        }

        /// <summary>
        /// Checks to see whether any bits are set.
        /// </summary>
        /// <param name="start">Start position.</param>
        /// <param name="end">End position.</param>
        /// <param name="value">Determines if all bits set or all false.</param>
        /// <returns><see langword="true"/> if all bits are set/unset depending on <paramref name="value"/>.</returns>
        internal bool IsRange(int start, int end, bool value)
        {
            // start is inclusive and end is exclusive. An empty range returns true for either
            // value.
            if (end < start)
                throw new ArgumentException();
            if (end == start)
                return true;
            end--;
            int firstInt = start >> 5;
            int lastInt = end >> 5;
            for (int i = firstInt; i <= lastInt; i++)
            {
                int firstBit = i > firstInt ? 0 : start & 0x1F;
                int lastBit = i < lastInt ? 31 : end & 0x1F;
                int mask;
                // A full inner word uses an all-ones mask. Partial first and last words get a mask
                // built bit by bit.
                if (firstBit == 0 && lastBit == 31)
                    mask = -1;
                else
                {
                    mask = 0;
                    for (int j = firstBit; j <= lastBit; j++)
                    {
                        mask |= 1 << j;
                    }
                }

                // Return false if we're looking for 1s and the masked bits[i] isn't all 1s (that is, 
                // equals the mask, or we're looking for 0s and the masked portion is not all 0s
                if ((this.bits[i] & mask) != (value ? mask : 0))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Accessor to a raw data.
        /// </summary>
        /// <returns>Raw data</returns>
        internal int[] GetBitArray()
        {
            return bits;
        }

        /// <summary>
        /// Reverses all the bits of the data structure.
        /// </summary>
        internal void Reverse()
        {
            // Reverses only the first size bits: with size 10, bit 0 swaps with bit 9.
            int[] newBits = new int[bits.Length];
            for (int i = size, j = 0; j < i; j++)
                if (Get(i - j - 1))
                    newBits[j >> 5] |= 1 << (j & 0x1F);
            bits = newBits;
        }

        /// <summary>
        /// Creates a memory block with a given size to store bits.
        /// </summary>
        /// <param name="size">Size of the block</param>
        /// <returns>array of 32 bit integers to store bits.</returns>
        private static int[] MakeArray(int size)
        {
            // Rounds up: 33 bits need 2 ints.
            int arraySize = size >> 5; // Divide by 32
            if ((size & 0x1F) != 0) // Otherwise num bits must be a multiple of 32
                arraySize++;
            return new int[arraySize];
        }

        /// <summary>
        /// Converts the array to a string.
        /// </summary>
        /// <returns>String equivalent of the array.</returns>
        public string ToBitString()
        {
            StringBuilder result = new StringBuilder(size);
            for (int i = 0; i < size; i++)
            {
                // A space comes before every group of 8 bits, including the first.
                if ((i & 0x07) == 0)
                    result.Append(' ');
                result.Append(Get(i) ? 'X' : '.');
            }
            return result.ToString();
        }
    }
}
