using System;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Fills the fax decoder's lookup tables from the ITU-T T.4 code words. A table is indexed by
    /// the next 7 (mode), 12 (white) or 13 (black) bits with the first bit lowest, and every index
    /// that starts with a code word holds that code's kind, length and run length. Kinds: 1 pass,
    /// 2 horizontal, 3 vertical 0, 4 vertical right, 5 vertical left, 6 extension, 7/8 white/black
    /// terminating, 9/10 white/black make-up, 11 shared make-up, 12 end of line.
    /// </summary>
    internal partial class FaxDecoder
    {
        private static readonly string[] WhiteTerminating = { "00110101", "000111", "0111", "1000", "1011", "1100", "1110", "1111", "10011", "10100", "00111", "01000", "001000", "000011", "110100", "110101", "101010", "101011", "0100111", "0001100", "0001000", "0010111", "0000011", "0000100", "0101000", "0101011", "0010011", "0100100", "0011000", "00000010", "00000011", "00011010", "00011011", "00010010", "00010011", "00010100", "00010101", "00010110", "00010111", "00101000", "00101001", "00101010", "00101011", "00101100", "00101101", "00000100", "00000101", "00001010", "00001011", "01010010", "01010011", "01010100", "01010101", "00100100", "00100101", "01011000", "01011001", "01011010", "01011011", "01001010", "01001011", "00110010", "00110011", "00110100" };
        private static readonly string[] WhiteMakeUp = { "11011", "10010", "010111", "0110111", "00110110", "00110111", "01100100", "01100101", "01101000", "01100111", "011001100", "011001101", "011010010", "011010011", "011010100", "011010101", "011010110", "011010111", "011011000", "011011001", "011011010", "011011011", "010011000", "010011001", "010011010", "011000", "010011011" };
        private static readonly string[] BlackTerminating = { "0000110111", "010", "11", "10", "011", "0011", "0010", "00011", "000101", "000100", "0000100", "0000101", "0000111", "00000100", "00000111", "000011000", "0000010111", "0000011000", "0000001000", "00001100111", "00001101000", "00001101100", "00000110111", "00000101000", "00000010111", "00000011000", "000011001010", "000011001011", "000011001100", "000011001101", "000001101000", "000001101001", "000001101010", "000001101011", "000011010010", "000011010011", "000011010100", "000011010101", "000011010110", "000011010111", "000001101100", "000001101101", "000011011010", "000011011011", "000001010100", "000001010101", "000001010110", "000001010111", "000001100100", "000001100101", "000001010010", "000001010011", "000000100100", "000000110111", "000000111000", "000000100111", "000000101000", "000001011000", "000001011001", "000000101011", "000000101100", "000001011010", "000001100110", "000001100111" };
        private static readonly string[] BlackMakeUp = { "0000001111", "000011001000", "000011001001", "000001011011", "000000110011", "000000110100", "000000110101", "0000001101100", "0000001101101", "0000001001010", "0000001001011", "0000001001100", "0000001001101", "0000001110010", "0000001110011", "0000001110100", "0000001110101", "0000001110110", "0000001110111", "0000001010010", "0000001010011", "0000001010100", "0000001010101", "0000001011010", "0000001011011", "0000001100100", "0000001100101" };
        private static readonly string[] ExtendedMakeUp = { "00000001000", "00000001100", "00000001101", "000000010010", "000000010011", "000000010100", "000000010101", "000000010110", "000000010111", "000000011100", "000000011101", "000000011110", "000000011111" };

        static FaxDecoder()
        {
            // 128 entries of three ints each, one entry per 7-bit index.
            modeCodes = new int[128 * 3];
            string[] modes = { "0001", "001", "1", "011", "000011", "0000011", "010", "000010", "0000010", "0000001" };
            int[] modeKinds = { 1, 2, 3, 4, 4, 4, 5, 5, 5, 6 };
            // For vertical codes the run length slot holds the offset, 1 to 3, from the reference
            // element.
            int[] modeShifts = { 0, 0, 0, 1, 2, 3, 1, 2, 3, 0 };
            for (int i = 0; i < modes.Length; i++)
            {
                Fill(modeCodes, 7, modes[i], modeKinds[i], modeShifts[i]);
            }

            // 12 bits fit the longest white and shared codes. Black needs 13 for its longest
            // make-up codes.
            whiteRunCodes = RunTable(12, WhiteTerminating, WhiteMakeUp, 7, 9);
            blackRunCodes = RunTable(13, BlackTerminating, BlackMakeUp, 8, 10);

            leadingBitMasks = new byte[9];
            reversedBits = new byte[256];
            unchangedBits = new byte[256];
            // leadingBitMasks[n] keeps the top n bits of a byte: n = 3 gives 0xFF00 >> 3 = 0x1FE0,
            // which becomes 0xE0 as a byte.
            for (int n = 0; n <= 8; n++)
            {
                leadingBitMasks[n] = (byte)(0xFF00 >> n);
            }
            // reversedBits mirrors a byte, so 0x01 becomes 0x80 and 0x03 becomes 0xC0.
            // unchangedBits is the identity, with the same shape.
            for (int b = 0; b < 256; b++)
            {
                int reversed = 0;
                for (int bit = 0; bit < 8; bit++)
                {
                    reversed |= ((b >> bit) & 1) << (7 - bit);
                }
                reversedBits[b] = (byte)reversed;
                unchangedBits[b] = (byte)b;
            }
        }

        private static int[] RunTable(int bits, string[] terminating, string[] makeUp, int terminatingKind, int makeUpKind)
        {
            int[] table = new int[(1 << bits) * 3];
            for (int i = 0; i < terminating.Length; i++)
            {
                Fill(table, bits, terminating[i], terminatingKind, i);
            }
            for (int i = 0; i < makeUp.Length; i++)
            {
                // Make-up entry i stands for (i + 1) * 64, so the 27 entries cover 64 to 1728.
                Fill(table, bits, makeUp[i], makeUpKind, (i + 1) * 64);
            }
            for (int i = 0; i < ExtendedMakeUp.Length; i++)
            {
                // Shared make-up codes carry on from 1792 in steps of 64, up to 1792 + 12 * 64 =
                // 2560.
                Fill(table, bits, ExtendedMakeUp[i], 11, 1792 + i * 64);
            }
            // End of line is a 12-bit code with run length 0.
            Fill(table, bits, "000000000001", 12, 0);
            return table;
        }

        private static void Fill(int[] table, int bits, string code, int kind, int runLength)
        {
            int value = 0;
            for (int i = 0; i < code.Length; i++)
            {
                // code[0] lands in bit 0, matching the first-bit-lowest index. For example, "011"
                // gives 0b110 = 6.
                value |= (code[i] - '0') << i;
            }
            // Every index whose low code.Length bits equal the code gets the entry, whatever bits
            // follow. A 3-bit code in the 7-bit table fills 16 slots.
            for (int index = value; index < 1 << bits; index += 1 << code.Length)
            {
                table[index * 3] = kind;
                table[index * 3 + 1] = code.Length;
                table[index * 3 + 2] = runLength;
            }
        }
    }
}
