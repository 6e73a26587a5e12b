/*
 * Draws a Code 39-style barcode whose payload is an eight-digit number rewritten as six base-32
 * symbols. Initialize limits input to eight digits and maps each base-32 symbol to Code 39 bar
 * widths. GetBarcodeSymbols computes a check digit from the eight digits and appends it. It then
 * converts the resulting nine-digit number to base 32 through GetDataToEncode and wraps the result
 * in the '*' start and stop symbols. The human-readable text gets an "A" prefix.
 */
using System;
using System.Text;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents Code 32 barcode.
    /// </summary>
    public class PdfCode32Barcode : PdfCode39Barcode
    {
        /// <summary>
        /// Thirty-two symbols, digits first and then consonants; a character's index is its digit
        /// value in base 32, so 'B' is 10 and 'Z' is 31, matching the values given in symbolsData.
        /// </summary>
        private string base32Alphabet = "0123456789BCDFGHJKLMNPQRSTUVWXYZ";

        /// <summary>
        /// Initializes the new instance of the PdfCode32Barcode class.
        /// </summary>
        public PdfCode32Barcode()
        {
        }

        /// <summary>
        /// Initializes the new instance of the PdfCode32Barcode class.
        /// </summary>
        public PdfCode32Barcode(string data)
        {
            Data = data;
        }

        /// <summary>
        /// Performs initialization.
        /// </summary>
        protected override void Initialize()
        {
            startSymbol = '*';
            stopSymbol = '*';
            // Wide elements are three narrow units, the same 3 used in the width tables below.
            wideToNarrowRatio = 3d;
            allowedSymbols = "0123456789";
            // The eight-digit length matches GetCheckSumSymbols, which reads indexes 0 through 7
            // directly.
            requiredLength = new int[] { 8 };
            showCheckSum = true;

            // Each entry holds the nine element widths of one symbol in narrow units (1 is narrow,
            // 3 is wide), and its value matches the symbol's index in base32Alphabet.
            symbolsData['0'] = new BarcodeSymbolData('0', 0, new byte[] { 1, 1, 1, 3, 3, 1, 3, 1, 1 });
            symbolsData['1'] = new BarcodeSymbolData('1', 1, new byte[] { 3, 1, 1, 3, 1, 1, 1, 1, 3 });
            symbolsData['2'] = new BarcodeSymbolData('2', 2, new byte[] { 1, 1, 3, 3, 1, 1, 1, 1, 3 });
            symbolsData['3'] = new BarcodeSymbolData('3', 3, new byte[] { 3, 1, 3, 3, 1, 1, 1, 1, 1 });
            symbolsData['4'] = new BarcodeSymbolData('4', 4, new byte[] { 1, 1, 1, 3, 3, 1, 1, 1, 3 });
            symbolsData['5'] = new BarcodeSymbolData('5', 5, new byte[] { 3, 1, 1, 3, 3, 1, 1, 1, 1 });
            symbolsData['6'] = new BarcodeSymbolData('6', 6, new byte[] { 1, 1, 3, 3, 3, 1, 1, 1, 1 });
            symbolsData['7'] = new BarcodeSymbolData('7', 7, new byte[] { 1, 1, 1, 3, 1, 1, 3, 1, 3 });
            symbolsData['8'] = new BarcodeSymbolData('8', 8, new byte[] { 3, 1, 1, 3, 1, 1, 3, 1, 1 });
            symbolsData['9'] = new BarcodeSymbolData('9', 9, new byte[] { 1, 1, 3, 3, 1, 1, 3, 1, 1 });
            symbolsData['B'] = new BarcodeSymbolData('B', 10, new byte[] { 1, 1, 3, 1, 1, 3, 1, 1, 3 });
            symbolsData['C'] = new BarcodeSymbolData('C', 11, new byte[] { 3, 1, 3, 1, 1, 3, 1, 1, 1 });
            symbolsData['D'] = new BarcodeSymbolData('D', 12, new byte[] { 1, 1, 1, 1, 3, 3, 1, 1, 3 });
            symbolsData['F'] = new BarcodeSymbolData('F', 13, new byte[] { 1, 1, 3, 1, 3, 3, 1, 1, 1 });
            symbolsData['G'] = new BarcodeSymbolData('G', 14, new byte[] { 1, 1, 1, 1, 1, 3, 3, 1, 3 });
            symbolsData['H'] = new BarcodeSymbolData('H', 15, new byte[] { 3, 1, 1, 1, 1, 3, 3, 1, 1 });
            symbolsData['J'] = new BarcodeSymbolData('J', 16, new byte[] { 1, 1, 1, 1, 3, 3, 3, 1, 1 });
            symbolsData['K'] = new BarcodeSymbolData('K', 17, new byte[] { 3, 1, 1, 1, 1, 1, 1, 3, 3 });
            symbolsData['L'] = new BarcodeSymbolData('L', 18, new byte[] { 1, 1, 3, 1, 1, 1, 1, 3, 3 });
            symbolsData['M'] = new BarcodeSymbolData('M', 19, new byte[] { 3, 1, 3, 1, 1, 1, 1, 3, 1 });
            symbolsData['N'] = new BarcodeSymbolData('N', 20, new byte[] { 1, 1, 1, 1, 3, 1, 1, 3, 3 });
            symbolsData['P'] = new BarcodeSymbolData('P', 21, new byte[] { 1, 1, 3, 1, 3, 1, 1, 3, 1 });
            symbolsData['Q'] = new BarcodeSymbolData('Q', 22, new byte[] { 1, 1, 1, 1, 1, 1, 3, 3, 3 });
            symbolsData['R'] = new BarcodeSymbolData('R', 23, new byte[] { 3, 1, 1, 1, 1, 1, 3, 3, 1 });
            symbolsData['S'] = new BarcodeSymbolData('S', 24, new byte[] { 1, 1, 3, 1, 1, 1, 3, 3, 1 });
            symbolsData['T'] = new BarcodeSymbolData('T', 25, new byte[] { 1, 1, 1, 1, 3, 1, 3, 3, 1 });
            symbolsData['U'] = new BarcodeSymbolData('U', 26, new byte[] { 3, 3, 1, 1, 1, 1, 1, 1, 3 });
            symbolsData['V'] = new BarcodeSymbolData('V', 27, new byte[] { 1, 3, 3, 1, 1, 1, 1, 1, 3 });
            symbolsData['W'] = new BarcodeSymbolData('W', 28, new byte[] { 3, 3, 3, 1, 1, 1, 1, 1, 1 });
            symbolsData['X'] = new BarcodeSymbolData('X', 29, new byte[] { 1, 3, 1, 1, 3, 1, 1, 1, 3 });
            symbolsData['Y'] = new BarcodeSymbolData('Y', 30, new byte[] { 3, 3, 1, 1, 3, 1, 1, 1, 1 });
            symbolsData['Z'] = new BarcodeSymbolData('Z', 31, new byte[] { 1, 3, 3, 1, 3, 1, 1, 1, 1 });

            // This single '*' entry serves as both the start and the stop symbol set above.
            symbolsData['*'] = new BarcodeSymbolData('*', 0, new byte[] { 1, 3, 1, 1, 3, 1, 3, 1, 1 });
        }

        /// <summary>
        /// Gets checksum.
        /// </summary>
        protected internal override char[] GetCheckSumSymbols()
        {
            // Digits become values by subtracting 48, the character code of '0'. Odd positions
            // (1st, 3rd, 5th, 7th) count as they are, and even positions are doubled.
            var _Odd1 = data[0] - 48;
            var _Even1 = 2 * (data[1] - 48);
            var _Odd2 = data[2] - 48;
            var _Even2 = 2 * (data[3] - 48);
            var _Odd3 = data[4] - 48;
            var _Even3 = 2 * (data[5] - 48);
            var _Odd4 = data[6] - 48;
            var _Even4 = 2 * (data[7] - 48);

            // Each doubled digit contributes the sum of its own digits: 7 doubles to 14, which
            // adds 1 + 4 = 5.
            var _SumEven = (_Even1 / 10) + (_Even2 / 10) + (_Even3 / 10) + (_Even4 / 10) + (_Even1 % 10) + (_Even2 % 10) + (_Even3 % 10) + (_Even4 % 10);
            var _SumOdd = _Odd1 + _Odd2 + _Odd3 + _Odd4;

            // Worked example: for "12345678" the odd digits give 1+3+5+7 = 16 and the doubled even
            // digits 4, 8, 12, 16 give 4+8+3+7 = 22, so the check digit is 38 % 10 = 8.
            int _CheckSum = (_SumOdd + _SumEven) % 10;

            return new char[] { (char)(_CheckSum + 48) };
        }

        protected override string GetBarcodeSymbols()
        {
            // Start and stop come out empty when the symbol is the zero character or when
            // start/stop display is off.
            var StartChar = this.startSymbol == (char)0 || !this.showStartStopCharacters ? "" : new string(this.startSymbol, 1);
            var StopChar = this.stopSymbol == (char)0 || !this.showStartStopCharacters ? "" : new string(this.stopSymbol, 1);

            char[] Check = null;
            string CheckSymbol = "";

            Check = this.GetCheckSumSymbols();
            if (Check != null)
            {
                for (int i = 0; i < Check.Length; i++)
                    CheckSymbol += Check[i];
            }

            // The check digit is appended before the base-32 conversion, so the bars encode the
            // nine-digit number rather than the eight input digits; "12345678" becomes 123456788.
            string CheckData = this.GetDataToEncode(this.data + CheckSymbol);

            string code128Output = StartChar + CheckData + StopChar;

            return code128Output;
        }

        protected override string GetDataToEncode(string originalData)
        {
            var modulo32 = new StringBuilder();
            // Int32.Parse throws on non-numeric text. A nine-digit value is at most 999999999,
            // which is below 32^6 = 1073741824, so six base-32 symbols hold it.
            int numberToModulo = Int32.Parse(originalData);
            // Repeated division builds the base-32 form, most significant symbol first, always
            // producing six symbols. For example, 100 gives remainder 4 and then 3, so the result
            // is "000034".
            for (int i = 0; i < 6; i++)
            {
                int index = numberToModulo % 32;
                numberToModulo = numberToModulo / 32;

                modulo32.Insert(0, base32Alphabet[index]);
            }

            // The result is always six symbols, so zero encodes as "000000".
            return modulo32.ToString();
        }

        protected override string GetBarcodeText()
        {
            // The human-readable text is whatever the base class produces, with an "A" placed in
            // front.
            return "A" + base.GetBarcodeText();
        }
    }
}
