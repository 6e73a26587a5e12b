using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Supports MSI/Plessey barcode type.
    /// </summary>
    public class PdfMsiPlesseyBarcode : Pdf1DBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfMsiPlesseyBarcode" /> class.
        /// </summary>
        public PdfMsiPlesseyBarcode()
            : base()
		{
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfMsiPlesseyBarcode" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfMsiPlesseyBarcode(String data)
            : base(data)
		{ }

        #region [ PdfBaseBarcode : Methods ]

        /// <summary>
        /// Initializes fields of this instance.
        /// </summary>
        protected override void Initialize()
        {
            // Start and stop are private-use characters outside the digit set; each has its own
            // pattern below.
            startSymbol = 'þ';
            stopSymbol = 'ÿ';
            enableCheckSum = true;
            allowedSymbols = "0123456789";
            // No gap between characters, since the patterns themselves alternate bars and spaces
            // across the whole symbol.
            intercharacterGapSize = 0;
            symbolsData['0'] = (BarcodeSymbolData)new BarcodeSymbolData('0', 0, new byte[] { 1, 2, 1, 2, 1, 2, 1, 2 });
            symbolsData['1'] = (BarcodeSymbolData)new BarcodeSymbolData('1', 1, new byte[] { 1, 2, 1, 2, 1, 2, 2, 1 });
            symbolsData['2'] = (BarcodeSymbolData)new BarcodeSymbolData('2', 2, new byte[] { 1, 2, 1, 2, 2, 1, 1, 2 });
            symbolsData['3'] = (BarcodeSymbolData)new BarcodeSymbolData('3', 3, new byte[] { 1, 2, 1, 2, 2, 1, 2, 1 });
            symbolsData['4'] = (BarcodeSymbolData)new BarcodeSymbolData('4', 4, new byte[] { 1, 2, 2, 1, 1, 2, 1, 2 });
            symbolsData['5'] = (BarcodeSymbolData)new BarcodeSymbolData('5', 5, new byte[] { 1, 2, 2, 1, 1, 2, 2, 1 });
            symbolsData['6'] = (BarcodeSymbolData)new BarcodeSymbolData('6', 6, new byte[] { 1, 2, 2, 1, 2, 1, 1, 2 });
            symbolsData['7'] = (BarcodeSymbolData)new BarcodeSymbolData('7', 7, new byte[] { 1, 2, 2, 1, 2, 1, 2, 1 });
            symbolsData['8'] = (BarcodeSymbolData)new BarcodeSymbolData('8', 8, new byte[] { 2, 1, 1, 2, 1, 2, 1, 2 });
            symbolsData['9'] = (BarcodeSymbolData)new BarcodeSymbolData('9', 9, new byte[] { 2, 1, 1, 2, 1, 2, 2, 1 });
            symbolsData['þ'] = (BarcodeSymbolData)new BarcodeSymbolData('þ', 0, new byte[] { 2, 1 });
            symbolsData['ÿ'] = (BarcodeSymbolData)new BarcodeSymbolData('ÿ', 0, new byte[] { 1, 2, 1 });
        }

        /// <summary>
        /// Method calculates check sum of the encoded data and adds it to the code.
        /// Can be overridden in child classes to comply different barcode requirements.
        /// </summary>
        /// <returns>Array of check sum symbols.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            if (enableCheckSum)
            {
                char[] check = new char[1];
                int sum = 0;
                int weight = 2;

                // Weights run 2 to 7 starting from the rightmost digit and wrap back to 2.
                // Example: "1234" gives 4*2 + 3*3 + 2*4 + 1*5 = 30.
                for (int index = data.Length - 1; index >= 0; index--)
                {
                    int value = data[index] - '0';

                    sum += value * weight;

                    weight++;

                    if (weight > 7)
                        weight = 2;
                }

                // With this modulo-11 scheme a remainder of 1 gives 11 - 1 = 10, which is written
                // as the two digits "10". Example: sum 30 has remainder 8, giving check '3'.
                if (sum % 11 == 0)
                    check[0] = (char)'0';
                else if (sum % 11 == 1)
                    check = new char[] { '1', '0' };
                else
                    check[0] = (char)('0' + (11 - (sum % 11)));

                return check;
            }
            return null;
        }
        #endregion
    }
}
