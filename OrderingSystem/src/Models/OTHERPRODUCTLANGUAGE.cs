/*
 * Holds one record of descriptive text fields together with OTHERPRODUCTLANGUAGEID, PRODUCTID,
 * LANG, a creation timestamp and a short ISACTIVE value, each exposed through a notifying
 * property. Every setter runs the same order: a Changing hook with the new value,
 * PropertyChanging, the field write, PropertyChanged, and then a Changed hook. Unlike the
 * byte-array properties elsewhere, every setter here compares first and does nothing when the
 * incoming value equals the stored one. The two events and their virtual raise methods at the end
 * serve all properties.
 */
namespace OrderingSystem.Models
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    public partial class OTHERPRODUCTLANGUAGE : INotifyPropertyChanged, INotifyPropertyChanging
    {
        private string _oTHERPRODUCTLANGUAGEID;
        private string _pRODUCTID;
        private string _lANG;
        /// <summary>
        /// CREATEDDATE and ISACTIVE are value types, so until they are set they hold
        /// DateTime.MinValue and 0 rather than null.
        /// </summary>
        private DateTime _cREATEDDATE;
        /// <summary>
        /// Held as a short rather than a bool. The setter accepts any value in the short range and
        /// compares numerically.
        /// </summary>
        private short _iSACTIVE;
        private string _oTHERPRODUCTDESCRIPTION;
        private string _cATEGORYDESC;
        private string _sIZEDESC;
        private string _cOLORNAMEDESC;
        private string _wIDTHNAMEDESC;
        private string _pRODUCTDESC;

        public string OTHERPRODUCTLANGUAGEID
        {
            get
            {
                return _oTHERPRODUCTLANGUAGEID;
            }
            set
            {
                // Ordinal, case-sensitive comparison: null to null is no change, while values
                // differing only in letter case count as a change and notify.
                if (!string.Equals(_oTHERPRODUCTLANGUAGEID, value, StringComparison.Ordinal))
                {
                    OnOTHERPRODUCTLANGUAGEIDChanging(value);
                    OnPropertyChanging("OTHERPRODUCTLANGUAGEID");
                    _oTHERPRODUCTLANGUAGEID = value;
                    OnPropertyChanged("OTHERPRODUCTLANGUAGEID");
                    OnOTHERPRODUCTLANGUAGEIDChanged();
                }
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

        public string LANG
        {
            get
            {
                return _lANG;
            }
            set
            {
                if (!string.Equals(_lANG, value, StringComparison.Ordinal))
                {
                    OnLANGChanging(value);
                    OnPropertyChanging("LANG");
                    _lANG = value;
                    OnPropertyChanged("LANG");
                    OnLANGChanged();
                }
            }
        }

        public DateTime CREATEDDATE
        {
            get
            {
                return _cREATEDDATE;
            }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. Assigning the same ticks
                // with a different Kind counts as no change, and the stored Kind stays as it was.
                if (_cREATEDDATE != value)
                {
                    OnCREATEDDATEChanging(value);
                    OnPropertyChanging("CREATEDDATE");
                    _cREATEDDATE = value;
                    OnPropertyChanged("CREATEDDATE");
                    OnCREATEDDATEChanged();
                }
            }
        }

        public short ISACTIVE
        {
            get
            {
                return _iSACTIVE;
            }
            set
            {
                // Numeric comparison: setting 1 when already 1 does nothing, while 0 to 1 runs the
                // full hook and event sequence.
                if (_iSACTIVE != value)
                {
                    OnISACTIVEChanging(value);
                    OnPropertyChanging("ISACTIVE");
                    _iSACTIVE = value;
                    OnPropertyChanged("ISACTIVE");
                    OnISACTIVEChanged();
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

        #region Extensibility Method Definitions

        #region Extensibility Method Definitions

        partial void OnCreated();
        partial void OnOTHERPRODUCTLANGUAGEIDChanging(string value);
        partial void OnOTHERPRODUCTLANGUAGEIDChanged();
        partial void OnPRODUCTIDChanging(string value);
        partial void OnPRODUCTIDChanged();
        partial void OnLANGChanging(string value);
        partial void OnLANGChanged();
        /// <summary>
        /// These two hooks take non-nullable types, so a Changing hook for CREATEDDATE or ISACTIVE
        /// never receives null.
        /// </summary>
        partial void OnCREATEDDATEChanging(DateTime value);
        partial void OnCREATEDDATEChanged();
        partial void OnISACTIVEChanging(short value);
        partial void OnISACTIVEChanged();
        partial void OnOTHERPRODUCTDESCRIPTIONChanging(string value);
        partial void OnOTHERPRODUCTDESCRIPTIONChanged();
        partial void OnCATEGORYDESCChanging(string value);
        partial void OnCATEGORYDESCChanged();
        partial void OnSIZEDESCChanging(string value);
        partial void OnSIZEDESCChanged();
        partial void OnCOLORNAMEDESCChanging(string value);
        partial void OnCOLORNAMEDESCChanged();
        partial void OnWIDTHNAMEDESCChanging(string value);
        partial void OnWIDTHNAMEDESCChanged();
        partial void OnPRODUCTDESCChanging(string value);
        partial void OnPRODUCTDESCChanged();

        #endregion

        #endregion

        #region INotifyPropertyChanged Members
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public virtual void OnPropertyChanged(String propertyName)
        {
            // The local copy keeps the null check and the call on the same delegate, even if a
            // handler is removed concurrently.
            var eh = PropertyChanged;

            if (eh != null)
            {
                // Handlers run synchronously inside the setter, so a slow handler delays the
                // field's Changed hook, and an exception from one skips it.
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region INotifyPropertyChanging Members
        public event PropertyChangingEventHandler PropertyChanging;

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public virtual void OnPropertyChanging(string propertyName)
        {
            var eh = PropertyChanging;
            if (eh != null)
            {
                // Raised before the field write; a handler that throws leaves the old value stored
                // and stops the setter.
                eh(this, new PropertyChangingEventArgs(propertyName));
            }
        }
        #endregion

    }
    
}
