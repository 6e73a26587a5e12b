namespace Mivoza.Pdf.Forms
{
    using System;
    using Mivoza.Pdf.Annotations;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Graphics;
    using Mivoza.Pdf.Pcl;

    /// <summary>
    /// Represents a checkbox form field.
    /// </summary>
    public class PdfCheckBoxField : PdfField
    {
        #region Constructors (2)

        /// <summary>
		/// Initializes a new instance of the <see cref="PdfCheckBoxField" /> class.
		/// </summary>
        /// <param name="name">Field name.</param>
        public PdfCheckBoxField(string name) : base(name)
        {
            // A public constructor must reject bad names; the base constructor does no check.
            this.ValidateName(name);
            this.Type = PdfFieldType.CheckBox;

            // A new checkbox is one merged field and widget dictionary, so LoadWidgets below
            // builds exactly one widget from it. It starts unchecked: both /AS and /V are /Off.
            FieldDictionary[PdfNames.FT] = PdfNames.Btn;
            FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            FieldDictionary[PdfNames.H] = PdfNames.I;
            FieldDictionary[PdfNames.AS] = PdfNames.Off;
            FieldDictionary[PdfNames.V] = PdfNames.Off;
            // The rectangle is a 1x1 placeholder, matching the 1x1 appearances created below.
            FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            // Annotation flags 4 is the Print bit.
            FieldDictionary[PdfNames.F] = new PdfCosNumber(4);

            FieldDictionary[PdfNames.T] = new PdfCosString(this.name);

            PdfCosDictionary borderStyle = new PdfCosDictionary();
            borderStyle[PdfNames.S] = PdfNames.S;
            borderStyle[PdfNames.W] = new PdfCosNumber(1);

            FieldDictionary[PdfNames.BS] = borderStyle;

            PdfCosDictionary states = new PdfCosDictionary();
            // The appearance dictionary lists only the /Yes state, so "Yes" is the on state.
            states[PdfNames.Yes] = PdfCosNull.Instance;
            PdfCosDictionary dictAp = new PdfCosDictionary();
            dictAp[PdfNames.N] = states;

            FieldDictionary[PdfNames.AP] = dictAp;

            SourceDictionary = PdfFieldFactory.CreateParentNodes(FieldDictionary);

            // This must run after Type is set to CheckBox, so the widget is a PdfCheckBoxWidget
            // and the casts below succeed.
            this.LoadWidgets();

            this.Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            this.Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
            (this.Widgets[0] as PdfCheckBoxWidget).CheckedStateNormalAppearance = new PdfAnnotationAppearance(1, 1);
            (this.Widgets[0] as PdfCheckBoxWidget).UncheckedStateNormalAppearance = new PdfAnnotationAppearance(1, 1);
        }

        /// <summary>
        /// Wraps a dictionary that already exists. The FieldDictionary setter takes the name from the
        /// dictionary. When assignName is true, the given name replaces it and the source
        /// dictionary is refreshed.
        /// </summary>
        internal PdfCheckBoxField(string name, PdfCosDictionary dictionary, bool assignName) : base(name)
        {
            this.Type = PdfFieldType.CheckBox;

            this.FieldDictionary = dictionary;
            if (assignName)
            {
                this.name = name;
                this.SourceDictionary = PdfFieldFactory.CreateParentNodes(FieldDictionary);
            }
            
            this.LoadWidgets();
        }

        #endregion Constructors

        #region Public Properties (1)

        /// <summary>
        /// Gets or sets if checkbox is checked. True if any widget is checked and false otherwise.
        /// </summary>
        public bool Checked
        {
            get
            {
                bool result = false;

                for (int i = 0; i < this.Widgets.Count; i++)
                {
                    PdfCheckBoxWidget widget = this.Widgets[i] as PdfCheckBoxWidget;
                    // Every widget is assumed to be a PdfCheckBoxWidget; any other widget type
                    // causes a null dereference here.
                    result = result || widget.Checked;
                }

                return result;
            }

            set
            {
                for (int i = 0; i < this.Widgets.Count; i++)
                {
                    PdfCheckBoxWidget widget = this.Widgets[i] as PdfCheckBoxWidget;
                    widget.Checked = value;
                }
            }
        }

        #endregion

        #region Internal Methods (4)

        /// <summary>
        /// Gets the field value, which depends on currently checked widget states.
        /// </summary>
        protected override object GetFieldValue()
        {
            // The value is the export value of the first checked widget, or "" when none is
            // checked.
            for (int i = 0; i < this.Widgets.Count; i++)
            {
                PdfCheckBoxWidget widget = this.Widgets[i] as PdfCheckBoxWidget;
                if (widget.Checked)
                {
                    return widget.ExportValue;
                }
            }

            return "";
        }

        /// <summary>
        /// Sets the field value, which checks widget with corresponding export value.
        /// </summary>
        protected override void SetFieldValue(object value)
        {
            if (value == null)
            {
                this.Checked = false;
            }
            else if (value.GetType() == typeof(bool))
            {
                this.Checked = (bool)value;
            }
            else
            {
                string stringValue = value.ToString();
                // Everything is cleared first, then only the first widget whose export value
                // matches is checked. No match leaves the box unchecked.
                this.Checked = false;

                for (int i = 0; i < this.Widgets.Count; i++)
                {
                    PdfCheckBoxWidget widget = this.Widgets[i] as PdfCheckBoxWidget;
                    if (widget.ExportValue == stringValue)
                    {
                        widget.Checked = true;
                        break;
                    }
                }
            }
        }

        internal override void ImportFdfData(FdfField token)
        {
            // Read-only is lifted for the value import and then restored, before the imported
            // flags are applied in the base method.
            bool fieldReadOnly = this.ReadOnly;
            this.ReadOnly = false;

            if (token.Value.Length > 0)
            {
                // Names may come with a leading slash, e.g. "/Yes" becomes "Yes", which is then
                // matched against export values.
                int startIndex = token.Value.StartsWith("/") ? 1 : 0;
                this.Value = token.Value.Substring(startIndex);
            }

            this.ReadOnly = fieldReadOnly;

            base.ImportFdfData(token);
        }

        /// <summary>
        /// Loads and sets field value from XFDF.
        /// </summary>
        /// <param name="element">XML element containing field name and value.</param>
        internal override void ImportXfdfData(XFdfField element)
        {
            // As above, read-only is lifted while the value is set and then restored.
            bool fieldReadOnly = this.ReadOnly;
            this.ReadOnly = false;
            this.Value = element.Value;
            this.ReadOnly = fieldReadOnly;
        }

        #endregion
    }
}
