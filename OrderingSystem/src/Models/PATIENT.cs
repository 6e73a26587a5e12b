/*
 * Holds one patient record: identity, doctor id, name, birth date, weight, shoe size id, gender,
 * note, occupation, address, contact details, dates, insurance and a deletion code. Each value
 * sits in a private backing field behind a property whose setter compares old and new values and
 * returns early when they are equal. Otherwise it raises PropertyChanging, stores the value, then
 * raises PropertyChanged, so listeners see the old value first and the new one second. Both events
 * are backed by private delegate fields that are updated through lock-free compare-and-swap loops,
 * and the On* methods read each field once before invoking it.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;

namespace OrderingSystem.Models
{
    /// <summary>
    /// There is no constructor, so every field starts as null, and nothing is checked on
    /// assignment: any string, including an empty or whitespace one, and any nullable value is
    /// stored as given.
    /// </summary>
    public class PATIENT : INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// Only the matching property setters in this class write these fields; assigning a field
        /// directly would change the value without raising either event.
        /// </summary>
        private string _PATIENTID;
        private string _DOCTORID;
        private string _SALUTATION;
        private string _FIRSTNAME;
        private string _LASTNAME;
        /// <summary>
        /// Nullable fields let a date, number or code be absent; the setters treat null replaced by
        /// null as no change, so clearing an already-null value raises no events.
        /// </summary>
        private DateTime? _DOB;
        private double? _WEIGHT;
        private short? _SHOESIZEID;
        private string _GENDER;
        private string _NOTE;
        private DateTime? _CREATEDDATE;
        private string _OCCUPATION;
        /// <summary>
        /// The address lines are stored separately, and nothing in this class joins, orders or
        /// validates them.
        /// </summary>
        private string _LINE1;
        private string _LINE2;
        private string _LINE3;
        private string _COUNTRY;
        private string _STATEORPROVINCE;
        private string _CITY;
        private string _POSTALCODE;
        private string _PHONE;
        private string _CELL;
        private string _FAX;
        private string _EMAIL;
        private DateTime? _LASTSCANNEDDATE;
        private string _INSURANCE;
        private DateTime? _TDATE;
        private short? _DELETIONCODE;

        /// <summary>
        /// Every string property below has this same shape, so a change to the pattern here has to
        /// be repeated in each of them.
        /// </summary>
        public string PATIENTID
        {
            get
            {
                return this._PATIENTID;
            }
            set
            {
                // Ordinal comparison checks every character exactly: replacing "Smith" with
                // "SMITH" counts as a change and raises both events, null replaced by null does
                // not, and null and an empty string count as different.
                if (string.Equals(this._PATIENTID, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                // PropertyChanging is raised while the field still holds the old value, so a
                // handler that reads PATIENTID inside it sees the previous id; PropertyChanged
                // follows the store, so its handlers see the new one.
                this.OnPropertyChanging("PATIENTID");
                this._PATIENTID = value;
                this.OnPropertyChanged("PATIENTID");
            }
        }

        /// <summary>
        /// This is only a string identifier: the class holds no reference to a doctor object and
        /// does not check that the id exists.
        /// </summary>
        public string DOCTORID
        {
            get
            {
                return this._DOCTORID;
            }
            set
            {
                if (string.Equals(this._DOCTORID, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("DOCTORID");
                this._DOCTORID = value;
                this.OnPropertyChanged("DOCTORID");
            }
        }

        public string SALUTATION
        {
            get
            {
                return this._SALUTATION;
            }
            set
            {
                if (string.Equals(this._SALUTATION, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("SALUTATION");
                this._SALUTATION = value;
                this.OnPropertyChanged("SALUTATION");
            }
        }

        public string FIRSTNAME
        {
            get
            {
                return this._FIRSTNAME;
            }
            set
            {
                if (string.Equals(this._FIRSTNAME, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("FIRSTNAME");
                this._FIRSTNAME = value;
                this.OnPropertyChanged("FIRSTNAME");
            }
        }

        public string LASTNAME
        {
            get
            {
                return this._LASTNAME;
            }
            set
            {
                if (string.Equals(this._LASTNAME, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("LASTNAME");
                this._LASTNAME = value;
                this.OnPropertyChanged("LASTNAME");
            }
        }

        public Nullable<global::System.DateTime> DOB
        {
            get
            {
                return this._DOB;
            }
            set
            {
                // The lifted == on DateTime? treats two nulls as equal and a null against a date
                // as different; between two dates it compares ticks only, so a value that differs
                // only in DateTimeKind counts as unchanged and is not stored.
                if (this._DOB == value)
                {
                    return;
                }
                this.OnPropertyChanging("DOB");
                this._DOB = value;
                this.OnPropertyChanged("DOB");
            }
        }

        public Nullable<double> WEIGHT
        {
            get
            {
                return this._WEIGHT;
            }
            set
            {
                // Nullable.Equals compares through double.Equals, which treats NaN as equal to
                // NaN, so assigning NaN over a stored NaN raises nothing; the lifted == operator
                // would report them unequal and fire on every such assignment.
                if (Nullable.Equals(this._WEIGHT, value))
                {
                    return;
                }
                this.OnPropertyChanging("WEIGHT");
                this._WEIGHT = value;
                this.OnPropertyChanged("WEIGHT");
            }
        }

        public Nullable<short> SHOESIZEID
        {
            get
            {
                return this._SHOESIZEID;
            }
            set
            {
                // Lifted short? comparison: going from null to 5 is a change, while 5 to 5 is not.
                if (this._SHOESIZEID == value)
                {
                    return;
                }
                this.OnPropertyChanging("SHOESIZEID");
                this._SHOESIZEID = value;
                this.OnPropertyChanged("SHOESIZEID");
            }
        }

        public string GENDER
        {
            get
            {
                return this._GENDER;
            }
            set
            {
                // Gender is free text compared ordinally, so "F" and "f" are distinct values and
                // switching between them raises both events.
                if (string.Equals(this._GENDER, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("GENDER");
                this._GENDER = value;
                this.OnPropertyChanged("GENDER");
            }
        }

        public string NOTE
        {
            get
            {
                return this._NOTE;
            }
            set
            {
                if (string.Equals(this._NOTE, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("NOTE");
                this._NOTE = value;
                this.OnPropertyChanged("NOTE");
            }
        }

        public Nullable<global::System.DateTime> CREATEDDATE
        {
            get
            {
                return this._CREATEDDATE;
            }
            set
            {
                // This uses the same tick-based comparison as DOB; the class never sets this date
                // itself, so it stays null until a caller assigns it.
                if (this._CREATEDDATE == value)
                {
                    return;
                }
                this.OnPropertyChanging("CREATEDDATE");
                this._CREATEDDATE = value;
                this.OnPropertyChanged("CREATEDDATE");
            }
        }

        public string OCCUPATION
        {
            get
            {
                return this._OCCUPATION;
            }
            set
            {
                if (string.Equals(this._OCCUPATION, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("OCCUPATION");
                this._OCCUPATION = value;
                this.OnPropertyChanged("OCCUPATION");
            }
        }

        public string LINE1
        {
            get
            {
                return this._LINE1;
            }
            set
            {
                if (string.Equals(this._LINE1, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("LINE1");
                this._LINE1 = value;
                this.OnPropertyChanged("LINE1");
            }
        }

        public string LINE2
        {
            get
            {
                return this._LINE2;
            }
            set
            {
                if (string.Equals(this._LINE2, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("LINE2");
                this._LINE2 = value;
                this.OnPropertyChanged("LINE2");
            }
        }

        public string LINE3
        {
            get
            {
                return this._LINE3;
            }
            set
            {
                if (string.Equals(this._LINE3, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("LINE3");
                this._LINE3 = value;
                this.OnPropertyChanged("LINE3");
            }
        }

        public string COUNTRY
        {
            get
            {
                return this._COUNTRY;
            }
            set
            {
                if (string.Equals(this._COUNTRY, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("COUNTRY");
                this._COUNTRY = value;
                this.OnPropertyChanged("COUNTRY");
            }
        }

        public string STATEORPROVINCE
        {
            get
            {
                return this._STATEORPROVINCE;
            }
            set
            {
                if (string.Equals(this._STATEORPROVINCE, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("STATEORPROVINCE");
                this._STATEORPROVINCE = value;
                this.OnPropertyChanged("STATEORPROVINCE");
            }
        }

        public string CITY
        {
            get
            {
                return this._CITY;
            }
            set
            {
                if (string.Equals(this._CITY, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("CITY");
                this._CITY = value;
                this.OnPropertyChanged("CITY");
            }
        }

        public string POSTALCODE
        {
            get
            {
                return this._POSTALCODE;
            }
            set
            {
                if (string.Equals(this._POSTALCODE, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("POSTALCODE");
                this._POSTALCODE = value;
                this.OnPropertyChanged("POSTALCODE");
            }
        }

        public string PHONE
        {
            get
            {
                return this._PHONE;
            }
            set
            {
                if (string.Equals(this._PHONE, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("PHONE");
                this._PHONE = value;
                this.OnPropertyChanged("PHONE");
            }
        }

        public string CELL
        {
            get
            {
                return this._CELL;
            }
            set
            {
                if (string.Equals(this._CELL, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("CELL");
                this._CELL = value;
                this.OnPropertyChanged("CELL");
            }
        }

        public string FAX
        {
            get
            {
                return this._FAX;
            }
            set
            {
                if (string.Equals(this._FAX, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("FAX");
                this._FAX = value;
                this.OnPropertyChanged("FAX");
            }
        }

        public string EMAIL
        {
            get
            {
                return this._EMAIL;
            }
            set
            {
                if (string.Equals(this._EMAIL, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("EMAIL");
                this._EMAIL = value;
                this.OnPropertyChanged("EMAIL");
            }
        }

        public Nullable<global::System.DateTime> LASTSCANNEDDATE
        {
            get
            {
                return this._LASTSCANNEDDATE;
            }
            set
            {
                if (this._LASTSCANNEDDATE == value)
                {
                    return;
                }
                this.OnPropertyChanging("LASTSCANNEDDATE");
                this._LASTSCANNEDDATE = value;
                this.OnPropertyChanged("LASTSCANNEDDATE");
            }
        }

        public string INSURANCE
        {
            get
            {
                return this._INSURANCE;
            }
            set
            {
                if (string.Equals(this._INSURANCE, value, global::System.StringComparison.Ordinal))
                {
                    return;
                }
                this.OnPropertyChanging("INSURANCE");
                this._INSURANCE = value;
                this.OnPropertyChanged("INSURANCE");
            }
        }

        public Nullable<global::System.DateTime> TDATE
        {
            get
            {
                return this._TDATE;
            }
            set
            {
                if (this._TDATE == value)
                {
                    return;
                }
                this.OnPropertyChanging("TDATE");
                this._TDATE = value;
                this.OnPropertyChanged("TDATE");
            }
        }

        public Nullable<short> DELETIONCODE
        {
            get
            {
                return this._DELETIONCODE;
            }
            set
            {
                // The code is stored as given; this class gives no meaning to any value and does
                // nothing else when it changes.
                if (this._DELETIONCODE == value)
                {
                    return;
                }
                this.OnPropertyChanging("DELETIONCODE");
                this._DELETIONCODE = value;
                this.OnPropertyChanged("DELETIONCODE");
            }
        }

        /// <summary>
        /// NonSerialized on the backing delegate keeps subscribers out of binary serialization of
        /// the entity, so a deserialized copy starts with no PropertyChanged handlers.
        /// </summary>
        [field: NonSerialized()]
        private global::System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        /// <summary>
        /// Each add reads the current invocation list, builds a combined list, and swaps it in only
        /// if the field still holds the list it read. If another thread subscribed or unsubscribed
        /// in between, CompareExchange returns that newer list and the loop retries from it, so
        /// concurrent subscriptions are not lost.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                global::System.ComponentModel.PropertyChangedEventHandler handler2;
                global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                do
                {
                    handler2 = handler;
                    global::System.ComponentModel.PropertyChangedEventHandler handler3 = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(handler2, value);
                    handler = global::System.Threading.Interlocked.CompareExchange<global::System.ComponentModel.PropertyChangedEventHandler>(ref this.PropertyChangedEvent, handler3, handler2);
                }
                while (((object)handler) != ((object)handler2));
            }
            // Delegate.Remove drops the last matching occurrence of value. Removing a handler that
            // was never added leaves the list unchanged, and removing the only handler sets the
            // field to null, which OnPropertyChanged checks for.
            remove
            {
                global::System.ComponentModel.PropertyChangedEventHandler handler2;
                global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                do
                {
                    handler2 = handler;
                    global::System.ComponentModel.PropertyChangedEventHandler handler3 = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(handler2, value);
                    handler = global::System.Threading.Interlocked.CompareExchange<global::System.ComponentModel.PropertyChangedEventHandler>(ref this.PropertyChangedEvent, handler3, handler2);
                }
                while (((object)handler) != ((object)handler2));
            }
        }
        /// <summary>
        /// Every setter calls this after the store. The field is copied to a local first, so an
        /// unsubscribe on another thread that nulls the field between the check and the call cannot
        /// cause a NullReferenceException. A throwing handler propagates out of the setter with the
        /// new value already stored. Because it is public and virtual, it can be called from
        /// outside or overridden, for any name.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var propertyChanged = this.PropertyChangedEvent;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// This backs PropertyChanging in the same way PropertyChangedEvent backs PropertyChanged,
        /// and it stays null until the first handler is added.
        /// </summary>
        private global::System.ComponentModel.PropertyChangingEventHandler PropertyChangingEvent;
        /// <summary>
        /// This uses the same compare-and-swap subscription loop as PropertyChanged, applied to the
        /// list of changing handlers.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                global::System.ComponentModel.PropertyChangingEventHandler handler2;
                global::System.ComponentModel.PropertyChangingEventHandler handler = this.PropertyChangingEvent;
                do
                {
                    handler2 = handler;
                    global::System.ComponentModel.PropertyChangingEventHandler handler3 = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Combine(handler2, value);
                    handler = global::System.Threading.Interlocked.CompareExchange<global::System.ComponentModel.PropertyChangingEventHandler>(ref this.PropertyChangingEvent, handler3, handler2);
                }
                while (((object)handler) != ((object)handler2));
            }
            remove
            {
                global::System.ComponentModel.PropertyChangingEventHandler handler2;
                global::System.ComponentModel.PropertyChangingEventHandler handler = this.PropertyChangingEvent;
                do
                {
                    handler2 = handler;
                    global::System.ComponentModel.PropertyChangingEventHandler handler3 = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Remove(handler2, value);
                    handler = global::System.Threading.Interlocked.CompareExchange<global::System.ComponentModel.PropertyChangingEventHandler>(ref this.PropertyChangingEvent, handler3, handler2);
                }
                while (((object)handler) != ((object)handler2));
            }
        }
        /// <summary>
        /// Every setter calls this before the store, with the same local-copy null check as
        /// OnPropertyChanged. Handlers run synchronously on the setter's thread, so a handler that
        /// throws stops the setter before the field is written.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName)
        {
            var propertyChanging = this.PropertyChangingEvent;
            if (propertyChanging != null)
            {
                propertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}
