using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Supports ISBN barcode type.
    /// </summary>
    public class PdfIsbnBarcode : PdfEanBarcode
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfIsbnBarcode" /> class.
        /// </summary>
        public PdfIsbnBarcode()
            : base()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfIsbnBarcode" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfIsbnBarcode(String data)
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

            // The check digit is drawn inline rather than set apart, and the data is split into
            // two display groups.
            separateCheckDigit = false;
            splitData = true;
            // Nine digits follow the three-digit prefix from GetDataPrefix, giving twelve before
            // the EAN check digit.
            requiredLength = new int[] { 9 };
            groupEncodeCount = 6;
            groupDisplayCount = 6;
        }

        /// <summary>
        /// Code Prefix.
        /// </summary>
        /// <returns>Prefix string.</returns>
        protected override string GetDataPrefix()
        {
            // Prepended to the nine user digits before encoding.
            return "978";
        }
        #endregion
    }
}
