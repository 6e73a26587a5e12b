using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Supports Royal Mail 4-State Customer Code.
    /// </summary>
    public class PdfRm4sccBarcode : PdfPostalBarcode
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfRm4sccBarcode" /> class.
        /// </summary>
        public PdfRm4sccBarcode()
            : base()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfRm4sccBarcode" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfRm4sccBarcode(String data)
            : base(data)
		{
		}
        #region [ PdfBaseBarcode : Fields ]
        /// <summary>
        /// Six-by-six lookup indexed by [row sum % 6][column sum % 6] to pick the check character.
        /// </summary>
        private char[][] checkCharacterTable;
        #endregion

        #region [ PdfBaseBarcode : Methods ]

        /// <summary>
        /// Initializes fields of this instance.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Start and stop brackets are drawn from their own one-bar patterns below and are not
            // part of the allowed data.
            startSymbol = '(';
            stopSymbol = ')';
            enableCheckSum = true;
            allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            // Row and column order must match the high and low bytes of the values below: the
            // character at [r][c] is the one whose value has high byte r and low byte c modulo 6.
            // Example: 'B' has value 512, row 2, column 0, and sits at checkCharacterTable[2][0].
            checkCharacterTable = new char[][] { 
                new char[] { 'Z', 'U', 'V', 'W', 'X', 'Y' }, 
                new char[] { '5', '0', '1', '2', '3', '4' }, 
                new char[] { 'B', '6', '7', '8', '9', 'A' }, 
                new char[] { 'H', 'C', 'D', 'E', 'F', 'G' }, 
                new char[] { 'N', 'I', 'J', 'K', 'L', 'M' },
                new char[] { 'T', 'O', 'P', 'Q', 'R', 'S' } 
            };

            // The value packs row into the high byte and column into the low byte (row * 256 +
            // column). Each column value 1..5 and then 0 cycles within a row, which is why the
            // last letter of each row carries column 0. Each symbol has four bars.
            symbolsData['0'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('0', 257, new byte[] { 0, 0, 2, 2 });
            symbolsData['1'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('1', 258, new byte[] { 0, 6, 3, 2 });
            symbolsData['2'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('2', 259, new byte[] { 0, 6, 2, 3 });
            symbolsData['3'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('3', 260, new byte[] { 6, 0, 3, 2 });
            symbolsData['4'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('4', 261, new byte[] { 6, 0, 2, 3 });
            symbolsData['5'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('5', 256, new byte[] { 6, 6, 3, 3 });
            symbolsData['6'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('6', 513, new byte[] { 0, 3, 6, 2 });
            symbolsData['7'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('7', 514, new byte[] { 0, 2, 0, 2 });
            symbolsData['8'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('8', 515, new byte[] { 0, 2, 6, 3 });
            symbolsData['9'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('9', 516, new byte[] { 6, 3, 0, 2 });
            symbolsData['A'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('A', 517, new byte[] { 6, 3, 6, 3 });
            symbolsData['B'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('B', 512, new byte[] { 6, 2, 0, 3 });
            symbolsData['C'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('C', 769, new byte[] { 0, 3, 2, 6 });
            symbolsData['D'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('D', 770, new byte[] { 0, 2, 3, 6 });
            symbolsData['E'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('E', 771, new byte[] { 0, 2, 2, 0 });
            symbolsData['F'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('F', 772, new byte[] { 6, 3, 3, 6 });
            symbolsData['G'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('G', 773, new byte[] { 6, 3, 2, 0 });
            symbolsData['H'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('H', 768, new byte[] { 6, 2, 3, 0 });
            symbolsData['I'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('I', 1025, new byte[] { 3, 0, 6, 2 });
            symbolsData['J'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('J', 1026, new byte[] { 3, 6, 0, 2 });
            symbolsData['K'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('K', 1027, new byte[] { 3, 6, 6, 3 });
            symbolsData['L'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('L', 1028, new byte[] { 2, 0, 0, 2 });
            symbolsData['M'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('M', 1029, new byte[] { 2, 0, 6, 3 });
            symbolsData['N'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('N', 1024, new byte[] { 2, 6, 0, 3 });
            symbolsData['O'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('O', 1281, new byte[] { 3, 0, 2, 6 });
            symbolsData['P'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('P', 1282, new byte[] { 3, 6, 3, 6 });
            symbolsData['Q'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('Q', 1283, new byte[] { 3, 6, 2, 0 });
            symbolsData['R'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('R', 1284, new byte[] { 2, 0, 3, 6 });
            symbolsData['S'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('S', 1285, new byte[] { 2, 0, 2, 0 });
            symbolsData['T'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('T', 1280, new byte[] { 2, 6, 3, 0 });
            symbolsData['U'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('U', 1, new byte[] { 3, 3, 6, 6 });
            symbolsData['V'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('V', 2, new byte[] { 3, 2, 0, 6 });
            symbolsData['W'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('W', 3, new byte[] { 3, 2, 6, 0 });
            symbolsData['X'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('X', 4, new byte[] { 2, 3, 0, 6 });
            symbolsData['Y'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('Y', 5, new byte[] { 2, 3, 6, 0 });
            symbolsData['Z'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('Z', 0, new byte[] { 2, 2, 0, 0 });
            // Start and stop are a single bar each.
            symbolsData['('] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('(', 0, new byte[] { 3 });
            symbolsData[')'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData(')', 0, new byte[] { 2 });
        }

        /// <summary>
        /// Method will try to calculate Code Symbol for this barcode. If barcode does not support Code Symbol, then null will be returned.
        /// </summary>
        /// <returns>Array that should consist of Code Symbol.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            // Only characters present in symbolsData can be summed; data is expected to have been
            // validated against allowedSymbols before this runs.
            if (enableCheckSum)
            {
                char[] checkSymbols = new char[1];
                Int32 rowSum = 0;
                Int32 columnSum = 0;

                for (int i = 0; i < data.Length; i++)
                {
                    SingleWidthBarcodeSymbolData symbol = (SingleWidthBarcodeSymbolData)symbolsData[data[i]];
                    // Upper byte is the row, lower byte is the column. Example: 'A' = 517
                    // contributes row 2 and column 5.
                    rowSum += symbol.Value >> 8;
                    columnSum += symbol.Value & 0x00FF;
                }

                // Reducing both sums modulo 6 keeps the indexes inside the 6x6 table for any data
                // length.
                rowSum = rowSum % 6;
                columnSum = columnSum % 6;

                // Example: "1A" gives rows 1 + 2 = 3 and columns 2 + 5 = 7, so 7 % 6 = 1, and
                // checkCharacterTable[3][1] is 'C'.
                checkSymbols[0] = checkCharacterTable[rowSum][columnSum];

                return checkSymbols;
            }
            return null;
        }
        #endregion
    }
}
