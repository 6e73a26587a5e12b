#region Using Directives

using System;

#endregion

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Represents the SHA-384 and SHA-512.
    /// </summary>
    internal class Sha512FamilyDigest : MessageDigest
    {
        #region CONSTANTS

        private static readonly ulong[] RoundConstants =
            {
                0x428a2f98d728ae22, 0x7137449123ef65cd, 0xb5c0fbcfec4d3b2f, 0xe9b5dba58189dbbc,
                0x3956c25bf348b538, 0x59f111f1b605d019, 0x923f82a4af194f9b, 0xab1c5ed5da6d8118,
                0xd807aa98a3030242, 0x12835b0145706fbe, 0x243185be4ee4b28c, 0x550c7dc3d5ffb4e2,
                0x72be5d74f27b896f, 0x80deb1fe3b1696b1, 0x9bdc06a725c71235, 0xc19bf174cf692694,
                0xe49b69c19ef14ad2, 0xefbe4786384f25e3, 0x0fc19dc68b8cd5b5, 0x240ca1cc77ac9c65,
                0x2de92c6f592b0275, 0x4a7484aa6ea6e483, 0x5cb0a9dcbd41fbd4, 0x76f988da831153b5,
                0x983e5152ee66dfab, 0xa831c66d2db43210, 0xb00327c898fb213f, 0xbf597fc7beef0ee4,
                0xc6e00bf33da88fc2, 0xd5a79147930aa725, 0x06ca6351e003826f, 0x142929670a0e6e70,
                0x27b70a8546d22ffc, 0x2e1b21385c26c926, 0x4d2c6dfc5ac42aed, 0x53380d139d95b3df,
                0x650a73548baf63de, 0x766a0abb3c77b2a8, 0x81c2c92e47edaee6, 0x92722c851482353b,
                0xa2bfe8a14cf10364, 0xa81a664bbc423001, 0xc24b8b70d0f89791, 0xc76c51a30654be30,
                0xd192e819d6ef5218, 0xd69906245565a910, 0xf40e35855771202a, 0x106aa07032bbd1b8,
                0x19a4c116b8d2d0c8, 0x1e376c085141ab53, 0x2748774cdf8eeb99, 0x34b0bcb5e19b48a8,
                0x391c0cb3c5c95a63, 0x4ed8aa4ae3418acb, 0x5b9cca4f7763e373, 0x682e6ff3d6b2b8a3,
                0x748f82ee5defb2fc, 0x78a5636f43172f60, 0x84c87814a1f0ab72, 0x8cc702081a6439ec,
                0x90befffa23631e28, 0xa4506cebde82bde9, 0xbef9a3f7b2c67915, 0xc67178f2e372532b,
                0xca273eceea26619c, 0xd186b8c721c0c207, 0xeada7dd6cde0eb1e, 0xf57d4f7fee6ed178,
                0x06f067aa72176fba, 0x0a637dc5a2c898a6, 0x113f9804bef90dae, 0x1b710b35131c471b,
                0x28db77f523047d84, 0x32caab7b40c72493, 0x3c9ebe0a15c9bebc, 0x431d67c49c100d4c,
                0x4cc5d4becb3e42b6, 0x597f299cfc657e2a, 0x5fcb6fab3ad6faec, 0x6c44198c4a475817
            };

        #endregion

        #region Variables

        /// <summary>
        /// The digest size in bits, 384 or 512. It selects the initial values and how many bytes
        /// are written out.
        /// </summary>
        protected int digestBits;

        private byte[] wordBuffer;
        private int wordBufferOffset;

        /// <summary>
        /// Together these two fields count the input bytes. ProcessBlock and Finish fold
        /// overflow above 2^61 bytes into byteCountHigh, so that low × 8 fits in 64 bits.
        /// </summary>
        private long byteCountLow;
        private long byteCountHigh;

        internal ulong H1;
        internal ulong H2;
        internal ulong H3;
        internal ulong H4;
        internal ulong H5;
        internal ulong H6;
        internal ulong H7;
        internal ulong H8;

        private int wordOffset;
        private ulong[] words = new ulong[80];

        #endregion

        #region Constructor

        /// <summary>
        /// digestBits must be 384 or 512. Any other value leaves the hash state at zero, and the
        /// output array has digestBits / 8 bytes.
        /// </summary>
        internal Sha512FamilyDigest(int digestBits)
        {
            this.digestBits = digestBits;
            wordBuffer = new byte[8];
            Reset();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unlike Sha256Digest this does not reset first. It relies on DoFinal calling
        /// Reset after each digest.
        /// </summary>
        internal override byte[] ComputeHash(byte[] input, int offset, int length)
        {
            byte[] digest = new byte[digestBits / 8];

            BlockUpdate(input, offset, length);

            DoFinal(digest, 0);

            return digest;
        }

        /// <summary>
        /// Reads a big-endian 64-bit word from the buffer.
        /// </summary>
        internal ulong BigEndianToUInt64(byte[] input, int offset)
        {
            uint high = (uint)input[offset] << 24;
            high |= (uint)input[offset + 1] << 16;
            high |= (uint)input[offset + 2] << 8;
            high |= input[offset + 3];

            uint low = (uint)input[offset + 4] << 24;
            low |= (uint)input[offset + 5] << 16;
            low |= (uint)input[offset + 6] << 8;
            low |= input[offset + 7];

            return ((ulong)high) << 32 | low;
        }

        internal void UInt64ToBigEndian(ulong value, byte[] output, int offset)
        {

            output[offset] = (byte)(value >> 56);
            output[offset + 1] = (byte)(value >> 48);
            output[offset + 2] = (byte)(value >> 40);
            output[offset + 3] = (byte)(value >> 32);
            output[offset + 4] = (byte)(value >> 24);
            output[offset + 5] = (byte)(value >> 16);
            output[offset + 6] = (byte)(value >> 8);
            output[offset + 7] = (byte)value;
        }

        internal void BlockUpdate(byte[] input, int offset, int length)
        {
            for (; wordBufferOffset != 0 && length > 0; --length)
            {
                wordBuffer[wordBufferOffset++] = input[offset];

                if (wordBufferOffset == wordBuffer.Length)
                {
                    words[wordOffset] = BigEndianToUInt64(wordBuffer, 0);
                    if (++wordOffset == 16) ProcessBlock();
                    wordBufferOffset = 0;
                }

                ++byteCountLow;
                ++offset;
            }

            // The bulk path counts bytes itself, because it bypasses the per-byte loop.
            while (length > wordBuffer.Length)
            {
                words[wordOffset] = BigEndianToUInt64(input, offset);
                if (++wordOffset == 16) ProcessBlock();

                offset += wordBuffer.Length;
                length -= wordBuffer.Length;
                byteCountLow += wordBuffer.Length;
            }

            for (; length > 0; --length)
            {
                wordBuffer[wordBufferOffset++] = input[offset];

                if (wordBufferOffset == wordBuffer.Length)
                {
                    words[wordOffset] = BigEndianToUInt64(wordBuffer, 0);
                    if (++wordOffset == 16) ProcessBlock();
                    wordBufferOffset = 0;
                }

                ++byteCountLow;
                ++offset;
            }
        }

        internal void Finish()
        {
            // 2305843009213693951 is 2^61 − 1. Anything above it is moved into the high count so
            // the shift by 3 below does not overflow.
            if (byteCountLow > 2305843009213693951L)
            {
                byteCountHigh += (long)((ulong)byteCountLow >> 61);
                byteCountLow &= 0x1fffffffffffffff;
            }

            // The bit length is a 128-bit value: the high word comes from byteCountHigh, and the
            // low word is the byte count times 8.
            long start = byteCountLow << 3;
            long startHigh = byteCountHigh;

            wordBuffer[wordBufferOffset++] = 0x80;

            if (wordBufferOffset == wordBuffer.Length)
            {
                words[wordOffset] = BigEndianToUInt64(wordBuffer, 0);
                if (++wordOffset == 16) ProcessBlock();
                wordBufferOffset = 0;
            }

            ++byteCountLow;

            while (0 != wordBufferOffset)
            {
                wordBuffer[wordBufferOffset++] = 0x00;

                if (wordBufferOffset == wordBuffer.Length)
                {
                    words[wordOffset] = BigEndianToUInt64(wordBuffer, 0);
                    if (++wordOffset == 16) ProcessBlock();
                    wordBufferOffset = 0;
                }

                ++byteCountLow;
            }

            // The 128-bit length fills words 14 and 15. If they are taken, the current block is
            // flushed first.
            if (wordOffset > 14) ProcessBlock();

            // The high count is stored as is, not multiplied by 8. The low word already holds the
            // bits carried out of the shift.
            words[14] = (ulong)startHigh;
            words[15] = (ulong)start;

            ProcessBlock();
        }

        internal void Reset()
        {
            wordOffset = 0;
            Array.Clear(words, 0, words.Length);

            byteCountLow = 0L;
            byteCountHigh = 0L;

            wordBufferOffset = 0;
            Array.Clear(wordBuffer, 0, wordBuffer.Length);

            // Each digest size has its own initial hash values; 384 and 512 use different
            // constants.
            if (digestBits == 384) //Correct only for SHA-384.
            {
                H1 = 0xCBBB9D5DC1059ED8UL;
                H2 = 0x629A292A367CD507UL;
                H3 = 0x9159015A3070DD17UL;
                H4 = 0x152FECD8F70E5939UL;
                H5 = 0x67332667FFC00B31UL;
                H6 = 0x8EB44A8768581511UL;
                H7 = 0xDB0C2E0D64F98FA7UL;
                H8 = 0x47B5481DBEFA4FA4UL;
            }

            if (digestBits == 512) //Correct only for SHA-512.
            {
                H1 = 0x6a09e667f3bcc908UL;
                H2 = 0xbb67ae8584caa73bUL;
                H3 = 0x3c6ef372fe94f82bUL;
                H4 = 0xa54ff53a5f1d36f1UL;
                H5 = 0x510e527fade682d1UL;
                H6 = 0x9b05688c2b3e6c1fUL;
                H7 = 0x1f83d9abfb41bd6bUL;
                H8 = 0x5be0cd19137e2179UL;
            }
        }

        /// <summary>
        /// Process one message block.
        /// </summary>
        private void ProcessBlock()
        {
            if (byteCountLow > 2305843009213693951L)
            {
                byteCountHigh += (long)((ulong)byteCountLow >> 61);
                byteCountLow &= 0x1fffffffffffffff;
            }

            int index;

            // Expands 16 message words into the 80-word schedule.
            for (index = 16; index <= 79; ++index)
            {
                words[index] = ((words[index - 2] << 45 | words[index - 2] >> 19) ^ (words[index - 2] << 3  | words[index - 2] >> 61) ^  words[index - 2] >> 6 )
                               + words[index - 7]
                               + ((words[index - 15] << 63 | words[index - 15] >> 1) ^ (words[index - 15] << 56 | words[index - 15] >> 8) ^ words[index - 15] >> 7)
                               + words[index - 16];
            }

            ulong b = H1, c = H2, d = H3, e = H4;
            ulong f = H5, g = H6, h = H7, i = H8;
            int j = 0;

            // Ten passes of eight rounds give the 80 rounds.
            for (int k = 0; k < 10; ++k)
            {
                i += ((f << 50 | f >> 14) ^ (f << 46 | f >> 18) ^ (f << 23 | f >> 41))
                    + ((f & g) ^ ((~f) & h))
                    + RoundConstants[j] + words[j++];
                e += i;

                i += ((b << 36 | b >> 28) ^ (b << 30 | b >> 34) ^ (b << 25 | b >> 39)) +
                      ((b & c) ^ (b & d) ^ (c & d));

                h += ((e << 50 | e >> 14) ^ (e << 46 | e >> 18) ^ (e << 23 | e >> 41))
                    + ((e & f) ^ ((~e) & g))
                    + RoundConstants[j] + words[j++];
                d += h;

                h += ((i << 36 | i >> 28) ^ (i << 30 | i >> 34) ^ (i << 25 | i >> 39)) +
                      ((i & b) ^ (i & c) ^ (b & c));

                g += ((d << 50 | d >> 14) ^ (d << 46 | d >> 18) ^ (d << 23 | d >> 41))
                    + ((d & e) ^ ((~d) & f))
                    + RoundConstants[j] + words[j++];
                c += g;

                g += ((h << 36 | h >> 28) ^ (h << 30 | h >> 34) ^ (h << 25 | h >> 39)) +
                      ((h & i) ^ (h & b) ^ (i & b));

                f += ((c << 50 | c >> 14) ^ (c << 46 | c >> 18) ^ (c << 23 | c >> 41))
                    + ((c & d) ^ ((~c) & e))
                    + RoundConstants[j] + words[j++];
                b += f;

                f += ((g << 36 | g >> 28) ^ (g << 30 | g >> 34) ^ (g << 25 | g >> 39)) +
                      ((g & h) ^ (g & i) ^ (h & i));


                e += ((b << 50 | b >> 14) ^ (b << 46 | b >> 18) ^ (b << 23 | b >> 41))
                    + ((b & c) ^ ((~b) & d))
                    + RoundConstants[j] + words[j++];
                i += e;

                e += ((f << 36 | f >> 28) ^ (f << 30 | f >> 34) ^ (f << 25 | f >> 39)) +
                      ((f & g) ^ (f & h) ^ (g & h));


                d += ((i << 50 | i >> 14) ^ (i << 46 | i >> 18) ^ (i << 23 | i >> 41))
                    + ((i & b) ^ ((~i) & c))
                    + RoundConstants[j] + words[j++];
                h += d;

                d += ((e << 36 | e >> 28) ^ (e << 30 | e >> 34) ^ (e << 25 | e >> 39)) +
                      ((e & f) ^ (e & g) ^ (f & g));


                c += ((h << 50 | h >> 14) ^ (h << 46 | h >> 18) ^ (h << 23 | h >> 41))
                    + ((h & i) ^ ((~h) & b))
                    + RoundConstants[j] + words[j++];
                g += c;

                c += ((d << 36 | d >> 28) ^ (d << 30 | d >> 34) ^ (d << 25 | d >> 39)) +
                      ((d & e) ^ (d & f) ^ (e & f));


                b += ((g << 50 | g >> 14) ^ (g << 46 | g >> 18) ^ (g << 23 | g >> 41))
                    + ((g & h) ^ ((~g) & i))
                    + RoundConstants[j] + words[j++];
                f += b;

                b += ((c << 36 | c >> 28) ^ (c << 30 | c >> 34) ^ (c << 25 | c >> 39)) +
                      ((c & d) ^ (c & e) ^ (d & e));
            }

            H1 += b;
            H2 += c;
            H3 += d;
            H4 += e;
            H5 += f;
            H6 += g;
            H7 += h;
            H8 += i;

            wordOffset = 0;
            Array.Clear(words, 0, 16);
        }

        /// <summary>
        /// Writes the final hash value (digest) into the output array and resets the hash computation back to its initial state.
        /// </summary>
        internal void DoFinal(byte[] output, int offset)
        {
            Finish();

            UInt64ToBigEndian(H1, output, offset);
            UInt64ToBigEndian(H2, output, offset + 8);
            UInt64ToBigEndian(H3, output, offset + 16);
            UInt64ToBigEndian(H4, output, offset + 24);
            UInt64ToBigEndian(H5, output, offset + 32);
            UInt64ToBigEndian(H6, output, offset + 40);

            // SHA-384 outputs only the first six state words (48 bytes); SHA-512 outputs all
            // eight.
            if (digestBits == 512)
                {
                UInt64ToBigEndian(H7, output, offset + 48);
                UInt64ToBigEndian(H8, output, offset + 56);
            }

            // Reinitialises the state, so the next ComputeHash starts from a clean hash.
            Reset();
        }

        #endregion
    }
}
