using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
    /// <summary>
    /// PDF viewer preferences which define viewer behaviour for current PDF document. Some Viewers can ignore preferences specified in this collection.
    /// </summary>
    public class PdfViewerPreferences
    {
        /// <summary>
        /// Each getter returns the default that applies when its entry is absent, so an empty
        /// dictionary stands for default viewer behaviour.
        /// </summary>
        PdfCosDictionary dictionary;

        /// <summary>
        /// Initializes new instance of viewer preferences class.
        /// </summary>
        public PdfViewerPreferences()
            : this(new PdfCosDictionary())
        {
        }

        internal PdfViewerPreferences(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        /// <summary>
        /// Gets Pdf dictionary for viewer preferences.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get
            {
                return dictionary;
            }
        }

        /// <summary>
        /// Gets or sets whether to initially hide tool bar when document is opened.
        /// </summary> 
        public bool HideToolbar
        {
            get
            {
                // Reads false when the entry is missing.
                return dictionary.GetKeyValueAsBool("/HideToolbar", false);
            }

            set
            {
                dictionary[PdfNames.HideToolbar] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Gets or sets whether to initially hide menu bar when document is opened.
        /// </summary>
        public bool HideMenubar
        {
            get
            {
                return dictionary.GetKeyValueAsBool("/HideMenubar", false);
            }

            set
            {
                dictionary[PdfNames.HideMenubar] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Gets or sets whether to initially hide window's UI when document is opened.
        /// </summary>
        public bool HideWindowUI
        {
            get
            {
                return dictionary.GetKeyValueAsBool("/HideWindowUI", false);
            }

            set
            {
                dictionary[PdfNames.HideWindowUI] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Gets or sets whether to resize window in to initial page when document is opened.
        /// </summary>
        public bool FitWindow
        {
            get
            {
                return dictionary.GetKeyValueAsBool("/FitWindow", false);
            }

            set
            {
                dictionary[PdfNames.FitWindow] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Gets or sets whether to position the document's window in to center of the screen when document is opened.
        /// </summary>
        public bool CenterWindow
        {
            get
            {
                return dictionary.GetKeyValueAsBool("/CenterWindow", false);
            }

            set
            {
                dictionary[PdfNames.CenterWindow] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Gets or sets whether to display document title in place of document's file name.
        /// </summary>
        public bool DisplayDocumentTitle
        {
            get
            {
                return dictionary.GetKeyValueAsBool("/DisplayDocTitle", false);
            }

            set
            {
                dictionary[PdfNames.DisplayDocTitle] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Gets or sets the page display mode which will be used when leaving full screen mode.
        /// </summary>
        public PdfDisplayMode NonFullScreenPageMode
        {
            get
            {
                PdfDisplayMode displayMode = PdfDisplayMode.UseNone;

                // Names are matched with their leading slash; a missing or unrecognised name reads
                // as UseNone, the same as the default.
                string stringDisplayMode = dictionary.GetKeyValueAsString("/NonFullScreenPageMode", "/" + PdfDisplayMode.UseNone.ToString());

                if (stringDisplayMode == "/UseNone")
                {
                    displayMode = PdfDisplayMode.UseNone;
                }
                else if (stringDisplayMode == "/UseOutlines")
                {
                    displayMode = PdfDisplayMode.UseOutlines;
                }
                else if (stringDisplayMode == "/UseThumbs")
                {
                    displayMode = PdfDisplayMode.UseThumbs;
                }
                else if (stringDisplayMode == "/FullScreen")
                {
                    displayMode = PdfDisplayMode.FullScreen;
                }
                else if (stringDisplayMode == "/UseOC")
                {
                    displayMode = PdfDisplayMode.UseOC;
                }
                else if (stringDisplayMode == "/UseAttachments")
                {
                    displayMode = PdfDisplayMode.UseAttachments;
                }

                return displayMode;
            }

            set
            {
                // Writes only when the value read back differs, so setting UseNone on a dictionary
                // without the entry adds nothing; an unrecognised stored name reads as UseNone and
                // is not replaced by setting UseNone.
                if (NonFullScreenPageMode != value)
                {
                    // The stored name is the enum member name with a slash in front, so each
                    // member name must match the name the getter looks for.
                    dictionary[PdfNames.NonFullScreenPageMode] = new PdfCosName("/" + value.ToString());
                }
            }
        }


        /// <summary>
        /// Gets or sets the page scaling option which is selected when print dialog is displayed.
        /// </summary>
        public PdfPrintScaling PrintScaling
        {
            get
            {
                PdfPrintScaling printScaling = PdfPrintScaling.AppDefault;

                // Any name other than /None, including a missing entry, reads as AppDefault.
                string stringPrintScaling = dictionary.GetKeyValueAsString("/PrintScaling", "/" + PdfPrintScaling.AppDefault.ToString());

                if (stringPrintScaling == "/AppDefault")
                {
                    printScaling = PdfPrintScaling.AppDefault;
                }
                else if (stringPrintScaling == "/None")
                {
                    printScaling = PdfPrintScaling.None;
                }

                return printScaling;
            }

            set
            {
                // Setting AppDefault when nothing is stored leaves the dictionary unchanged.
                if (PrintScaling != value)
                {
                    dictionary[PdfNames.PrintScaling] = new PdfCosName("/" + value.ToString());
                }
            }
        }

        /// <summary>
        /// Gets or sets printer's option to print on both side of paper.
        /// </summary>
        public PdfDuplexPrinting DuplexPrinting
        {
            get
            {
                PdfDuplexPrinting duplexPrinting = PdfDuplexPrinting.None;

                // A missing entry reads as None, and no None name is ever written back.
                string stringDuplexPrinting = dictionary.GetKeyValueAsString("/Duplex", "/" + PdfDuplexPrinting.None.ToString());

                if (stringDuplexPrinting == "/None")
                {
                    duplexPrinting = PdfDuplexPrinting.None;
                }
                else if (stringDuplexPrinting == "/Simplex")
                {
                    duplexPrinting = PdfDuplexPrinting.Simplex;
                }
                else if (stringDuplexPrinting == "/DuplexFlipLongEdge")
                {
                    duplexPrinting = PdfDuplexPrinting.DuplexFlipLongEdge;
                }
                else if (stringDuplexPrinting == "/DuplexFlipShortEdge")
                {
                    duplexPrinting = PdfDuplexPrinting.DuplexFlipShortEdge;
                }


                return duplexPrinting;
            }

            set
            {
                if (DuplexPrinting != value)
                {
                    // None is stored by assigning null to Duplex rather than writing a name.
                    if (value == PdfDuplexPrinting.None)
                    {
                        dictionary[PdfNames.Duplex] = null;
                    }
                    else
                    {
                        dictionary[PdfNames.Duplex] = new PdfCosName("/" + value.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the PDF page size shall be used to select the input paper tray.
        /// </summary>
        public bool PickTrayByPdfSize
        {
            get
            {
                return dictionary.GetKeyValueAsBool("/PickTrayByPDFSize", false);
            }

            set
            {
                dictionary[PdfNames.PickTrayByPDFSize] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Gets or sets the page ranges to be printed. Even numbers in arrays defines
        /// start pages while odd defines end pages.
        /// </summary>
        public int[] PrintPageRange
        {
            get
            {
                int[] pageRange = null;

                // Returns null when the entry is missing or is not an array, not an empty array.
                PdfCosArray array = dictionary[PdfNames.PrintPageRange] as PdfCosArray;

                if (array != null)
                {
                    pageRange = array.ToIntArray();
                }

                return pageRange;
            }

            set
            {
                if (value == null)
                {
                    // Assigning null to PrintPageRange stores no range, so the getter reads null
                    // again.
                    dictionary[PdfNames.PrintPageRange] = null;
                }
                else
                {
                    // Values are flat start/end pairs, so an odd count is refused; for example 1,
                    // 3, 6, 6 means pages 1 to 3 and page 6.
                    if (value.Length % 2 == 1)
                    {
                        throw new System.ArgumentException("PrintPageRange array must have an even number of elements.");
                    }

                    dictionary[PdfNames.PrintPageRange] = new PdfCosArray(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default number of copies to be printed.
        /// </summary>
        public int NumberOfCopies
        {
            get
            {
                // Reads 1 copy when NumCopies is missing.
                return dictionary.GetKeyValueAsInteger("/NumCopies", 1);
            }

            set
            {
                // Any int is stored as given, including zero or negative counts.
                dictionary[PdfNames.NumCopies] = new PdfCosNumber(value);
            }
        }
    }
}
