using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Supports Identcode (used by Deutsche Post) barcode type.
    /// </summary>
    public class PdfIdentcodeBarcode : PdfCode25InterleavedBarcode
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfIdentcodeBarcode" /> class.
        /// </summary>
        public PdfIdentcodeBarcode()
            : base()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfIdentcodeBarcode" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfIdentcodeBarcode(String data)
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
            // Eleven data digits; the check digit appended after them makes twelve, which the
            // caption formatting relies on.
            requiredLength = new int[] { 11 };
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
            int[] weight = new int[] { 4, 9 };

            for (int index = 0; index < data.Length; index++)
            {
                // Weights alternate 4, 9, 4, 9 from the leftmost digit. Example: "12" gives 1*4 +
                // 2*9 = 22.
                sum += (data[index] - '0') * weight[index % 2];
            }

            sum = sum % 10;
            // The second modulo maps a remainder of 0 to 0 instead of 10. Example: sum 22 gives 22
            // % 10 = 2, then 10 - 2 = 8.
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

            // Assumes a twelve-character caption of data plus check digit; a shorter caption
            // throws ArgumentOutOfRangeException. Example: "563102430313" becomes "56.310 243.031
            // 3".
            barcodeText = barcodeText.Substring(0, 2) + "." + barcodeText.Substring(2, 3) + " "
            + barcodeText.Substring(5, 3) + "." + barcodeText.Substring(8, 3) + " " + barcodeText.Substring(11, 1);
            return barcodeText;
        }
        #endregion
    }
}
