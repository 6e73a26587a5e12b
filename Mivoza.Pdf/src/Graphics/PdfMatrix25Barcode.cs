/*
 * Defines the Matrix 2 of 5 symbology as a PdfCode25Barcode subclass whose Initialize replaces the
 * inherited setup. It allows digits only, uses a wide-to-narrow ratio of 2, gives every digit a
 * five-element pattern, and shares one marker character between both ends of the code. Everything
 * else is inherited.
 */
using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Supports Matrix 2 of 5 barcode type.
    /// </summary>
    public class PdfMatrix25Barcode : PdfCode25Barcode
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfMatrix25Barcode" /> class.
        /// </summary>
        public PdfMatrix25Barcode()
            : base()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfMatrix25Barcode" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfMatrix25Barcode(String data)
            : base(data)
		{
		}
        #region [ PdfCode39Barcode : Methods ]

        /// <summary>
        /// Initializes fields of this instance.
        /// </summary>
        protected override void Initialize()
        {
            // (char)255 is 'ÿ', so the single symbolsData['ÿ'] entry below serves as both start
            // and stop; it is not among the allowed digits, so data cannot produce it.
            startSymbol = stopSymbol = (char)255;
            // base.Initialize is not called here, so these assignments and the table are the whole
            // symbology setup.
            allowedSymbols = "0123456789";
            wideToNarrowRatio = 2;
            symbolsData['0'] = (BarcodeSymbolData)new BarcodeSymbolData('0', 0, new byte[] { 1, 1, 2, 2, 1 });
            symbolsData['1'] = (BarcodeSymbolData)new BarcodeSymbolData('1', 1, new byte[] { 2, 1, 1, 1, 2 });
            symbolsData['2'] = (BarcodeSymbolData)new BarcodeSymbolData('2', 2, new byte[] { 1, 2, 1, 1, 2 });
            symbolsData['3'] = (BarcodeSymbolData)new BarcodeSymbolData('3', 3, new byte[] { 2, 2, 1, 1, 1 });
            symbolsData['4'] = (BarcodeSymbolData)new BarcodeSymbolData('4', 4, new byte[] { 1, 1, 2, 1, 2 });
            symbolsData['5'] = (BarcodeSymbolData)new BarcodeSymbolData('5', 5, new byte[] { 2, 1, 2, 1, 1 });
            symbolsData['6'] = (BarcodeSymbolData)new BarcodeSymbolData('6', 6, new byte[] { 1, 2, 2, 1, 1 });
            symbolsData['7'] = (BarcodeSymbolData)new BarcodeSymbolData('7', 7, new byte[] { 1, 1, 1, 2, 2 });
            symbolsData['8'] = (BarcodeSymbolData)new BarcodeSymbolData('8', 8, new byte[] { 2, 1, 1, 2, 1 });
            symbolsData['9'] = (BarcodeSymbolData)new BarcodeSymbolData('9', 9, new byte[] { 1, 2, 1, 2, 1 });
            // Changing this pattern changes both ends at once.
            symbolsData['ÿ'] = (BarcodeSymbolData)new BarcodeSymbolData('ÿ', 0, new byte[] { 2, 1, 1, 1, 1 });
        }
    }
    #endregion
}
