using System;
using System.Linq;
using System.Text;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Supports Code Pharmaceutical barcode type.
    /// </summary>
    public class PdfPharmacodeBarcode : Pdf1DBarcode
    {
        #region [ PdfBaseBarcode : Fields ]

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected double wideToNarrowRatio;
        #endregion

        #region [ PdfBaseBarcode : Properties ]

        /// <summary>
        /// Gets or sets the Wide/Narrow Ratio
        /// </summary>
        public double WideToNarrowRatio
        {
            get { return wideToNarrowRatio; }
            set { wideToNarrowRatio = value; }
        }

        /// <summary>
        /// Gets or sets the Intercharacter Gap Width
        /// </summary>
        public double IntercharacterSpaceSize
        {
            get { return intercharacterGapSize; }
            set { intercharacterGapSize = value; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfPharmacodeBarcode" /> class.
        /// </summary>
        public PdfPharmacodeBarcode()
            : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfPharmacodeBarcode" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfPharmacodeBarcode(String data)
            : base(data)
        { }

        #region [ PdfBaseBarcode : Methods ]

        /// <summary>
        /// Initializes fields of this instance.
        /// </summary>
        protected override void Initialize()
        {
            startSymbol = (char)0;
            stopSymbol = (char)0;
            // Default sizes are in the same units as other x-dimension values; the gap and wide
            // bar ratio are exposed through the properties above.
            xDimension = 1.44f;
            wideToNarrowRatio = 3.0;
            intercharacterGapSize = 2.8f;
            allowedSymbols = "0123456789";
            // A width above 1 means a wide bar, so '0' draws wide and '1' draws narrow in
            // DrawChar.
            symbolsData['0'] = (BarcodeSymbolData)new BarcodeSymbolData('0', 0, new byte[] { 3 });
            symbolsData['1'] = (BarcodeSymbolData)new BarcodeSymbolData('1', 1, new byte[] { 1 });
        }

        /// <summary>
        /// Method used to add code to the input and return length of code added to input.
        /// </summary>
        internal override double DrawChar(char barcodeSymbol, double currentX, double currentY, double barHeight,
            double narrowBarWidth)
        {
            // Draws one bar and returns how far it advanced; offsetting by left here and removing
            // it again at the end leaves the return value as just the bar width.
            BarcodeSymbolData symbolData = symbolsData[barcodeSymbol];
            double startX = currentX;
            currentX += left;

            if (symbolData.Elements[0] > 1)
            {
                // The bar is narrowed by barWidthReduction and shifted half of it to the right, so
                // it stays centered within its slot.
                this.renderer.DrawBar(currentX + barWidthReduction / 2, currentY, narrowBarWidth * wideToNarrowRatio - barWidthReduction,
                    barHeight, barColor);
                currentX += narrowBarWidth * wideToNarrowRatio;
            }
            else
            {
                this.renderer.DrawBar(currentX + barWidthReduction / 2, currentY, narrowBarWidth - barWidthReduction,
                    barHeight, barColor);
                currentX += narrowBarWidth;
            }

            // The intercharacter gap is not added here.
            return currentX - left - startX;
        }

        /// <summary>
        /// Method is used to get data that will actually be encoded to barcode.
        /// </summary>
        /// <param name="originalData">Original data passed to barcode.</param>
        /// <returns>Actual data to be encoded.</returns>
        protected override string GetDataToEncode(string originalData)
        {
            StringBuilder result = new StringBuilder();
            // Int32.Parse throws on empty or non-numeric input; ValidateData is expected to reject
            // those first.
            int barcodeNumber = Int32.Parse(originalData);

            // Bijective base-2: even digits become '0' (wide) with n = (n - 2) / 2 and odd ones
            // '1' (narrow) with n = (n - 1) / 2. Example: 5 gives '1', then 2 gives '0', so the
            // result is "01", wide then narrow.
            while (barcodeNumber != 0)
            {
                if (barcodeNumber % 2 == 0)
                {
                    result.Insert(0, "0");
                    barcodeNumber = (barcodeNumber - 2) / 2;
                }
                else
                {
                    result.Insert(0, "1");
                    barcodeNumber = (barcodeNumber - 1) / 2;
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Method validates data for barcode, and returns true if
        /// barcode can be generated from values entered.
        /// </summary>
        /// <param name="rawData">Data to validate.</param>
        /// <returns>True if barcode can be created from specified symbols.</returns>
        protected internal override Boolean ValidateData(string rawData)
        {
            Boolean result = base.ValidateData(rawData);

            if (result)
            {
                Int32 barcodeNumber = Int32.Parse(rawData);

                // 3 is the smallest value that yields two bars, and 131070 is the largest that
                // fits in sixteen bars (all wide).
                result = (barcodeNumber >= 3)
                    && (barcodeNumber <= 131070);
            }

            return result;
        }
        #endregion
    }
}
