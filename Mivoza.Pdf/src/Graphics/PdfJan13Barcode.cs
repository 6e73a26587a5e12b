using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Supports JAN-13 barcode type.
    /// </summary>
    public class PdfJan13Barcode : PdfEanBarcode
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfJan13Barcode" /> class.
        /// </summary>
        public PdfJan13Barcode()
            : base()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfJan13Barcode" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfJan13Barcode(String data)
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

            // Same EAN layout as the other derived codes.
            separateCheckDigit = false;
            splitData = true;
            // Ten digits here because the prefix is only two digits long, so the total before the
            // check digit is still twelve.
            requiredLength = new int[] { 10 };
            groupEncodeCount = 6;
            groupDisplayCount = 6;
        }

        /// <summary>
        /// Code Prefix.
        /// </summary>
        /// <returns>Prefix string.</returns>
        protected override string GetDataPrefix()
        {
            // Two-digit prefix; requiredLength is ten to compensate.
            return "49";
        }
        #endregion
    }
}
