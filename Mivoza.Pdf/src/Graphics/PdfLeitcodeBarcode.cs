using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Supports Leitcode (used by Deutsche Post) barcode type.
    /// </summary>
    public class PdfLeitcodeBarcode : PdfCode25InterleavedBarcode
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfLeitcodeBarcode" /> class.
        /// </summary>
        public PdfLeitcodeBarcode()
            : base()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfLeitcodeBarcode" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfLeitcodeBarcode(String data)
            : base(data)
		{
		}
        #region [ PdfCode39Barcode : Methods ]

        /// <summary>
        /// Initializes fields of this instance.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Thirteen data digits; with the check digit this gives the fourteen characters the
            // caption formatting expects.
            requiredLength = new int[] { 13 };
            showCheckSum = true;
        }
        
		/// <summary>
        /// Method will try to calculate Code Symbol for this barcode. If barcode does not support Code Symbol, then null will be returned.
        /// </summary>
        /// <returns>Array that should consist of Code Symbol.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            char[] check = new char[1];
            int sum = 0;
            // Same alternating 4, 9 weighting as Identcode, starting from the leftmost digit.
            int[] weight = new int[] { 4, 9 };

            for (int index = 0; index < data.Length; index++)
            {
                sum += (data[index] - '0') * weight[index % 2];
            }

            sum = sum % 10;
            // Maps a remainder of 0 to 0 instead of 10, keeping the result a single digit.
            sum = (10 - sum) % 10;

        	check[0] = (char)('0' + sum);

            return check;
        }

        /// <summary>
        /// Will try to match data with barcode caption.
        /// </summary>
        /// <returns></returns>
        protected override string GetBarcodeText()
        {
            string barcodeText = base.GetBarcodeText();

            // Needs at least fourteen characters or Substring throws. Example: "21348075016401"
            // becomes "21348.075 016.40 1".
            barcodeText = barcodeText.Substring(0, 5) + "." + barcodeText.Substring(5, 3) + " "
            + barcodeText.Substring(8, 3) + "." + barcodeText.Substring(11, 2) + " " + barcodeText.Substring(13, 1);
            return barcodeText;
        }
        #endregion
    }
}
