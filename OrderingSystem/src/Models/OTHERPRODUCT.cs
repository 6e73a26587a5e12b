/*
 * Holds one product record as plain fields, each exposed through a property whose setter tells
 * listeners about changes. Every setter runs the same sequence. It calls a per-property partial
 * hook with the incoming value, fires PropertyChanging, writes the field, fires PropertyChanged,
 * and then calls a second partial hook. String and nullable-int setters skip the whole sequence
 * when the value is unchanged, while the four byte-array setters run it on every assignment. The
 * two events and their public virtual raise methods at the end serve every property, so one
 * handler on either event observes all of them.
 */
namespace OrderingSystem.Models
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    public partial class OTHERPRODUCT : INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// Backing fields start as null and the getters return them as stored, so a new instance
        /// reports null for every property until a setter runs.
        /// </summary>
        private string _wEBPRODUCTID;
        private string _wEBPRODUCT;
        private string _oTHERPRODUCTDESCRIPTION;
        /// <summary>
        /// The only numeric field; every other field here holds a string or a byte array.
        /// </summary>
        private Nullable<int> _cATEGORY;
        private string _cATEGORYDESC;
        private string _sIZEDESC;
        private string _cOLORNAMEDESC;
        private string _wIDTHNAMEDESC;
        private string _tHUMBNAILIMAGE1PATH;
        private string _tHUMBNAILIMAGE2PATH;
        private string _dETAILIMAGEPATH;
        private string _lARGEIMAGEPATH;
        private string _fILEDOWNLOAD;
        /// <summary>
        /// Image contents are kept as raw byte arrays. The setters store the caller's array
        /// reference, so later edits to that array show through the getter without raising any
        /// event.
        /// </summary>
        private byte[] _tHUMBNAILIMAGE1;
        private byte[] _tHUMBNAILIMAGE2;
        private byte[] _dETAILIMAGE;
        private byte[] _lARGEIMAGE;
        private string _pRODUCTID;
        private string _pRODUCTNUMBER;
        private string _pRODUCTDESC;
        private string _tCSVISIBLE;

        public string WEBPRODUCTID
        {
            get
            {
                return _wEBPRODUCTID;
            }
            set
            {
                // Ordinal comparison treats null and null as equal, so setting null on an
                // already-null field raises nothing. It is also case-sensitive, so changing abc to
                // ABC counts as a change and runs the full sequence.
                if (!string.Equals(_wEBPRODUCTID, value, StringComparison.Ordinal))
                {
                    // The Changing hook runs before the write, so an implementation sees the old
                    // value in the field and the new one in its argument. If no other part of the
                    // class gives it a body, the call does nothing.
                    OnWEBPRODUCTIDChanging(value);
                    // Firing before the write lets listeners still read the old value through the
                    // getter; PropertyChanged comes after the write so they then read the new one.
                    OnPropertyChanging("WEBPRODUCTID");
                    _wEBPRODUCTID = value;
                    OnPropertyChanged("WEBPRODUCTID");
                    // The Changed hook runs last, after listeners have been told, so any property
                    // it assigns through a setter raises its own notifications after this one.
                    OnWEBPRODUCTIDChanged();
                }
            }
        }

        public string WEBPRODUCT
        {
            get
            {
                return _wEBPRODUCT;
            }
            set
            {
                if (!string.Equals(_wEBPRODUCT, value, StringComparison.Ordinal))
                {
                    OnWEBPRODUCTChanging(value);
                    OnPropertyChanging("WEBPRODUCT");
                    _wEBPRODUCT = value;
                    OnPropertyChanged("WEBPRODUCT");
                    OnWEBPRODUCTChanged();
                }
            }
        }

        public string OTHERPRODUCTDESCRIPTION
        {
            get
            {
                return _oTHERPRODUCTDESCRIPTION;
            }
            set
            {
                if (!string.Equals(_oTHERPRODUCTDESCRIPTION, value, StringComparison.Ordinal))
                {
                    OnOTHERPRODUCTDESCRIPTIONChanging(value);
                    OnPropertyChanging("OTHERPRODUCTDESCRIPTION");
                    _oTHERPRODUCTDESCRIPTION = value;
                    OnPropertyChanged("OTHERPRODUCTDESCRIPTION");
                    OnOTHERPRODUCTDESCRIPTIONChanged();
                }
            }
        }

        public Nullable<int> CATEGORY
        {
            get
            {
                return _cATEGORY;
            }
            set
            {
                // Lifted comparison on Nullable<int>: null to null and 3 to 3 count as equal and
                // skip the update, while null to 3 or 3 to null count as a change.
                if (_cATEGORY != value)
                {
                    OnCATEGORYChanging(value);
                    OnPropertyChanging("CATEGORY");
                    _cATEGORY = value;
                    OnPropertyChanged("CATEGORY");
                    OnCATEGORYChanged();
                }
            }
        }

        public string CATEGORYDESC
        {
            get
            {
                return _cATEGORYDESC;
            }
            set
            {
                if (!string.Equals(_cATEGORYDESC, value, StringComparison.Ordinal))
                {
                    OnCATEGORYDESCChanging(value);
                    OnPropertyChanging("CATEGORYDESC");
                    _cATEGORYDESC = value;
                    OnPropertyChanged("CATEGORYDESC");
                    OnCATEGORYDESCChanged();
                }
            }
        }

        public string SIZEDESC
        {
            get
            {
                return _sIZEDESC;
            }
            set
            {
                if (!string.Equals(_sIZEDESC, value, StringComparison.Ordinal))
                {
                    OnSIZEDESCChanging(value);
                    OnPropertyChanging("SIZEDESC");
                    _sIZEDESC = value;
                    OnPropertyChanged("SIZEDESC");
                    OnSIZEDESCChanged();
                }
            }
        }

        public string COLORNAMEDESC
        {
            get
            {
                return _cOLORNAMEDESC;
            }
            set
            {
                if (!string.Equals(_cOLORNAMEDESC, value, StringComparison.Ordinal))
                {
                    OnCOLORNAMEDESCChanging(value);
                    OnPropertyChanging("COLORNAMEDESC");
                    _cOLORNAMEDESC = value;
                    OnPropertyChanged("COLORNAMEDESC");
                    OnCOLORNAMEDESCChanged();
                }
            }
        }

        public string WIDTHNAMEDESC
        {
            get
            {
                return _wIDTHNAMEDESC;
            }
            set
            {
                if (!string.Equals(_wIDTHNAMEDESC, value, StringComparison.Ordinal))
                {
                    OnWIDTHNAMEDESCChanging(value);
                    OnPropertyChanging("WIDTHNAMEDESC");
                    _wIDTHNAMEDESC = value;
                    OnPropertyChanged("WIDTHNAMEDESC");
                    OnWIDTHNAMEDESCChanged();
                }
            }
        }

        public string THUMBNAILIMAGE1PATH
        {
            get
            {
                return _tHUMBNAILIMAGE1PATH;
            }
            set
            {
                if (!string.Equals(_tHUMBNAILIMAGE1PATH, value, StringComparison.Ordinal))
                {
                    OnTHUMBNAILIMAGE1PATHChanging(value);
                    OnPropertyChanging("THUMBNAILIMAGE1PATH");
                    _tHUMBNAILIMAGE1PATH = value;
                    OnPropertyChanged("THUMBNAILIMAGE1PATH");
                    OnTHUMBNAILIMAGE1PATHChanged();
                }
            }
        }

        public string THUMBNAILIMAGE2PATH
        {
            get
            {
                return _tHUMBNAILIMAGE2PATH;
            }
            set
            {
                if (!string.Equals(_tHUMBNAILIMAGE2PATH, value, StringComparison.Ordinal))
                {
                    OnTHUMBNAILIMAGE2PATHChanging(value);
                    OnPropertyChanging("THUMBNAILIMAGE2PATH");
                    _tHUMBNAILIMAGE2PATH = value;
                    OnPropertyChanged("THUMBNAILIMAGE2PATH");
                    OnTHUMBNAILIMAGE2PATHChanged();
                }
            }
        }

        public string DETAILIMAGEPATH
        {
            get
            {
                return _dETAILIMAGEPATH;
            }
            set
            {
                if (!string.Equals(_dETAILIMAGEPATH, value, StringComparison.Ordinal))
                {
                    OnDETAILIMAGEPATHChanging(value);
                    OnPropertyChanging("DETAILIMAGEPATH");
                    _dETAILIMAGEPATH = value;
                    OnPropertyChanged("DETAILIMAGEPATH");
                    OnDETAILIMAGEPATHChanged();
                }
            }
        }

        public string LARGEIMAGEPATH
        {
            get
            {
                return _lARGEIMAGEPATH;
            }
            set
            {
                if (!string.Equals(_lARGEIMAGEPATH, value, StringComparison.Ordinal))
                {
                    OnLARGEIMAGEPATHChanging(value);
                    OnPropertyChanging("LARGEIMAGEPATH");
                    _lARGEIMAGEPATH = value;
                    OnPropertyChanged("LARGEIMAGEPATH");
                    OnLARGEIMAGEPATHChanged();
                }
            }
        }

        public string FILEDOWNLOAD
        {
            get
            {
                return _fILEDOWNLOAD;
            }
            set
            {
                if (!string.Equals(_fILEDOWNLOAD, value, StringComparison.Ordinal))
                {
                    OnFILEDOWNLOADChanging(value);
                    OnPropertyChanging("FILEDOWNLOAD");
                    _fILEDOWNLOAD = value;
                    OnPropertyChanged("FILEDOWNLOAD");
                    OnFILEDOWNLOADChanged();
                }
            }
        }

        public byte[] THUMBNAILIMAGE1
        {
            get
            {
                return _tHUMBNAILIMAGE1;
            }
            set
            {
                // No equality test guards the byte-array setters. Assigning the same array, or one
                // with identical contents, still runs both hooks and both events every time.
                OnTHUMBNAILIMAGE1Changing(value);
                OnPropertyChanging("THUMBNAILIMAGE1");
                _tHUMBNAILIMAGE1 = value;
                OnPropertyChanged("THUMBNAILIMAGE1");
                OnTHUMBNAILIMAGE1Changed();
            }
        }

        public byte[] THUMBNAILIMAGE2
        {
            get
            {
                return _tHUMBNAILIMAGE2;
            }
            set
            {
                OnTHUMBNAILIMAGE2Changing(value);
                OnPropertyChanging("THUMBNAILIMAGE2");
                _tHUMBNAILIMAGE2 = value;
                OnPropertyChanged("THUMBNAILIMAGE2");
                OnTHUMBNAILIMAGE2Changed();
            }
        }

        public byte[] DETAILIMAGE
        {
            get
            {
                return _dETAILIMAGE;
            }
            set
            {
                OnDETAILIMAGEChanging(value);
                OnPropertyChanging("DETAILIMAGE");
                _dETAILIMAGE = value;
                OnPropertyChanged("DETAILIMAGE");
                OnDETAILIMAGEChanged();
            }
        }

        public byte[] LARGEIMAGE
        {
            get
            {
                return _lARGEIMAGE;
            }
            set
            {
                OnLARGEIMAGEChanging(value);
                OnPropertyChanging("LARGEIMAGE");
                _lARGEIMAGE = value;
                OnPropertyChanged("LARGEIMAGE");
                OnLARGEIMAGEChanged();
            }
        }

        public string PRODUCTID
        {
            get
            {
                return _pRODUCTID;
            }
            set
            {
                if (!string.Equals(_pRODUCTID, value, StringComparison.Ordinal))
                {
                    OnPRODUCTIDChanging(value);
                    OnPropertyChanging("PRODUCTID");
                    _pRODUCTID = value;
                    OnPropertyChanged("PRODUCTID");
                    OnPRODUCTIDChanged();
                }
            }
        }

        public string PRODUCTNUMBER
        {
            get
            {
                return _pRODUCTNUMBER;
            }
            set
            {
                if (!string.Equals(_pRODUCTNUMBER, value, StringComparison.Ordinal))
                {
                    OnPRODUCTNUMBERChanging(value);
                    OnPropertyChanging("PRODUCTNUMBER");
                    _pRODUCTNUMBER = value;
                    OnPropertyChanged("PRODUCTNUMBER");
                    OnPRODUCTNUMBERChanged();
                }
            }
        }

        public string PRODUCTDESC
        {
            get
            {
                return _pRODUCTDESC;
            }
            set
            {
                if (!string.Equals(_pRODUCTDESC, value, StringComparison.Ordinal))
                {
                    OnPRODUCTDESCChanging(value);
                    OnPropertyChanging("PRODUCTDESC");
                    _pRODUCTDESC = value;
                    OnPropertyChanged("PRODUCTDESC");
                    OnPRODUCTDESCChanged();
                }
            }
        }

        public string TCSVISIBLE
        {
            get
            {
                return _tCSVISIBLE;
            }
            set
            {
                // Any string is accepted here, including empty or null; the only check is ordinal
                // inequality with the stored value.
                if (!string.Equals(_tCSVISIBLE, value, StringComparison.Ordinal))
                {
                    OnTCSVISIBLEChanging(value);
                    OnPropertyChanging("TCSVISIBLE");
                    _tCSVISIBLE = value;
                    OnPropertyChanged("TCSVISIBLE");
                    OnTCSVISIBLEChanged();
                }
            }
        }

        #region Extensibility Method Definitions

        #region Extensibility Method Definitions

        partial void OnCreated();
        /// <summary>
        /// Each property has a Changing hook that takes the proposed value and a parameterless
        /// Changed hook. The value is passed by value and the hooks return void, so a Changing hook
        /// cannot alter what gets stored. An exception it throws stops the setter before any event
        /// or field write.
        /// </summary>
        partial void OnWEBPRODUCTIDChanging(string value);
        partial void OnWEBPRODUCTIDChanged();
        partial void OnWEBPRODUCTChanging(string value);
        partial void OnWEBPRODUCTChanged();
        partial void OnOTHERPRODUCTDESCRIPTIONChanging(string value);
        partial void OnOTHERPRODUCTDESCRIPTIONChanged();
        /// <summary>
        /// Takes Nullable&lt;int&gt;, so the hook receives null when CATEGORY is being cleared.
        /// </summary>
        partial void OnCATEGORYChanging(Nullable<int> value);
        partial void OnCATEGORYChanged();
        partial void OnCATEGORYDESCChanging(string value);
        partial void OnCATEGORYDESCChanged();
        partial void OnSIZEDESCChanging(string value);
        partial void OnSIZEDESCChanged();
        partial void OnCOLORNAMEDESCChanging(string value);
        partial void OnCOLORNAMEDESCChanged();
        partial void OnWIDTHNAMEDESCChanging(string value);
        partial void OnWIDTHNAMEDESCChanged();
        partial void OnTHUMBNAILIMAGE1PATHChanging(string value);
        partial void OnTHUMBNAILIMAGE1PATHChanged();
        partial void OnTHUMBNAILIMAGE2PATHChanging(string value);
        partial void OnTHUMBNAILIMAGE2PATHChanged();
        partial void OnDETAILIMAGEPATHChanging(string value);
        partial void OnDETAILIMAGEPATHChanged();
        partial void OnLARGEIMAGEPATHChanging(string value);
        partial void OnLARGEIMAGEPATHChanged();
        partial void OnFILEDOWNLOADChanging(string value);
        partial void OnFILEDOWNLOADChanged();
        partial void OnTHUMBNAILIMAGE1Changing(byte[] value);
        partial void OnTHUMBNAILIMAGE1Changed();
        partial void OnTHUMBNAILIMAGE2Changing(byte[] value);
        partial void OnTHUMBNAILIMAGE2Changed();
        partial void OnDETAILIMAGEChanging(byte[] value);
        partial void OnDETAILIMAGEChanged();
        partial void OnLARGEIMAGEChanging(byte[] value);
        partial void OnLARGEIMAGEChanged();
        partial void OnPRODUCTIDChanging(string value);
        partial void OnPRODUCTIDChanged();
        partial void OnPRODUCTNUMBERChanging(string value);
        partial void OnPRODUCTNUMBERChanged();
        partial void OnPRODUCTDESCChanging(string value);
        partial void OnPRODUCTDESCChanged();
        partial void OnTCSVISIBLEChanging(string value);
        partial void OnTCSVISIBLEChanged();

        #endregion

        #endregion

        #region INotifyPropertyChanged Members
        /// <summary>
        /// The attribute targets the event's backing delegate field, so subscribers are left out
        /// when the object goes through serialization that honors NonSerialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The method is public and virtual, so a derived class can override it to intercept every
        /// change notification raised by the setters above.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public virtual void OnPropertyChanged(String propertyName)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a null dereference.
            var eh = PropertyChanged;

            if (eh != null)
            {
                // A new args object is built per call with this instance as sender. An exception
                // from a handler propagates into the setter after the field is already written, so
                // that property's Changed hook is skipped.
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region INotifyPropertyChanging Members
        /// <summary>
        /// Fired before each field write. The args carry only the property name, so a handler can
        /// observe the coming change but cannot veto it except by throwing.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public virtual void OnPropertyChanging(string propertyName)
        {
            var eh = PropertyChanging;
            if (eh != null)
            {
                // An exception thrown by a handler here escapes before the field is written, so
                // the old value stays in place.
                eh(this, new PropertyChangingEventArgs(propertyName));
            }
        }
        #endregion
    }
}
