using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf.Actions
{
    /**
    <summary>
    Represents a remote GoTo action.
    This action navigates to a destination in another document.
    </summary>
    <seealso cref="PdfDestination"/>
    */
    public class PdfRemoteGoToAction : PdfAction
    {
        private string destinationName;
        private PdfPageNumberDestination d;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRemoteGoToAction"/> class.
        /// </summary>
        public PdfRemoteGoToAction()
        {
            this.CosAction[PdfNames.S] = PdfNames.GoToR;
        }

        /// <summary>
        /// An array /D is always read as a page-number destination. A string /D is kept only as
        /// text in destinationName and has no public setter.
        /// </summary>
        internal PdfRemoteGoToAction(PdfCosDictionary cosAction)
            : base(cosAction)
        {
            PdfCosArray dest = cosAction[PdfNames.D] as PdfCosArray;
            if (dest != null)
            {
                this.d = new PdfPageNumberDestination(dest);
            }
            else
            {
                PdfCosString namedDest = cosAction[PdfNames.D] as PdfCosString;

                if (namedDest != null)
                {
                    this.destinationName = namedDest.Value;
                }
            }
        }

        internal string DestinationName
        {
            get { return this.destinationName; }
        }

        /// <summary>
        /// Gets or sets the destination to jump to.
        /// This destination is in the context of remote document.
        /// </summary>
        /// <seealso cref="PdfPageNumberDestination"/>
        public PdfPageNumberDestination Destination
        {
            get { return this.d; }
            set
            {
                // Comparison is by reference. Setting this does not clear destinationName.
                if (this.d != value)
                {
                    this.d = value;
                    if (d != null)
                    {
                        this.CosAction[PdfNames.D] = d.CosArray;
                    }
                    else
                    {
                        this.CosAction[PdfNames.D] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the file to be navigated to.
        /// </summary>
        public string FileName
        {
            // Within a file specification, /F is tried first and /UF is the fallback. The setter
            // writes only /F.
            get
            {
                string filename = "";
                PdfCosDictionary filespec = this.CosAction[PdfNames.F] as PdfCosDictionary;
                if (filespec != null)
                {
                    filename = filespec.GetKeyValueAsString("/F", "");
                    if (filename == "")
                    {
                        filename = filespec.GetKeyValueAsString("/UF", "");
                    }
                }
                else
                {
                    filename = this.CosAction.GetKeyValueAsString("/F", "");
                }

                return filename;
            }
            set
            {
                PdfCosDictionary filespec = this.CosAction[PdfNames.F] as PdfCosDictionary;

                if (filespec == null)
                {
                    filespec = new PdfCosDictionary();
                    filespec[PdfNames.Type] = PdfNames.Filespec;
                    this.CosAction[PdfNames.F] = filespec;
                }

                filespec[PdfNames.F] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to open the document in a new window.
        /// </summary>
        public bool NewWindow
        {
            get { return this.CosAction.GetKeyValueAsBool("/NewWindow", false); }
            set
            {
                this.CosAction[PdfNames.NewWindow] = new PdfCosBoolean(value);
            }
        }
    }
}
