/*
 * Holds one record of string identifiers, Nullable<int> codes with matching description strings, a
 * comment, a value, a display order and an int ID, and notifies listeners around every real
 * change. Each setter compares the incoming value with its backing field. Only when they differ
 * does it call OnPropertyChanging, store the value, then call OnPropertyChanged, passing the
 * property's own name as a literal string. Both notifier methods invoke their event only when it
 * has subscribers, so an object nobody listens to simply stores values. No setter validates, trims
 * or range-checks its input.
 */
using System;
using System.ComponentModel;
using OrderingSystem.Models;


namespace OrderingSystem.Models
{
    /// <summary>
    /// With no constructor declared, strings start null, the Nullable&lt;int&gt; fields start
    /// without a value and ID starts at 0. Because the field is written between the two events, a
    /// PropertyChanging handler that reads the property sees the old value, and a PropertyChanged
    /// handler sees the new one.
    /// </summary>
    public class ORTHOTICADDMOD : INotifyPropertyChanged, INotifyPropertyChanging
    {


        #region Primitive Properties
    
        string _TOPCOVERLENGTHID;
        public string TOPCOVERLENGTHID
        {
            get { return _TOPCOVERLENGTHID; }
            set
            {
                // String != compares contents ordinally, so assigning an equal string from another
                // source raises no events. Null to null is also no change, while null to an empty
                // string counts as a change.
                if (_TOPCOVERLENGTHID != value)
                {
                    // Listeners receive only this literal, so it must match the property name
                    // exactly; renaming the property without changing the literals leaves them
                    // watching a name that never changes.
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
    
        Nullable<int> _DEFAULTTYPE;
        public Nullable<int> DEFAULTTYPE
        {
            get { return _DEFAULTTYPE; }
            set
            {
                // Lifted != on Nullable<int>: two nulls compare equal, and null against any number
                // differs. Setting 0 on a new instance, whose field has no value yet, therefore
                // raises both events.
                if (_DEFAULTTYPE != value)
                {
                    OnPropertyChanging("DEFAULTTYPE");
                    _DEFAULTTYPE = value;
                    OnPropertyChanged("DEFAULTTYPE");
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
    
        Nullable<int> _CATEGORY;
        public Nullable<int> CATEGORY
        {
            get { return _CATEGORY; }
            set
            {
                if (_CATEGORY != value)
                {
                    OnPropertyChanging("CATEGORY");
                    _CATEGORY = value;
                    OnPropertyChanged("CATEGORY");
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
    
        Nullable<int> _VALUETYPE;
        public Nullable<int> VALUETYPE
        {
            get { return _VALUETYPE; }
            set
            {
                if (_VALUETYPE != value)
                {
                    OnPropertyChanging("VALUETYPE");
                    _VALUETYPE = value;
                    OnPropertyChanged("VALUETYPE");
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
    
        Nullable<int> _LABDESCRETIONDEFAULT;
        public Nullable<int> LABDESCRETIONDEFAULT
        {
            get { return _LABDESCRETIONDEFAULT; }
            set
            {
                if (_LABDESCRETIONDEFAULT != value)
                {
                    OnPropertyChanging("LABDESCRETIONDEFAULT");
                    _LABDESCRETIONDEFAULT = value;
                    OnPropertyChanged("LABDESCRETIONDEFAULT");
                }
            }
        }
    
        Nullable<int> _NOADDSMODSDEFAULT;
        public Nullable<int> NOADDSMODSDEFAULT
        {
            get { return _NOADDSMODSDEFAULT; }
            set
            {
                if (_NOADDSMODSDEFAULT != value)
                {
                    OnPropertyChanging("NOADDSMODSDEFAULT");
                    _NOADDSMODSDEFAULT = value;
                    OnPropertyChanged("NOADDSMODSDEFAULT");
                }
            }
        }
    
        Nullable<int> _VALUEDISPLAYORDER;
        public Nullable<int> VALUEDISPLAYORDER
        {
            get { return _VALUEDISPLAYORDER; }
            set
            {
                if (_VALUEDISPLAYORDER != value)
                {
                    OnPropertyChanging("VALUEDISPLAYORDER");
                    _VALUEDISPLAYORDER = value;
                    OnPropertyChanged("VALUEDISPLAYORDER");
                }
            }
        }
    
        /// <summary>
        /// A plain int, not nullable, so it reads 0 until set, and assigning 0 to a new instance
        /// raises no events.
        /// </summary>
        int _ID;
        public int ID
        {
            get { return _ID; }
            set
            {
                if (_ID != value)
                {
                    OnPropertyChanging("ID");
                    _ID = value;
                    OnPropertyChanged("ID");
                }
            }
        }



        #endregion
    
        #region Events
    
        /// <summary>
        /// The field: target puts NonSerialized on the compiler-generated delegate field behind the
        /// event, so serializers that honour the attribute skip the subscriber list.
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    
        /// <summary>
        /// Public and virtual: outside code can raise a notification for any name without changing
        /// a value, and an override that skips base silences PropertyChanged for every setter here.
        /// </summary>
        public virtual void OnPropertyChanged(String propertyName)
        {
            // The delegate is copied to a local before the null check, so a handler removed on
            // another thread between check and call cannot cause a NullReferenceException.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
    
        /// <summary>
        /// Handlers run synchronously before the field is written, so if one throws, the setter
        /// stops and the old value stays in place.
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
