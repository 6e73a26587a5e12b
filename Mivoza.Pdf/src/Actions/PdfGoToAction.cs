using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf.Actions
{
    /**
    <summary>
    Represents a goto action.
    This action change the view of the document to the specified destination.
    </summary>
    <seealso cref="PdfDestination"/>
    */
    public class PdfGoToAction : PdfAction
    {
        private PdfDestination d;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfGoToAction"/> class.
        /// </summary>
        public PdfGoToAction()
        {
            this.CosAction[PdfNames.S] = PdfNames.GoTo;
        }

        /// <summary>
        /// An array whose first element is a number is read as a page-number destination. Any other
        /// array is read as a direct page reference. An empty array makes dest[0] depend on the
        /// array indexer's behaviour.
        /// </summary>
        internal PdfGoToAction(PdfCosDictionary cosAction)
            : base(cosAction)
        {
            PdfCosArray dest = cosAction[PdfNames.D] as PdfCosArray;
            if (dest != null)
            {
                if ((dest[0]) is PdfCosNumber)
                {
                    this.d = new PdfPageNumberDestination(dest);
                }
                else
                {
                    this.d = new PdfPageDirectDestination(dest);
                }
            }
            else
            {
                // A string /D is a named destination. A /D that is a name, rather than a string,
                // is not recognised, so Destination stays null.
                PdfCosString namedDest = cosAction[PdfNames.D] as PdfCosString;
                if (namedDest != null)
                {
                    this.d = new PdfNamedDestination();
                    (this.d as PdfNamedDestination).NameObj = namedDest;
                }
            }
        }

        /// <summary>
        /// Gets or sets the destination to jump to.
        /// </summary>
        /// <seealso cref="PdfPageNumberDestination"/>
        /// <seealso cref="PdfPageDirectDestination"/>
        /// <seealso cref="PdfNamedDestination"/>
        public PdfDestination Destination
        {
            get { return this.d; }
            set
            {

                // Comparison is by reference. Reassigning the same object does not rewrite /D,
                // even if that object changed in between.
                if (this.d != value)
                {
                    this.d = value;
                    if (d == null)
                    {
                        this.CosAction[PdfNames.D] = null;

                    }
                    else if (d is PdfNamedDestination)
                    {
                        this.CosAction[PdfNames.D] = (d as PdfNamedDestination).NameObj;
                    }
                    else
                    {
                        this.CosAction[PdfNames.D] = d.CosArray;
                    }
                }
            }
        }
    }
}
