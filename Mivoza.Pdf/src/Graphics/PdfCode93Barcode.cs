/*
 * Sets up Code 93 encoding for the shared one-dimensional barcode base and computes its two check
 * symbols. Initialize fills the base fields: start and stop symbols, the allowed character set,
 * check-sum switch, gap size, and a table mapping each character to a numeric value and a pattern
 * array. GetCheckSumSymbols reads that table: it sums values weighted by position for the first
 * check symbol, appends that symbol, then repeats with different weights for the second.
 */
using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents the PDF file one dimentional barcode that encodes values using Code 93 barcode type.
    /// </summary>
    public class PdfCode93Barcode : Pdf1DBarcode
    {

        #region Constructors

        /// <summary>
        /// Creates a new instance of the PdfCode93Barcode class.
        /// </summary>
        public PdfCode93Barcode()
        {

        }

        /// <summary>
        /// Creates a new instance of the PdfCode93Barcode class.
        /// </summary>
        /// <param name="data">Data to be encoded in barcode.</param>
        public PdfCode93Barcode(string data) : this()
        {
            // Data is assigned only after the parameterless constructor chain has finished.
            this.Data = data;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initilaizes barcode encoding values.
        /// </summary>
        protected override void Initialize()
        {
            // The start and stop characters need their own entries in symbolsData below, because
            // the table is the only place their patterns are defined.
            this.startSymbol = '*';
            this.stopSymbol = 'ÿ';
            // Only these characters are listed as allowed, so the four entries with values 43 to
            // 46 below are not part of this set.
            this.allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
            // Turning this on makes GetCheckSumSymbols return two symbols rather than null.
            this.enableCheckSum = true;
            this.intercharacterGapSize = 0;


            // Each entry pairs a character with the value used in the check-sum sums and with a
            // pattern array; values 0 to 42 follow the order of allowedSymbols.
            symbolsData['0'] = new BarcodeSymbolData('0', 0, new byte[] { 1, 3, 1, 1, 1, 2 });
            symbolsData['1'] = new BarcodeSymbolData('1', 1, new byte[] { 1, 1, 1, 2, 1, 3 });
            symbolsData['2'] = new BarcodeSymbolData('2', 2, new byte[] { 1, 1, 1, 3, 1, 2 });
            symbolsData['3'] = new BarcodeSymbolData('3', 3, new byte[] { 1, 1, 1, 4, 1, 1 });
            symbolsData['4'] = new BarcodeSymbolData('4', 4, new byte[] { 1, 2, 1, 1, 1, 3 });
            symbolsData['5'] = new BarcodeSymbolData('5', 5, new byte[] { 1, 2, 1, 2, 1, 2 });
            symbolsData['6'] = new BarcodeSymbolData('6', 6, new byte[] { 1, 2, 1, 3, 1, 1 });
            symbolsData['7'] = new BarcodeSymbolData('7', 7, new byte[] { 1, 1, 1, 1, 1, 4 });
            symbolsData['8'] = new BarcodeSymbolData('8', 8, new byte[] { 1, 3, 1, 2, 1, 1 });
            symbolsData['9'] = new BarcodeSymbolData('9', 9, new byte[] { 1, 4, 1, 1, 1, 1 });
            symbolsData['A'] = new BarcodeSymbolData('A', 10, new byte[] { 2, 1, 1, 1, 1, 3 });
            symbolsData['B'] = new BarcodeSymbolData('B', 11, new byte[] { 2, 1, 1, 2, 1, 2 });
            symbolsData['C'] = new BarcodeSymbolData('C', 12, new byte[] { 2, 1, 1, 3, 1, 1 });
            symbolsData['D'] = new BarcodeSymbolData('D', 13, new byte[] { 2, 2, 1, 1, 1, 2 });
            symbolsData['E'] = new BarcodeSymbolData('E', 14, new byte[] { 2, 2, 1, 2, 1, 1 });
            symbolsData['F'] = new BarcodeSymbolData('F', 15, new byte[] { 2, 3, 1, 1, 1, 1 });
            symbolsData['G'] = new BarcodeSymbolData('G', 16, new byte[] { 1, 1, 2, 1, 1, 3 });
            symbolsData['H'] = new BarcodeSymbolData('H', 17, new byte[] { 1, 1, 2, 2, 1, 2 });
            symbolsData['I'] = new BarcodeSymbolData('I', 18, new byte[] { 1, 1, 2, 3, 1, 1 });
            symbolsData['J'] = new BarcodeSymbolData('J', 19, new byte[] { 1, 2, 2, 1, 1, 2 });
            symbolsData['K'] = new BarcodeSymbolData('K', 20, new byte[] { 1, 3, 2, 1, 1, 1 });
            symbolsData['L'] = new BarcodeSymbolData('L', 21, new byte[] { 1, 1, 1, 1, 2, 3 });
            symbolsData['M'] = new BarcodeSymbolData('M', 22, new byte[] { 1, 1, 1, 2, 2, 2 });
            symbolsData['N'] = new BarcodeSymbolData('N', 23, new byte[] { 1, 1, 1, 3, 2, 1 });
            symbolsData['O'] = new BarcodeSymbolData('O', 24, new byte[] { 1, 2, 1, 1, 2, 2 });
            symbolsData['P'] = new BarcodeSymbolData('P', 25, new byte[] { 1, 3, 1, 1, 2, 1 });
            symbolsData['Q'] = new BarcodeSymbolData('Q', 26, new byte[] { 2, 1, 2, 1, 1, 2 });
            symbolsData['R'] = new BarcodeSymbolData('R', 27, new byte[] { 2, 1, 2, 2, 1, 1 });
            symbolsData['S'] = new BarcodeSymbolData('S', 28, new byte[] { 2, 1, 1, 1, 2, 2 });
            symbolsData['T'] = new BarcodeSymbolData('T', 29, new byte[] { 2, 1, 1, 2, 2, 1 });
            symbolsData['U'] = new BarcodeSymbolData('U', 30, new byte[] { 2, 2, 1, 1, 2, 1 });
            symbolsData['V'] = new BarcodeSymbolData('V', 31, new byte[] { 2, 2, 2, 1, 1, 1 });
            symbolsData['W'] = new BarcodeSymbolData('W', 32, new byte[] { 1, 1, 2, 1, 2, 2 });
            symbolsData['X'] = new BarcodeSymbolData('X', 33, new byte[] { 1, 1, 2, 2, 2, 1 });
            symbolsData['Y'] = new BarcodeSymbolData('Y', 34, new byte[] { 1, 2, 2, 1, 2, 1 });
            symbolsData['Z'] = new BarcodeSymbolData('Z', 35, new byte[] { 1, 2, 3, 1, 1, 1 });
            symbolsData['-'] = new BarcodeSymbolData('-', 36, new byte[] { 1, 2, 1, 1, 3, 1 });
            symbolsData['.'] = new BarcodeSymbolData('.', 37, new byte[] { 3, 1, 1, 1, 1, 2 });
            symbolsData[' '] = new BarcodeSymbolData(' ', 38, new byte[] { 3, 1, 1, 2, 1, 1 });
            symbolsData['$'] = new BarcodeSymbolData('$', 39, new byte[] { 3, 2, 1, 1, 1, 1 });
            symbolsData['/'] = new BarcodeSymbolData('/', 40, new byte[] { 1, 1, 2, 1, 3, 1 });
            symbolsData['+'] = new BarcodeSymbolData('+', 41, new byte[] { 1, 1, 3, 1, 2, 1 });
            symbolsData['%'] = new BarcodeSymbolData('%', 42, new byte[] { 2, 1, 1, 1, 3, 1 });
            // The start and stop entries both carry value 0, the same as '0', and the stop pattern
            // has seven entries where the others have six.
            symbolsData['*'] = new BarcodeSymbolData('*', 0, new byte[] { 1, 1, 1, 1, 4, 1 });
            symbolsData['ÿ'] = new BarcodeSymbolData('ÿ', 0, new byte[] { 1, 1, 1, 1, 4, 1, 1 });
            // These entries cover values 43 to 46, which the modulo-47 results in
            // GetCheckSumSymbols can reach even though the characters are not in allowedSymbols.
            symbolsData['û'] = new BarcodeSymbolData('û', 43, new byte[] { 1, 2, 1, 2, 2, 1 });
            symbolsData['ü'] = new BarcodeSymbolData('ü', 44, new byte[] { 3, 1, 2, 1, 1, 1 });
            symbolsData['ý'] = new BarcodeSymbolData('ý', 45, new byte[] { 3, 1, 1, 1, 2, 1 });
            symbolsData['þ'] = new BarcodeSymbolData('þ', 46, new byte[] { 1, 2, 2, 2, 1, 1 });


        }

        /// <summary>
        /// Gets check sum symblos.
        /// </summary>
        internal protected override Char[] GetCheckSumSymbols()
        {
            if (this.enableCheckSum == true)
            {
                // Unset slots keep '\0', which is what a caller sees if a value has no matching
                // symbol.
                char[] result = new char[2];
                int num = 0;
                // The sums run over the string that GetDataToEncode returns, not over the raw data
                // field.
                string data = GetDataToEncode(this.data);
                int length = data.Length;

                for (int i = 0; i < length; i++)
                {
                    // Weights count from the rightmost character, starting at 1 and cycling up to
                    // 20. With length 25, i = 5 gives 20 % 20 = 0, which becomes 20, and i = 4
                    // gives 21 % 20 = 1.
                    int weight = (length - i) % 20;

                    if (weight == 0)
                    {
                        weight = 20;
                    }
                    BarcodeSymbolData node = symbolsData[data[i]];
                    // A character with a null table entry adds nothing to the sum.
                    if (node != null)
                    {
                        num += (node.Value * weight);
                    }


                }

                // For "AB", A is 10 with weight 2 and B is 11 with weight 1, so num is 31, and 31
                // % 47 is 31.
                num %= 47;

                char val = GetSymbolByValue(num);

                if (val != '\0')
                {
                    result[0] = val;
                    // Appending the first check symbol matters because the second sum must include
                    // it; without it the second symbol would be computed over the wrong string.
                    data += val;
                }

                num = 0;
                // The length is re-read because data may have grown by one character.
                length = data.Length;

                for (int i = 0; i < length; i++)
                {
                    // This pass uses the same right-to-left scheme with weights cycling from 1 to
                    // 15.
                    int weight = (length - i) % 15;

                    if (weight == 0)
                    {
                        weight = 15;
                    }
                    BarcodeSymbolData node = symbolsData[data[i]];
                    if (node != null)
                    {
                        num += (node.Value * weight);
                    }


                }

                // Continuing "AB" with the value-31 symbol appended, the weights are 3, 2 and 1,
                // giving 30 + 22 + 31 = 83, and 83 % 47 = 36.
                num %= 47;

                val = GetSymbolByValue(num);

                if (val != '\0')
                {
                    result[1] = val;
                }

                return result;
            }

            // Null is returned when check sums are disabled, so callers must handle a missing
            // array.
            return null;
        }

        #endregion
    }
}
