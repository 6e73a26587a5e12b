/*
 * Keeps one row of string identifiers, a LANG string, a creation timestamp, a short ISACTIVE value
 * and several description, comment and value strings, with change notification on each property.
 * It follows the same guarded setter as ORTHOTICADDMOD. An assignment equal to the stored value
 * does nothing; otherwise PropertyChanging fires, the field is written and PropertyChanged fires.
 * Unlike ORTHOTICADDMOD it has no Nullable<int> fields and no ID; apart from CREATEDDATE and
 * ISACTIVE, every property is a string.
 */
using System;
using System.ComponentModel;
using OrderingSystem.Models;


namespace OrderingSystem.Models
{
    /// <summary>
    /// No constructor is declared, so the strings start null, CREATEDDATE starts at
    /// DateTime.MinValue and ISACTIVE at 0 until something assigns them.
    /// </summary>
    public class ORTHOTICADDMODLANGUAGE : INotifyPropertyChanged, INotifyPropertyChanging
    {



        #region Primitive Properties
    
        string _ORTHOTICADDMODLANGUAGEID;
        public string ORTHOTICADDMODLANGUAGEID
        {
            get { return _ORTHOTICADDMODLANGUAGEID; }
            set
            {
                // Ordinal string comparison: an equal string from another source is no change, but
                // null replaced by an empty string is one.
                if (_ORTHOTICADDMODLANGUAGEID != value)
                {
                    OnPropertyChanging("ORTHOTICADDMODLANGUAGEID");
                    _ORTHOTICADDMODLANGUAGEID = value;
                    OnPropertyChanged("ORTHOTICADDMODLANGUAGEID");
                }
            }
        }
    
        string _TOPCOVERLENGTHID;
        public string TOPCOVERLENGTHID
        {
            get { return _TOPCOVERLENGTHID; }
            set
            {
                if (_TOPCOVERLENGTHID != value)
                {
                    OnPropertyChanging("TOPCOVERLENGTHID");
                    _TOPCOVERLENGTHID = value;
                    OnPropertyChanged("TOPCOVERLENGTHID");
                }
            }
        }
    
        string _ADDMODID;
        public string ADDMODID
        {
            get { return _ADDMODID; }
            set
            {
                if (_ADDMODID != value)
                {
                    OnPropertyChanging("ADDMODID");
                    _ADDMODID = value;
                    OnPropertyChanged("ADDMODID");
                }
            }
        }
    
        string _ADDMODDETAILID;
        public string ADDMODDETAILID
        {
            get { return _ADDMODDETAILID; }
            set
            {
                if (_ADDMODDETAILID != value)
                {
                    OnPropertyChanging("ADDMODDETAILID");
                    _ADDMODDETAILID = value;
                    OnPropertyChanged("ADDMODDETAILID");
                }
            }
        }
    
        string _LANG;
        public string LANG
        {
            get { return _LANG; }
            set
            {
                if (_LANG != value)
                {
                    OnPropertyChanging("LANG");
                    _LANG = value;
                    OnPropertyChanged("LANG");
                }
            }
        }
    
        System.DateTime _CREATEDDATE;
        public System.DateTime CREATEDDATE
        {
            get { return _CREATEDDATE; }
            set
            {
                // DateTime != compares only the tick count and ignores Kind. Assigning the same
                // tick value marked Utc instead of Local, or the reverse, counts as no change,
                // raises no events and keeps the old Kind.
                if (_CREATEDDATE != value)
                {
                    OnPropertyChanging("CREATEDDATE");
                    _CREATEDDATE = value;
                    OnPropertyChanged("CREATEDDATE");
                }
            }
        }
    
        short _ISACTIVE;
        /// <summary>
        /// No range check is made, so any short from -32768 to 32767 is stored; the setter compares
        /// numerically, so re-assigning the current number is silent.
        /// </summary>
        public short ISACTIVE
        {
            get { return _ISACTIVE; }
            set
            {
                if (_ISACTIVE != value)
                {
                    OnPropertyChanging("ISACTIVE");
                    _ISACTIVE = value;
                    OnPropertyChanged("ISACTIVE");
                }
            }
        }
    
        string _DEFAULTTYPEDESC;
        public string DEFAULTTYPEDESC
        {
            get { return _DEFAULTTYPEDESC; }
            set
            {
                if (_DEFAULTTYPEDESC != value)
                {
                    OnPropertyChanging("DEFAULTTYPEDESC");
                    _DEFAULTTYPEDESC = value;
                    OnPropertyChanged("DEFAULTTYPEDESC");
                }
            }
        }
    
        string _COMMENT;
        public string COMMENT
        {
            get { return _COMMENT; }
            set
            {
                if (_COMMENT != value)
                {
                    OnPropertyChanging("COMMENT");
                    _COMMENT = value;
                    OnPropertyChanged("COMMENT");
                }
            }
        }
    
        string _VALUE;
        public string VALUE
        {
            get { return _VALUE; }
            set
            {
                if (_VALUE != value)
                {
                    OnPropertyChanging("VALUE");
                    _VALUE = value;
                    OnPropertyChanged("VALUE");
                }
            }
        }
    
        string _CATEGORYDESC;
        public string CATEGORYDESC
        {
            get { return _CATEGORYDESC; }
            set
            {
                if (_CATEGORYDESC != value)
                {
                    OnPropertyChanging("CATEGORYDESC");
                    _CATEGORYDESC = value;
                    OnPropertyChanged("CATEGORYDESC");
                }
            }
        }
    
        string _VALUETYPEDESC;
        public string VALUETYPEDESC
        {
            get { return _VALUETYPEDESC; }
            set
            {
                if (_VALUETYPEDESC != value)
                {
                    OnPropertyChanging("VALUETYPEDESC");
                    _VALUETYPEDESC = value;
                    OnPropertyChanged("VALUETYPEDESC");
                }
            }
        }

        #endregion

        #region Events
    
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    
        public virtual void OnPropertyChanged(String propertyName)
        {
            // Reading the event into a local gives one snapshot, so the null check and the call
            // use the same delegate even if subscribers change meanwhile.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
    
        /// <summary>
        /// Every setter calls this before writing its field, so a handler that reads the property
        /// here sees the pre-change value. An exception from a handler stops the assignment.
        /// </summary>
        public virtual void OnPropertyChanging(String propertyName)
        {
            System.ComponentModel.PropertyChangingEventHandler handler = PropertyChanging;
            if (null != handler)
            {
                handler(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
            }
        }
        #endregion

    }
}
