using System;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
    /// <summary>
    /// Represents page index destination in PDF document.
    /// </summary>
    public class PdfPageNumberDestination : PdfPageDestination
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageNumberDestination"/> class with zoom mode set to <see cref="PdfDestinationZoomMode.XYZ"/>.
        /// </summary>
        public PdfPageNumberDestination()
            : base()
        {
            type = PdfDestinationType.PageNumberDestination;
        }

        internal PdfPageNumberDestination(PdfCosArray namesArray)
            : base()
        {
            CosArray = namesArray;
            type = PdfDestinationType.PageNumberDestination;
        }

        /// <summary>
        /// Gets or sets destination page index.  Page numbering begins at 0.
        /// </summary>
        public int PageNumber
        {
            get
            {
                PdfCosNumber page = CosArray[0] as PdfCosNumber;

                // Throws if slot 0 does not hold a number. Fractional values are truncated.
                return ((int)page.Value);
            }

            set
            {
                if (value < 0)
                {
                    throw new System.ArgumentOutOfRangeException("PageNumber", "PageNumber cannot be less than 0.");
                }

                PdfCosNumber page = CosArray[0] as PdfCosNumber;

                // A slot holding something other than a number is replaced with a new number
                // object before the value is written.
                if (page == null)
                {
                    page = new PdfCosNumber();
                    CosArray[0] = page;
                }

                page.Value = value;
            }
        }
    }
}
