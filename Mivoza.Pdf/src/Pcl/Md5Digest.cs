namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// MD5 digest: 64-byte blocks, a bit count kept modulo 2^64, and a 16-byte little-endian
    /// result. It is one-shot: ComputeHash resets the state on every call, so input cannot be fed
    /// across calls.
    /// </summary>
    internal class Md5Digest
    {
        internal Md5Digest()
        {
            Reset();
        }

        static Md5Digest()
        {
            // Shared padding source: one 0x80 byte followed by zeros. It is only ever read as hash
            // input; writing to it would change the output of every instance.
            digest = new byte[64];
            digest[0] = 0x80;
        }

        /// <summary>
        /// These are the rotation amounts of the four rounds: 7/12/17/22, 5/9/14/20, 4/11/16/23 and
        /// 6/10/15/21. Each set repeats over the sixteen steps of its round.
        /// </summary>
        private const byte S11 = 7;
        private const byte S12 = 12;
        private const byte S13 = 17;
        private const byte S14 = 22;
        private const byte S21 = 5;
        private const byte S22 = 9;
        private const byte S23 = 14;
        private const byte S24 = 20;
        private const byte S31 = 4;
        private const byte S32 = 11;
        private const byte S33 = 16;
        private const byte S34 = 23;
        private const byte S41 = 6;
        private const byte S42 = 10;
        private const byte S43 = 15;
        private const byte S44 = 21;
        private static byte[] digest;

        /// <summary>
        /// Auxiliary functions, bitwise on 32-bit words. f picks y or z by x, g picks x or y by z,
        /// h is parity, and k is y XOR (x OR NOT z).
        /// </summary>
        private static uint f(uint x, uint y, uint z)
        {
            return (x & y) | (~x & z);
        }

        private static uint g(uint x, uint y, uint z)
        {
            return (x & z) | (y & ~z);
        }

        private static uint h(uint x, uint y, uint z)
        {
            return x ^ y ^ z;
        }

        private static uint k(uint x, uint y, uint z)
        {
            return y ^ (x | ~z);
        }

        private static uint rotateLeft(uint x, byte n)
        {
            return (x << n) | (x >> (32 - n));
        }

        /// <summary>
        /// One step: a = x1 + rotl(a + fn(x1,x2,x3) + word + constant, s). Uint sums wrap modulo
        /// 2^32, which the algorithm needs; a checked context would throw instead.
        /// </summary>
        private static void FF(ref uint a, uint x1, uint x2, uint x3, uint bufferOffset, byte shiftBits, uint valueMask)
        {
            a += f(x1, x2, x3) + bufferOffset + valueMask;    // step 1.2
            a = rotateLeft(a, shiftBits);    // step 1.3
            a += x1;    // step 1.4
        }

        private static void GG(ref uint a, uint x1, uint x2, uint x3, uint bufferOffset, byte shiftBits, uint valueMask)
        {
            a += g(x1, x2, x3) + bufferOffset + valueMask;    // step 2.2
            a = rotateLeft(a, shiftBits);    // step 2.3
            a += x1;    // step 2.4
        }

        private static void HH(ref uint a, uint x1, uint x2, uint x3, uint bufferOffset, byte shiftBits, uint valueMask)
        {
            a += h(x1, x2, x3) + bufferOffset + valueMask;    // step 3.2
            a = rotateLeft(a, shiftBits);    // step 3.3
            a += x1;    // step 3.4
        }

        private static void II(ref uint a, uint x1, uint x2, uint x3, uint bufferOffset, byte shiftBits, uint valueMask)
        {
            a += k(x1, x2, x3) + bufferOffset + valueMask;    // step 4.2
            a = rotateLeft(a, shiftBits);    // step 4.3
            a += x1;    // step 4.4
        }

        private uint[] state = new uint[4];        // state (ABCD)
        private uint[] count = new uint[2];        // number of bits, modulo 2^64 (lsb first)
        private byte[] buffer = new byte[64]; // input buffer

        internal void Reset()
        {
            // Starting state for a new message. Finalisation zeroes the state, so this must run
            // before every hash.
            count[0] = count[1] = 0;

            // Load magic initialization constants.
            state[0] = 0x67452301;
            state[1] = 0xefcdab89;
            state[2] = 0x98badcfe;
            state[3] = 0x10325476;
        }

        private void Update(byte[] input, int inOff, int inEnd)
        {
            int inLen = inEnd - inOff;

            // Compute number of bytes mod 64
            int index = (int)((uint)count[0] >> 3) & 0x3f;

            // update number of bits
            uint tmp;
            // Adds the new bit length to the low word. If the sum wraps below the addend, one is
            // carried into the high word.
            if ((tmp = (uint)(count[0] + ((uint)inLen << 3))) < (uint)((uint)inLen << 3))
            {
                count[1]++;
            }
            count[0] = tmp;
            // The shift by 3 dropped the top three bits of inLen, and they belong in the high
            // word. Example: inLen = 2^29 adds 0 to count[0] and 1 to count[1].
            count[1] += (uint)inLen >> 29;

            // Bytes still needed to complete the partly buffered block.
            int partLen = 64 - index;

            int i;

            if (inLen >= partLen)
            {
                // Example: with 40 bytes buffered and 100 new ones, 24 complete the buffer, bytes
                // 24..87 are compressed straight from input, and the last 12 are buffered at index
                // 0.
                Get(buffer, index, input, inOff, partLen);
                ProcessBlock(buffer, 0);

                // Only whole 64-byte blocks are processed here; the tail goes to the buffer.
                for (i = partLen; i + 63 < inLen; i += 64)
                {
                    ProcessBlock(input, inOff + i);
                }

                index = 0;
            }
            else
            {
                // Too little to fill the block, so everything is appended to the buffer.
                i = 0;
            }

            // buffer remaining input
            Get(buffer, index, input, inOff + i, inLen - i);
        }

        /// <summary>
        /// Finalises the hash: pads to 56 mod 64, appends the 64-bit bit count and returns the
        /// state as 16 bytes. The state is left zeroed, so the instance must be reinitialised
        /// before hashing again.
        /// </summary>
        private byte[] Finish()
        {
            byte[] allq = new byte[16];
            byte[] tmp = new byte[8];
            // The bit count is captured first because the padding calls below also advance count.
            Get(tmp, 0, count, 0, 8);

            int index = (int)((uint)count[0] >> 3) & 0x3f;
            // The pad length is 1 to 64, never more than the padding array. Example: 60 bytes
            // buffered gives 60 pad bytes, so 60 + 60 + 8 = 128 ends on a block boundary. 10
            // buffered gives 46, and 10 + 46 + 8 = 64.
            int padLen = (index < 56) ? (56 - index) : (120 - index);

            Update(digest, 0, padLen);
            Update(tmp, 0, 8);

            // Output is A, B, C, D, each written little-endian.
            Get(allq, 0, state, 0, 16);

            count[1] = count[0] = 0;
            state[0] = state[1] = state[2] = state[3] = 0;

            return allq;
        }

        /// <summary>
        /// Compresses one 64-byte block starting at offset. The caller must make sure 64 bytes are
        /// there.
        /// </summary>
        private void ProcessBlock(byte[] block, int offset)
        {
            // save current hash state
            uint a = state[0];
            uint b = state[1];
            uint c = state[2];
            uint d = state[3];

            // The block is read as sixteen little-endian words. This local array hides the byte
            // buffer field.
            uint[] buffer = new uint[16];
            Get(buffer, 0, block, offset, 64);

            /* Round 1 */
            FF(ref a, b, c, d, buffer[0], S11, (uint)0xd76aa478); /* 1 */
            // Each round uses every word once. Round 1 goes in order; round 2 starts at word 1
            // stepping by 5 modulo 16, round 3 at 5 stepping by 3, round 4 at 0 stepping by 7. The
            // updated register cycles a, d, c, b.
            FF(ref d, a, b, c, buffer[1], S12, (uint)0xe8c7b756); /* 2 */
            FF(ref c, d, a, b, buffer[2], S13, (uint)0x242070db); /* 3 */
            FF(ref b, c, d, a, buffer[3], S14, (uint)0xc1bdceee); /* 4 */
            FF(ref a, b, c, d, buffer[4], S11, (uint)0xf57c0faf); /* 5 */
            FF(ref d, a, b, c, buffer[5], S12, (uint)0x4787c62a); /* 6 */
            FF(ref c, d, a, b, buffer[6], S13, (uint)0xa8304613); /* 7 */
            FF(ref b, c, d, a, buffer[7], S14, (uint)0xfd469501); /* 8 */
            FF(ref a, b, c, d, buffer[8], S11, (uint)0x698098d8); /* 9 */
            FF(ref d, a, b, c, buffer[9], S12, (uint)0x8b44f7af); /* 10 */
            FF(ref c, d, a, b, buffer[10], S13, (uint)0xffff5bb1); /* 11 */
            FF(ref b, c, d, a, buffer[11], S14, (uint)0x895cd7be); /* 12 */
            FF(ref a, b, c, d, buffer[12], S11, (uint)0x6b901122); /* 13 */
            FF(ref d, a, b, c, buffer[13], S12, (uint)0xfd987193); /* 14 */
            FF(ref c, d, a, b, buffer[14], S13, (uint)0xa679438e); /* 15 */
            FF(ref b, c, d, a, buffer[15], S14, (uint)0x49b40821); /* 16 */

            /* Round 2 */
            GG(ref a, b, c, d, buffer[1], S21, (uint)0xf61e2562);    /* 17 */
            GG(ref d, a, b, c, buffer[6], S22, (uint)0xc040b340);    /* 18 */
            GG(ref c, d, a, b, buffer[11], S23, (uint)0x265e5a51);    /* 19 */
            GG(ref b, c, d, a, buffer[0], S24, (uint)0xe9b6c7aa);    /* 20 */
            GG(ref a, b, c, d, buffer[5], S21, (uint)0xd62f105d);    /* 21 */
            GG(ref d, a, b, c, buffer[10], S22, (uint)0x2441453);    /* 22 */
            GG(ref c, d, a, b, buffer[15], S23, (uint)0xd8a1e681);    /* 23 */
            GG(ref b, c, d, a, buffer[4], S24, (uint)0xe7d3fbc8);    /* 24 */
            GG(ref a, b, c, d, buffer[9], S21, (uint)0x21e1cde6);    /* 25 */
            GG(ref d, a, b, c, buffer[14], S22, (uint)0xc33707d6);    /* 26 */
            GG(ref c, d, a, b, buffer[3], S23, (uint)0xf4d50d87);    /* 27 */
            GG(ref b, c, d, a, buffer[8], S24, (uint)0x455a14ed);    /* 28 */
            GG(ref a, b, c, d, buffer[13], S21, (uint)0xa9e3e905);    /* 29 */
            GG(ref d, a, b, c, buffer[2], S22, (uint)0xfcefa3f8);    /* 30 */
            GG(ref c, d, a, b, buffer[7], S23, (uint)0x676f02d9);    /* 31 */
            GG(ref b, c, d, a, buffer[12], S24, (uint)0x8d2a4c8a);    /* 32 */

            /* Round 3 */
            HH(ref a, b, c, d, buffer[5], S31, (uint)0xfffa3942);    /* 33 */
            HH(ref d, a, b, c, buffer[8], S32, (uint)0x8771f681);    /* 34 */
            HH(ref c, d, a, b, buffer[11], S33, (uint)0x6d9d6122);    /* 35 */
            HH(ref b, c, d, a, buffer[14], S34, (uint)0xfde5380c);    /* 36 */
            HH(ref a, b, c, d, buffer[1], S31, (uint)0xa4beea44);    /* 37 */
            HH(ref d, a, b, c, buffer[4], S32, (uint)0x4bdecfa9);    /* 38 */
            HH(ref c, d, a, b, buffer[7], S33, (uint)0xf6bb4b60);    /* 39 */
            HH(ref b, c, d, a, buffer[10], S34, (uint)0xbebfbc70);    /* 40 */
            HH(ref a, b, c, d, buffer[13], S31, (uint)0x289b7ec6);    /* 41 */
            HH(ref d, a, b, c, buffer[0], S32, (uint)0xeaa127fa);    /* 42 */
            HH(ref c, d, a, b, buffer[3], S33, (uint)0xd4ef3085);    /* 43 */
            HH(ref b, c, d, a, buffer[6], S34, (uint)0x4881d05);    /* 44 */
            HH(ref a, b, c, d, buffer[9], S31, (uint)0xd9d4d039);    /* 45 */
            HH(ref d, a, b, c, buffer[12], S32, (uint)0xe6db99e5);    /* 46 */
            HH(ref c, d, a, b, buffer[15], S33, (uint)0x1fa27cf8);    /* 47 */
            HH(ref b, c, d, a, buffer[2], S34, (uint)0xc4ac5665);    /* 48 */

            /* Round 4 */
            II(ref a, b, c, d, buffer[0], S41, (uint)0xf4292244);    /* 49 */
            II(ref d, a, b, c, buffer[7], S42, (uint)0x432aff97);    /* 50 */
            II(ref c, d, a, b, buffer[14], S43, (uint)0xab9423a7);    /* 51 */
            II(ref b, c, d, a, buffer[5], S44, (uint)0xfc93a039);    /* 52 */
            II(ref a, b, c, d, buffer[12], S41, (uint)0x655b59c3);    /* 53 */
            II(ref d, a, b, c, buffer[3], S42, (uint)0x8f0ccc92);    /* 54 */
            II(ref c, d, a, b, buffer[10], S43, (uint)0xffeff47d);    /* 55 */
            II(ref b, c, d, a, buffer[1], S44, (uint)0x85845dd1);    /* 56 */
            II(ref a, b, c, d, buffer[8], S41, (uint)0x6fa87e4f);    /* 57 */
            II(ref d, a, b, c, buffer[15], S42, (uint)0xfe2ce6e0);    /* 58 */
            II(ref c, d, a, b, buffer[6], S43, (uint)0xa3014314);    /* 59 */
            II(ref b, c, d, a, buffer[13], S44, (uint)0x4e0811a1);    /* 60 */
            II(ref a, b, c, d, buffer[4], S41, (uint)0xf7537e82);    /* 61 */
            II(ref d, a, b, c, buffer[11], S42, (uint)0xbd3af235);    /* 62 */
            II(ref c, d, a, b, buffer[2], S43, (uint)0x2ad7d2bb);    /* 63 */
            II(ref b, c, d, a, buffer[9], S44, (uint)0xeb86d391);    /* 64 */

            // Feed-forward: the result is added to the state from before the block, modulo 2^32.
            state[0] += a;
            state[1] += b;
            state[2] += c;
            state[3] += d;

            // Zeroize sensitive information.
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = 0;
            }
        }


        /// <summary>
        /// Writes count/4 words as little-endian bytes. A count not divisible by 4 drops the
        /// remainder.
        /// </summary>
        private static void Get(byte[] output, int outOff, uint[] input, int inOff, int count)
        {
            int numInts = (int)((uint)count >> 2);

            for (int i = 0; i < numInts; ++i)
            {
                output[outOff++] = (byte)(input[inOff] & 0xff);
                output[outOff++] = (byte)((input[inOff] >> 8) & 0xff);
                output[outOff++] = (byte)((input[inOff] >> 16) & 0xff);
                output[outOff++] = (byte)((input[inOff] >> 24) & 0xff);

                ++inOff;
            }
        }

        /// <summary>
        /// Reads count/4 little-endian words, the reverse of the overload above.
        /// </summary>
        private static void Get(uint[] output, int outOff, byte[] input, int inOff, int count)
        {
            int numInts = (int)((uint)count >> 2);

            for (int i = 0; i < numInts; ++i)
            {
                output[outOff++] = (uint)(input[inOff++])
                    | (uint)(input[inOff++]) << 8
                    | (uint)(input[inOff++]) << 16
                    | (uint)(input[inOff++]) << 24;
            }
        }


        /// <summary>
        /// Copies count bytes one at a time. A zero or negative count copies nothing.
        /// </summary>
        private static void Get(byte[] output, int outOff, byte[] input, int inOff, int count)
        {
            for (int i = 0; i < count; ++i)
            {
                output[outOff++] = input[inOff++];
            }
        }

        internal bool CleanBitmap
        {
            get
            {
                return true;
            }
        }

        internal bool AllocateSolution
        {
            get
            {
                return false;
            }
        }

        byte[] outBuf;

        /// <summary>
        /// Result of the most recent ComputeHash call; null before the first one.
        /// </summary>
        internal byte[] Hash
        {
            get
            {
                return outBuf;
            }
        }

        internal int HashSize
        {
            get
            {
                return 128;
            }
        }

        internal int InputBlockSize
        {
            get
            {
                return 1;
            }
        }

        internal int OutputBlockSize
        {
            get
            {
                return 1;
            }
        }

        internal void Initialize()
        {
            Reset();
        }

        internal byte[] ComputeHash(byte[] input)
        {
            return ComputeHash(input, 0, input.Length);
        }

        internal byte[] ComputeHash(byte[] input, int inOff, int inLen)
        {
            // The reset is required because the previous finalisation left the state zeroed.
            Reset();
            Update(input, inOff, inOff + inLen);
            // The same array is kept for Hash and returned, so changes by the caller show
            // through that property.
            outBuf = Finish();
            return outBuf;
        }
    }
}
