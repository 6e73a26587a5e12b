/*
 * USER holds one user's account, name, address, contact and status values as string, nullable date
 * and nullable short properties, and reports each change through INotifyPropertyChanging and
 * INotifyPropertyChanged. Every property setter follows one pattern: it skips a value equal to the
 * current one, runs a partial Changing hook, raises PropertyChanging, assigns the field, raises
 * PropertyChanged, then runs a partial Changed hook. The two events keep their handlers in
 * NonSerialized fields, subscribed through compare-and-swap loops and raised only through the
 * virtual OnPropertyChanging and OnPropertyChanged. DataContract with IsReference=true writes a
 * USER reached twice in one object graph once, with later occurrences as references.
 */
namespace OrderingSystem.Models
{
    using System;
    using System.Runtime.Serialization;
    
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class USER : global::System.ComponentModel.INotifyPropertyChanged, global::System.ComponentModel.INotifyPropertyChanging
    {
        /// <summary>
        /// The key property has a DataMember attribute, so it is included when this object goes
        /// through the data contract serializer, as are all other columns.
        /// </summary>
        private string _USERID;

        /// <summary>
        /// Setters return early on an ordinal-equal value, so assigning the same string raises no
        /// PropertyChanging or PropertyChanged. Case differences do count as changes.
        /// </summary>
        [DataMember()]
        public string USERID
        {
            // The getter returns the backing field as it is, with no defaulting, trimming or
            // copying.
            get
            {
                return _USERID;
            }
            set
            {
                // Example: with _USERID null, assigning null returns here with no events.
                // Assigning "" is not ordinal-equal to null, so it raises both events.
                if (string.Equals(_USERID, value, global::System.StringComparison.Ordinal))
                    return;
                // The order is: Changing hook, PropertyChanging, assign, PropertyChanged, Changed
                // hook. Partial hooks that are not implemented compile away.
                OnUSERIDChanging(value);
                OnPropertyChanging("USERID");
                // The field is written only after both pre-change notifications return. If a
                // PropertyChanging subscriber throws, the exception leaves the setter, _USERID
                // keeps its old value, and no PropertyChanged is raised.
                _USERID = value;
                OnPropertyChanged("USERID");
                // The Changed hook takes no argument, so an implementation reads the new value
                // back through the property, which already holds it here.
                OnUSERIDChanged();
            }
        }
        /// <summary>
        /// The Changing hook gets the proposed value while the field still has the old one. Because
        /// it returns void, it can stop the assignment only by throwing, and that happens before
        /// either event.
        /// </summary>
        partial void OnUSERIDChanging(string value);
        partial void OnUSERIDChanged();

        private string _USERNAME;

        /// <summary>
        /// With no Name or Order on the attribute, the data contract uses the property name as the
        /// element name and writes members in alphabetical order, not in declaration order.
        /// </summary>
        [DataMember()]
        public string USERNAME
        {
            get
            {
                return _USERNAME;
            }
            set
            {
                // Ordinal equality also counts whitespace, so changing "Ann" to "Ann " is a change
                // and raises both events.
                if (string.Equals(_USERNAME, value, global::System.StringComparison.Ordinal))
                    return;
                OnUSERNAMEChanging(value);
                OnPropertyChanging("USERNAME");
                _USERNAME = value;
                OnPropertyChanged("USERNAME");
                OnUSERNAMEChanged();
            }
        }
        partial void OnUSERNAMEChanging(string value);
        partial void OnUSERNAMEChanged();

        /// <summary>
        /// This is stored and compared as a plain string. The setter applies no transformation, so
        /// whatever is assigned is what gets held and raised in events.
        /// </summary>
        private string _PASSWORD;

        /// <summary>
        /// PASSWORD is serialized with the other members. Its incoming value is passed to
        /// OnPASSWORDChanging, while the two events carry only the property name.
        /// </summary>
        [DataMember()]
        public string PASSWORD
        {
            get
            {
                return _PASSWORD;
            }
            set
            {
                if (string.Equals(_PASSWORD, value, global::System.StringComparison.Ordinal))
                    return;
                OnPASSWORDChanging(value);
                OnPropertyChanging("PASSWORD");
                _PASSWORD = value;
                OnPropertyChanged("PASSWORD");
                OnPASSWORDChanged();
            }
        }
        partial void OnPASSWORDChanging(string value);
        partial void OnPASSWORDChanged();

        private string _SALUTATION;

        [DataMember()]
        public string SALUTATION
        {
            get
            {
                return _SALUTATION;
            }
            // SALUTATION accepts any string, including null or empty. The only test before
            // assigning is equality with the current value.
            set
            {
                if (string.Equals(_SALUTATION, value, global::System.StringComparison.Ordinal))
                    return;
                OnSALUTATIONChanging(value);
                OnPropertyChanging("SALUTATION");
                _SALUTATION = value;
                // The literal passed to the events must match the property name exactly, because
                // listeners look the property up by that string. Renaming the property without
                // changing the literal leaves listeners waiting on a name that never fires.
                OnPropertyChanged("SALUTATION");
                OnSALUTATIONChanged();
            }
        }
        partial void OnSALUTATIONChanging(string value);
        partial void OnSALUTATIONChanged();

        private string _FIRSTNAME;

        [DataMember()]
        public string FIRSTNAME
        {
            get
            {
                return _FIRSTNAME;
            }
            set
            {
                if (string.Equals(_FIRSTNAME, value, global::System.StringComparison.Ordinal))
                    return;
                // Each name part has its own setter, so assigning first and last name together
                // raises a separate event pair for each part that actually differs.
                OnFIRSTNAMEChanging(value);
                OnPropertyChanging("FIRSTNAME");
                _FIRSTNAME = value;
                OnPropertyChanged("FIRSTNAME");
                OnFIRSTNAMEChanged();
            }
        }
        partial void OnFIRSTNAMEChanging(string value);
        partial void OnFIRSTNAMEChanged();

        private string _LASTNAME;

        [DataMember()]
        public string LASTNAME
        {
            get
            {
                return _LASTNAME;
            }
            set
            {
                if (string.Equals(_LASTNAME, value, global::System.StringComparison.Ordinal))
                    return;
                OnLASTNAMEChanging(value);
                OnPropertyChanging("LASTNAME");
                _LASTNAME = value;
                OnPropertyChanged("LASTNAME");
                OnLASTNAMEChanged();
            }
        }
        partial void OnLASTNAMEChanging(string value);
        partial void OnLASTNAMEChanged();

        private string _GENDER;

        [DataMember()]
        public string GENDER
        {
            get
            {
                return _GENDER;
            }
            set
            {
                // GENDER is a free string with no check against a fixed set. Any value different
                // from the current one is stored.
                if (string.Equals(_GENDER, value, global::System.StringComparison.Ordinal))
                    return;
                OnGENDERChanging(value);
                OnPropertyChanging("GENDER");
                _GENDER = value;
                OnPropertyChanged("GENDER");
                OnGENDERChanged();
            }
        }
        partial void OnGENDERChanging(string value);
        partial void OnGENDERChanged();

        /// <summary>
        /// Nullable here, unlike the non-nullable date in the product language class. A user may
        /// have no creation date.
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _CREATEDDATE;

        [DataMember()]
        public global::System.Nullable<global::System.DateTime> CREATEDDATE
        {
            get
            {
                return _CREATEDDATE;
            }
            set
            {
                // Nullable equality treats two nulls as equal and null versus any date as unequal.
                // So clearing a set date raises events, and clearing it again does not.
                if (global::System.Nullable<global::System.DateTime>.Equals(_CREATEDDATE, value))
                    return;
                // Execution gets here only when the ticks differ or exactly one side is null.
                // DateTime equality ignores Kind, so replacing a Local value with a Utc value of
                // the same ticks returns early and keeps the old Kind.
                OnCREATEDDATEChanging(value);
                OnPropertyChanging("CREATEDDATE");
                _CREATEDDATE = value;
                OnPropertyChanged("CREATEDDATE");
                OnCREATEDDATEChanged();
            }
        }
        partial void OnCREATEDDATEChanging(global::System.Nullable<global::System.DateTime> value);
        partial void OnCREATEDDATEChanged();

        private string _PROFESSION;

        [DataMember()]
        public string PROFESSION
        {
            get
            {
                return _PROFESSION;
            }
            set
            {
                // PROFESSION has the same ordinal check, so "Nurse" to "nurse" raises both events.
                if (string.Equals(_PROFESSION, value, global::System.StringComparison.Ordinal))
                    return;
                OnPROFESSIONChanging(value);
                OnPropertyChanging("PROFESSION");
                _PROFESSION = value;
                OnPropertyChanged("PROFESSION");
                OnPROFESSIONChanged();
            }
        }
        partial void OnPROFESSIONChanging(string value);
        partial void OnPROFESSIONChanged();

        private string _LINE1;

        [DataMember()]
        public string LINE1
        {
            get
            {
                return _LINE1;
            }
            set
            {
                // The three address lines are independent. A form that rewrites all of them raises
                // up to three event pairs, one for each line whose text changed.
                if (string.Equals(_LINE1, value, global::System.StringComparison.Ordinal))
                    return;
                OnLINE1Changing(value);
                OnPropertyChanging("LINE1");
                _LINE1 = value;
                OnPropertyChanged("LINE1");
                OnLINE1Changed();
            }
        }
        partial void OnLINE1Changing(string value);
        partial void OnLINE1Changed();

        private string _LINE2;

        [DataMember()]
        public string LINE2
        {
            get
            {
                return _LINE2;
            }
            set
            {
                if (string.Equals(_LINE2, value, global::System.StringComparison.Ordinal))
                    return;
                OnLINE2Changing(value);
                OnPropertyChanging("LINE2");
                _LINE2 = value;
                OnPropertyChanged("LINE2");
                OnLINE2Changed();
            }
        }
        partial void OnLINE2Changing(string value);
        partial void OnLINE2Changed();

        private string _LINE3;

        [DataMember()]
        public string LINE3
        {
            get
            {
                return _LINE3;
            }
            set
            {
                if (string.Equals(_LINE3, value, global::System.StringComparison.Ordinal))
                    return;
                OnLINE3Changing(value);
                OnPropertyChanging("LINE3");
                _LINE3 = value;
                OnPropertyChanged("LINE3");
                OnLINE3Changed();
            }
        }
        partial void OnLINE3Changing(string value);
        partial void OnLINE3Changed();

        private string _COUNTRY;

        [DataMember()]
        public string COUNTRY
        {
            get
            {
                return _COUNTRY;
            }
            set
            {
                // COUNTRY is stored exactly as assigned. A code and a full name for the same
                // country are different strings and count as a change.
                if (string.Equals(_COUNTRY, value, global::System.StringComparison.Ordinal))
                    return;
                OnCOUNTRYChanging(value);
                OnPropertyChanging("COUNTRY");
                _COUNTRY = value;
                OnPropertyChanged("COUNTRY");
                OnCOUNTRYChanged();
            }
        }
        partial void OnCOUNTRYChanging(string value);
        partial void OnCOUNTRYChanged();

        private string _STATEORPROVINCE;

        [DataMember()]
        public string STATEORPROVINCE
        {
            get
            {
                return _STATEORPROVINCE;
            }
            set
            {
                // STATEORPROVINCE holds whatever text is given, with no link to COUNTRY and no
                // check that the two agree.
                if (string.Equals(_STATEORPROVINCE, value, global::System.StringComparison.Ordinal))
                    return;
                OnSTATEORPROVINCEChanging(value);
                OnPropertyChanging("STATEORPROVINCE");
                _STATEORPROVINCE = value;
                OnPropertyChanged("STATEORPROVINCE");
                OnSTATEORPROVINCEChanged();
            }
        }
        partial void OnSTATEORPROVINCEChanging(string value);
        partial void OnSTATEORPROVINCEChanged();

        private string _CITY;

        [DataMember()]
        public string CITY
        {
            get
            {
                return _CITY;
            }
            set
            {
                if (string.Equals(_CITY, value, global::System.StringComparison.Ordinal))
                    return;
                OnCITYChanging(value);
                OnPropertyChanging("CITY");
                _CITY = value;
                OnPropertyChanged("CITY");
                OnCITYChanged();
            }
        }
        partial void OnCITYChanging(string value);
        partial void OnCITYChanged();

        private string _POSTALCODE;

        /// <summary>
        /// Because the postal code is held as a string, a value such as "01234" keeps its leading
        /// zero.
        /// </summary>
        [DataMember()]
        public string POSTALCODE
        {
            get
            {
                return _POSTALCODE;
            }
            set
            {
                if (string.Equals(_POSTALCODE, value, global::System.StringComparison.Ordinal))
                    return;
                OnPOSTALCODEChanging(value);
                OnPropertyChanging("POSTALCODE");
                _POSTALCODE = value;
                OnPropertyChanged("POSTALCODE");
                OnPOSTALCODEChanged();
            }
        }
        partial void OnPOSTALCODEChanging(string value);
        partial void OnPOSTALCODEChanged();

        private string _PHONE1;

        [DataMember()]
        public string PHONE1
        {
            get
            {
                return _PHONE1;
            }
            set
            {
                // Phone values are compared without normalizing, so "12 34" and "1234" are
                // unequal, and switching between them raises both events.
                if (string.Equals(_PHONE1, value, global::System.StringComparison.Ordinal))
                    return;
                OnPHONE1Changing(value);
                OnPropertyChanging("PHONE1");
                _PHONE1 = value;
                OnPropertyChanged("PHONE1");
                OnPHONE1Changed();
            }
        }
        partial void OnPHONE1Changing(string value);
        partial void OnPHONE1Changed();

        private string _PHONE2;

        [DataMember()]
        public string PHONE2
        {
            get
            {
                return _PHONE2;
            }
            set
            {
                // PHONE2 follows the same pattern as PHONE1 and does not depend on it. Clearing
                // PHONE1 does not touch PHONE2.
                if (string.Equals(_PHONE2, value, global::System.StringComparison.Ordinal))
                    return;
                OnPHONE2Changing(value);
                OnPropertyChanging("PHONE2");
                _PHONE2 = value;
                OnPropertyChanged("PHONE2");
                OnPHONE2Changed();
            }
        }
        partial void OnPHONE2Changing(string value);
        partial void OnPHONE2Changed();

        private string _CELL;

        [DataMember()]
        public string CELL
        {
            get
            {
                return _CELL;
            }
            set
            {
                // CELL is a separate field from both phone fields. Setting it raises events named
                // "CELL" only.
                if (string.Equals(_CELL, value, global::System.StringComparison.Ordinal))
                    return;
                OnCELLChanging(value);
                OnPropertyChanging("CELL");
                _CELL = value;
                OnPropertyChanged("CELL");
                OnCELLChanged();
            }
        }
        partial void OnCELLChanging(string value);
        partial void OnCELLChanged();

        private string _FAX;

        [DataMember()]
        public string FAX
        {
            get
            {
                return _FAX;
            }
            set
            {
                // FAX accepts any string or null, with the same ordinal equality test as the other
                // text fields.
                if (string.Equals(_FAX, value, global::System.StringComparison.Ordinal))
                    return;
                OnFAXChanging(value);
                OnPropertyChanging("FAX");
                _FAX = value;
                OnPropertyChanged("FAX");
                OnFAXChanged();
            }
        }
        partial void OnFAXChanging(string value);
        partial void OnFAXChanged();

        private string _EMAILADDRESS1;

        [DataMember()]
        public string EMAILADDRESS1
        {
            get
            {
                return _EMAILADDRESS1;
            }
            set
            {
                // The comparison is ordinal, so changing only the letter case of the address is a
                // change that raises both events.
                if (string.Equals(_EMAILADDRESS1, value, global::System.StringComparison.Ordinal))
                    return;
                OnEMAILADDRESS1Changing(value);
                OnPropertyChanging("EMAILADDRESS1");
                _EMAILADDRESS1 = value;
                OnPropertyChanged("EMAILADDRESS1");
                OnEMAILADDRESS1Changed();
            }
        }
        partial void OnEMAILADDRESS1Changing(string value);
        partial void OnEMAILADDRESS1Changed();

        private string _EMAILADDRESS2;

        [DataMember()]
        public string EMAILADDRESS2
        {
            get
            {
                return _EMAILADDRESS2;
            }
            set
            {
                // EMAILADDRESS2 is set and notified independently of EMAILADDRESS1. Neither setter
                // reads the other field.
                if (string.Equals(_EMAILADDRESS2, value, global::System.StringComparison.Ordinal))
                    return;
                OnEMAILADDRESS2Changing(value);
                OnPropertyChanging("EMAILADDRESS2");
                _EMAILADDRESS2 = value;
                OnPropertyChanged("EMAILADDRESS2");
                OnEMAILADDRESS2Changed();
            }
        }
        partial void OnEMAILADDRESS2Changing(string value);
        partial void OnEMAILADDRESS2Changed();

        private string _ACCOUNTNUMBER;

        [DataMember()]
        public string ACCOUNTNUMBER
        {
            get
            {
                return _ACCOUNTNUMBER;
            }
            set
            {
                // ACCOUNTNUMBER is kept as text, so leading zeros and any separators in the
                // assigned value are preserved as they are.
                if (string.Equals(_ACCOUNTNUMBER, value, global::System.StringComparison.Ordinal))
                    return;
                OnACCOUNTNUMBERChanging(value);
                OnPropertyChanging("ACCOUNTNUMBER");
                _ACCOUNTNUMBER = value;
                OnPropertyChanged("ACCOUNTNUMBER");
                OnACCOUNTNUMBERChanged();
            }
        }
        partial void OnACCOUNTNUMBERChanging(string value);
        partial void OnACCOUNTNUMBERChanged();

        private string _ACCESSTYPE;

        [DataMember()]
        public string ACCESSTYPE
        {
            get
            {
                return _ACCESSTYPE;
            }
            set
            {
                // ACCESSTYPE is a free string. The setter does not restrict it to any set of
                // access levels.
                if (string.Equals(_ACCESSTYPE, value, global::System.StringComparison.Ordinal))
                    return;
                OnACCESSTYPEChanging(value);
                OnPropertyChanging("ACCESSTYPE");
                _ACCESSTYPE = value;
                OnPropertyChanged("ACCESSTYPE");
                OnACCESSTYPEChanged();
            }
        }
        partial void OnACCESSTYPEChanging(string value);
        partial void OnACCESSTYPEChanged();

        /// <summary>
        /// The nullable short lets "no code" be stored as null, distinct from 0. Changing from null
        /// to 0 is a real change and raises events.
        /// </summary>
        private global::System.Nullable<short> _DELETIONCODE;

        [DataMember()]
        public global::System.Nullable<short> DELETIONCODE
        {
            get
            {
                return _DELETIONCODE;
            }
            set
            {
                if (global::System.Nullable<short>.Equals(_DELETIONCODE, value))
                    return;
                // Any short from -32768 to 32767 gets past the setter. Example: field 2, value 2
                // returns early, while field 2, value 3 reaches this hook with 3.
                OnDELETIONCODEChanging(value);
                OnPropertyChanging("DELETIONCODE");
                _DELETIONCODE = value;
                OnPropertyChanged("DELETIONCODE");
                OnDELETIONCODEChanged();
            }
        }
        partial void OnDELETIONCODEChanging(global::System.Nullable<short> value);
        partial void OnDELETIONCODEChanged();

        private string _CLINIC;

        [DataMember()]
        public string CLINIC
        {
            get
            {
                return _CLINIC;
            }
            set
            {
                // CLINIC is stored as a plain string with the same change rules as the other text
                // fields.
                if (string.Equals(_CLINIC, value, global::System.StringComparison.Ordinal))
                    return;
                OnCLINICChanging(value);
                OnPropertyChanging("CLINIC");
                _CLINIC = value;
                OnPropertyChanged("CLINIC");
                OnCLINICChanged();
            }
        }
        partial void OnCLINICChanging(string value);
        partial void OnCLINICChanged();

        /// <summary>
        /// Uses the same nullable-date equality rule as CREATEDDATE.
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _TDATE;

        [DataMember()]
        public global::System.Nullable<global::System.DateTime> TDATE
        {
            get
            {
                return _TDATE;
            }
            set
            {
                if (global::System.Nullable<global::System.DateTime>.Equals(_TDATE, value))
                    return;
                // TDATE has its own Changing and Changed hooks, separate from CREATEDDATE, and
                // setting one never raises events for the other.
                OnTDATEChanging(value);
                OnPropertyChanging("TDATE");
                _TDATE = value;
                OnPropertyChanged("TDATE");
                OnTDATEChanged();
            }
        }
        partial void OnTDATEChanging(global::System.Nullable<global::System.DateTime> value);
        partial void OnTDATEChanged();

        /// <summary>
        /// This is a free-form string. The setter does not check it against any list of languages.
        /// </summary>
        private string _ACTIVELANGUAGE;

        [DataMember()]
        public string ACTIVELANGUAGE
        {
            get
            {
                return _ACTIVELANGUAGE;
            }
            set
            {
                if (string.Equals(_ACTIVELANGUAGE, value, global::System.StringComparison.Ordinal))
                    return;
                // The hook receives the new language string before any event, so an implementation
                // could react to the switch while ACTIVELANGUAGE still returns the old value.
                OnACTIVELANGUAGEChanging(value);
                OnPropertyChanging("ACTIVELANGUAGE");
                _ACTIVELANGUAGE = value;
                OnPropertyChanged("ACTIVELANGUAGE");
                OnACTIVELANGUAGEChanged();
            }
        }
        partial void OnACTIVELANGUAGEChanging(string value);
        partial void OnACTIVELANGUAGEChanged();
    
    	#region INotifyPropertyChanged Members
    
    	/// <summary>
    	/// This field is excluded from binary serialization, so event subscribers are not carried
    	/// along. After deserializing, the field is null until someone subscribes again.
    	/// </summary>
    	[NonSerialized]
    	private global::System.ComponentModel.PropertyChangedEventHandler PropertyChangedEventHandler;
    	/// <summary>
    	/// Lock-free subscription. The delegate is rebuilt and published with CompareExchange, and
    	/// the loop retries if another thread changed the field in the meantime.
    	/// </summary>
    	public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
    	{
    		// Delegate.Combine appends to the invocation list, so handlers run in the order they
    		// subscribed. Subscribing the same handler twice makes it run twice for each change.
    		add
    		{
    			// The field is read once before the loop. Each pass then builds on the most recent
    			// value seen.
    			global::System.ComponentModel.PropertyChangedEventHandler _originalHandler, _handler = PropertyChangedEventHandler;
    			do
    			{
    				_originalHandler = _handler;
    				// When the field is null, Combine returns the new handler itself, so the first
    				// subscriber becomes the whole delegate.
    				global::System.ComponentModel.PropertyChangedEventHandler _newHandler = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(_originalHandler, value);
    				// CompareExchange stores _newHandler only if the field still equals
    				// _originalHandler, and it always returns the field's prior value. A match
    				// means the store happened.
    				_handler = global::System.Threading.Interlocked.CompareExchange (ref PropertyChangedEventHandler, _newHandler, _originalHandler);
    			} while (_originalHandler != _handler);
    		}
    		// Delegate.Remove drops the last occurrence of the given handler. Removing a handler
    		// that was never added gives back the same delegate, the exchange succeeds, and the
    		// loop ends.
    		remove
    		{
    			global::System.ComponentModel.PropertyChangedEventHandler _originalHandler, _handler = PropertyChangedEventHandler;
    			do
    			{
    				_originalHandler = _handler;
    				// Removing the only subscribed handler makes Remove return null, so the field
    				// is empty again and OnPropertyChanged raises nothing.
    				global::System.ComponentModel.PropertyChangedEventHandler _newHandler = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(_originalHandler, value);
    				_handler = global::System.Threading.Interlocked.CompareExchange (ref PropertyChangedEventHandler, _newHandler, _originalHandler);
    			} while (_originalHandler != _handler);
    		}
    	}
    	
    	/// <summary>
    	/// The handler is read into a local once, so an unsubscribe racing with this call cannot
    	/// turn the invoke into a null dereference.
    	/// </summary>
    	virtual public void OnPropertyChanged (string propertyName)
    	{
            global::System.ComponentModel.PropertyChangedEventHandler handler = PropertyChangedEventHandler;
            if (!(handler == null))
    		{
                // Handlers run synchronously on the setter's thread, after the field is assigned
                // and before the Changed hook. A handler that reads the property sees the new
                // value.
                handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
    	}
    	#endregion

    	#region INotifyPropertyChanging Members
    	/// <summary>
    	/// This field has no DataMember, so data contract serialization skips it as well.
    	/// NonSerialized covers the binary path that the Serializable attribute enables.
    	/// </summary>
    	[NonSerialized]
    	private global::System.ComponentModel.PropertyChangingEventHandler PropertyChangingEventHandler;
    	/// <summary>
    	/// Same compare-and-swap add/remove loop as PropertyChanged.
    	/// </summary>
    	public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging
    	{
    		// Subscription uses the same compare-and-swap retry as PropertyChanged, on the
    		// separate PropertyChangingEventHandler field.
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
    		// As with PropertyChanged, removing the last handler leaves the field null.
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
    	/// This is called before the backing field is assigned, so subscribers still read the old
    	/// value.
    	/// </summary>
    	virtual public void OnPropertyChanging (string propertyName)
    	{
            global::System.ComponentModel.PropertyChangingEventHandler handler = PropertyChangingEventHandler;
            if (!(handler == null))
    		{
                // A new PropertyChangingEventArgs is made for each call, and it carries only the
                // property name, not the old or the new value.
                handler(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
            }
    	}
    	#endregion
    }
}
