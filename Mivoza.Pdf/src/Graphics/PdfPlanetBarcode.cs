using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Supports PLANET barcode type.
    /// </summary>
    public class PdfPlanetBarcode : PdfPostalBarcode
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfPlanetBarcode" /> class.
        /// </summary>
        public PdfPlanetBarcode()
            : base()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfPlanetBarcode" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfPlanetBarcode(String data)
            : base(data)
		{
		}
        #region [ PdfBaseBarcode : Methods ]

        /// <summary>
        /// Initializes fields of this instance.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Character 42 is '*', mapped below to a single tall frame bar used at both ends.
            startSymbol = stopSymbol = (char)42;
            enableCheckSum = true;
            allowedSymbols = "0123456789";
            // Twelve or fourteen digits; other lengths are rejected by the base validation.
            requiredLength = new Int32[] { 12, 14 };
            // Each digit has five bars with exactly two of one height and three of the other.
            symbolsData['0'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('0', 0, new byte[] { 1, 1, 2, 2, 2 });
            symbolsData['1'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('1', 1, new byte[] { 2, 2, 2, 1, 1 });
            symbolsData['2'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('2', 2, new byte[] { 2, 2, 1, 2, 1 });
            symbolsData['3'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('3', 3, new byte[] { 2, 2, 1, 1, 2 });
            symbolsData['4'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('4', 4, new byte[] { 2, 1, 2, 2, 1 });
            symbolsData['5'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('5', 5, new byte[] { 2, 1, 2, 1, 2 });
            symbolsData['6'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('6', 6, new byte[] { 2, 1, 1, 2, 2 });
            symbolsData['7'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('7', 7, new byte[] { 1, 2, 2, 2, 1 });
            symbolsData['8'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('8', 8, new byte[] { 1, 2, 2, 1, 2 });
            symbolsData['9'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('9', 9, new byte[] { 1, 2, 1, 2, 2 });
            symbolsData['*'] = (BarcodeSymbolData)new SingleWidthBarcodeSymbolData('*', 0, new byte[] { 2 });
        }

        /// <summary>
        /// Method will try to calculate Code Symbol for this barcode. If barcode does not support Code Symbol, then null will be returned.
        /// </summary>
        /// <returns>Array that should consist of Code Symbol.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            if (enableCheckSum)
            {
                char[] checkSymbols = new char[1];
                Int32 digitSum = 0;

                // Plain digit sum with no weighting, so the direction of the loop does not affect
                // the result.
                for (int i = data.Length - 1; i >= 0; i--)
                {
                    Int32 currentValue = data[i] - '0';
                    digitSum += currentValue;
                }

                // The check digit brings the total to a multiple of ten. Example: digit sum 43
                // gives check 7; sum 40 gives 0.
                if (digitSum % 10 == 0)
                    checkSymbols[0] = '0';
                else
                    checkSymbols[0] = (char)('0' + (10 - (digitSum % 10)));

                return checkSymbols;
            }
            return null;
        }
        #endregion
    }
}
