/*
 * Concrete PdfEncoding variants that convert between character codes and text. MethodSite
 * overrides each of its virtuals with a neutral result (-1, null or 0) and is the base for
 * IdentityEncoding, ToUnicodeEncoding and CustomEncoding, which replace only the lookups they
 * support. IdentityEncoding turns each char into a two-byte big-endian code. ToUnicodeEncoding and
 * CustomEncoding keep code-to-string dictionaries filled through MapCode;
 * PdfEncoding.CreateEncoding fills a CustomEncoding this way. SingleByteEncoding instead pairs a
 * 256-entry byte table with a parallel character string and searches both for every lookup.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Each override here returns the same value as PdfEncoding's default, so a subclass that
    /// leaves a method alone gets that neutral result.
    /// </summary>
    internal class MethodSite : Core.Encodings.PdfEncoding
    {
        public MethodSite() {
        }

        internal override void MapCode(int code, string value) {
        }

        internal override int GetCode(char ch) {
            return -1;
        }

        internal override char[] GetChars(int code) {
            return null;
        }

        internal override byte[] Encode(string text) {
            return null;
        }

        internal override int Encode(string text, byte[] buffer) {
            return 0;
        }

        internal override string Decode(byte[] data, int offset, int count) {
            return null;
        }
    }

    /// <summary>
    /// Identity encoding used for CID fonts.
    /// </summary>
    internal class IdentityEncoding : MethodSite
    {
        public IdentityEncoding(){
        }

        /// <summary>
        /// Built once and handed out through Instance; PdfEncoding.FromName creates a new
        /// IdentityEncoding on each call rather than using this one.
        /// </summary>
        private static IdentityEncoding instance = new IdentityEncoding();

        internal override int GetCode(char ch)
        {
            return -1;
        }

        /// <summary>
        /// The code itself becomes the single character, so 0x4E2D yields one char U+4E2D.
        /// </summary>
        internal override char[] GetChars(int code)
        {
            return new[] { (char)code };
        }

        /// <summary>
        /// Allocates exactly two bytes per UTF-16 char, which is what the two-argument Encode
        /// fills; null text yields null.
        /// </summary>
        internal override byte[] Encode(string text)
        {
            byte[] data = null;
            if (text != null)
            {
                data = new byte[text.Length * 2];
                Encode(text, data);
            }

            return data;
        }

        /// <summary>
        /// Writes the high byte, then the low byte, of each char from buffer[0] on, so the buffer
        /// needs at least 2 × text.Length bytes; 'A' (0x0041) becomes 0x00, 0x41. Returns the byte
        /// count, or 0 for null text.
        /// </summary>
        internal override int Encode(string text, byte[] buffer)
        {
            if (text == null)
                return 0;

            for (int i = 0; i < text.Length; i++)
            {
                int glyph = text[i];
                buffer[2 * i] = (byte)((glyph >> 8) & 0xFF);
                buffer[2 * i + 1] = (byte)(glyph & 0xFF);
            }

            return text.Length * 2;
        }

        internal override string Decode(byte[] data, int offset, int count)
        {
            return null;
        }



        internal static IdentityEncoding Instance
        {
            get { return instance; }
        }
    }

    
    /// <summary>
    /// Maps character codes to Unicode strings and separately records how many bytes each code
    /// occupies.
    /// </summary>
    internal class ToUnicodeEncoding : MethodSite
    {
        /// <summary>
        /// Filled by MapCode; a later mapping for the same code replaces the earlier one.
        /// </summary>
        private Dictionary<int, string> characters;
        /// <summary>
        /// Filled by SetCodeLength; a code with no entry here counts as neither one-byte nor
        /// two-byte.
        /// </summary>
        private Dictionary<int, int> codeLengths;

        internal ToUnicodeEncoding()
        {
            this.characters = new Dictionary<int, string>();
            this.codeLengths = new Dictionary<int, int>();
        }

        /// <summary>
        /// False both for codes with no recorded length and for codes recorded with any length
        /// other than 1.
        /// </summary>
        internal bool IsOneByteCode(int code)
        {
            bool retVal = false;
            if (this.codeLengths.ContainsKey(code) && this.codeLengths[code] == 1) {
                retVal = true;
            }

            return retVal;
        }

        internal bool IsTwoByteCode(int code)
        {
            bool retVal = false;
            if (this.codeLengths.ContainsKey(code) && this.codeLengths[code] == 2) {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Stores kind as given and overwrites any earlier length for the code; only the values 1
        /// and 2 are tested by the two queries above.
        /// </summary>
        internal void SetCodeLength(int code, int kind)
        {
            this.codeLengths[code] = kind;
        }

        internal override void MapCode(int code, string value)
        {
            this.characters[code] = value;
        }

        internal override int GetCode(char ch)
        {
            return -1;
        }

        /// <summary>
        /// Unmapped codes give an empty array, and code 0 mapped to "\0" also gives an empty array,
        /// so that mapping adds no characters; any other mapping, including a multi-character
        /// string, is returned whole.
        /// </summary>
        internal override char[] GetChars(int code)
        {
            string retVal = "";
            if (this.characters.ContainsKey(code)) {
                retVal = (this.characters[code]);
            }

            if (code == '\0' && retVal == "\0") {
                retVal = "";
            }

            return retVal.ToCharArray();
        }

        internal override byte[] Encode(string text)
        {
            return null;
        }

        internal override int Encode(string text, byte[] buffer)
        {
            return 0;
        }

        internal override string Decode(byte[] data, int offset, int count)
        {
            return null;
        }
    }


    /// <summary>
    /// Code-to-string table; PdfEncoding.CreateEncoding fills it with one single-character value
    /// per 4-byte record it reads.
    /// </summary>
    internal class CustomEncoding : MethodSite
    {
        private Dictionary<int, string> characters;

        internal CustomEncoding()
        {
            this.characters = new Dictionary<int, string>();
        }

        /// <summary>
        /// A repeated code replaces the earlier value.
        /// </summary>
        internal override void MapCode(int code, string value)
        {
            this.characters[code] = value;
        }

        internal override int GetCode(char ch)
        {
            return -1;
        }

        /// <summary>
        /// A missing code yields an empty array rather than null.
        /// </summary>
        internal override char[] GetChars(int code)
        {
            string retVal = "";
            bool found = this.characters.TryGetValue(code, out retVal);
            if (!found) {
                return ("").ToCharArray();
            }

            return retVal.ToCharArray();
        }

        internal override byte[] Encode(string text)
        {
            return null;
        }

        internal override int Encode(string text, byte[] buffer)
        {
            return 0;
        }

        internal override string Decode(byte[] data, int offset, int count)
        {
            return null;
        }
    }

    /// <summary>
    /// Single-byte table in which position i pairs byte codes[i] with character
    /// characters[i]. The constructor does not set characters, so it must be assigned before any
    /// lookup.
    /// </summary>
    internal class SingleByteEncoding : Core.Encodings.PdfEncoding
    {
        /// <summary>
        /// All zero until filled; the position of a byte here selects its character at the same
        /// position in characters.
        /// </summary>
        protected byte[] codes;
        protected string characters;

        internal SingleByteEncoding()
        {
            this.codes = new byte[256];
        }

        /// <summary>
        /// Swaps value in for the character at the first position holding the code, so with
        /// codes[65] = 0x41 and characters[65] = 'A', MapCode(0x41, "B") leaves 'B' there; a code
        /// absent from the table changes nothing.
        /// </summary>
        internal override void MapCode(int code, string value)
        {
            int index = System.Array.IndexOf(this.codes, (byte)code);
            if (index != -1)
            {
                string fnt = this.characters.Substring(0, index);
                string coding = this.characters.Substring(index + 1);
                this.characters = fnt + value + coding;
            }
        }

        /// <summary>
        /// Returns the character's position in characters, or -1 when it is absent;
        /// PdfEncoding.HasUnencodableChars tests for that -1.
        /// </summary>
        internal override int GetCode(char ch)
        {
            return this.characters.IndexOf(ch);
        }

        /// <summary>
        /// Finds the first position of the byte in codes and returns the character stored at that
        /// position.
        /// </summary>
        internal override char[] GetChars(int code)
        {
            int index = System.Array.IndexOf(this.codes, (byte)code);
            return new[] { this.characters[index] };
        }

        /// <summary>
        /// Each char is written as the byte paired with its position in characters. A missing char
        /// at or below 0xFF is written as its own value and a higher one as 32, a space, so U+0100
        /// missing from the table gives 0x20. The output always has one byte per char.
        /// </summary>
        internal override byte[] Encode(string text)
        {
            if (text == null)
                return null;

            byte[] data = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                int f = this.characters.IndexOf(text[i]);
                if (f >= 0)
                    data[i] = this.codes[f];
                else
                {
                    data[i] = (text[i] <= 0xFF) ? (byte)text[i] : (byte)32;
                }
            }

            return data;
        }

        /// <summary>
        /// Writes at most buffer.Length bytes, dropping the rest of text, and returns how many were
        /// written; null or empty text writes nothing.
        /// </summary>
        internal override int Encode(string text, byte[] buffer)
        {
            if (System.String.IsNullOrEmpty(text))
                return 0;

            int maxDataLength = System.Math.Min(text.Length, buffer.Length);

            for (int i = 0; i < maxDataLength; i++)
            {
                int f = this.characters.IndexOf(text[i]);
                if (f >= 0)
                    buffer[i] = this.codes[f];
                else
                {
                    buffer[i] = (text[i] <= 0xFF) ? (byte)text[i] : (byte)32;
                }
            }

            return maxDataLength;
        }

        /// <summary>
        /// Reads data[offset] through data[offset + count - 1] and turns each byte into the
        /// character at that byte's position in codes.
        /// </summary>
        internal override string Decode(byte[] data, int offset, int count)
        {
            if (data == null)
                return null;

            char[] chars = new char[count];
            for (int i = offset; i < offset + count; i++)
            {
                int index = System.Array.IndexOf(this.codes, data[i]);
                chars[i - offset] = this.characters[index];
            }

            return new string(chars);
        }

        /// <summary>
        /// Null or empty text counts as encodable; the first character not found in characters
        /// makes the result false.
        /// </summary>
        internal override bool CanEncode(string text)
        {
            if (text != null)
            {
                for (int i = 0; i < text.Length; i++)
                {
                    int index = this.characters.IndexOf(text[i]);
                    if (index == -1)
                        return false;
                }
            }

            return true;
        }
    }
}
