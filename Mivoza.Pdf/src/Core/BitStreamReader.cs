/*
 * Reads bit fields most significant bit first from a stream, buffering one byte at a time. The
 * last byte read and its count of unreturned bits persist between ReadBits calls, so a field can
 * span byte boundaries.
 */
#region Using Directives

using System.ComponentModel;
using System.IO;

#endregion

namespace Mivoza.Pdf.Core
{
    /// <summary>
    /// Reads single bits from stream.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BitStreamReader
    {
        #region Variables

        protected Stream stream;

        /// <summary>
        /// Count of low bits of currentByte not yet returned, from 0 to 8.
        /// </summary>
        private int bitsLeft;
        private int currentByte;

        #endregion

        #region Constructors

        internal BitStreamReader()
        {
            
        }

        public BitStreamReader(Stream stream)
        {
            this.stream = stream;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Unread whole bytes times eight, plus the buffered bits.
        /// </summary>
        internal long RemainingBits { get { return ((stream.Length - stream.Position) * 8 + bitsLeft); } }

        public bool NoMoreData { get { return (bitsLeft == 0 || currentByte == -1); } }

        public bool MoreData { get { return (bitsLeft != 0 && currentByte != -1); } }

        #endregion

        #region Methods

        internal virtual void SetStream(Stream stream)
        {
            this.stream = stream;
        }

        public virtual int ReadBits(int bitCount)
        {
            int result;

            if (bitCount <= bitsLeft)
            {
                bitsLeft -= bitCount;
                // Example: currentByte 0b10110010, bitsLeft 8, bitCount 3 gives bitsLeft 5 and
                // result 0b101, which is 5.
                result = currentByte >> bitsLeft & ((1 << bitCount) - 1);
            }
            else
            {
                result = currentByte & ((1 << bitsLeft) - 1);
                bitCount -= bitsLeft;
                bitsLeft = 0;

                // Whole bytes are appended only while more than 8 bits remain, so the final 1 to 8
                // bits go through the buffer below.
                while (bitCount > 8)
                {
                    result = result << 8 | (byte)stream.ReadByte();
                    bitCount -= 8;
                }

                if (bitCount > 0)
                {
                    currentByte = stream.ReadByte();
                    // For example, needing 3 bits leaves 5 buffered for the next call.
                    bitsLeft = 8 - bitCount;
                    result = result << bitCount | currentByte >> bitsLeft;
                }
            }

            return result;
        }

        #endregion
    }
}
