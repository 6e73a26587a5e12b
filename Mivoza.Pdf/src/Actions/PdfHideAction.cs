using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents an action to set annotation's Hidden flag.
    /// </summary>
    public class PdfHideAction : PdfAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfHideAction"/> class.
        /// </summary>
        public PdfHideAction()
        {
            this.CosAction[PdfNames.S] = PdfNames.Hide;
        }

        internal PdfHideAction(PdfCosDictionary dicAction)
            : base(dicAction)
        {
        }

        /// <summary>
        /// Gets or sets the name of a form field.
        /// </summary>
        public string FieldName
        {
            // Only a single /T string is read. An annotation dictionary or an array stored under
            // /T reads back as empty.
            get { return this.CosAction.GetKeyValueAsString("/T", ""); }
            set
            {
                this.CosAction[PdfNames.T] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to hide specified fields.
        /// </summary>
        /// <seealso cref="FieldName"/>
        public bool Hide
        {
            // Defaults to true when /H is missing, so a new action hides its targets.
            get { return this.CosAction.GetKeyValueAsBool("/H", true); }
            set
            {
                this.CosAction[PdfNames.H] = new PdfCosBoolean(value);
            }
        }
    }
}
