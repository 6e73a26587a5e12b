using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents an action that resets form fields to their default values.
    /// </summary>
    public class PdfResetFormAction : PdfAction
    {
        protected List<string> fields;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfResetFormAction"/> class.
        /// </summary>
        public PdfResetFormAction()
        {
            this.CosAction[PdfNames.S] = PdfNames.ResetForm;
            this.fields = new List<string>();
        }

        internal PdfResetFormAction(PdfCosDictionary cosAction)
            : base(cosAction)
        {
            this.fields = new List<string>();
            // Only string entries are kept. Field references stored as dictionaries are dropped
            // from Fields but stay in the array.
            PdfCosArray arr = cosAction.GetKeyValueAsArray("/Fields", null);

            if (arr != null)
            {
                for (int e = 0; e < arr.Length; e++)
                {
                    PdfCosString str = arr.GetElement(e) as PdfCosString;

                    if (str != null)
                    {
                        fields.Add(str.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets names of fields that are reset.
        /// </summary>
        public List<string> Fields
        {
            get { return this.fields; }
            // Null removes /Fields but keeps the previous list in the field, so the getter still
            // returns it. A non-null list is copied into a cleared /Fields array. Later changes to
            // the list are not written back.
            set
            {
                if (value == null)
                {
                    this.CosAction[PdfNames.Fields] = null;
                }
                else
                {
                    this.fields = value;
                    PdfCosArray array = this.CosAction[PdfNames.Fields] as PdfCosArray;

                    if (array == null)
                    {
                        array = new PdfCosArray();
                        this.CosAction[PdfNames.Fields] = array;
                    }

                    array.Clear();
                    for (int i = 0; i < fields.Count; i++)
                    {
                        PdfCosString str = new PdfCosString(fields[i]);
                        array.Add(str);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the flags specifying whether to reset the listed fields, or to reset all fields non included in the <see cref="Fields"/> list.
        /// </summary>
        /// <seealso cref="ResetFields"/>
        public bool ResetFields
        {
            get
            {
                int Flags = this.CosAction.GetKeyValueAsInteger("/Flags", 0);
                // Bit 1 of /Flags set means "reset all fields except those listed". A missing
                // /Flags reads as true, meaning only the listed fields are reset.
                return ((Flags & 1) != 1);
            }
            set
            {
                // Writes the whole /Flags value, so any other flag bits are cleared.
                int val = value ? 0 : 1;
                this.CosAction[PdfNames.Flags] = new PdfCosNumber(val);
            }
        }
    }
}
