/*
 * Encodes a string of decimal digits as an interleaved two-of-five barcode by turning each pair of
 * digits into one symbol. Initialize sets the inherited fields and fills the shared symbolsData
 * table with a pattern for every pair value from 0 to 99, plus the start and stop symbols.
 * GetBarcodeSymbols then builds the symbol string in three parts: an optional start character, the
 * data with any check-sum characters appended and packed into pair symbols by GetDataToEncode, and
 * an optional stop character. The chars that GetDataToEncode produces are the same char keys that
 * Initialize registers, so any change to one must be matched in the other.
 */
using System.Linq;
using System.Text;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents the barcode built according to USS Code 2 of 5 
    /// interleaved specification.
    /// </summary>
    public class PdfCode25InterleavedBarcode : PdfCode25Barcode
    {
        /// <summary>
        /// Initializes new instance of PdfCode25InterleavedBarcode class.
        /// </summary>
        public PdfCode25InterleavedBarcode()
        {
        }

        /// <summary>
        /// Initializes new instance of PdfCode25InterleavedBarcode class.
        /// </summary>
        public PdfCode25InterleavedBarcode(string data) : base(data)
        {
        }

        #region Overrides

        /// <summary>
        /// Replaces the configuration fields and symbol table inherited from PdfCode25Barcode with
        /// the values for the interleaved variant. Entries are keyed by a char whose numeric code
        /// is the pair value itself, not by a printable digit character. That is why
        /// GetDataToEncode casts each parsed pair to char before the lookup.
        /// </summary>
        protected override void Initialize()
        {
            // The start and stop symbols use char codes 0xfe and 0xff, which lie above the pair
            // range 0 to 99, so they cannot collide with any data key. GetBarcodeSymbols treats a
            // code of 0 in either field as meaning there is no start or stop symbol.
            startSymbol = (char)0xfe;
            stopSymbol = (char)0xff;
            // Input is limited to the ten decimal digits. The pair codes stored in symbolsData are
            // not in this list, because they exist only after GetDataToEncode has packed the input
            // into pairs.
            allowedSymbols = "0123456789";
            // Set to zero, so no extra space is configured between consecutive symbols.
            intercharacterGapSize = 0;
            wideToNarrowRatio = 3;
            // Each pair entry passes its char key and an equal numeric value, followed by a
            // ten-entry pattern made only of 1s and 2s. The key must match the number that
            // GetDataToEncode parses from a pair. For example, the pair "07" parses to 7 and
            // selects the entry keyed (char)7.
            symbolsData[(char)0] = new BarcodeSymbolData((char)0, 0, new byte[] { 1, 1, 1, 1, 2, 2, 2, 2, 1, 1 });
            symbolsData[(char)1] = new BarcodeSymbolData((char)1, 1, new byte[] { 1, 2, 1, 1, 2, 1, 2, 1, 1, 2 });
            symbolsData[(char)2] = new BarcodeSymbolData((char)2, 2, new byte[] { 1, 1, 1, 2, 2, 1, 2, 1, 1, 2 });
            symbolsData[(char)3] = new BarcodeSymbolData((char)3, 3, new byte[] { 1, 2, 1, 2, 2, 1, 2, 1, 1, 1 });
            symbolsData[(char)4] = new BarcodeSymbolData((char)4, 4, new byte[] { 1, 1, 1, 1, 2, 2, 2, 1, 1, 2 });
            symbolsData[(char)5] = new BarcodeSymbolData((char)5, 5, new byte[] { 1, 2, 1, 1, 2, 2, 2, 1, 1, 1 });
            symbolsData[(char)6] = new BarcodeSymbolData((char)6, 6, new byte[] { 1, 1, 1, 2, 2, 2, 2, 1, 1, 1 });
            symbolsData[(char)7] = new BarcodeSymbolData((char)7, 7, new byte[] { 1, 1, 1, 1, 2, 1, 2, 2, 1, 2 });
            symbolsData[(char)8] = new BarcodeSymbolData((char)8, 8, new byte[] { 1, 2, 1, 1, 2, 1, 2, 2, 1, 1 });
            symbolsData[(char)9] = new BarcodeSymbolData((char)9, 9, new byte[] { 1, 1, 1, 2, 2, 1, 2, 2, 1, 1 });
            symbolsData[(char)10] = new BarcodeSymbolData((char)10, 10, new byte[] { 2, 1, 1, 1, 1, 2, 1, 2, 2, 1 });
            symbolsData[(char)11] = new BarcodeSymbolData((char)11, 11, new byte[] { 2, 2, 1, 1, 1, 1, 1, 1, 2, 2 });
            symbolsData[(char)12] = new BarcodeSymbolData((char)12, 12, new byte[] { 2, 1, 1, 2, 1, 1, 1, 1, 2, 2 });
            symbolsData[(char)13] = new BarcodeSymbolData((char)13, 13, new byte[] { 2, 2, 1, 2, 1, 1, 1, 1, 2, 1 });
            symbolsData[(char)14] = new BarcodeSymbolData((char)14, 14, new byte[] { 2, 1, 1, 1, 1, 2, 1, 1, 2, 2 });
            symbolsData[(char)15] = new BarcodeSymbolData((char)15, 15, new byte[] { 2, 2, 1, 1, 1, 2, 1, 1, 2, 1 });
            symbolsData[(char)16] = new BarcodeSymbolData((char)16, 16, new byte[] { 2, 1, 1, 2, 1, 2, 1, 1, 2, 1 });
            symbolsData[(char)17] = new BarcodeSymbolData((char)17, 17, new byte[] { 2, 1, 1, 1, 1, 1, 1, 2, 2, 2 });
            symbolsData[(char)18] = new BarcodeSymbolData((char)18, 18, new byte[] { 2, 2, 1, 1, 1, 1, 1, 2, 2, 1 });
            symbolsData[(char)19] = new BarcodeSymbolData((char)19, 19, new byte[] { 2, 1, 1, 2, 1, 1, 1, 2, 2, 1 });
            symbolsData[(char)20] = new BarcodeSymbolData((char)20, 20, new byte[] { 1, 1, 2, 1, 1, 2, 1, 2, 2, 1 });
            symbolsData[(char)21] = new BarcodeSymbolData((char)21, 21, new byte[] { 1, 2, 2, 1, 1, 1, 1, 1, 2, 2 });
            symbolsData[(char)22] = new BarcodeSymbolData((char)22, 22, new byte[] { 1, 1, 2, 2, 1, 1, 1, 1, 2, 2 });
            symbolsData[(char)23] = new BarcodeSymbolData((char)23, 23, new byte[] { 1, 2, 2, 2, 1, 1, 1, 1, 2, 1 });
            symbolsData[(char)24] = new BarcodeSymbolData((char)24, 24, new byte[] { 1, 1, 2, 1, 1, 2, 1, 1, 2, 2 });
            symbolsData[(char)25] = new BarcodeSymbolData((char)25, 25, new byte[] { 1, 2, 2, 1, 1, 2, 1, 1, 2, 1 });
            symbolsData[(char)26] = new BarcodeSymbolData((char)26, 26, new byte[] { 1, 1, 2, 2, 1, 2, 1, 1, 2, 1 });
            symbolsData[(char)27] = new BarcodeSymbolData((char)27, 27, new byte[] { 1, 1, 2, 1, 1, 1, 1, 2, 2, 2 });
            symbolsData[(char)28] = new BarcodeSymbolData((char)28, 28, new byte[] { 1, 2, 2, 1, 1, 1, 1, 2, 2, 1 });
            symbolsData[(char)29] = new BarcodeSymbolData((char)29, 29, new byte[] { 1, 1, 2, 2, 1, 1, 1, 2, 2, 1 });
            symbolsData[(char)30] = new BarcodeSymbolData((char)30, 30, new byte[] { 2, 1, 2, 1, 1, 2, 1, 2, 1, 1 });
            symbolsData[(char)31] = new BarcodeSymbolData((char)31, 31, new byte[] { 2, 2, 2, 1, 1, 1, 1, 1, 1, 2 });
            symbolsData[(char)32] = new BarcodeSymbolData((char)32, 32, new byte[] { 2, 1, 2, 2, 1, 1, 1, 1, 1, 2 });
            symbolsData[(char)33] = new BarcodeSymbolData((char)33, 33, new byte[] { 2, 2, 2, 2, 1, 1, 1, 1, 1, 1 });
            symbolsData[(char)34] = new BarcodeSymbolData((char)34, 34, new byte[] { 2, 1, 2, 1, 1, 2, 1, 1, 1, 2 });
            symbolsData[(char)35] = new BarcodeSymbolData((char)35, 35, new byte[] { 2, 2, 2, 1, 1, 2, 1, 1, 1, 1 });
            symbolsData[(char)36] = new BarcodeSymbolData((char)36, 36, new byte[] { 2, 1, 2, 2, 1, 2, 1, 1, 1, 1 });
            symbolsData[(char)37] = new BarcodeSymbolData((char)37, 37, new byte[] { 2, 1, 2, 1, 1, 1, 1, 2, 1, 2 });
            symbolsData[(char)38] = new BarcodeSymbolData((char)38, 38, new byte[] { 2, 2, 2, 1, 1, 1, 1, 2, 1, 1 });
            symbolsData[(char)39] = new BarcodeSymbolData((char)39, 39, new byte[] { 2, 1, 2, 2, 1, 1, 1, 2, 1, 1 });
            symbolsData[(char)40] = new BarcodeSymbolData((char)40, 40, new byte[] { 1, 1, 1, 1, 2, 2, 1, 2, 2, 1 });
            symbolsData[(char)41] = new BarcodeSymbolData((char)41, 41, new byte[] { 1, 2, 1, 1, 2, 1, 1, 1, 2, 2 });
            symbolsData[(char)42] = new BarcodeSymbolData((char)42, 42, new byte[] { 1, 1, 1, 2, 2, 1, 1, 1, 2, 2 });
            symbolsData[(char)43] = new BarcodeSymbolData((char)43, 43, new byte[] { 1, 2, 1, 2, 2, 1, 1, 1, 2, 1 });
            symbolsData[(char)44] = new BarcodeSymbolData((char)44, 44, new byte[] { 1, 1, 1, 1, 2, 2, 1, 1, 2, 2 });
            symbolsData[(char)45] = new BarcodeSymbolData((char)45, 45, new byte[] { 1, 2, 1, 1, 2, 2, 1, 1, 2, 1 });
            symbolsData[(char)46] = new BarcodeSymbolData((char)46, 46, new byte[] { 1, 1, 1, 2, 2, 2, 1, 1, 2, 1 });
            symbolsData[(char)47] = new BarcodeSymbolData((char)47, 47, new byte[] { 1, 1, 1, 1, 2, 1, 1, 2, 2, 2 });
            symbolsData[(char)48] = new BarcodeSymbolData((char)48, 48, new byte[] { 1, 2, 1, 1, 2, 1, 1, 2, 2, 1 });
            symbolsData[(char)49] = new BarcodeSymbolData((char)49, 49, new byte[] { 1, 1, 1, 2, 2, 1, 1, 2, 2, 1 });
            symbolsData[(char)50] = new BarcodeSymbolData((char)50, 50, new byte[] { 2, 1, 1, 1, 2, 2, 1, 2, 1, 1 });
            symbolsData[(char)51] = new BarcodeSymbolData((char)51, 51, new byte[] { 2, 2, 1, 1, 2, 1, 1, 1, 1, 2 });
            symbolsData[(char)52] = new BarcodeSymbolData((char)52, 52, new byte[] { 2, 1, 1, 2, 2, 1, 1, 1, 1, 2 });
            symbolsData[(char)53] = new BarcodeSymbolData((char)53, 53, new byte[] { 2, 2, 1, 2, 2, 1, 1, 1, 1, 1 });
            symbolsData[(char)54] = new BarcodeSymbolData((char)54, 54, new byte[] { 2, 1, 1, 1, 2, 2, 1, 1, 1, 2 });
            symbolsData[(char)55] = new BarcodeSymbolData((char)55, 55, new byte[] { 2, 2, 1, 1, 2, 2, 1, 1, 1, 1 });
            symbolsData[(char)56] = new BarcodeSymbolData((char)56, 56, new byte[] { 2, 1, 1, 2, 2, 2, 1, 1, 1, 1 });
            symbolsData[(char)57] = new BarcodeSymbolData((char)57, 57, new byte[] { 2, 1, 1, 1, 2, 1, 1, 2, 1, 2 });
            symbolsData[(char)58] = new BarcodeSymbolData((char)58, 58, new byte[] { 2, 2, 1, 1, 2, 1, 1, 2, 1, 1 });
            symbolsData[(char)59] = new BarcodeSymbolData((char)59, 59, new byte[] { 2, 1, 1, 2, 2, 1, 1, 2, 1, 1 });
            symbolsData[(char)60] = new BarcodeSymbolData((char)60, 60, new byte[] { 1, 1, 2, 1, 2, 2, 1, 2, 1, 1 });
            symbolsData[(char)61] = new BarcodeSymbolData((char)61, 61, new byte[] { 1, 2, 2, 1, 2, 1, 1, 1, 1, 2 });
            symbolsData[(char)62] = new BarcodeSymbolData((char)62, 62, new byte[] { 1, 1, 2, 2, 2, 1, 1, 1, 1, 2 });
            symbolsData[(char)63] = new BarcodeSymbolData((char)63, 63, new byte[] { 1, 2, 2, 2, 2, 1, 1, 1, 1, 1 });
            symbolsData[(char)64] = new BarcodeSymbolData((char)64, 64, new byte[] { 1, 1, 2, 1, 2, 2, 1, 1, 1, 2 });
            symbolsData[(char)65] = new BarcodeSymbolData((char)65, 65, new byte[] { 1, 2, 2, 1, 2, 2, 1, 1, 1, 1 });
            symbolsData[(char)66] = new BarcodeSymbolData((char)66, 66, new byte[] { 1, 1, 2, 2, 2, 2, 1, 1, 1, 1 });
            symbolsData[(char)67] = new BarcodeSymbolData((char)67, 67, new byte[] { 1, 1, 2, 1, 2, 1, 1, 2, 1, 2 });
            symbolsData[(char)68] = new BarcodeSymbolData((char)68, 68, new byte[] { 1, 2, 2, 1, 2, 1, 1, 2, 1, 1 });
            symbolsData[(char)69] = new BarcodeSymbolData((char)69, 69, new byte[] { 1, 1, 2, 2, 2, 1, 1, 2, 1, 1 });
            symbolsData[(char)70] = new BarcodeSymbolData((char)70, 70, new byte[] { 1, 1, 1, 1, 1, 2, 2, 2, 2, 1 });
            symbolsData[(char)71] = new BarcodeSymbolData((char)71, 71, new byte[] { 1, 2, 1, 1, 1, 1, 2, 1, 2, 2 });
            symbolsData[(char)72] = new BarcodeSymbolData((char)72, 72, new byte[] { 1, 1, 1, 2, 1, 1, 2, 1, 2, 2 });
            symbolsData[(char)73] = new BarcodeSymbolData((char)73, 73, new byte[] { 1, 2, 1, 2, 1, 1, 2, 1, 2, 1 });
            symbolsData[(char)74] = new BarcodeSymbolData((char)74, 74, new byte[] { 1, 1, 1, 1, 1, 2, 2, 1, 2, 2 });
            symbolsData[(char)75] = new BarcodeSymbolData((char)75, 75, new byte[] { 1, 2, 1, 1, 1, 2, 2, 1, 2, 1 });
            symbolsData[(char)76] = new BarcodeSymbolData((char)76, 76, new byte[] { 1, 1, 1, 2, 1, 2, 2, 1, 2, 1 });
            symbolsData[(char)77] = new BarcodeSymbolData((char)77, 77, new byte[] { 1, 1, 1, 1, 1, 1, 2, 2, 2, 2 });
            symbolsData[(char)78] = new BarcodeSymbolData((char)78, 78, new byte[] { 1, 2, 1, 1, 1, 1, 2, 2, 2, 1 });
            symbolsData[(char)79] = new BarcodeSymbolData((char)79, 79, new byte[] { 1, 1, 1, 2, 1, 1, 2, 2, 2, 1 });
            symbolsData[(char)80] = new BarcodeSymbolData((char)80, 80, new byte[] { 2, 1, 1, 1, 1, 2, 2, 2, 1, 1 });
            symbolsData[(char)81] = new BarcodeSymbolData((char)81, 81, new byte[] { 2, 2, 1, 1, 1, 1, 2, 1, 1, 2 });
            symbolsData[(char)82] = new BarcodeSymbolData((char)82, 82, new byte[] { 2, 1, 1, 2, 1, 1, 2, 1, 1, 2 });
            symbolsData[(char)83] = new BarcodeSymbolData((char)83, 83, new byte[] { 2, 2, 1, 2, 1, 1, 2, 1, 1, 1 });
            symbolsData[(char)84] = new BarcodeSymbolData((char)84, 84, new byte[] { 2, 1, 1, 1, 1, 2, 2, 1, 1, 2 });
            symbolsData[(char)85] = new BarcodeSymbolData((char)85, 85, new byte[] { 2, 2, 1, 1, 1, 2, 2, 1, 1, 1 });
            symbolsData[(char)86] = new BarcodeSymbolData((char)86, 86, new byte[] { 2, 1, 1, 2, 1, 2, 2, 1, 1, 1 });
            symbolsData[(char)87] = new BarcodeSymbolData((char)87, 87, new byte[] { 2, 1, 1, 1, 1, 1, 2, 2, 1, 2 });
            symbolsData[(char)88] = new BarcodeSymbolData((char)88, 88, new byte[] { 2, 2, 1, 1, 1, 1, 2, 2, 1, 1 });
            symbolsData[(char)89] = new BarcodeSymbolData((char)89, 89, new byte[] { 2, 1, 1, 2, 1, 1, 2, 2, 1, 1 });
            symbolsData[(char)90] = new BarcodeSymbolData((char)90, 90, new byte[] { 1, 1, 2, 1, 1, 2, 2, 2, 1, 1 });
            symbolsData[(char)91] = new BarcodeSymbolData((char)91, 91, new byte[] { 1, 2, 2, 1, 1, 1, 2, 1, 1, 2 });
            symbolsData[(char)92] = new BarcodeSymbolData((char)92, 92, new byte[] { 1, 1, 2, 2, 1, 1, 2, 1, 1, 2 });
            symbolsData[(char)93] = new BarcodeSymbolData((char)93, 93, new byte[] { 1, 2, 2, 2, 1, 1, 2, 1, 1, 1 });
            symbolsData[(char)94] = new BarcodeSymbolData((char)94, 94, new byte[] { 1, 1, 2, 1, 1, 2, 2, 1, 1, 2 });
            symbolsData[(char)95] = new BarcodeSymbolData((char)95, 95, new byte[] { 1, 2, 2, 1, 1, 2, 2, 1, 1, 1 });
            symbolsData[(char)96] = new BarcodeSymbolData((char)96, 96, new byte[] { 1, 1, 2, 2, 1, 2, 2, 1, 1, 1 });
            symbolsData[(char)97] = new BarcodeSymbolData((char)97, 97, new byte[] { 1, 1, 2, 1, 1, 1, 2, 2, 1, 2 });
            symbolsData[(char)98] = new BarcodeSymbolData((char)98, 98, new byte[] { 1, 2, 2, 1, 1, 1, 2, 2, 1, 1 });
            symbolsData[(char)99] = new BarcodeSymbolData((char)99, 99, new byte[] { 1, 1, 2, 2, 1, 1, 2, 2, 1, 1 });
            // The start and stop entries carry value 0 and shorter patterns, four entries and
            // three entries, against the ten of every pair symbol. Their keys must equal
            // startSymbol and stopSymbol as set at the top of this method.
            symbolsData[(char)0xfe] = new BarcodeSymbolData((char)0xfe, 0, new byte[] { 1, 1, 1, 1 });
            symbolsData[(char)0xff] = new BarcodeSymbolData((char)0xff, 0, new byte[] { 2, 1, 1 });
        }

        /// <summary>
        /// Assembles the symbol string for the whole barcode. Check-sum characters from
        /// GetCheckSumSymbols are appended to the raw digits before packing. They therefore share
        /// pairs with the data and count toward the odd-length test in GetDataToEncode.
        /// </summary>
        protected override string GetBarcodeSymbols()
        {
            // The start character is left out when the start symbol is char 0 or when
            // showStartStopCharacters is false. Otherwise it is a one-character string holding the
            // 0xfe code set in Initialize.
            string startChar = (startSymbol == 0 || !showStartStopCharacters) ? "" : (new string(startSymbol, 1));

            // The stop character follows the same rule, using stopSymbol and the same
            // showStartStopCharacters flag.
            string stopChar = (stopSymbol == 0 || !showStartStopCharacters) ? "" : (new string(stopSymbol, 1));

            char[] checkSumSymbols = null;
            string checkSumChars = "";

            // A null result means there are no check-sum characters. In that case checkSumChars
            // stays empty and only the data is packed.
            checkSumSymbols = GetCheckSumSymbols();

            if (checkSumSymbols != null)
            {
                // Appends each check-sum char in the order returned, so the checksum becomes
                // ordinary text that GetDataToEncode splits into pairs along with the data.
                for (int i = 0; i < checkSumSymbols.Length; i++)
                {
                    checkSumChars = checkSumChars + checkSumSymbols[i];
                }
            }

            // Example, with no check sum and start/stop shown: the data "1234" packs into chars 12
            // and 34, giving the four-character string 0xfe, 12, 34, 0xff. String concatenation
            // turns a null data value into an empty string, so GetDataToEncode never receives null
            // from this call.
            string output = startChar + GetDataToEncode(data + checkSumChars) + stopChar;

            return output;
        }

        #endregion

        /// <summary>
        /// Packs a digit string into one char per pair of digits, with each char's code equal to
        /// the two-digit number. A pair that is not numeric makes int.Parse throw a
        /// FormatException. An empty input produces an empty result.
        /// </summary>
        protected override string GetDataToEncode(string originalData)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            string originalDataEncoder = originalData;

            // Pairing needs an even number of characters, so an odd-length input gets a leading
            // zero, which does not change the number it reads as. For example, "12345" becomes
            // "012345".
            if (originalDataEncoder.Length % 2 == 1)
                originalDataEncoder = "0" + originalDataEncoder;


            // Steps two characters at a time. The even length ensured above means Substring never
            // reads past the end of the string.
            for (int i = 0; i < originalDataEncoder.Length; i += 2)
            {
                string nextPair = originalDataEncoder.Substring(i, 2);
                // The pair's value, from 0 to 99, becomes the char code itself, which matches the
                // keys in symbolsData. For example, "01", "23" and "45" become chars 1, 23 and 45.
                char nextChar = (char)int.Parse(nextPair);

                sb.Append(nextChar);
            }


            // The result has half as many characters as the padded input, for example three for
            // "012345".
            return sb.ToString();
        }
    }
}
