/*
 * Configures the Code 11 character table on top of Pdf1DBarcode and supplies one or two check
 * characters through GetCheckSumSymbols. Initialize registers the digits and '-' with values 0 to
 * 10, uses '*' as both the start and stop character, and turns check characters on. Pdf1DBarcode
 * then appends the check characters after the data when it encodes the barcode, and after the
 * printed text only when ShowCheckSum is set.
 */
namespace Mivoza.Pdf.Graphics
{
    using Core;
    using Mivoza.Pdf.Pcl;

    // Provides support for the rendering of the code 11 barcode.

    // This class represents the code 11 barcode.
    public class PdfCode11Barcode : Pdf1DBarcode
    {
        // Constructors


        // Initializes a new instance of the PdfCode11Barcode class.
        public PdfCode11Barcode()
        {
        }

        // Initializes a new instance of the PdfCode11Barcode class by using the specified data to encode.
        public PdfCode11Barcode(string data)
            : base(data)
        {
        }

        // Methods

        protected override void Initialize()
        {
            startSymbol = '*';
            stopSymbol = '*';
            allowedSymbols = "0123456789-";
            // This overrides the base default of false, because Initialize runs after the base
            // constructor sets its defaults.
            enableCheckSum = true;
            SymbolsData['0'] = new BarcodeSymbolData('0', 0, new byte[] { 1, 1, 1, 1, 2 });
            SymbolsData['1'] = new BarcodeSymbolData('1', 1, new byte[] { 2, 1, 1, 1, 2 });
            SymbolsData['2'] = new BarcodeSymbolData('2', 2, new byte[] { 1, 2, 1, 1, 2 });
            SymbolsData['3'] = new BarcodeSymbolData('3', 3, new byte[] { 2, 2, 1, 1, 1 });
            SymbolsData['4'] = new BarcodeSymbolData('4', 4, new byte[] { 1, 1, 2, 1, 2 });
            SymbolsData['5'] = new BarcodeSymbolData('5', 5, new byte[] { 2, 1, 2, 1, 1 });
            SymbolsData['6'] = new BarcodeSymbolData('6', 6, new byte[] { 1, 2, 2, 1, 1 });
            SymbolsData['7'] = new BarcodeSymbolData('7', 7, new byte[] { 1, 1, 1, 2, 2 });
            SymbolsData['8'] = new BarcodeSymbolData('8', 8, new byte[] { 2, 1, 1, 2, 1 });
            SymbolsData['9'] = new BarcodeSymbolData('9', 9, new byte[] { 2, 1, 1, 1, 1 });
            // Value 10 lets a remainder of 10 map to '-' through GetSymbolByValue.
            SymbolsData['-'] = new BarcodeSymbolData('-', 10, new byte[] { 1, 1, 2, 1, 1 });
            SymbolsData['*'] = new BarcodeSymbolData('*', 0, new byte[] { 1, 1, 2, 2, 1 });
        }

        protected internal override char[] GetCheckSumSymbols()
        {
            if (enableCheckSum)
            {
                // This method needs data to be non-null, and every data character must have an
                // entry in SymbolsData, or the indexer throws.
                var sumValue = (char)0;
                char checkDigit2 = (char)0;
                int checkValue = 0;
                string stringData = data;
                int length = stringData.Length;

                for (int i = 0; i < length; i++)
                {
                    // Weights count from the right and cycle from 1 to 10: with 12 characters, the
                    // first gets weight 2 and the third gets weight 10. For "123", the weights 3,
                    // 2, 1 give 3 + 4 + 3 = 10, and 10 mod 11 maps to '-'.
                    int weight = (length - i) % 10;

                    if (weight == 0)
                    {
                        weight = 10;
                    }

                    BarcodeSymbolData symbolData = SymbolsData[stringData[i]];

                    if (symbolData != null)
                    {
                        checkValue += symbolData.Value * weight;
                    }
                }

                checkValue = checkValue % 11;

                sumValue = GetSymbolByValue(checkValue);

                if (sumValue != 0)
                {
                    stringData = stringData + sumValue;
                }

                // A second check character is computed only when the data plus the first check
                // character reach 10 characters, for example 9 data characters plus the first
                // check. This pass also covers the first check character.
                if (stringData.Length >= 10)
                {
                    checkValue = 0;
                    length = stringData.Length;

                    for (int i = 0; i < length; i++)
                    {
                        // Same scheme as the first pass, but with weights cycling from 1 to 9.
                        int weight = (length - i) % 9;

                        if (weight == 0)
                        {
                            weight = 9;
                        }

                        BarcodeSymbolData symbolData = SymbolsData[stringData[i]];

                        if (symbolData != null)
                        {
                            checkValue += symbolData.Value * weight;
                        }
                    }

                    checkValue = checkValue % 11;

                    checkDigit2 = GetSymbolByValue(checkValue);
                }

                int length2 = 1;

                if (checkDigit2 != 0)
                {
                    length2++;
                }

                var result = new char[length2];

                // The first slot is filled even when no symbol was found, and the second slot
                // exists only when checkDigit2 is set.
                result[0] = sumValue;

                if (checkDigit2 != 0)
                {
                    result[1] = checkDigit2;
                }

                return result;
            }

            return null;
        }
    }
}
