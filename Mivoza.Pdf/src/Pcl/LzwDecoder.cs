using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// LZW decoder (PDF LZWDecode and TIFF LZW): 9 to 12 bit codes, most significant bit first,
    /// 256 clears the table, 257 ends the data. With EarlyChange 1 (the default) the code width
    /// grows one code early. The decoding state is kept between Decode(input, output) calls,
    /// so data may arrive in pieces; Reset starts a new run.
    /// </summary>
    internal class LzwDecoder
    {
        private PdfCosDictionary parms;
        private int earlyChange = 1;
        /// <summary>
        /// 4096 slots is the 12-bit code limit. Slots 0-255 are rebuilt by Reset, and later slots
        /// are overwritten as codes are added.
        /// </summary>
        private byte[][] table = new byte[4096][];
        private int tableLength;
        private int codeWidth;
        private byte[] previous;
        private int bitBuffer, bitCount;
        private bool ended;

        internal LzwDecoder(PdfCosDictionary parms)
            : this(parms, false)
        {
        }

        internal LzwDecoder(PdfCosDictionary parms, bool keepState)
        {
            Initialize(parms, keepState);
            Reset();
        }

        internal void Initialize(PdfCosDictionary parms, bool keepState)
        {
            this.parms = parms;
            earlyChange = parms == null ? 1 : (int)parms.GetKeyValueAsNumber(PdfNames.EarlyChange, 1);
        }

        internal void Reset()
        {
            for (int i = 0; i < 256; i++)
            {
                table[i] = new byte[] { (byte)i };
            }
            // Next free code: 0-255 are literals, 256 is clear and 257 is end of data.
            tableLength = 258;
            codeWidth = 9;
            previous = null;
            bitBuffer = bitCount = 0;
            ended = false;
        }

        internal void ProcessProject()
        {
        }

        internal PdfBlockStream Decode(Stream input)
        {
            PdfBlockStream output = new PdfBlockStream();
            // This overload always starts a fresh run. Only Decode(input, output) continues
            // earlier state.
            Reset();
            Decode(input, output);
            output.Position = 0;
            // The predictor is undone on the complete, rewound LZW output.
            if (parms != null && parms[PdfNames.Predictor] != null)
            {
                output = StreamFilters.ApplyPredictor(output, parms);
                output.Position = 0;
            }
            return output;
        }

        internal void Decode(Stream input, Stream output)
        {
            int b;
            while (!ended && (b = input.ReadByte()) >= 0)
            {
                // Only the low bitCount bits matter. bitCount stays below codeWidth + 8, at most
                // 20, and the mask drops older bits shifted higher.
                bitBuffer = (bitBuffer << 8) | b;
                bitCount += 8;
                while (!ended && bitCount >= codeWidth)
                {
                    // Takes the oldest codeWidth bits, most significant first.
                    int code = (bitBuffer >> (bitCount - codeWidth)) & ((1 << codeWidth) - 1);
                    bitCount -= codeWidth;
                    if (code == 256)
                    {
                        // Clear only resets the length; old entries above 257 are overwritten as
                        // new codes arrive.
                        tableLength = 258;
                        codeWidth = 9;
                        previous = null;
                        continue;
                    }
                    if (code == 257)
                    {
                        ended = true;
                        break;
                    }

                    byte[] entry;
                    if (code < tableLength && table[code] != null)
                    {
                        entry = table[code];
                    }
                    else if (code == tableLength && previous != null)
                    {
                        entry = Append(previous, previous[0]);
                    }
                    else
                    {
                        // Any other unknown code ends decoding without an error.
                        ended = true;
                        break;
                    }

                    output.Write(entry, 0, entry.Length);
                    // Once 4096 entries exist, no more are added and the width stays at 12 until a
                    // clear code.
                    if (previous != null && tableLength < 4096)
                    {
                        table[tableLength++] = Append(previous, entry[0]);
                    }
                    previous = entry;

                    // Example: with EarlyChange 1 the width becomes 10 once tableLength reaches
                    // 511; with 0 it changes at 512.
                    if (tableLength + earlyChange >= (1 << codeWidth) && codeWidth < 12)
                    {
                        codeWidth++;
                    }
                }
            }
        }

        private static byte[] Append(byte[] data, byte value)
        {
            byte[] result = new byte[data.Length + 1];
            Buffer.BlockCopy(data, 0, result, 0, data.Length);
            result[data.Length] = value;
            return result;
        }
    }
}
