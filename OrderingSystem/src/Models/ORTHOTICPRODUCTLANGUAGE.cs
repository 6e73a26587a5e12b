using System;

namespace OrderingSystem.Models
{
    #region Language Data Classes
    /// <summary>
    /// No Metadata documentation available.
    /// </summary>
    public partial class ORTHOTICPRODUCTLANGUAGE : global::System.ComponentModel.INotifyPropertyChanged, global::System.ComponentModel.INotifyPropertyChanging
    {
        /// <summary>
        /// Backing field for the record key; it starts as null until set, so a new record has no
        /// id.
        /// </summary>
        string _ORTHOTICPRODUCTLANGUAGEID;

        /// <summary>
        /// Setting the same id again does nothing, so handlers see only real changes; the
        /// comparison is ordinal, so "Ab" and "ab" count as different ids.
        /// </summary>
        public string ORTHOTICPRODUCTLANGUAGEID
        {
            get
            {
                return _ORTHOTICPRODUCTLANGUAGEID;
            }
            set
            {
                // string.Equals treats two nulls as equal, so assigning null to an unset id raises
                // no events.
                if (string.Equals(_ORTHOTICPRODUCTLANGUAGEID, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                // Order is fixed in every setter: the partial hook before, PropertyChanging, the
                // store, PropertyChanged, then the partial hook after. Listeners on
                // PropertyChanging still read the old value through the getter.
                this.OnORTHOTICPRODUCTLANGUAGEIDChanging(value);
                this.OnPropertyChanging("ORTHOTICPRODUCTLANGUAGEID");
                _ORTHOTICPRODUCTLANGUAGEID = value;
                this.OnPropertyChanged("ORTHOTICPRODUCTLANGUAGEID");
                this.OnORTHOTICPRODUCTLANGUAGEIDChanged();
            }
        }

        /// <summary>
        /// Product id this language row belongs to; null until set.
        /// </summary>
        string _PRODUCTID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string PRODUCTID
        {
            get
            {
                return _PRODUCTID;
            }
            set
            {
                // Ordinal comparison: a change in letter case alone is a change and raises both
                // events.
                if (string.Equals(_PRODUCTID, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPRODUCTIDChanging(value);
                this.OnPropertyChanging("PRODUCTID");
                _PRODUCTID = value;
                this.OnPropertyChanged("PRODUCTID");
                this.OnPRODUCTIDChanged();
            }
        }

        /// <summary>
        /// Nullable, so null is a valid state distinct from zero; assigning null over 0 raises
        /// events.
        /// </summary>
        int? _THICKNESSTYPE;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public int? THICKNESSTYPE
        {
            get
            {
                return _THICKNESSTYPE;
            }
            set
            {
                // Lifted int equality: null equals null, and null never equals a number, so null
                // to 0 is a change.
                if (_THICKNESSTYPE == value)
                {
                    return;
                }
                this.OnTHICKNESSTYPEChanging(value);
                this.OnPropertyChanging("THICKNESSTYPE");
                _THICKNESSTYPE = value;
                this.OnPropertyChanged("THICKNESSTYPE");
                this.OnTHICKNESSTYPEChanged();
            }
        }

        /// <summary>
        /// Language code for this row; compared ordinally, so "EN" and "en" are different values.
        /// </summary>
        string _LANG;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string LANG
        {
            get
            {
                return _LANG;
            }
            set
            {
                if (string.Equals(_LANG, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnLANGChanging(value);
                this.OnPropertyChanging("LANG");
                _LANG = value;
                this.OnPropertyChanged("LANG");
                this.OnLANGChanged();
            }
        }

        /// <summary>
        /// A non-nullable DateTime, so an unset record holds DateTime.MinValue rather than null.
        /// </summary>
        System.DateTime _CREATEDDATE;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public System.DateTime CREATEDDATE
        {
            get
            {
                return _CREATEDDATE;
            }
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so the same ticks with a
                // different Kind raise no events and the Kind is not stored.
                if (_CREATEDDATE == value)
                {
                    return;
                }
                this.OnCREATEDDATEChanging(value);
                this.OnPropertyChanging("CREATEDDATE");
                _CREATEDDATE = value;
                this.OnPropertyChanged("CREATEDDATE");
                this.OnCREATEDDATEChanged();
            }
        }

        /// <summary>
        /// Stored as a short, not a bool; the setter accepts any short value, not just 0 and 1.
        /// </summary>
        short _ISACTIVE;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public short ISACTIVE
        {
            get
            {
                return _ISACTIVE;
            }
            set
            {
                // Assigning the current value raises nothing, so an unset record set to 0 stays
                // silent.
                if (_ISACTIVE == value)
                {
                    return;
                }
                this.OnISACTIVEChanging(value);
                this.OnPropertyChanging("ISACTIVE");
                _ISACTIVE = value;
                this.OnPropertyChanged("ISACTIVE");
                this.OnISACTIVEChanged();
            }
        }

        /// <summary>
        /// Like the other text fields here, equal values, including null to null, are ignored.
        /// </summary>
        string _WEBPRODUCTNAME;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string WEBPRODUCTNAME
        {
            get
            {
                return _WEBPRODUCTNAME;
            }
            set
            {
                if (string.Equals(_WEBPRODUCTNAME, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnWEBPRODUCTNAMEChanging(value);
                this.OnPropertyChanging("WEBPRODUCTNAME");
                _WEBPRODUCTNAME = value;
                this.OnPropertyChanged("WEBPRODUCTNAME");
                this.OnWEBPRODUCTNAMEChanged();
            }
        }

        string _ORTHOTICTYPEDESC;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string ORTHOTICTYPEDESC
        {
            get
            {
                return _ORTHOTICTYPEDESC;
            }
            set
            {
                if (string.Equals(_ORTHOTICTYPEDESC, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnORTHOTICTYPEDESCChanging(value);
                this.OnPropertyChanging("ORTHOTICTYPEDESC");
                _ORTHOTICTYPEDESC = value;
                this.OnPropertyChanged("ORTHOTICTYPEDESC");
                this.OnORTHOTICTYPEDESCChanged();
            }
        }

        string _SHOESELECTION;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string SHOESELECTION
        {
            get
            {
                return _SHOESELECTION;
            }
            set
            {
                if (string.Equals(_SHOESELECTION, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnSHOESELECTIONChanging(value);
                this.OnPropertyChanging("SHOESELECTION");
                _SHOESELECTION = value;
                this.OnPropertyChanged("SHOESELECTION");
                this.OnSHOESELECTIONChanged();
            }
        }

        string _SPECIALFEATURES;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string SPECIALFEATURES
        {
            get
            {
                return _SPECIALFEATURES;
            }
            set
            {
                if (string.Equals(_SPECIALFEATURES, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnSPECIALFEATURESChanging(value);
                this.OnPropertyChanging("SPECIALFEATURES");
                _SPECIALFEATURES = value;
                this.OnPropertyChanged("SPECIALFEATURES");
                this.OnSPECIALFEATURESChanged();
            }
        }

        string _PATIENTSELECTION;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string PATIENTSELECTION
        {
            get
            {
                return _PATIENTSELECTION;
            }
            set
            {
                if (string.Equals(_PATIENTSELECTION, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPATIENTSELECTIONChanging(value);
                this.OnPropertyChanging("PATIENTSELECTION");
                _PATIENTSELECTION = value;
                this.OnPropertyChanged("PATIENTSELECTION");
                this.OnPATIENTSELECTIONChanged();
            }
        }

             /// <summary>
             /// Same name as the field on ORTHOTICTOPCOVER, but the two are separate and nothing
             /// here keeps them in step.
             /// </summary>
             string _TOPCOVERNAME;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string TOPCOVERNAME
        {
            get
            {
                return _TOPCOVERNAME;
            }
            set
            {
                if (string.Equals(_TOPCOVERNAME, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnTOPCOVERNAMEChanging(value);
                this.OnPropertyChanging("TOPCOVERNAME");
                _TOPCOVERNAME = value;
                this.OnPropertyChanged("TOPCOVERNAME");
                this.OnTOPCOVERNAMEChanged();
            }
        }

        string _TOPCOVERLENGTHNAMEDESC;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string TOPCOVERLENGTHNAMEDESC
        {
            get
            {
                return _TOPCOVERLENGTHNAMEDESC;
            }
            set
            {
                if (string.Equals(_TOPCOVERLENGTHNAMEDESC, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnTOPCOVERLENGTHNAMEDESCChanging(value);
                this.OnPropertyChanging("TOPCOVERLENGTHNAMEDESC");
                _TOPCOVERLENGTHNAMEDESC = value;
                this.OnPropertyChanged("TOPCOVERLENGTHNAMEDESC");
                this.OnTOPCOVERLENGTHNAMEDESCChanged();
            }
        }

        string _THICKNESSNAME;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string THICKNESSNAME
        {
            get
            {
                return _THICKNESSNAME;
            }
            set
            {
                if (string.Equals(_THICKNESSNAME, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnTHICKNESSNAMEChanging(value);
                this.OnPropertyChanging("THICKNESSNAME");
                _THICKNESSNAME = value;
                this.OnPropertyChanged("THICKNESSNAME");
                this.OnTHICKNESSNAMEChanged();
            }
        }

        string _THICKNESSTYPEDESC;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string THICKNESSTYPEDESC
        {
            get
            {
                return _THICKNESSTYPEDESC;
            }
            set
            {
                if (string.Equals(_THICKNESSTYPEDESC, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnTHICKNESSTYPEDESCChanging(value);
                this.OnPropertyChanging("THICKNESSTYPEDESC");
                _THICKNESSTYPEDESC = value;
                this.OnPropertyChanged("THICKNESSTYPEDESC");
                this.OnTHICKNESSTYPEDESCChanged();
            }
        }

                /// <summary>
                /// Ordinal comparison, so changes in case or trailing spaces count as changes.
                /// </summary>
                string _TOPCOVERCOMBNAME;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string TOPCOVERCOMBNAME
        {
            get
            {
                return _TOPCOVERCOMBNAME;
            }
            set
            {
                if (string.Equals(_TOPCOVERCOMBNAME, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnTOPCOVERCOMBNAMEChanging(value);
                this.OnPropertyChanging("TOPCOVERCOMBNAME");
                _TOPCOVERCOMBNAME = value;
                this.OnPropertyChanged("TOPCOVERCOMBNAME");
                this.OnTOPCOVERCOMBNAMEChanged();
            }
        }

        string _PRODUCTDESC;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string PRODUCTDESC
        {
            get
            {
                return _PRODUCTDESC;
            }
            set
            {
                if (string.Equals(_PRODUCTDESC, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPRODUCTDESCChanging(value);
                this.OnPropertyChanging("PRODUCTDESC");
                _PRODUCTDESC = value;
                this.OnPropertyChanged("PRODUCTDESC");
                this.OnPRODUCTDESCChanged();
            }
        }

        /// <summary>
        /// Unlike most fields, no metadata summary precedes this property; it behaves like the
        /// others.
        /// </summary>
        string _TOPCOVERDESCRIPTION;

        public string TOPCOVERDESCRIPTION
        {
            get
            {
                return _TOPCOVERDESCRIPTION;
            }
            set
            {
                if (string.Equals(_TOPCOVERDESCRIPTION, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnTOPCOVERDESCRIPTIONChanging(value);
                this.OnPropertyChanging("TOPCOVERDESCRIPTION");
                _TOPCOVERDESCRIPTION = value;
                this.OnPropertyChanged("TOPCOVERDESCRIPTION");
                this.OnTOPCOVERDESCRIPTIONChanged();
            }
        }

        #region Extensibility Method Definitions

        /// <summary>
        /// There are no comments for OnORTHOTICPRODUCTLANGUAGEIDChanging(string) in the schema.
        /// </summary>
        partial void OnORTHOTICPRODUCTLANGUAGEIDChanging(string value);
        /// <summary>
        /// There are no comments for OnORTHOTICPRODUCTLANGUAGEIDChanged() in the schema.
        /// </summary>
        partial void OnORTHOTICPRODUCTLANGUAGEIDChanged();
        /// <summary>
        /// There are no comments for OnPRODUCTIDChanging(string) in the schema.
        /// </summary>
        partial void OnPRODUCTIDChanging(string value);
        /// <summary>
        /// There are no comments for OnPRODUCTIDChanged() in the schema.
        /// </summary>
        partial void OnPRODUCTIDChanged();
        /// <summary>
        /// There are no comments for OnTHICKNESSTYPEChanging(global::System.Nullable<int>) in the schema.
        /// </summary>
        partial void OnTHICKNESSTYPEChanging(global::System.Nullable<int> value);
        /// <summary>
        /// There are no comments for OnTHICKNESSTYPEChanged() in the schema.
        /// </summary>
        partial void OnTHICKNESSTYPEChanged();
        /// <summary>
        /// There are no comments for OnLANGChanging(string) in the schema.
        /// </summary>
        partial void OnLANGChanging(string value);
        /// <summary>
        /// There are no comments for OnLANGChanged() in the schema.
        /// </summary>
        partial void OnLANGChanged();
        /// <summary>
        /// There are no comments for OnCREATEDDATEChanging(global::System.DateTime) in the schema.
        /// </summary>
        partial void OnCREATEDDATEChanging(global::System.DateTime value);
        /// <summary>
        /// There are no comments for OnCREATEDDATEChanged() in the schema.
        /// </summary>
        partial void OnCREATEDDATEChanged();
        /// <summary>
        /// There are no comments for OnISACTIVEChanging(short) in the schema.
        /// </summary>
        partial void OnISACTIVEChanging(short value);
        /// <summary>
        /// There are no comments for OnISACTIVEChanged() in the schema.
        /// </summary>
        partial void OnISACTIVEChanged();
        /// <summary>
        /// There are no comments for OnWEBPRODUCTNAMEChanging(string) in the schema.
        /// </summary>
        partial void OnWEBPRODUCTNAMEChanging(string value);
        /// <summary>
        /// There are no comments for OnWEBPRODUCTNAMEChanged() in the schema.
        /// </summary>
        partial void OnWEBPRODUCTNAMEChanged();
        /// <summary>
        /// There are no comments for OnORTHOTICTYPEDESCChanging(string) in the schema.
        /// </summary>
        partial void OnORTHOTICTYPEDESCChanging(string value);
        /// <summary>
        /// There are no comments for OnORTHOTICTYPEDESCChanged() in the schema.
        /// </summary>
        partial void OnORTHOTICTYPEDESCChanged();
        /// <summary>
        /// There are no comments for OnSHOESELECTIONChanging(string) in the schema.
        /// </summary>
        partial void OnSHOESELECTIONChanging(string value);
        /// <summary>
        /// There are no comments for OnSHOESELECTIONChanged() in the schema.
        /// </summary>
        partial void OnSHOESELECTIONChanged();
        /// <summary>
        /// There are no comments for OnSPECIALFEATURESChanging(string) in the schema.
        /// </summary>
        partial void OnSPECIALFEATURESChanging(string value);
        /// <summary>
        /// There are no comments for OnSPECIALFEATURESChanged() in the schema.
        /// </summary>
        partial void OnSPECIALFEATURESChanged();
        /// <summary>
        /// There are no comments for OnPATIENTSELECTIONChanging(string) in the schema.
        /// </summary>
        partial void OnPATIENTSELECTIONChanging(string value);
        /// <summary>
        /// There are no comments for OnPATIENTSELECTIONChanged() in the schema.
        /// </summary>
        partial void OnPATIENTSELECTIONChanged();
        /// <summary>
        /// There are no comments for OnTOPCOVERNAMEChanging(string) in the schema.
        /// </summary>
        partial void OnTOPCOVERNAMEChanging(string value);
        /// <summary>
        /// There are no comments for OnTOPCOVERNAMEChanged() in the schema.
        /// </summary>
        partial void OnTOPCOVERNAMEChanged();
        /// <summary>
        /// There are no comments for OnTOPCOVERLENGTHNAMEDESCChanging(string) in the schema.
        /// </summary>
        partial void OnTOPCOVERLENGTHNAMEDESCChanging(string value);
        /// <summary>
        /// There are no comments for OnTOPCOVERLENGTHNAMEDESCChanged() in the schema.
        /// </summary>
        partial void OnTOPCOVERLENGTHNAMEDESCChanged();
        /// <summary>
        /// There are no comments for OnTHICKNESSNAMEChanging(string) in the schema.
        /// </summary>
        partial void OnTHICKNESSNAMEChanging(string value);
        /// <summary>
        /// There are no comments for OnTHICKNESSNAMEChanged() in the schema.
        /// </summary>
        partial void OnTHICKNESSNAMEChanged();
        /// <summary>
        /// There are no comments for OnTHICKNESSTYPEDESCChanging(string) in the schema.
        /// </summary>
        partial void OnTHICKNESSTYPEDESCChanging(string value);
        /// <summary>
        /// There are no comments for OnTHICKNESSTYPEDESCChanged() in the schema.
        /// </summary>
        partial void OnTHICKNESSTYPEDESCChanged();
        /// <summary>
        /// There are no comments for OnTOPCOVERCOMBNAMEChanging(string) in the schema.
        /// </summary>
        partial void OnTOPCOVERCOMBNAMEChanging(string value);
        /// <summary>
        /// There are no comments for OnTOPCOVERCOMBNAMEChanged() in the schema.
        /// </summary>
        partial void OnTOPCOVERCOMBNAMEChanged();
        /// <summary>
        /// There are no comments for OnPRODUCTDESCChanging(string) in the schema.
        /// </summary>
        partial void OnPRODUCTDESCChanging(string value);
        /// <summary>
        /// There are no comments for OnPRODUCTDESCChanged() in the schema.
        /// </summary>
        partial void OnPRODUCTDESCChanged();
         /// <summary>
         /// Hook called with the new value before TOPCOVERDESCRIPTION changes; with no body
         /// supplied, the call is removed at compile time.
         /// </summary>
         partial void OnTOPCOVERDESCRIPTIONChanging(string value);
        /// <summary>
        /// There are no comments for OnTOPCOVERDESCRIPTIONChanged() in the schema.
        /// </summary>
        partial void OnTOPCOVERDESCRIPTIONChanged();
        #endregion


        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: global::System.NonSerialized]
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called before a property value changes.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Performs actions when a property value changes.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Checks for subscribers first, so raising with no listeners is a no-op and not a null
            // dereference.
            if (PropertyChanged != null)
                PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Performs actions before a property value changes.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public virtual void OnPropertyChanging(string propertyName)
        {
            // PropertyChanging is raised before the field is written, so handlers can still read
            // the previous value.
            if (PropertyChanging != null)
                PropertyChanging(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
        }

    }
    #endregion 
}
