/*
 * Holds one record of string fields keyed by a string id, plus a creation date and a short flag,
 * as an object that reports every change and can go through the data contract serializer. Each
 * property setter first returns if the new value equals the current one. Otherwise it calls a
 * per-property Changing hook, raises PropertyChanging, stores the value, raises PropertyChanged
 * and then calls a Changed hook, always in that order. The two events keep their handler lists in
 * non-serialized fields and update them with a compare-and-swap retry loop. Raising an event reads
 * the field once into a local before calling it.
 */
namespace OrderingSystem.Models
{
    using System;
    using System.Runtime.Serialization;
    
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class TORSALIAPRODUCTLANGUAGE : global::System.ComponentModel.INotifyPropertyChanged, global::System.ComponentModel.INotifyPropertyChanging
    {
        /// <summary>
        /// Backing field for the row key. Its property has a DataMember attribute, so the key is
        /// written when this object goes through the data contract serializer.
        /// </summary>
        private string _TORSALIAPRODUCTLANGUAGEID;

        /// <summary>
        /// Because the class contract uses IsReference=true, an instance reached twice in one
        /// serialized graph is written once and referenced afterwards, not duplicated.
        /// </summary>
        [DataMember()]
        public string TORSALIAPRODUCTLANGUAGEID
        {
            get
            {
                return _TORSALIAPRODUCTLANGUAGEID;
            }
            // Listeners get the Changing hook and PropertyChanging while the field still holds the
            // old value, and PropertyChanged and the Changed hook only after the store, so they
            // can compare old and new values; moving the assignment earlier would break that.
            set
            {
                // The comparison is ordinal and case-sensitive: changing "a1" to "A1" counts as a
                // change and fires both events, while assigning null over null returns here
                // silently; null and the empty string count as different.
                if (string.Equals(_TORSALIAPRODUCTLANGUAGEID, value, global::System.StringComparison.Ordinal))
                    return;
                OnTORSALIAPRODUCTLANGUAGEIDChanging(value);
                OnPropertyChanging("TORSALIAPRODUCTLANGUAGEID");
                _TORSALIAPRODUCTLANGUAGEID = value;
                OnPropertyChanged("TORSALIAPRODUCTLANGUAGEID");
                OnTORSALIAPRODUCTLANGUAGEIDChanged();
            }
        }
        /// <summary>
        /// If a partial hook has no implementing declaration elsewhere in the partial class,
        /// calling it does nothing; an implemented Changing hook receives the incoming value before
        /// it is stored.
        /// </summary>
        partial void OnTORSALIAPRODUCTLANGUAGEIDChanging(string value);
        partial void OnTORSALIAPRODUCTLANGUAGEIDChanged();

        private string _PRODUCTID;

        [DataMember()]
        public string PRODUCTID
        {
            get
            {
                return _PRODUCTID;
            }
            set
            {
                // This uses the same guard as the key, so assigning an equal product id string
                // again produces no Changing or Changed notifications.
                if (string.Equals(_PRODUCTID, value, global::System.StringComparison.Ordinal))
                    return;
                OnPRODUCTIDChanging(value);
                OnPropertyChanging("PRODUCTID");
                _PRODUCTID = value;
                OnPropertyChanged("PRODUCTID");
                OnPRODUCTIDChanged();
            }
        }
        partial void OnPRODUCTIDChanging(string value);
        partial void OnPRODUCTIDChanged();

        private string _LANG;

        [DataMember()]
        public string LANG
        {
            get
            {
                return _LANG;
            }
            set
            {
                // Language codes are compared by exact characters, so "en" to "EN" counts as a
                // change and notifies, but the same code assigned again does not.
                if (string.Equals(_LANG, value, global::System.StringComparison.Ordinal))
                    return;
                OnLANGChanging(value);
                OnPropertyChanging("LANG");
                _LANG = value;
                OnPropertyChanged("LANG");
                OnLANGChanged();
            }
        }
        partial void OnLANGChanging(string value);
        partial void OnLANGChanged();

        /// <summary>
        /// This field is DateTime.MinValue until the setter first runs with a different value.
        /// </summary>
        private global::System.DateTime _CREATEDDATE;

        [DataMember()]
        public global::System.DateTime CREATEDDATE
        {
            get
            {
                return _CREATEDDATE;
            }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so assigning a value with
                // the same ticks but another Kind is treated as no change and raises nothing.
                if (global::System.DateTime.Equals(_CREATEDDATE, value))
                    return;
                OnCREATEDDATEChanging(value);
                OnPropertyChanging("CREATEDDATE");
                _CREATEDDATE = value;
                OnPropertyChanged("CREATEDDATE");
                OnCREATEDDATEChanged();
            }
        }
        partial void OnCREATEDDATEChanging(global::System.DateTime value);
        partial void OnCREATEDDATEChanged();

        /// <summary>
        /// This field starts at 0, so assigning 0 to a new instance fires no events.
        /// </summary>
        private short _ISACTIVE;

        [DataMember()]
        public short ISACTIVE
        {
            get
            {
                return _ISACTIVE;
            }
            set
            {
                // This is a plain numeric comparison: changing 0 to 1 notifies once, and assigning
                // 1 again returns here.
                if (_ISACTIVE == value)
                    return;
                OnISACTIVEChanging(value);
                OnPropertyChanging("ISACTIVE");
                _ISACTIVE = value;
                OnPropertyChanged("ISACTIVE");
                OnISACTIVEChanged();
            }
        }
        partial void OnISACTIVEChanging(short value);
        partial void OnISACTIVEChanged();

        private string _WEBPRODUCT;

        [DataMember()]
        public string WEBPRODUCT
        {
            get
            {
                return _WEBPRODUCT;
            }
            set
            {
                // The guard is the same ordinal check as the other strings, so trailing spaces or
                // case differences are treated as real changes.
                if (string.Equals(_WEBPRODUCT, value, global::System.StringComparison.Ordinal))
                    return;
                OnWEBPRODUCTChanging(value);
                OnPropertyChanging("WEBPRODUCT");
                _WEBPRODUCT = value;
                OnPropertyChanged("WEBPRODUCT");
                OnWEBPRODUCTChanged();
            }
        }
        partial void OnWEBPRODUCTChanging(string value);
        partial void OnWEBPRODUCTChanged();

        private string _TORSALIADESCRIPTION;

        [DataMember()]
        public string TORSALIADESCRIPTION
        {
            get
            {
                return _TORSALIADESCRIPTION;
            }
            set
            {
                // Any string that differs by a single character raises both events; identical
                // strings, including two nulls, raise neither.
                if (string.Equals(_TORSALIADESCRIPTION, value, global::System.StringComparison.Ordinal))
                    return;
                OnTORSALIADESCRIPTIONChanging(value);
                OnPropertyChanging("TORSALIADESCRIPTION");
                _TORSALIADESCRIPTION = value;
                OnPropertyChanged("TORSALIADESCRIPTION");
                OnTORSALIADESCRIPTIONChanged();
            }
        }
        partial void OnTORSALIADESCRIPTIONChanging(string value);
        partial void OnTORSALIADESCRIPTIONChanged();

        private string _PRODUCTGENDERDESC;

        [DataMember()]
        public string PRODUCTGENDERDESC
        {
            get
            {
                return _PRODUCTGENDERDESC;
            }
            set
            {
                // Follows the same return-early-then-notify sequence as the other string
                // properties.
                if (string.Equals(_PRODUCTGENDERDESC, value, global::System.StringComparison.Ordinal))
                    return;
                OnPRODUCTGENDERDESCChanging(value);
                OnPropertyChanging("PRODUCTGENDERDESC");
                _PRODUCTGENDERDESC = value;
                OnPropertyChanged("PRODUCTGENDERDESC");
                OnPRODUCTGENDERDESCChanged();
            }
        }
        partial void OnPRODUCTGENDERDESCChanging(string value);
        partial void OnPRODUCTGENDERDESCChanged();

        private string _SUPPORTNAMEDESC;

        [DataMember()]
        public string SUPPORTNAMEDESC
        {
            get
            {
                return _SUPPORTNAMEDESC;
            }
            set
            {
                // Follows the same equality guard and notification order as the other string
                // setters.
                if (string.Equals(_SUPPORTNAMEDESC, value, global::System.StringComparison.Ordinal))
                    return;
                OnSUPPORTNAMEDESCChanging(value);
                OnPropertyChanging("SUPPORTNAMEDESC");
                _SUPPORTNAMEDESC = value;
                OnPropertyChanged("SUPPORTNAMEDESC");
                OnSUPPORTNAMEDESCChanged();
            }
        }
        partial void OnSUPPORTNAMEDESCChanging(string value);
        partial void OnSUPPORTNAMEDESCChanged();

        private string _COLORNAMEDESC;

        [DataMember()]
        public string COLORNAMEDESC
        {
            get
            {
                return _COLORNAMEDESC;
            }
            set
            {
                // Follows the same equality guard and notification order as the other string
                // setters.
                if (string.Equals(_COLORNAMEDESC, value, global::System.StringComparison.Ordinal))
                    return;
                OnCOLORNAMEDESCChanging(value);
                OnPropertyChanging("COLORNAMEDESC");
                _COLORNAMEDESC = value;
                OnPropertyChanged("COLORNAMEDESC");
                OnCOLORNAMEDESCChanged();
            }
        }
        partial void OnCOLORNAMEDESCChanging(string value);
        partial void OnCOLORNAMEDESCChanged();

        private string _PRODUCTDESC;

        [DataMember()]
        public string PRODUCTDESC
        {
            get
            {
                return _PRODUCTDESC;
            }
            set
            {
                // The last string property follows the same pattern, and its Changed hook runs
                // only after PropertyChanged has been raised.
                if (string.Equals(_PRODUCTDESC, value, global::System.StringComparison.Ordinal))
                    return;
                OnPRODUCTDESCChanging(value);
                OnPropertyChanging("PRODUCTDESC");
                _PRODUCTDESC = value;
                OnPropertyChanged("PRODUCTDESC");
                OnPRODUCTDESCChanged();
            }
        }
        partial void OnPRODUCTDESCChanging(string value);
        partial void OnPRODUCTDESCChanged();
    
    	#region INotifyPropertyChanged Members
    
    	/// <summary>
    	/// Excluding the handler list from serialization means subscribers never travel with the
    	/// object. After deserialization the field is null, so changes notify no one until handlers
    	/// subscribe again. It is not a DataMember, so the data contract serializer skips it as
    	/// well.
    	/// </summary>
    	[NonSerialized]
    	private global::System.ComponentModel.PropertyChangedEventHandler PropertyChangedEventHandler;
    	public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
    	{
    		// The accessor reads the current list and builds a combined list. CompareExchange
    		// stores the result only if the field still equals what was read. If another thread
    		// changed the field in between, the returned value differs and the loop retries with
    		// that fresh list, so no subscription is lost.
    		add
    		{
    			global::System.ComponentModel.PropertyChangedEventHandler _originalHandler, _handler = PropertyChangedEventHandler;
    			do
    			{
    				_originalHandler = _handler;
    				global::System.ComponentModel.PropertyChangedEventHandler _newHandler = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(_originalHandler, value);
    				_handler = global::System.Threading.Interlocked.CompareExchange (ref PropertyChangedEventHandler, _newHandler, _originalHandler);
    			} while (_originalHandler != _handler);
    		}
    		// Delegate.Remove takes out the last matching occurrence. Removing a handler that was
    		// never added leaves the list as it was, and removing the only handler leaves the
    		// field null. The same compare-and-swap retry protects this path against concurrent
    		// changes.
    		remove
    		{
    			global::System.ComponentModel.PropertyChangedEventHandler _originalHandler, _handler = PropertyChangedEventHandler;
    			do
    			{
    				_originalHandler = _handler;
    				global::System.ComponentModel.PropertyChangedEventHandler _newHandler = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(_originalHandler, value);
    				_handler = global::System.Threading.Interlocked.CompareExchange (ref PropertyChangedEventHandler, _newHandler, _originalHandler);
    			} while (_originalHandler != _handler);
    		}
    	}
    	
    	/// <summary>
    	/// Every setter calls this after storing its new value. Because it is public and virtual,
    	/// outside code can raise it or a subclass can change it.
    	/// </summary>
    	virtual public void OnPropertyChanged (string propertyName)
    	{
            // The local copy keeps a concurrent unsubscribe that empties the field between the
            // null check and the call from causing a NullReferenceException.
            global::System.ComponentModel.PropertyChangedEventHandler handler = PropertyChangedEventHandler;
            if (!(handler == null))
    		{
                handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
    	}
    	#endregion

    	#region INotifyPropertyChanging Members
    	/// <summary>
    	/// For the same reasons as the PropertyChanged list, this handler list is excluded from
    	/// serialization.
    	/// </summary>
    	[NonSerialized]
    	private global::System.ComponentModel.PropertyChangingEventHandler PropertyChangingEventHandler;
    	public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging
    	{
    		// This uses the same compare-and-swap retry as the PropertyChanged add accessor, so
    		// concurrent subscribers cannot overwrite each other.
    		add
    		{
    			global::System.ComponentModel.PropertyChangingEventHandler _originalHandler, _handler = PropertyChangingEventHandler;
    			do
    			{
    				_originalHandler = _handler;
    				global::System.ComponentModel.PropertyChangingEventHandler _newHandler = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Combine(_originalHandler, value);
    				_handler = global::System.Threading.Interlocked.CompareExchange (ref PropertyChangingEventHandler, _newHandler, _originalHandler);
    			} while (_originalHandler != _handler);
    		}
    		remove
    		{
    			global::System.ComponentModel.PropertyChangingEventHandler _originalHandler, _handler = PropertyChangingEventHandler;
    			do
    			{
    				_originalHandler = _handler;
    				global::System.ComponentModel.PropertyChangingEventHandler _newHandler = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Remove(_originalHandler, value);
    				_handler = global::System.Threading.Interlocked.CompareExchange (ref PropertyChangingEventHandler, _newHandler, _originalHandler);
    			} while (_originalHandler != _handler);
    		}
    	}
    	
    	/// <summary>
    	/// Setters call this before the field changes, so handlers still see the old value on this
    	/// object.
    	/// </summary>
    	virtual public void OnPropertyChanging (string propertyName)
    	{
            // Reading the field once keeps the null check and the call working on the same handler
            // list.
            global::System.ComponentModel.PropertyChangingEventHandler handler = PropertyChangingEventHandler;
            if (!(handler == null))
    		{
                handler(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
            }
    	}
    	#endregion
    }
}
