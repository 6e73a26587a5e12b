namespace Mivoza.Pdf.Forms
{
    using Mivoza.Pdf.Annotations;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Actions;
    using Mivoza.Pdf.Pcl;
    using System.Collections.Generic;

    /// <summary>
    /// Represents an interactive form (AcroForm) field.
    /// </summary>
    public class PdfField
    {
        #region Private Fields

        private PdfCosDictionary fieldDictionary;
        private PdfCosDictionary sourceDictionary;

        private PdfForm form;

        protected bool updateInProgress;

        private PdfFieldWidgetCollection widgets;
        private PdfFieldType fieldType = PdfFieldType.Unknown;

        protected string name;

        protected object value;

        private PdfJavaScriptAction keyPressAction;
        private PdfJavaScriptAction formatAction;
        private PdfJavaScriptAction validateAction;
        private PdfJavaScriptAction calculateAction;

        #endregion

        #region Constructors (1)

        internal PdfField(string name)
        {
            this.name = name;
            this.widgets = new PdfFieldWidgetCollection(this);

            this.fieldDictionary = new PdfCosDictionaryContainer();
        }

        #endregion Constructors

        #region Internal Properties (4)

        internal PdfCosDictionary FieldDictionary
        {
            get { return this.fieldDictionary; }
            set
            {
                // Replacing the dictionary also recomputes the full name by walking /Parent links
                // and joining each /T with dots, e.g. "b" under a parent "a" gives "a.b". The
                // field's own /T is taken even when empty; the walk stops at the first ancestor
                // with no /T or when there is no parent.
                this.fieldDictionary = value;

                string fieldName = "";
                PdfCosDictionary current = this.fieldDictionary;
                bool isFirstPass = true;

                while (true)
                {
                    string partial = current.GetKeyValueAsString("/T", "");
                    if (partial == "" && !isFirstPass)
                    {
                        break;
                    }

                    if (fieldName != "")
                    {
                        fieldName = partial + "." + fieldName;
                    }
                    else
                    {
                        fieldName = partial;
                    }

                    PdfCosDictionary parent = current[PdfNames.Parent] as PdfCosDictionary;
                    isFirstPass = false;

                    if (parent == null)
                    {
                        break;
                    }

                    current = parent;
                }

                this.name = fieldName;

                // Actions are reloaded only for keys present in /AA, so a cached action from a
                // previous dictionary is kept when the new one lacks that key.
                LoadAdditionalActions();
            }
        }

        internal PdfCosDictionary SourceDictionary
        {
            get { return this.sourceDictionary; }
            set
            {
                this.sourceDictionary = value;
            }
        }

        /// <summary>
        /// Returns the chain of dictionaries from the topmost ancestor down to this field, ending
        /// with the field's own dictionary.
        /// </summary>
        internal List<PdfCosDictionary> AncestorDictionaries
        {
            get
            {
                List<PdfCosDictionary> result = new List<PdfCosDictionary>();
                result.Add(this.fieldDictionary);

                PdfCosDictionary dictionary = this.fieldDictionary;

                while (true)
                {
                    PdfCosDictionary parent = dictionary[PdfNames.Parent] as PdfCosDictionary;
                    if (parent == null)
                    {
                        break;
                    }

                    dictionary = parent;

                    PdfCosArray kids = dictionary[PdfNames.Fields] as PdfCosArray;
                    // An ancestor with a /Fields array is treated as the form root and is not part
                    // of the chain, so the walk stops before adding it.
                    if (kids != null)
                    {
                        break;
                    }

                    // Inserting at the front keeps the order outermost first.
                    result.Insert(0, dictionary);
                }

                return result;
            }
        }

        /// <summary>
        /// Field flags (/Ff) as a bit set: bit 1 read-only, bit 2 required, bit 4 no-export. A
        /// missing /Ff reads as 0, meaning no flags set.
        /// </summary>
        internal int FieldFlags
        {
            get { return this.fieldDictionary.GetKeyValueAsInteger("/Ff", 0); }
            set
            {
                this.fieldDictionary[PdfNames.Ff] = new PdfCosNumber(value);
            }
        }

        internal bool UpdateInProgress
        {
            get { return this.updateInProgress; }
            set { this.updateInProgress = value; }
        }

        #endregion

        #region Public Properties (17)

        /// <summary>
        /// Gets form that owns the field.
        /// </summary>
        public PdfForm Form
        {
            get { return this.form; }
            internal set { this.form = value; }
        }

        /// <summary>
        /// Gets widgets that represent visual appearance of the field.
        /// </summary>
        public PdfFieldWidgetCollection Widgets
        {
            get { return this.widgets; }
        }

        /// <summary>
        /// Gets field type. If user code access type of generic PdfField object, the type will be Unknown.
        /// </summary>
        public PdfFieldType Type
        {
            get { return this.fieldType; }
            internal set { this.fieldType = value; }
        }

        /// <summary>
        /// Gets or sets full name of the field.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                // Validate before any change so that an invalid name leaves the field and its form
                // untouched.
                this.ValidateName(value);
                
                if (Form != null)
                {
                    // If the new name is already in use, this field is removed from the form's
                    // field list and from every page's field list before the form is told about it
                    // again.
                    if (Form.Fields[value] != null)
                    {
                        Form.Fields.RemoveInternal(this);
                        for (int i = 0; i < Form.Document.Pages.Count; i++)
                        {
                            Form.Document.Pages[i].Fields.RemoveInternal(this);
                        }
                    }

                    Form.RemoveField(this);
                }

                // The field's /T is updated before the form is told about the new name, and the
                // cached name is changed last, so the form code still sees the old name in
                // this.name while updating.
                this.FieldDictionary[PdfNames.T] = new PdfCosString(value);
                // The source dictionary is refreshed after /T changes so that it matches the
                // renamed dictionary.
                this.sourceDictionary = PdfFieldFactory.CreateParentNodes(this.fieldDictionary);

                if (Form != null)
                {
                    Form.RegisterField(this, value);
                }

                this.name = value;
            }
        }

        /// <summary>
        /// Gets or sets value of the field. 
        /// </summary>
        /// <remarks>
        /// Type of return value or type of object that can be used to set field value depends of field type.
        /// Text box accepts only string values but for example checkbox can accepts bool, string or int values.
        /// </remarks>
        public object Value
        {
            get { return GetFieldValue(); }
            set { SetFieldValue(value); }
        }

        /// <summary>
        /// Gets or sets the alternate field name that is to be used when a meaningful full name needs to be presented to the user.
        /// </summary>
        public virtual string AlternateName
        {
            get { return this.fieldDictionary.GetKeyValueAsString("/TU", null); }
            set
            {
                // No write happens when the value is unchanged; setting null removes /TU instead
                // of storing an empty string.
                if (value != this.AlternateName)
                {
                    if (value != null)
                    {
                        this.fieldDictionary[PdfNames.TU] = new PdfCosString(value);
                    }
                    else
                    {
                        this.fieldDictionary[PdfNames.TU] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the mapping name to be used when exporting interactive form field data from the document.
        /// </summary>
        public string MappingName
        {
            get { return this.fieldDictionary.GetKeyValueAsString("/TM", null); }
            set
            {
                // Same rule as AlternateName: an unchanged value is not written and null removes
                // /TM.
                if (value != this.MappingName)
                {
                    if (value != null)
                    {
                        this.fieldDictionary[PdfNames.TM] = new PdfCosString(value);
                    }
                    else
                    {
                        this.fieldDictionary[PdfNames.TM] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets if field value can be changed.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                int activity = FieldFlags;
                // Each flag property reads and rewrites the whole /Ff value, so the other bits are
                // kept.
                return (activity & 1) == 1;
            }
            set
            {
                int activity = FieldFlags;
                if (value)
                {
                    activity = activity | 1;
                }
                else
                {
                    activity = activity & ~1;
                }

                FieldFlags = activity;
            }
        }

        /// <summary>
        /// Gets or sets if field value must be entered.
        /// </summary>
        public bool Required
        {
            get
            {
                int activity = FieldFlags;
                return (activity & 2) == 2;
            }
            set
            {
                int activity = FieldFlags;
                if (value)
                {
                    activity = activity | 2;
                }
                else
                {
                    activity = activity & ~2;
                }

                FieldFlags = activity;
            }
        }

        /// <summary>
        /// Gets or sets if field data will be exported by a submit-form
        /// action or appear in the result of the HTTP GET request.
        /// </summary>
        /// <remarks>
        /// This flag has meaning only if corresponding PdfSubmitFormAction class instance has Fields collection assigned.
        /// </remarks>
        public bool Export
        {
            // Bit 4 is a "no export" flag, so Export is its inverse: true clears the bit and false
            // sets it.
            get
            {
                int activity = FieldFlags;
                return !((activity & 4) == 4);
            }
            set
            {
                int activity = FieldFlags;

                if (value)
                {
                    activity = activity & ~4;
                }
                else
                {
                    activity = activity | 4;
                }
                
                FieldFlags = activity;
            }
        }

        /// <summary>
        /// Gets or sets JavaScript action associated with the field that is performed when keyboard input has occurred.
        /// </summary>
        public PdfJavaScriptAction KeyPressAction
        {
            get { return keyPressAction; }
            set
            {
                keyPressAction = value;
                // Each action setter stores the value locally and mirrors it into /AA, where null
                // removes the entry.
                SetAdditionalAction("/K", keyPressAction);
            }
        }

        /// <summary>
        /// Gets or sets JavaScript action associated with the field that is performed before the field is formatted to display its value.
        /// </summary>
        public PdfJavaScriptAction FormatAction
        {
            get { return formatAction; }
            set
            {
                formatAction = value;
                SetAdditionalAction("/F", formatAction);
            }
        }

        /// <summary>
        /// Gets or sets JavaScript action associated with the field that is performed when new field value must be checked for validity.
        /// </summary>
        public PdfJavaScriptAction ValidateAction
        {
            get { return validateAction; }
            set
            {
                validateAction = value;
                SetAdditionalAction("/V", validateAction);
            }
        }

        /// <summary>
        /// Gets or sets JavaScript action associated with the field that is performed when value of another field has been changed.
        /// </summary>
        public PdfJavaScriptAction CalculateAction
        {
            get { return calculateAction; }
            set
            {
                calculateAction = value;
                SetAdditionalAction("/C", calculateAction);
            }
        }

        #endregion Public Properties

        #region Internal Methods (8)

        /// <summary>
        /// Gets field value.
        /// </summary>
        protected virtual object GetFieldValue()
        {
            // A missing /V reads as an empty string, not null.
            return this.fieldDictionary.GetKeyValueAsString("/V", "");
        }

        /// <summary>
        /// Sets field value.
        /// </summary>
        /// <param name="value">Value to set.</param>
        protected virtual void SetFieldValue(object value)
        {
            // This compares references, so an equal string held in another instance is still
            // written. Null is stored as an empty string.
            if (value != this.Value)
            {
                string val = value != null ? value.ToString() : "";
                this.fieldDictionary[PdfNames.V] = new PdfCosString(val);
            }
        }

        protected internal virtual void CreateAppearance()
        {
        }

        /// <summary>
        /// Only applies to a field merged with its single widget (/Subtype /Widget). It swaps in a
        /// copy of the dictionary as the first widget's dictionary and, when that widget is found
        /// in its page's annotation list, puts the copy at the same index in the page's /Annots
        /// array.
        /// </summary>
        internal void SeparateWidget()
        {
            if (fieldDictionary.GetKeyValueAsString("/Subtype", "") == "/Widget")
            {
                // -1 means the widget is not on a page or is not in its annotation list, so
                // /Annots is left alone.
                int widgetIndex = -1;
                if (this.widgets[0].Page != null && this.widgets[0].Page.Annotations != null)
                {
                    widgetIndex = this.widgets[0].Page.Annotations.IndexOf(this.widgets[0]);
                }

                PdfCosDictionary widgetCopy = PdfFieldFactory.GetWidget(fieldDictionary);
                if (widgetCopy != null)
                {
                    this.widgets[0].AnnotationDictionary = widgetCopy;

                    if (widgetIndex != -1)
                    {
                        PdfCosArray annots = this.widgets[0].Page.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;
                        annots[widgetIndex] = widgetCopy;
                    }
                }
            }
        }

        /// <summary>
        /// Rejects null or empty names, and any name with a blank segment, e.g. "a..b" or "a. .b".
        /// The message names the parameter "name".
        /// </summary>
        internal void ValidateName(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName))
            {
                throw new System.ArgumentNullException("name", "Name cannot be null or empty.");
            }

            foreach (string namePart in fieldName.Split('.'))
            {
                if (namePart.Trim() == "")
                {
                    throw new System.ArgumentException("Invalid field name " + "\"" + fieldName + "\". Empty string is not allowed between dots (.)", "name");
                }
            }
        }

        /// <summary>
        /// A field merged with its widget gets a single widget built from its own dictionary.
        /// Otherwise there is one widget for each /Kids entry. Call this only after the field type
        /// is set, because the type chooses the widget class.
        /// </summary>
        internal void LoadWidgets()
        {
            string subtype = fieldDictionary.GetKeyValueAsString("/Subtype", "");
            PdfFieldWidget widget;
            if (subtype == "/Widget")
            {
                widget = CreateWidget(fieldDictionary);
                this.widgets.Add(widget);
                return;
            }

            PdfCosArray kids = this.fieldDictionary[PdfNames.Kids] as PdfCosArray;

            if (kids != null)
            {
                for (int i = 0; i < kids.Length; i++)
                {
                    PdfCosDictionary kid = kids[i] as PdfCosDictionary;

                    widget = CreateWidget(kid);
                    this.widgets.Add(widget);
                }
            }
        }

        private PdfFieldWidget CreateWidget(PdfCosDictionary widgetDictionary)
        {
            PdfFieldWidget result = null;

            // A field type with no case here leaves the widget null.
            switch (this.fieldType)
            {
                case PdfFieldType.TextBox:
                    result = new PdfTextBoxWidget(widgetDictionary);
                    break;
                case PdfFieldType.PushButton:
                    result = new PdfPushButtonWidget(widgetDictionary);
                    break;
                case PdfFieldType.CheckBox:
                    result = new PdfCheckBoxWidget(widgetDictionary);
                    break;
                case PdfFieldType.RadioButton:
                    result = new PdfRadioButtonWidget(widgetDictionary);
                    break;
                case PdfFieldType.ComboBox:
                    result = new PdfComboBoxWidget(widgetDictionary);
                    break;
                case PdfFieldType.ListBox:
                    result = new PdfListBoxWidget(widgetDictionary);
                    break;
                case PdfFieldType.Signature:
                    result = new PdfSignatureWidget(widgetDictionary);
                    break;
                case PdfFieldType.Unknown:
                    result = new PdfFieldWidget(widgetDictionary);
                    break;
            }

            return result;
        }

        private void LoadAdditionalActions()
        {
            PdfCosDictionary additionalActions = this.FieldDictionary[PdfNames.AA] as PdfCosDictionary;

            // K - The JavaScript action to be performed when the user types a keystroke into a text field or combo box or modifies the selection in a scrollable list box.
            // F - The JavaScript action to be performed before the field is formatted to display its current value.
            // V - The JavaScript action to be performed when the field's value is changed.
            // C - The JavaScript action to be performed when the field needs to be recalculated.

            if (additionalActions != null)
            {
                PdfCosDictionary C = additionalActions[PdfNames.C] as PdfCosDictionary;
                if (C != null)
                {
                    this.calculateAction = new PdfJavaScriptAction(C);
                }

                PdfCosDictionary F = additionalActions[PdfNames.F] as PdfCosDictionary;
                if (F != null)
                {
                    this.formatAction = new PdfJavaScriptAction(F);
                }

                PdfCosDictionary V = additionalActions[PdfNames.V] as PdfCosDictionary;
                if (V != null)
                {
                    this.validateAction = new PdfJavaScriptAction(V);
                }

                PdfCosDictionary K = additionalActions[PdfNames.K] as PdfCosDictionary;
                if (K != null)
                {
                    this.keyPressAction = new PdfJavaScriptAction(K);
                }
            }
        }

        private void SetAdditionalAction(string key, PdfAction action)
        {
            PdfCosDictionary additionalActions;

            if (action != null)
            {

                additionalActions = this.FieldDictionary[PdfNames.AA] as PdfCosDictionary;

                if (additionalActions == null)
                {
                    additionalActions = new PdfCosDictionary();
                    this.FieldDictionary[PdfNames.AA] = additionalActions;
                }

                additionalActions[key] = action.CosAction;
            }
            else
            {
                PdfCosDictionary aaDictionary = this.FieldDictionary[PdfNames.AA] as PdfCosDictionary;
                if (aaDictionary != null)
                {
                    aaDictionary[key] = null;
                    // An /AA left empty after a removal is dropped completely, so no empty
                    // dictionary is written out.
                    if (aaDictionary.Count == 0)
                    {
                        this.FieldDictionary[PdfNames.AA] = null;
                    }   
                }
            }
        }

        /// <summary>
        /// Imported flags: a value of long.MaxValue means "not present". When the first value is
        /// present it replaces all three flags and the other two values are ignored. Otherwise the
        /// second value sets the flags and the third, if present, is applied afterwards with its
        /// bits inverted, so it wins for all three.
        /// </summary>
        internal virtual void ImportFdfData(FdfField token)
        {
            if (token.FieldFlags != long.MaxValue)
            {
                this.ReadOnly = (token.FieldFlags & 1) == 1;
                this.Required = (token.FieldFlags & 2) == 2;
                // A set bit 4 in the imported value means Export is false here, which sets the
                // stored no-export bit.
                this.Export = !((token.FieldFlags & 4) == 4);
            }
            else
            {
                if (token.SetFieldFlags != long.MaxValue)
                {
                    this.ReadOnly = (token.SetFieldFlags & 1) == 1;
                    this.Required = (token.SetFieldFlags & 2) == 2;
                    this.Export = !((token.SetFieldFlags & 4) == 4);
                }

                if (token.ClearFieldFlags != long.MaxValue)
                {
                    this.ReadOnly = !((token.ClearFieldFlags & 1) == 1);
                    this.Required = !((token.ClearFieldFlags & 2) == 2);
                    this.Export = (token.ClearFieldFlags & 4) == 4;
                }
            }
        }

        /// <summary>
        /// Loads and sets field value from XFDF.
        /// </summary>
        /// <param name="element">XML element containing field name and value.</param>
        internal virtual void ImportXfdfData(XFdfField element)
        {
            this.Value = element.Value;
        }

        internal virtual void ImportValue(string fieldValue)
        {
            this.Value = fieldValue;
        }

        #endregion
    }
}
