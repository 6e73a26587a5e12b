/*
 * Turns text made of 7-bit character codes into a string of basic Code 39 symbols that the
 * inherited barcode logic can draw. Initialize first lets the base class set itself up, then
 * replaces the allowed character set and builds a table that maps every code from 0 to 127 to one
 * or two basic symbols. GetDataToEncode then walks the input one character at a time and
 * concatenates the table entries. The table lives in an instance field, so Initialize must have
 * run before any data is converted.
 */
namespace Mivoza.Pdf.Graphics
{
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Represents a Code 3 of 9 Extended barcode for Pdf Graphics.
    /// </summary>
    public class PdfCode39ExtendedBarcode : PdfCode39Barcode
    {
        /// <summary>
        /// Initializes a new instance of PdfCode39ExtendedBarcode.
        /// </summary>
        public PdfCode39ExtendedBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of PdfCode39ExtendedBarcode with specified data to encode.
        /// </summary>
        /// <param name="data">Data to be encoded.</param>
        public PdfCode39ExtendedBarcode(string data)
            : base(data)
        {
        }

        /// <summary>
        /// Initializes the internal state of the barcode.
        /// </summary>
        protected override void Initialize()
        {
            // Runs before the assignments below, so the character set and table set here are the
            // values left in place, whatever the base class assigned.
            base.Initialize();

            // Lists every code from 0 to 127 in order, the same keys the table below covers, so
            // each accepted character has a mapping.
            this.allowedSymbols = "\0\x1\x2\x3\x4\x5\x6\a\b\t\n\v\f\r\xE\xF\x10\x11\x12\x13\x14\x15\x16\x17\x18\x19\x1A\x1B\x1C\x1D\x1E\x1F !\"#$%&\'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\u007F";

            // A fresh dictionary on each call means running Initialize again rebuilds the table
            // rather than adding to an old one.
            this.extendedEncoding = new Dictionary<char, char[]>();

            ////0-9       
            this.extendedEncoding[(char)48] = new char[] { '0' };
            // Digits need no shift, so each maps to the single identical basic symbol.
            this.extendedEncoding[(char)49] = new char[] { '1' };
            this.extendedEncoding[(char)50] = new char[] { '2' };
            this.extendedEncoding[(char)51] = new char[] { '3' };
            this.extendedEncoding[(char)52] = new char[] { '4' };
            this.extendedEncoding[(char)53] = new char[] { '5' };
            this.extendedEncoding[(char)54] = new char[] { '6' };
            this.extendedEncoding[(char)55] = new char[] { '7' };
            this.extendedEncoding[(char)56] = new char[] { '8' };
            this.extendedEncoding[(char)57] = new char[] { '9' };

            ////A-Z
            this.extendedEncoding[(char)65] = new char[] { 'A' };
            // Uppercase letters are basic symbols too and encode as one symbol each.
            this.extendedEncoding[(char)66] = new char[] { 'B' };
            this.extendedEncoding[(char)67] = new char[] { 'C' };
            this.extendedEncoding[(char)68] = new char[] { 'D' };
            this.extendedEncoding[(char)69] = new char[] { 'E' };
            this.extendedEncoding[(char)70] = new char[] { 'F' };
            this.extendedEncoding[(char)71] = new char[] { 'G' };
            this.extendedEncoding[(char)72] = new char[] { 'H' };
            this.extendedEncoding[(char)73] = new char[] { 'I' };
            this.extendedEncoding[(char)74] = new char[] { 'J' };
            this.extendedEncoding[(char)75] = new char[] { 'K' };
            this.extendedEncoding[(char)76] = new char[] { 'L' };
            this.extendedEncoding[(char)77] = new char[] { 'M' };
            this.extendedEncoding[(char)78] = new char[] { 'N' };
            this.extendedEncoding[(char)79] = new char[] { 'O' };
            this.extendedEncoding[(char)80] = new char[] { 'P' };
            this.extendedEncoding[(char)81] = new char[] { 'Q' };
            this.extendedEncoding[(char)82] = new char[] { 'R' };
            this.extendedEncoding[(char)83] = new char[] { 'S' };
            this.extendedEncoding[(char)84] = new char[] { 'T' };
            this.extendedEncoding[(char)85] = new char[] { 'U' };
            this.extendedEncoding[(char)86] = new char[] { 'V' };
            this.extendedEncoding[(char)87] = new char[] { 'W' };
            this.extendedEncoding[(char)88] = new char[] { 'X' };
            this.extendedEncoding[(char)89] = new char[] { 'Y' };
            this.extendedEncoding[(char)90] = new char[] { 'Z' };

            ////a-z
            this.extendedEncoding[(char)97] = new char[] { '+', 'A' };
            // Lowercase letters have no basic symbol and become '+' followed by the uppercase
            // letter, for example 'b' (98) becomes "+B".
            this.extendedEncoding[(char)98] = new char[] { '+', 'B' };
            this.extendedEncoding[(char)99] = new char[] { '+', 'C' };
            this.extendedEncoding[(char)100] = new char[] { '+', 'D' };
            this.extendedEncoding[(char)101] = new char[] { '+', 'E' };
            this.extendedEncoding[(char)102] = new char[] { '+', 'F' };
            this.extendedEncoding[(char)103] = new char[] { '+', 'G' };
            this.extendedEncoding[(char)104] = new char[] { '+', 'H' };
            this.extendedEncoding[(char)105] = new char[] { '+', 'I' };
            this.extendedEncoding[(char)106] = new char[] { '+', 'J' };
            this.extendedEncoding[(char)107] = new char[] { '+', 'K' };
            this.extendedEncoding[(char)108] = new char[] { '+', 'L' };
            this.extendedEncoding[(char)109] = new char[] { '+', 'M' };
            this.extendedEncoding[(char)110] = new char[] { '+', 'N' };
            this.extendedEncoding[(char)111] = new char[] { '+', 'O' };
            this.extendedEncoding[(char)112] = new char[] { '+', 'P' };
            this.extendedEncoding[(char)113] = new char[] { '+', 'Q' };
            this.extendedEncoding[(char)114] = new char[] { '+', 'R' };
            this.extendedEncoding[(char)115] = new char[] { '+', 'S' };
            this.extendedEncoding[(char)116] = new char[] { '+', 'T' };
            this.extendedEncoding[(char)117] = new char[] { '+', 'U' };
            this.extendedEncoding[(char)118] = new char[] { '+', 'V' };
            this.extendedEncoding[(char)119] = new char[] { '+', 'W' };
            this.extendedEncoding[(char)120] = new char[] { '+', 'X' };
            this.extendedEncoding[(char)121] = new char[] { '+', 'Y' };
            this.extendedEncoding[(char)122] = new char[] { '+', 'Z' };

            ////Control chars and symbols
            this.extendedEncoding[(char)0] = new char[] { '%', 'U' };
            // Codes 1 to 26 map in order to '$' plus 'A' to 'Z', so code n pairs with the letter
            // at position n. For example 13 becomes "$M". Code 0 is set apart above as "%U".
            this.extendedEncoding[(char)1] = new char[] { '$', 'A' };
            this.extendedEncoding[(char)2] = new char[] { '$', 'B' };
            this.extendedEncoding[(char)3] = new char[] { '$', 'C' };
            this.extendedEncoding[(char)4] = new char[] { '$', 'D' };
            this.extendedEncoding[(char)5] = new char[] { '$', 'E' };
            this.extendedEncoding[(char)6] = new char[] { '$', 'F' };
            this.extendedEncoding[(char)7] = new char[] { '$', 'G' };
            this.extendedEncoding[(char)8] = new char[] { '$', 'H' };
            this.extendedEncoding[(char)9] = new char[] { '$', 'I' };
            this.extendedEncoding[(char)10] = new char[] { '$', 'J' };
            this.extendedEncoding[(char)11] = new char[] { '$', 'K' };
            this.extendedEncoding[(char)12] = new char[] { '$', 'L' };
            this.extendedEncoding[(char)13] = new char[] { '$', 'M' };
            this.extendedEncoding[(char)14] = new char[] { '$', 'N' };
            this.extendedEncoding[(char)15] = new char[] { '$', 'O' };
            this.extendedEncoding[(char)16] = new char[] { '$', 'P' };
            this.extendedEncoding[(char)17] = new char[] { '$', 'Q' };
            this.extendedEncoding[(char)18] = new char[] { '$', 'R' };
            this.extendedEncoding[(char)19] = new char[] { '$', 'S' };
            this.extendedEncoding[(char)20] = new char[] { '$', 'T' };
            this.extendedEncoding[(char)21] = new char[] { '$', 'U' };
            this.extendedEncoding[(char)22] = new char[] { '$', 'V' };
            this.extendedEncoding[(char)23] = new char[] { '$', 'W' };
            this.extendedEncoding[(char)24] = new char[] { '$', 'X' };
            this.extendedEncoding[(char)25] = new char[] { '$', 'Y' };
            this.extendedEncoding[(char)26] = new char[] { '$', 'Z' };
            // Codes 27 to 31 continue with the '%' prefix from 'A' to 'E'. The '%' group then
            // continues through the punctuation further down.
            this.extendedEncoding[(char)27] = new char[] { '%', 'A' };
            this.extendedEncoding[(char)28] = new char[] { '%', 'B' };
            this.extendedEncoding[(char)29] = new char[] { '%', 'C' };
            this.extendedEncoding[(char)30] = new char[] { '%', 'D' };
            this.extendedEncoding[(char)31] = new char[] { '%', 'E' };
            // Space is itself a basic symbol, so it stays a single character.
            this.extendedEncoding[(char)32] = new char[] { ' ' };
            // Codes 33 to 47, the punctuation before the digits, map in order to '/' plus 'A' to
            // 'O'. For example '!' (33) becomes "/A" and '/' (47) becomes "/O".
            this.extendedEncoding[(char)33] = new char[] { '/', 'A' };
            this.extendedEncoding[(char)34] = new char[] { '/', 'B' };
            this.extendedEncoding[(char)35] = new char[] { '/', 'C' };
            this.extendedEncoding[(char)36] = new char[] { '/', 'D' };
            this.extendedEncoding[(char)37] = new char[] { '/', 'E' };
            this.extendedEncoding[(char)38] = new char[] { '/', 'F' };
            this.extendedEncoding[(char)39] = new char[] { '/', 'G' };
            this.extendedEncoding[(char)40] = new char[] { '/', 'H' };
            this.extendedEncoding[(char)41] = new char[] { '/', 'I' };
            this.extendedEncoding[(char)42] = new char[] { '/', 'J' };
            this.extendedEncoding[(char)43] = new char[] { '/', 'K' };
            this.extendedEncoding[(char)44] = new char[] { '/', 'L' };
            this.extendedEncoding[(char)45] = new char[] { '/', 'M' };
            this.extendedEncoding[(char)46] = new char[] { '/', 'N' };
            this.extendedEncoding[(char)47] = new char[] { '/', 'O' };
            // The colon (58), just after the digits, takes "/Z" rather than continuing the '/'
            // letter run.
            this.extendedEncoding[(char)58] = new char[] { '/', 'Z' };
            // Codes 59 to 63 resume the '%' run at 'F' to 'J'. It then picks up again at 'K' for
            // 91 and at 'P' for 123.
            this.extendedEncoding[(char)59] = new char[] { '%', 'F' };
            this.extendedEncoding[(char)60] = new char[] { '%', 'G' };
            this.extendedEncoding[(char)61] = new char[] { '%', 'H' };
            this.extendedEncoding[(char)62] = new char[] { '%', 'I' };
            this.extendedEncoding[(char)63] = new char[] { '%', 'J' };
            // '@' (64) falls outside the runs and gets its own pair, "%V". Likewise '`' (96) gets
            // "%W" and code 0 gets "%U".
            this.extendedEncoding[(char)64] = new char[] { '%', 'V' };
            this.extendedEncoding[(char)91] = new char[] { '%', 'K' };
            this.extendedEncoding[(char)92] = new char[] { '%', 'L' };
            this.extendedEncoding[(char)93] = new char[] { '%', 'M' };
            this.extendedEncoding[(char)94] = new char[] { '%', 'N' };
            this.extendedEncoding[(char)95] = new char[] { '%', 'O' };
            this.extendedEncoding[(char)96] = new char[] { '%', 'W' };
            // Codes 123 to 127 end the '%' run with 'P' to 'T', so code 127 becomes "%T".
            this.extendedEncoding[(char)123] = new char[] { '%', 'P' };
            this.extendedEncoding[(char)124] = new char[] { '%', 'Q' };
            this.extendedEncoding[(char)125] = new char[] { '%', 'R' };
            this.extendedEncoding[(char)126] = new char[] { '%', 'S' };
            this.extendedEncoding[(char)127] = new char[] { '%', 'T' };
        }

        /// <summary>
        /// Converts original data to Code 3 of 9 barcode compatible format.
        /// </summary>
        /// <param name="originalData">Original data.</param>
        /// <returns>Code 3 of 9 barcode compatible data.</returns>
        protected override string GetDataToEncode(string originalData)
        {
            // Collects the expanded symbols. The output is at least as long as the input and at
            // most twice as long, since every entry holds one or two characters.
            StringBuilder converted = new StringBuilder();
            // A null originalData throws on Length here. An empty string skips the loop and yields
            // an empty result.
            for (int i = 0; i < originalData.Length; i++)
            {
                // The dictionary indexer throws KeyNotFoundException for any character above code
                // 127, since only codes 0 to 127 are keys.
                char[] entry = this.extendedEncoding[originalData[i]];
                // Each entry is appended only when it is not null. With the table built in
                // Initialize, every key holds an array.
                if (entry != null)
                {
                    // Copies one or two symbols in table order, so a shift prefix such as '+'
                    // always comes before its letter.
                    for (int j = 0; j < entry.Length; j++)
                    {
                        converted.Append(entry[j]);
                    }
                }
            }

            // For "a1!" the loop appends "+A", then "1", then "/A", giving "+A1/A". That result is
            // what the inherited encoder draws.
            return converted.ToString();
        }

        /// <summary>
        /// Internal collection of data mappings.
        /// </summary>
        private Dictionary<char, char[]> extendedEncoding;
    }
}
