using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Supports Kix barcode type.
    /// </summary>
    public class PdfKixBarcode : PdfRm4sccBarcode
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfKixBarcode" /> class.
        /// </summary>
        public PdfKixBarcode()
            : base()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfKixBarcode" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfKixBarcode(String data)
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

            // A zero character marks no start or stop symbol, so the bracket bars inherited from
            // the base are not drawn.
            startSymbol = (char)0;
            stopSymbol = (char)0;
        }

        /// <summary>
        /// Method will try to calculate Code Symbol for this barcode. If barcode does not support Code Symbol, then null will be returned.
        /// </summary>
        /// <returns>Array that should consist of Code Symbol.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            // No check character is ever appended, whatever enableCheckSum holds.
            return null;
        }
        #endregion
    }
}
