/*
 * Wraps a RichMedia settings dictionary and keeps its Activation and Deactivation entries linked
 * to wrapper objects. Both constructors leave both properties non-null. Existing dictionaries are
 * wrapped as they are, and missing ones are replaced with defaults written back through the
 * internal setters.
 */
namespace Mivoza.Pdf.Annotations
{
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;

    /// <summary>
    /// Represents a PDF RichMedia settings object.
    /// </summary>
    public class PdfRichMediaSettings
    {
        /// <summary>
        /// Settings object
        /// </summary>
        private PdfCosDictionary settingsDictionary;

        /// <summary>
        /// RichMedia activation settings.
        /// </summary>
        private PdfRichMediaActivation activation;

        /// <summary>
        /// RichMedia deactivation settings.
        /// </summary>
        private PdfRichMediaDeactivation deactivation;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRichMediaSettings"/> class.
        /// </summary>
        public PdfRichMediaSettings()
        {
            settingsDictionary = new PdfCosDictionaryContainer();
            settingsDictionary[PdfNames.Type] = PdfNames.RichMediaSettings;
            // These are set through the properties so the new activation and deactivation
            // dictionaries are stored in settingsDictionary, which must be created first.
            this.MediaActivation = new PdfRichMediaActivation();
            this.MediaDeactivation = new PdfRichMediaDeactivation();
        }

        internal PdfRichMediaSettings(PdfCosDictionary settingsDictionary)
        {
            this.settingsDictionary = settingsDictionary;

            PdfCosDictionary activationDictionary = settingsDictionary[PdfNames.Activation] as PdfCosDictionary;
            if (activationDictionary != null)
            {
                // This is assigned to the field because the Activation entry already holds this
                // dictionary.
                this.activation = new PdfRichMediaActivation(activationDictionary);
            }
            else
            {
                // A missing Activation entry, or one that is not a dictionary, is replaced in the
                // loaded dictionary by a default one.
                this.MediaActivation = new PdfRichMediaActivation();
            }

            PdfCosDictionary source = settingsDictionary[PdfNames.Deactivation] as PdfCosDictionary;
            if (source != null)
            {
                this.deactivation = new PdfRichMediaDeactivation(source);
            }
            else
            {
                // The same rule as for Activation applies: an absent or non-dictionary
                // Deactivation value is overwritten with a default.
                this.MediaDeactivation = new PdfRichMediaDeactivation();
            }
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return this.settingsDictionary;
            }

            // The activation and deactivation wrappers are not re-linked, so the new dictionary's
            // entries are not updated to match them.
            set
            {
                this.settingsDictionary = value;
            }
        }

        /// <summary>
        /// Gets or sets RichMedia activation settings.
        /// </summary>
        public PdfRichMediaActivation MediaActivation
        {
            get
            {
                return this.activation;
            }

            internal set
            {
                this.activation = value;
                // A null value clears the Activation entry; otherwise the activation object's own
                // dictionary is stored there.
                this.settingsDictionary[PdfNames.Activation] = this.activation == null ? null : this.activation.CosDictionary;
            }
        }

        /// <summary>
        /// Gets or sets RichMedia deactivation settings.
        /// </summary>
        public PdfRichMediaDeactivation MediaDeactivation
        {
            get
            {
                return this.deactivation;
            }

            internal set
            {
                this.deactivation = value;
                // A null value clears the Deactivation entry; otherwise the deactivation object's
                // own dictionary is stored there.
                this.settingsDictionary[PdfNames.Deactivation] = this.deactivation == null ? null : this.deactivation.CosDictionary;
            }
        }
    }
}
