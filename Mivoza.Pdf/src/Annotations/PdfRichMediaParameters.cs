namespace Mivoza.Pdf.Annotations
{
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;

    /// <summary>
    /// Represents PDF RichMedia parameters.
    /// </summary>
    public class PdfRichMediaParameters
    {
        /// <summary>
        /// RichMedia parameters.
        /// </summary>
        private PdfCosDictionary parametersDictionary;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRichMediaParameters"/> class.
        /// </summary>
        public PdfRichMediaParameters()
        {
            parametersDictionary = new PdfCosDictionaryContainer();
            parametersDictionary[PdfNames.Type] = PdfNames.RichMediaParams;
            // New parameters default to Background binding and empty Flash variables.
            parametersDictionary[PdfNames.Binding] = PdfNames.Background;
            parametersDictionary[PdfNames.FlashVars] = new PdfCosString(string.Empty);
        }

        internal PdfRichMediaParameters(PdfCosDictionary parametersDictionary)
        {
            this.parametersDictionary = parametersDictionary;
        }

        /// <summary>
        /// Gets dictionary which represents media play parameters.
        /// </summary>
        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return parametersDictionary;
            }

            set
            {
                this.parametersDictionary = value;
            }
        }

        /// <summary>
        /// Gets or sets Flash variables.
        /// </summary>
        public string Variables
        {
            get
            {
                // Returns an empty string when the FlashVars entry is absent.
                return this.parametersDictionary.GetKeyValueAsString("/FlashVars", string.Empty);
            }

            set
            {
                // Null is stored as an empty string, so the entry is never removed through this
                // property.
                this.parametersDictionary[PdfNames.FlashVars] = new PdfCosString(value ?? string.Empty);
            }
        }
    }
}
