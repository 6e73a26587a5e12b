/*
 * Configures the Codabar character table on top of Pdf1DBarcode, which does all of the measuring
 * and drawing. Initialize registers the data characters with their bar and space patterns, plus
 * 'A' and 'B' as the start and stop characters. No check characters are produced, because
 * GetCheckSumSymbols is not overridden.
 */
namespace Mivoza.Pdf.Graphics
{
    using Core;
    using Mivoza.Pdf.Pcl;

    // Provides support for the rendering of the codabar barcode.

    public class PdfCodabarBarcode : Pdf1DBarcode
    {
        // Constructors


        // Initializes a new instance of the PdfCodabarBarcode class.
        public PdfCodabarBarcode()
        {
        }

        // Initializes a new instance of the PdfCodabarBarcode class by using the specified data to encode.
        public PdfCodabarBarcode(string data)
        {
            // The implicit base constructor runs first, so Initialize has filled the table before
            // Data is assigned.
            Data = data;
        }

        protected override void Initialize()
        {
            startSymbol = 'A';
            stopSymbol = 'B';
            // 'A' and 'B' are left out here, so ValidateData rejects them inside the data, while
            // GetBarcodeSymbols still adds them as the start and stop characters.
            allowedSymbols = "0123456789-$:/.+";
            // Each array alternates bar and space widths in modules, starting with a bar. Every
            // entry carries the value 0, which this class never reads because it computes no check
            // characters.
            SymbolsData['0'] = new BarcodeSymbolData('0', 0, new byte[] { 1, 1, 1, 1, 1, 2, 2 });
            SymbolsData['1'] = new BarcodeSymbolData('1', 0, new byte[] { 1, 1, 1, 1, 2, 2, 1 });
            SymbolsData['2'] = new BarcodeSymbolData('2', 0, new byte[] { 1, 1, 1, 2, 1, 1, 2 });
            SymbolsData['3'] = new BarcodeSymbolData('3', 0, new byte[] { 2, 2, 1, 1, 1, 1, 1 });
            SymbolsData['4'] = new BarcodeSymbolData('4', 0, new byte[] { 1, 1, 2, 1, 1, 2, 1 });
            SymbolsData['5'] = new BarcodeSymbolData('5', 0, new byte[] { 2, 1, 1, 1, 1, 2, 1 });
            SymbolsData['6'] = new BarcodeSymbolData('6', 0, new byte[] { 1, 2, 1, 1, 1, 1, 2 });
            SymbolsData['7'] = new BarcodeSymbolData('7', 0, new byte[] { 1, 2, 1, 1, 2, 1, 1 });
            SymbolsData['8'] = new BarcodeSymbolData('8', 0, new byte[] { 1, 2, 2, 1, 1, 1, 1 });
            SymbolsData['9'] = new BarcodeSymbolData('9', 0, new byte[] { 2, 1, 1, 2, 1, 1, 1 });
            SymbolsData['-'] = new BarcodeSymbolData('-', 0, new byte[] { 1, 1, 1, 2, 2, 1, 1 });
            SymbolsData['$'] = new BarcodeSymbolData('$', 0, new byte[] { 1, 1, 2, 2, 1, 1, 1 });
            SymbolsData[':'] = new BarcodeSymbolData(':', 0, new byte[] { 2, 1, 1, 1, 2, 1, 2 });
            SymbolsData['/'] = new BarcodeSymbolData('/', 0, new byte[] { 2, 1, 2, 1, 1, 1, 2 });
            SymbolsData['.'] = new BarcodeSymbolData('.', 0, new byte[] { 2, 1, 2, 1, 2, 1, 1 });
            SymbolsData['+'] = new BarcodeSymbolData('+', 0, new byte[] { 1, 1, 2, 1, 2, 1, 2 });
            SymbolsData['A'] = new BarcodeSymbolData('A', 0, new byte[] { 1, 1, 2, 2, 1, 2, 1 });
            SymbolsData['B'] = new BarcodeSymbolData('B', 0, new byte[] { 1, 2, 1, 2, 1, 1, 2 });
        }
    }
}
