using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Supports ISSN barcode type.
    /// </summary>
    public class PdfIssnBarcode : PdfEanBarcode
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfIssnBarcode" /> class.
        /// </summary>
        public PdfIssnBarcode()
            : base()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfIssnBarcode" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfIssnBarcode(String data)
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

            // Same layout as the other EAN-derived book and serial codes; only the prefix differs.
            separateCheckDigit = false;
            splitData = true;
            // Nine digits after the three-digit prefix make twelve before the check digit.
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
            return "977";
        }
        #endregion
    }
}
