using System;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Buffered CBC with padding. A full block is held back in buf until more input arrives, so the
    /// final call has a block to pad or to strip padding from.
    /// </summary>
    internal class PaddedBufferedBlockCipher
    {
        private byte[] buf;
        private int bufOff;
        private bool forEncryption;
        private BlockPadding padding;
        private CbcBlockCipher cipher;

        public PaddedBufferedBlockCipher()
        {
            cipher = new CbcBlockCipher();
            this.padding = new BlockPadding();

            buf = new byte[cipher.GetBlockSize()];
            this.bufOff = 0;
        }

        public void Init(bool forEncryption, byte[] parameters, byte[] parameters0)
        {
            this.forEncryption = forEncryption;

            // Discards bytes buffered from earlier use before the chaining is set up again.
            this.Reset();

            cipher.Init(forEncryption, parameters, parameters0);
        }

        /// <summary>
        /// Output size of the remaining data plus the final call. With 16-byte blocks, encrypting
        /// 20 gives 32 and encrypting 32 gives 48, since a whole padding block is added. Decrypting
        /// 32 gives 32.
        /// </summary>
        public int GetOutputSize(int input)
        {
            int len = input + bufOff;
            int leftOver = len % buf.Length;

            if (leftOver == 0)
            {

                if (this.forEncryption)
                {
                    return len += buf.Length;
                }
                return len;
            }

            return len - leftOver + buf.Length;
        }

        /// <summary>
        /// Bytes an update call emits; on a block boundary one block is still withheld. With
        /// 16-byte blocks, 20 gives 16 and 32 gives 16. Zero gives -16, which the caller's check
        /// skips.
        /// </summary>
        public int GetUpdateOutputSize(int input)
        {
            int length = input + bufOff;
            int leftOver = length % this.buf.Length;

            if (leftOver == 0)
            {
                return length - this.buf.Length;
            }

            return length - leftOver;
        }

        public int GetBlockSize()
        {
            return cipher.GetBlockSize();
        }

        public int ProcessBytes(byte[] input, int inOff, int length, byte[] output, int outOff)
        {
            if (length < 0)
            {
                throw new ArgumentException("Can't have a negative input length!");
            }

            int blockSize = GetBlockSize(); // Block size of the underlying cipher.
            int outLength = GetUpdateOutputSize(length); // Length of the output.

            if (outLength > 0)
            {
                if (outOff + outLength > output.Length)
                {
                    throw new ArgumentException("output buffer too short");
                }
            }

            int resultLen = 0;
            int gapLen = this.buf.Length - this.bufOff;

            // The strict comparisons keep a full block buffered instead of processing it. The
            // buffer is flushed only when more input follows.
            if (length > gapLen)
            {

                Array.Copy(input, inOff, this.buf, this.bufOff, gapLen);

                resultLen += this.cipher.ProcessBlock(this.buf, 0, output, outOff);

                this.bufOff = 0;
                length -= gapLen;
                inOff += gapLen;

                // blockSize equals buf.Length here, since both come from the cipher.
                while (length > this.buf.Length)
                {
                    resultLen += this.cipher.ProcessBlock(input, inOff, output, outOff + resultLen);
                    length -= blockSize;
                    inOff += blockSize;
                }
            }

            Array.Copy(input, inOff, this.buf, this.bufOff, length);
            this.bufOff += length;

            return resultLen;
        }

        public int DoFinal(byte[] output, int outOff)
        {
            int blockSize = cipher.GetBlockSize();
            int resultLen = 0;

            if (this.forEncryption)
            {
                if (this.bufOff == blockSize)
                {
                    // A full buffer is encrypted first and the padding then needs a second block,
                    // hence room for two.
                    if (outOff + 2 * blockSize > output.Length)
                    {
                        Reset();
                        throw new ArgumentException("output buffer too short");
                    }

                    resultLen = cipher.ProcessBlock(this.buf, 0, output, outOff);
                    this.bufOff = 0;
                }

                // With bufOff at 0 this fills a whole block of padding.
                this.padding.AddPadding(this.buf, this.bufOff);

                resultLen += this.cipher.ProcessBlock(this.buf, 0, output, outOff + resultLen);

                Reset();
            }
            else
            {
                // Decryption finishes only on a complete buffered block. Anything else, empty or
                // not a block multiple, resets and yields no output.
                if (this.bufOff == blockSize)
                {
                    // Decrypts in place. The chaining code saves the ciphertext before writing, so
                    // input and output may be the same array.
                    resultLen = this.cipher.ProcessBlock(this.buf, 0, this.buf, 0);
                    this.bufOff = 0;
                }
                else
                {
                    Reset();
                    return 0;
                }
                try
                {
                    // The padding length is subtracted from the output. The finally block resets
                    // state even when the padding check throws.
                    resultLen -= this.padding.PadCount(this.buf);
                    Array.Copy(this.buf, 0, output, outOff, resultLen);
                }
                finally
                {
                    Reset();
                }
            }

            return resultLen;
        }

        public void Reset()
        {
            Array.Clear(buf, 0, buf.Length);
            this.bufOff = 0;

            cipher.Reset();
        }



    }
}
