/*
 * Wraps a PDF submit-form action dictionary and exposes its entries as typed properties. Every
 * property reads and writes the CosAction dictionary directly, so the field-name list is the only
 * state held outside it. The data format and most boolean options share the single /Flags integer.
 * Each of their setters reads the current flags, changes only its own bits and writes the whole
 * number back, so they can be called in any order without undoing each other. The submit target is
 * written as a file-specification dictionary under /F, though a bare /F string is still read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Submit form action.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Set")]
    public class PdfSubmitFormAction : PdfAction
    {
        /// <summary>
        /// Creates an instance of PdfSubmitFormAction.
        /// </summary>
        public PdfSubmitFormAction()
            : base()
        {
            // Marks the dictionary as a submit-form action. At this point /Flags is absent, so the
            // flag setters that follow start from a value of 0.
            CosAction[PdfNames.S] = PdfNames.SubmitForm;
            fields = new List<string>();
            // Setting SubmitFields to false sets bit 0x1, so /Flags becomes 1. The FDF format set
            // next clears only the format bits, which leaves /Flags written explicitly as 1.
            this.SubmitFields = false;
            this.DataFormat = PdfSubmitDataFormat.FDF;
        }

        /// <summary>
        /// Creates an instance of PdfSubmitFormAction.
        /// </summary>
        internal PdfSubmitFormAction(PdfCosDictionary root)
            : base(root)
        {
            // The loading constructor keeps the existing /S entry and rebuilds the name list from
            // the dictionary.
            fields = new List<string>();
            // A missing /Fields array gives null here, so the list stays empty.
            PdfCosArray submitFormFields = root.GetKeyValueAsArray("/Fields", null);
            if (submitFormFields != null)
            {
                for (int i = 0; i < submitFormFields.Length; i++)
                {
                    // Entries of /Fields that are not string objects are skipped, so the list can
                    // be shorter than the array.
                    var formField = submitFormFields[i] as PdfCosString;
                    if (formField != null)
                    {
                        fields.Add(formField.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets URL where forms should be submitted.
        /// </summary>
        public string Url
        {
            get
            {
                string result = "";
                // /F may hold a file-specification dictionary whose own /F entry is the URL, or a
                // string placed directly on the action. An absent entry or a value that is not a
                // string yields the empty string.
                PdfCosDictionary submitFormActionData = CosAction[PdfNames.F] as PdfCosDictionary;
                if (submitFormActionData != null)
                {
                    result = submitFormActionData.GetKeyValueAsString("/F", "");
                }
                else
                {
                    result = CosAction.GetKeyValueAsString("/F", "");
                }

                return result;
            }
            set
            {
                PdfCosDictionary submitFormActionCaption = CosAction[PdfNames.F] as PdfCosDictionary;
                // When /F is missing or is not a dictionary, for example a bare string from a
                // loaded file, it is replaced by a new dictionary with /FS set to URL. As a result
                // the setter always leaves the dictionary form.
                if (submitFormActionCaption == null)
                {
                    submitFormActionCaption = new PdfCosDictionary();
                    submitFormActionCaption[PdfNames.FS] = PdfNames.URL;
                    CosAction[PdfNames.F] = submitFormActionCaption;
                }

                // Only the inner /F entry is replaced, so other entries of an existing
                // file-specification dictionary are kept.
                submitFormActionCaption[PdfNames.F] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets the data format to be used when submitting form data.
        /// </summary>
        public PdfSubmitDataFormat DataFormat
        {
            get
            {
                PdfSubmitDataFormat result = PdfSubmitDataFormat.FDF;
                // The format bits are tested in the priority order Pdf (0x100), XFDF (0x20), HTML
                // (0x4). If several are set, the first one wins, e.g. flags 0x124 read as Pdf.
                // When none of them is set, the format reads as FDF.
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                if ((flags & 0x100) == 0x100)
                {
                    result = PdfSubmitDataFormat.Pdf;
                }
                else if ((flags & 0x20) == 0x20)
                {
                    result = PdfSubmitDataFormat.XFDF;
                }
                else if ((flags & 0x4) == 0x4)
                {
                    result = PdfSubmitDataFormat.HTML;
                }
                else
                {
                    result = PdfSubmitDataFormat.FDF;
                }
                return result;
            }
            set
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                // Each case sets at most one of the three format bits, clears the other two and
                // keeps every other bit. For example, flags 0x5 set to XFDF become 0x1 and then
                // 0x21.
                switch (value)
                {
                    case PdfSubmitDataFormat.FDF:
                        flags = flags & ~0x4;
                        flags = flags & ~0x20;
                        flags = flags & ~0x100;
                        break;
                    case PdfSubmitDataFormat.HTML:
                        flags = flags | 0x4;
                        flags = flags & ~0x20;
                        flags = flags & ~0x100;
                        break;
                    case PdfSubmitDataFormat.Pdf:
                        flags = flags & ~0x4;
                        flags = flags & ~0x20;
                        flags = flags | 0x100;
                        break;
                    case PdfSubmitDataFormat.XFDF:
                        flags = flags & ~0x4;
                        flags = flags | 0x20;
                        flags = flags & ~0x100;
                        break;
                }
                // An enum value outside the four cases leaves the flags unchanged, but /Flags is
                // still written back.
                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Only the Fields setter copies this list into /Fields. Changing the list returned by the
        /// getter in place does not update the dictionary.
        /// </summary>
        protected List<string> fields;
        /// <summary>
        /// Gets or sets list of form fields to be submitted.
        /// </summary>
        public List<string> Fields
        {
            get
            {
                return fields;
            }
            set
            {
                // Null assigns null to the /Fields entry and returns before the cached list is
                // touched, so the getter keeps returning the previous list.
                if (value == null)
                {
                    CosAction[PdfNames.Fields] = null;
                    return;
                }
                // The caller's list instance is kept as the backing list rather than copied.
                fields = value;
                // An existing /Fields array is rebuilt from the new list. When no array exists,
                // a new array is created and filled from the list.
                PdfCosArray SubmitFormFields = CosAction[PdfNames.Fields] as PdfCosArray;
                if (SubmitFormFields == null)
                {
                    SubmitFormFields = new PdfCosArray();
                    CosAction[PdfNames.Fields] = SubmitFormFields;
                }
                if (SubmitFormFields != null)
                {
                    // Clearing the array first means repeated assignments do not pile up names.
                    // The array keeps the list's order, including any duplicates within it.
                    SubmitFormFields.Clear();
                    for (int i = 0; i < fields.Count; i++)
                    {
                        PdfCosString fieldValue = new PdfCosString(fields[i]);
                        SubmitFormFields.Add(fieldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether to submit the fields listed in fields array.
        /// </summary>
        public bool SubmitFields
        {
            get
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                // Bit 0x1 has inverted meaning: a clear bit reads as true, so a missing /Flags
                // reads as true.
                return !((flags & 1) == 1);
            }
            set
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                if (value == true)
                {
                    // Masking with 0xfffe clears bit 0x1 and keeps the low 16 bits, which hold
                    // every flag this class uses. For example, 0x2005 becomes 0x2004.
                    flags = flags & 0xfffe;
                }
                else
                {
                    // Setting bit 0x1 leaves every other bit untouched, e.g. 0x20 becomes 0x21.
                    flags = flags | 0x01;
                }
                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether to include fields that has no value.
        /// </summary>
        public bool IncludeNoValueFields
        {
            get
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                // Bit 0x2 is independent of the format bits, so it survives any later DataFormat
                // change.
                return ((flags & 0x2) == 0x2);
            }
            set
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                if (value == true)
                {
                    // For example, flags 0x21 with true become 0x23.
                    flags = flags | 0x2;
                }
                else
                {
                    flags = flags & ~0x2;
                }
                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether to submit form data in http get method.
        /// </summary>
        public bool UseHttpGet
        {
            get
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                // Bit 0x8 sits between the HTML format bit 0x4 and the coordinates bit 0x10, and
                // neither of those setters touches it.
                return ((flags & 0x8) == 0x8);
            }
            set
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                if (value == true)
                {
                    flags = flags | 0x8;
                }
                else
                {
                    // Clearing with the complement keeps all other bits, e.g. 0xC becomes 0x4.
                    flags = flags & ~0x8;
                }
                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether to submit form data as HTML Specification Forms Tuple representation.
        /// </summary>
        public bool SubmitCoordinates
        {
            get
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                // Bit 0x10 is read on its own, whatever format is selected.
                return ((flags & 0x10) == 0x10);
            }
            set
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                if (value == true)
                {
                    flags = flags | 0x10;
                }
                else
                {
                    flags = flags & ~0x10;
                }
                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether to include data from all saves in PDF other than initial.
        /// </summary>
        public bool IncludeAppendSaves
        {
            get
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                // Bit 0x40 is read on its own; a missing /Flags reads as false.
                return ((flags & 0x40) == 0x40);
            }
            set
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                if (value == true)
                {
                    flags = flags | 0x40;
                }
                else
                {
                    flags = flags & ~0x40;
                }
                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether to include document annotations.
        /// </summary>
        public bool IncludeAnnotations
        {
            get
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                // Bit 0x80 is read on its own, so flags 0xC0 report true both here and for
                // IncludeAppendSaves.
                return ((flags & 0x80) == 0x80);
            }
            set
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                if (value == true)
                {
                    flags = flags | 0x80;
                }
                else
                {
                    flags = flags & ~0x80;
                }
                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether to submit canonical format for all date/time fields.
        /// </summary>
        public bool UseCanonicalDateTimeFormat
        {
            get
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                // Bit 0x200 lies just above the Pdf format bit 0x100, and the DataFormat setter
                // never touches it.
                return ((flags & 0x200) == 0x200);
            }
            set
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                if (value == true)
                {
                    flags = flags | 0x200;
                }
                else
                {
                    flags = flags & ~0x200;
                }
                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether to exclude non-user annotations.
        /// </summary>
        public bool ExcludeNonUserAnnotations
        {
            get
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                // Bit 0x400 is read independently of IncludeAnnotations (0x80); nothing here ties
                // the two together.
                return ((flags & 0x0400) == 0x0400);
            }
            set
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                if (value == true)
                {
                    flags = flags | 0x0400;
                }
                else
                {
                    flags = flags & ~0x0400;
                }
                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether to embed whose fields and containing annotations in the FDF file.
        /// </summary>
        public bool EmbedForm
        {
            get
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                // Bit 0x2000 is the highest bit this class uses. It still lies within the low 16
                // bits that the SubmitFields setter keeps.
                return ((flags & 0x2000) == 0x2000);
            }
            set
            {
                int flags = CosAction.GetKeyValueAsInteger("/Flags", 0);
                if (value == true)
                {
                    flags = flags | 0x2000;
                }
                else
                {
                    // For example, flags 0x2001 with false become 0x1.
                    flags = flags & ~0x2000;
                }
                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }
    }
}
