#region Using Directives

using System;

#endregion

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Calculates the SHA-256 digest of the given data input.
    /// </summary>
    internal class Sha256Digest : MessageDigest
    {
        #region CONSTANTS

        /// <summary>
        /// SHA-256 produces 32 bytes, written as eight big-endian 32-bit words.
        /// </summary>
        private const int DigestLength = 32;
        private static readonly uint[] RoundConstants = {
                                                          0x428a2f98U, 0x71374491U, 0xb5c0fbcfU, 0xe9b5dba5U,
                                                          0x3956c25bU, 0x59f111f1U, 0x923f82a4U, 0xab1c5ed5U,
                                                          0xd807aa98U, 0x12835b01U, 0x243185beU, 0x550c7dc3U,
                                                          0x72be5d74U, 0x80deb1feU, 0x9bdc06a7U, 0xc19bf174U,
                                                          0xe49b69c1U, 0xefbe4786U, 0x0fc19dc6U, 0x240ca1ccU,
                                                          0x2de92c6fU, 0x4a7484aaU, 0x5cb0a9dcU, 0x76f988daU,
                                                          0x983e5152U, 0xa831c66dU, 0xb00327c8U, 0xbf597fc7U,
                                                          0xc6e00bf3U, 0xd5a79147U, 0x06ca6351U, 0x14292967U,
                                                          0x27b70a85U, 0x2e1b2138U, 0x4d2c6dfcU, 0x53380d13U,
                                                          0x650a7354U, 0x766a0abbU, 0x81c2c92eU, 0x92722c85U,
                                                          0xa2bfe8a1U, 0xa81a664bU, 0xc24b8b70U, 0xc76c51a3U,
                                                          0xd192e819U, 0xd6990624U, 0xf40e3585U, 0x106aa070U,
                                                          0x19a4c116U, 0x1e376c08U, 0x2748774cU, 0x34b0bcb5U,
                                                          0x391c0cb3U, 0x4ed8aa4aU, 0x5b9cca4fU, 0x682e6ff3U,
                                                          0x748f82eeU, 0x78a5636fU, 0x84c87814U, 0x8cc70208U,
                                                          0x90befffaU, 0xa4506cebU, 0xbef9a3f7U, 0xc67178f2U,
                                                      };

        #endregion

        #region Variables

        private uint h0;
        private uint h1;
        private uint h2;
        private uint h3;
        private uint h4;
        private uint h5;
        private uint h6;
        private uint h7;

        private uint[] words;
        private int wordOffset;

        #endregion

        #region Scalars

        private byte[] wordBuffer;
        private int wordBufferOffset;

        private long byteCount;

        #endregion

        #region Constructor

        /// <summary>
        /// The state is initialised here, and ComputeHash resets it again before each digest,
        /// so one instance can be reused.
        /// </summary>
        internal Sha256Digest()
        {
            Reset();
        }

        #endregion

        #region Methods

        private void Reset()
        {
            wordBuffer = new byte[4];
            words = new uint[64];
            h0 = 0x6A09E667U;
            h1 = 0xBB67AE85U;
            h2 = 0x3C6EF372U;
            h3 = 0xA54FF53AU;
            h4 = 0x510E527FU;
            h5 = 0x9B05688CU;
            h6 = 0x1F83D9ABU;
            h7 = 0x5BE0CD19U;
            wordOffset = 0;
            wordBufferOffset = 0;
            byteCount = 0;
        }

        /// <summary>
        /// Computes the whole digest in one call. Earlier input does not carry over, because Reset
        /// runs first.
        /// </summary>
        internal override byte[] ComputeHash(byte[] input, int offset, int length)
        {
            byte[] digest = new byte[DigestLength];

            Reset();

            Update(input, offset, length);

            DoFinal(digest, 0);

            return digest;
        }

        /// <summary>
        /// Reads a big-endian 32-bit word from the buffer.
        /// </summary>
        private uint ReadWord(byte[] input, int offset)
        {
            uint word = (uint)input[offset] << 24;
            word |= (uint)input[offset + 1] << 16;
            word |= (uint)input[offset + 2] << 8;
            word |= input[offset + 3];

            return word;
        }

        internal void WriteWord(uint value, byte[] output, int offset)
        {
            output[offset] = (byte)(value >> 24);
            output[offset + 1] = (byte)(value >> 16);
            output[offset + 2] = (byte)(value >> 8);
            output[offset + 3] = (byte)value;
        }

        private void Update(byte value)
        {
            wordBuffer[wordBufferOffset++] = value;

            if (wordBufferOffset == wordBuffer.Length)
            {
                ProcessWord(wordBuffer, 0);
                wordBufferOffset = 0;
            }

            ++byteCount;
        }

        private void Update(byte[] input, int offset, int length)
        {
            // First fills any partly filled 4-byte word from earlier input, so the fast path below
            // stays word-aligned.
            for (; 0 != wordBufferOffset && length > 0; --length)
            {
                Update(input[offset]);
                ++offset;
            }

            // The strict > leaves a final full word to the byte path below; the result is the same
            // either way.
            while (length > wordBuffer.Length)
            {
                ProcessWord(input, offset);

                offset += wordBuffer.Length;
                length -= wordBuffer.Length;
                // The fast path skips Update(byte), so it must add to byteCount itself or the
                // encoded length would be wrong.
                byteCount += wordBuffer.Length;
            }

            for (; length > 0; --length)
            {
                Update(input[offset]);
                ++offset;
            }
        }

        private void Finish()
        {
            // The length is captured before padding, because the 0x80 byte and the zero bytes also
            // pass through Update and increase byteCount.
            long bitLength = byteCount << 3;

            Update(0x80);

            // Pads with zero bytes up to a word boundary; ProcessLength then pads whole words.
            while (0 != wordBufferOffset)
            {
                Update(0);
            }

            ProcessLength(bitLength);

            ProcessBlock();
        }

        private void ProcessWord(byte[] input, int offset)
        {
            words[wordOffset] = ReadWord(input, offset);

            if (++wordOffset == 16) ProcessBlock();
        }

        private void ProcessLength(long bitLength)
        {
            // Words 14 and 15 hold the 64-bit bit length. If they are already used, the current
            // block is processed first and the length goes into a fresh zeroed block.
            if (wordOffset > 14) ProcessBlock();

            words[14] = (uint)(bitLength >> 32);
            words[15] = (uint)bitLength;
        }

        private int DoFinal(byte[] output, int offset)
        {
            Finish();

            WriteWord(h0, output, offset);
            WriteWord(h1, output, offset + 4);
            WriteWord(h2, output, offset + 8);
            WriteWord(h3, output, offset + 12);
            WriteWord(h4, output, offset + 16);
            WriteWord(h5, output, offset + 20);
            WriteWord(h6, output, offset + 24);
            WriteWord(h7, output, offset + 28);

            return DigestLength;
        }

        /// <summary>
        /// Process one message block.
        /// </summary>
        private void ProcessBlock()
        {
            int index;

            // Expands the 16 message words into the 64-word schedule.
            for (index = 16; index <= 63; ++index)
            {
                words[index] = SmallSigma1(words[index - 2]) + words[index - 7] +
                               SmallSigma0(words[index - 15]) + words[index - 16];
            }

            uint b = h0, c = h1, d = h2, e = h3;
            uint f = h4, g = h5, h = h6, i = h7;
            int j = 0;

            // Eight rounds per pass, with the working variables rotated by name instead of being
            // moved. 8 × 8 = 64 rounds.
            for (int k = 0; k < 8; ++k)
            {
                i += Sum1Choose(f, g, h) + RoundConstants[j] + words[j];
                e += i;
                i += Sum0Majority(b, c, d);
                ++j;

                h += Sum1Choose(e, f, g) + RoundConstants[j] + words[j];
                d += h;
                h += Sum0Majority(i, b, c);
                ++j;

                g += Sum1Choose(d, e, f) + RoundConstants[j] + words[j];
                c += g;
                g += Sum0Majority(h, i, b);
                ++j;

                f += Sum1Choose(c, d, e) + RoundConstants[j] + words[j];
                b += f;
                f += Sum0Majority(g, h, i);
                ++j;

                e += Sum1Choose(b, c, d) + RoundConstants[j] + words[j];
                i += e;
                e += Sum0Majority(f, g, h);
                ++j;

                d += Sum1Choose(i, b, c) + RoundConstants[j] + words[j];
                h += d;
                d += Sum0Majority(e, f, g);
                ++j;

                c += Sum1Choose(h, i, b) + RoundConstants[j] + words[j];
                g += c;
                c += Sum0Majority(d, e, f);
                ++j;

                b += Sum1Choose(g, h, i) + RoundConstants[j] + words[j];
                f += b;
                b += Sum0Majority(c, d, e);
                ++j;
            }

            h0 += b;
            h1 += c;
            h2 += d;
            h3 += e;
            h4 += f;
            h5 += g;
            h6 += h;
            h7 += i;

            wordOffset = 0;
            // Only words 0 to 15 are cleared; 16 to 63 are rewritten on every block.
            Array.Clear(words, 0, 16);
        }

        private static uint Sum1Choose(uint x, uint y, uint z)
        {
            return ((x >> 6 | x << 26) ^ (x >> 11 | x << 21) ^
                   (x >> 25 | x << 7))
                   + ((x & y) ^ (~x & z));
        }

        private static uint Sum0Majority(uint x, uint y, uint z)
        {
            return ((x >> 2 | x << 30) ^ (x >> 13 | x << 19) ^
                   (x >> 22 | x << 10))
                   + ((x & y) ^ (x & z) ^ (y & z));
        }

        private static uint SmallSigma0(uint x)
        {
            return (x >> 7 | x << 25) ^ (x >> 18 | x << 14) ^ (x >> 3);
        }

        private static uint SmallSigma1(uint x)
        {
            return (x >> 17 | x << 15) ^ (x >> 19 | x << 13) ^ (x >> 10);
        }

        #endregion
    }
}
