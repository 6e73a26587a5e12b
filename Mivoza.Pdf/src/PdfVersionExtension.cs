/*
 * Wraps a COS dictionary that describes a PDF version extension, exposing its extension level as
 * an integer and its base version as a PdfVersion value. The base version is stored as a name such
 * as /1.7. The getter and setter translate between those names and the enum members for versions
 * 1.0 through 1.7. The public constructor fills a new dictionary with level 3 and version 1.7,
 * while the internal one wraps an existing dictionary unchanged.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents PDF extension. PDF extension defines whether Adobe defined additional extension to the Adobe PDF standard in the specified base version and it's extension level.
    /// </summary>
    public class PdfVersionExtension
    {
        /// <summary>
        /// Backing store for both properties; nothing is cached, so every get reads this dictionary
        /// directly.
        /// </summary>
        PdfCosDictionary dictionary;

        /// <summary>
        /// Initializes new instance of the PDF extension.
        /// </summary>
        public PdfVersionExtension()
            : this(new PdfCosDictionary())
        {
            // The chained constructor has already assigned the dictionary, so these setters have a
            // dictionary to write into.
            Level = 3;
            PdfVersion = PdfVersion.Version17;
        }

        internal PdfVersionExtension(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return dictionary;
            }
            set
            {
                // Replacing the dictionary redirects both properties to the new one immediately.
                dictionary = value;
            }
        }

        /// <summary>
        /// Gets or sets the extension level.
        /// </summary>
        public int Level
        {
            get
            {
                // A missing ExtensionLevel key reads as 0.
                return dictionary.GetKeyValueAsInteger("/ExtensionLevel", 0);
            }
            set
            {
                // Negative levels are clamped, so setting -5 stores 0.
                if (value < 0)
                {
                    value = 0;
                }

                dictionary[PdfNames.ExtensionLevel] = (new PdfCosNumber(value));
            }
        }

        /// <summary>
        /// Gets or sets the base PDF version.
        /// </summary>
        public PdfVersion PdfVersion
        {
            get
            {
                PdfVersion pdfVersion = PdfVersion.Unknown;

                // A missing key yields the empty string, which matches no case, so the result is
                // Unknown; any unrecognised name also gives Unknown.
                string stringPdfVersion = dictionary.GetKeyValueAsString("/BaseVersion", "");

                switch (stringPdfVersion)
                {
                    case "/1.0":
                        pdfVersion = PdfVersion.Version10;
                        break;
                    case "/1.1":
                        pdfVersion = PdfVersion.Version11;
                        break;
                    case "/1.2":
                        pdfVersion = PdfVersion.Version12;
                        break;
                    case "/1.3":
                        pdfVersion = PdfVersion.Version13;
                        break;
                    case "/1.4":
                        pdfVersion = PdfVersion.Version14;
                        break;
                    case "/1.5":
                        pdfVersion = PdfVersion.Version15;
                        break;
                    case "/1.6":
                        pdfVersion = PdfVersion.Version16;
                        break;
                    case "/1.7":
                        pdfVersion = PdfVersion.Version17;
                        break;
                }

                return pdfVersion;
            }
            set
            {
                // Unknown has no name to write, so it is rejected instead of being stored.
                if (value == PdfVersion.Unknown)
                {
                    throw new System.ArgumentOutOfRangeException("PdfVersion", "PdfVersion cannot be set to unknown.");
                }

                // Any value that the switch below does not match keeps this /1.4 fallback.
                string stringPdfVersion = "/1.4";

                switch (value)
                {
                    case PdfVersion.Version10:
                        stringPdfVersion = "/1.0";
                        break;
                    case PdfVersion.Version11:
                        stringPdfVersion = "/1.1";
                        break;
                    case PdfVersion.Version12:
                        stringPdfVersion = "/1.2";
                        break;
                    case PdfVersion.Version13:
                        stringPdfVersion = "/1.3";
                        break;
                    case PdfVersion.Version14:
                        stringPdfVersion = "/1.4";
                        break;
                    case PdfVersion.Version15:
                        stringPdfVersion = "/1.5";
                        break;
                    case PdfVersion.Version16:
                        stringPdfVersion = "/1.6";
                        break;
                    case PdfVersion.Version17:
                        stringPdfVersion = "/1.7";
                        break;
                }

                // Overwrites any existing BaseVersion entry.
                dictionary[PdfNames.BaseVersion] = (new PdfCosName(stringPdfVersion));
            }
        }
    }
}
