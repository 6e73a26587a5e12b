using System;

namespace OrderingSystem.Models
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable]
    public partial class ORTHOTICTOPCOVER : global::System.ComponentModel.INotifyPropertyChanged, global::System.ComponentModel.INotifyPropertyChanging
    {

            /// <summary>
            /// Top cover key; ordinal comparison, null until set.
            /// </summary>
            string _ORTHOTICTOPCOVERID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string ORTHOTICTOPCOVERID
        {
            get
            {
               return _ORTHOTICTOPCOVERID;
            }
            set
            {
                if (string.Equals(_ORTHOTICTOPCOVERID, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnORTHOTICTOPCOVERIDChanging(value);
                this.OnPropertyChanging("ORTHOTICTOPCOVERID");
                _ORTHOTICTOPCOVERID = value;
                this.OnPropertyChanged("ORTHOTICTOPCOVERID");
                this.OnORTHOTICTOPCOVERIDChanged();
            }
        }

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

            /// <summary>
            /// Same backing name as the language record's field; the two records hold separate
            /// copies.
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
        /// <summary>
        /// Paths and image bytes are separate fields; setting a path does not load or clear the
        /// matching image.
        /// </summary>
        string _THUMBNAILIMAGEPATH;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string THUMBNAILIMAGEPATH
        {
            get
            {
                return _THUMBNAILIMAGEPATH;
            }
            set
            {
                if (string.Equals(_THUMBNAILIMAGEPATH, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnTHUMBNAILIMAGEPATHChanging(value);
                this.OnPropertyChanging("THUMBNAILIMAGEPATH");
                _THUMBNAILIMAGEPATH = value;
                this.OnPropertyChanged("THUMBNAILIMAGEPATH");
                this.OnTHUMBNAILIMAGEPATHChanged();
            }
        }

        string _DETAILIMAGEPATH;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string DETAILIMAGEPATH
        {
            get
            {
                return _DETAILIMAGEPATH;
            }
            set
            {
                if (string.Equals(_DETAILIMAGEPATH, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnDETAILIMAGEPATHChanging(value);
                this.OnPropertyChanging("DETAILIMAGEPATH");
                _DETAILIMAGEPATH = value;
                this.OnPropertyChanged("DETAILIMAGEPATH");
                this.OnDETAILIMAGEPATHChanged();
            }
        }

        /// <summary>
        /// Like the other path setters, an ordinal compare means a case-only change raises events.
        /// </summary>
        string _LARGEIMAGEPATH;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string LARGEIMAGEPATH
        {
            get
            {
                return _LARGEIMAGEPATH;
            }
            set
            {
                if (string.Equals(_LARGEIMAGEPATH, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnLARGEIMAGEPATHChanging(value);
                this.OnPropertyChanging("LARGEIMAGEPATH");
                _LARGEIMAGEPATH = value;
                this.OnPropertyChanged("LARGEIMAGEPATH");
                this.OnLARGEIMAGEPATHChanged();
            }
        }

        string _SMALLTHUMBNAILIMAGEPATH;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string SMALLTHUMBNAILIMAGEPATH
        {
            get
            {
                return _SMALLTHUMBNAILIMAGEPATH;
            }
            set
            {
                if (string.Equals(_SMALLTHUMBNAILIMAGEPATH, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnSMALLTHUMBNAILIMAGEPATHChanging(value);
                this.OnPropertyChanging("SMALLTHUMBNAILIMAGEPATH");
                _SMALLTHUMBNAILIMAGEPATH = value;
                this.OnPropertyChanged("SMALLTHUMBNAILIMAGEPATH");
                this.OnSMALLTHUMBNAILIMAGEPATHChanged();
            }
        }

        /// <summary>
        /// No equality check, so any assignment raises both events, including the same array again.
        /// </summary>
        byte[] _THUMBNAILIMAGE;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public byte[] THUMBNAILIMAGE
        {
            get
            {
                return _THUMBNAILIMAGE;
            }
            set
            {
                // Events fire even when the value is unchanged, so listeners must handle repeats.
                this.OnTHUMBNAILIMAGEChanging(value);
                this.OnPropertyChanging("THUMBNAILIMAGE");
                _THUMBNAILIMAGE = value;
                this.OnPropertyChanged("THUMBNAILIMAGE");
                this.OnTHUMBNAILIMAGEChanged();
            }
        }

        /// <summary>
        /// The array is stored by reference; changing its contents in place raises no event.
        /// </summary>
        byte[] _DETAILIMAGE;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public byte[] DETAILIMAGE
        {
            get
            {
                return _DETAILIMAGE;
            }
            set
            {
                this.OnDETAILIMAGEChanging(value);
                this.OnPropertyChanging("DETAILIMAGE");
                _DETAILIMAGE = value;
                this.OnPropertyChanged("DETAILIMAGE");
                this.OnDETAILIMAGEChanged();
            }
        }

        byte[] _LARGEIMAGE;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public byte[] LARGEIMAGE
        {
            get
            {
                return _LARGEIMAGE;
            }
            set
            {
                this.OnLARGEIMAGEChanging(value);
                this.OnPropertyChanging("LARGEIMAGE");
                _LARGEIMAGE = value;
                this.OnPropertyChanged("LARGEIMAGE");
                this.OnLARGEIMAGEChanged();
            }
        }

        byte[] _SMALLTHUMBNAILIMAGE;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public byte[] SMALLTHUMBNAILIMAGE
        {
            get
            {
                return _SMALLTHUMBNAILIMAGE;
            }
            set
            {
                this.OnSMALLTHUMBNAILIMAGEChanging(value);
                this.OnPropertyChanging("SMALLTHUMBNAILIMAGE");
                _SMALLTHUMBNAILIMAGE = value;
                this.OnPropertyChanged("SMALLTHUMBNAILIMAGE");
                this.OnSMALLTHUMBNAILIMAGEChanged();
            }
        }

        /// <summary>
        /// Held as a string, not a bool; the setter does not restrict the value and compares
        /// ordinally.
        /// </summary>
        string _TCSVISIBLE;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string TCSVISIBLE
        {
            get
            {
                return _TCSVISIBLE;
            }
            set
            {
                if (string.Equals(_TCSVISIBLE, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnTCSVISIBLEChanging(value);
                this.OnPropertyChanging("TCSVISIBLE");
                _TCSVISIBLE = value;
                this.OnPropertyChanged("TCSVISIBLE");
                this.OnTCSVISIBLEChanged();
            }
        }
        /// <summary>
        /// Defaults to false; set on one record alone, nothing here clears IsDefault on other top
        /// covers.
        /// </summary>
        private bool _isDefault;
        public bool IsDefault
        {
            get
            {
                return this._isDefault;
            }
            set
            {
                // Same rule as the other setters, written as a guard around the body: only a real
                // change raises events.
                if (this._isDefault != value)
                {
                    this.OnIsDefaultChanging(value);
                    this.OnPropertyChanging("IsDefault");
                    this._isDefault = value;
                    this.OnPropertyChanged("IsDefault");
                    this.OnIsDefaultChanged();
                }
            }
        }
            #region Extensibility Method Definitions

        /// <summary>
        /// There are no comments for OnORTHOTICTOPCOVERIDChanging(string) in the schema.
        /// </summary>
        partial void OnORTHOTICTOPCOVERIDChanging(string value);
        /// <summary>
        /// There are no comments for OnORTHOTICTOPCOVERIDChanged() in the schema.
        /// </summary>
        partial void OnORTHOTICTOPCOVERIDChanged();
        /// <summary>
        /// There are no comments for OnTOPCOVERNAMEChanging(string) in the schema.
        /// </summary>
        partial void OnTOPCOVERNAMEChanging(string value);
        /// <summary>
        /// There are no comments for OnTOPCOVERNAMEChanged() in the schema.
        /// </summary>
        partial void OnTOPCOVERNAMEChanged();
        /// <summary>
        /// Hook with the new description before it is stored; compiled away if no body is given.
        /// </summary>
        partial void OnTOPCOVERDESCRIPTIONChanging(string value);
        /// <summary>
        /// There are no comments for OnTOPCOVERDESCRIPTIONChanged() in the schema.
        /// </summary>
        partial void OnTOPCOVERDESCRIPTIONChanged();
        /// <summary>
        /// There are no comments for OnTHUMBNAILIMAGEPATHChanging(string) in the schema.
        /// </summary>
        partial void OnTHUMBNAILIMAGEPATHChanging(string value);
        /// <summary>
        /// There are no comments for OnTHUMBNAILIMAGEPATHChanged() in the schema.
        /// </summary>
        partial void OnTHUMBNAILIMAGEPATHChanged();
        /// <summary>
        /// There are no comments for OnDETAILIMAGEPATHChanging(string) in the schema.
        /// </summary>
        partial void OnDETAILIMAGEPATHChanging(string value);
        /// <summary>
        /// There are no comments for OnDETAILIMAGEPATHChanged() in the schema.
        /// </summary>
        partial void OnDETAILIMAGEPATHChanged();
        /// <summary>
        /// There are no comments for OnLARGEIMAGEPATHChanging(string) in the schema.
        /// </summary>
        partial void OnLARGEIMAGEPATHChanging(string value);
        /// <summary>
        /// There are no comments for OnLARGEIMAGEPATHChanged() in the schema.
        /// </summary>
        partial void OnLARGEIMAGEPATHChanged();
        /// <summary>
        /// There are no comments for OnSMALLTHUMBNAILIMAGEPATHChanging(string) in the schema.
        /// </summary>
        partial void OnSMALLTHUMBNAILIMAGEPATHChanging(string value);
        /// <summary>
        /// There are no comments for OnSMALLTHUMBNAILIMAGEPATHChanged() in the schema.
        /// </summary>
        partial void OnSMALLTHUMBNAILIMAGEPATHChanged();
        /// <summary>
        /// There are no comments for OnTHUMBNAILIMAGEChanging(global::System.Byte[]) in the schema.
        /// </summary>
        partial void OnTHUMBNAILIMAGEChanging(byte[] value);
        /// <summary>
        /// There are no comments for OnTHUMBNAILIMAGEChanged() in the schema.
        /// </summary>
        partial void OnTHUMBNAILIMAGEChanged();
        /// <summary>
        /// There are no comments for OnDETAILIMAGEChanging(global::System.Byte[]) in the schema.
        /// </summary>
        partial void OnDETAILIMAGEChanging(byte[] value);
        /// <summary>
        /// There are no comments for OnDETAILIMAGEChanged() in the schema.
        /// </summary>
        partial void OnDETAILIMAGEChanged();
        /// <summary>
        /// There are no comments for OnLARGEIMAGEChanging(global::System.Byte[]) in the schema.
        /// </summary>
        partial void OnLARGEIMAGEChanging(byte[] value);
        /// <summary>
        /// There are no comments for OnLARGEIMAGEChanged() in the schema.
        /// </summary>
        partial void OnLARGEIMAGEChanged();
        /// <summary>
        /// There are no comments for OnSMALLTHUMBNAILIMAGEChanging(global::System.Byte[]) in the schema.
        /// </summary>
        partial void OnSMALLTHUMBNAILIMAGEChanging(byte[] value);
        /// <summary>
        /// There are no comments for OnSMALLTHUMBNAILIMAGEChanged() in the schema.
        /// </summary>
        partial void OnSMALLTHUMBNAILIMAGEChanged();
        /// <summary>
        /// There are no comments for OnTCSVISIBLEChanging(string) in the schema.
        /// </summary>
        partial void OnTCSVISIBLEChanging(string value);
        /// <summary>
        /// There are no comments for OnTCSVISIBLEChanged() in the schema.
        /// </summary>
        partial void OnTCSVISIBLEChanged();
        /// <summary>
        /// Before and after hooks for IsDefault, called only when the value actually changes.
        /// </summary>
        partial void OnIsDefaultChanging(bool value);
        partial void OnIsDefaultChanged();
        #endregion

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: global::System.NonSerialized]
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called before a property value changes.
        /// </summary>
        [field: global::System.NonSerialized]
        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Performs actions when a property value changes.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Subscribers are checked first, so no handler means no call; the event field is
            // excluded from serialization.
            if (PropertyChanged != null)
                PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Performs actions before a property value changes.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public virtual void OnPropertyChanging(string propertyName)
        {
            // Like PropertyChanged, the PropertyChanging event field is excluded from
            // serialization, so subscribers are not serialized with the record.
            if (PropertyChanging != null)
                PropertyChanging(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
        }

    }
}
