/*
 * Holds one add-on's text for one language code: name, description, usage text, recommendation and
 * contraindication, plus a creation date and an active flag, with ADDMODLANGUAGEID as the entity
 * key. Every property setter follows the same sequence: it compares the new value with the stored
 * one and returns silently when they are equal, otherwise it raises PropertyChanging, stores the
 * value and raises PropertyChanged with the property's own name. Both events keep their
 * subscribers in NonSerialized delegate fields, updated with compare-and-swap loops so concurrent
 * subscribe and unsubscribe calls do not overwrite each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Threading;

namespace OrderingSystem.Models
{
    /// <summary>
    /// Translated text for one add-on in one language. It implements the change events itself
    /// because it does not derive from EntityObject.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    public class ADDMODLANGUAGE: INotifyPropertyChanged, INotifyPropertyChanging
    {
        private string _addmodlanguageid;
        private string _addmodid;
        private string _lang;
        /// <summary>
        /// CREATEDDATE does not allow nulls and is a DateTime, so an unset value defaults to
        /// DateTime.MinValue.
        /// </summary>
        private System.DateTime _createddate;
        /// <summary>
        /// Stored as a short rather than a bool, so the setter compares numbers and any short value
        /// is accepted as it stands.
        /// </summary>
        private short _isactive;
        private string _addmodname;
        private string _description;
        /// <summary>
        /// The field is named _foruseldesc but backs FORUSEDESC; notifications carry the property
        /// name, so renaming the field does not affect bindings.
        /// </summary>
        private string _foruseldesc;
        private string _labrecommendation;
        private string _contraindication;
    
        /// <summary>
        /// This is the only property marked as the entity key, so two instances with the same
        /// ADDMODLANGUAGEID are treated as the same row.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public string ADDMODLANGUAGEID
        {
            get
            {
                return this._addmodlanguageid;
            }
            set
            {
                // String != compares contents ordinally, so assigning an equal string raises no
                // events, while null and an empty string count as different and do raise them.
                if (this._addmodlanguageid != value)
                {
                    // Changing fires before the store and Changed after it, so PropertyChanging
                    // handlers still read the old value through the getter.
                    this.OnPropertyChanging("ADDMODLANGUAGEID");
                    this._addmodlanguageid = value;
                    this.OnPropertyChanged("ADDMODLANGUAGEID");
                }
            }
        }
    
        /// <summary>
        /// Unlike the key and LANG, this value is mapped as nullable.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ADDMODID
        {
            get
            {
                return this._addmodid;
            }
            set
            {
                if (this._addmodid != value)
                {
                    this.OnPropertyChanging("ADDMODID");
                    this._addmodid = value;
                    this.OnPropertyChanged("ADDMODID");
                }
            }
        }
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string LANG
        {
            get
            {
                return this._lang;
            }
            set
            {
                if (this._lang != value)
                {
                    this.OnPropertyChanging("LANG");
                    this._lang = value;
                    this.OnPropertyChanged("LANG");
                }
            }
        }
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public System.DateTime CREATEDDATE
        {
            get
            {
                return this._createddate;
            }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different Kind raises no events and keeps the old Kind.
                if (this._createddate != value)
                {
                    this.OnPropertyChanging("CREATEDDATE");
                    this._createddate = value;
                    this.OnPropertyChanged("CREATEDDATE");
                }
            }
        }
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public short ISACTIVE
        {
            get
            {
                return this._isactive;
            }
            set
            {
                // Same compare-then-notify pattern on a short; for example, changing 1 to 0 raises
                // both events, while assigning 1 again raises none.
                if (this._isactive != value)
                {
                    this.OnPropertyChanging("ISACTIVE");
                    this._isactive = value;
                    this.OnPropertyChanged("ISACTIVE");
                }
            }
        }
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ADDMODNAME
        {
            get
            {
                return this._addmodname;
            }
            set
            {
                if (this._addmodname != value)
                {
                    this.OnPropertyChanging("ADDMODNAME");
                    this._addmodname = value;
                    this.OnPropertyChanged("ADDMODNAME");
                }
            }
        }
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string DESCRIPTION
        {
            get
            {
                return this._description;
            }
            set
            {
                if (this._description != value)
                {
                    this.OnPropertyChanging("DESCRIPTION");
                    this._description = value;
                    this.OnPropertyChanged("DESCRIPTION");
                }
            }
        }
    
        /// <summary>
        /// The same pattern applies here, but the getter and setter use the _foruseldesc field.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string FORUSEDESC
        {
            get
            {
                return this._foruseldesc;
            }
            set
            {
                if (this._foruseldesc != value)
                {
                    this.OnPropertyChanging("FORUSEDESC");
                    this._foruseldesc = value;
                    this.OnPropertyChanged("FORUSEDESC");
                }
            }
        }
    
        /// <summary>
        /// Apart from the attribute spacing, this property and CONTRAINDICATION follow the same
        /// nullable string pattern as DESCRIPTION.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public string LABRECOMMENDATION
        {
            get
            {
                return this._labrecommendation;
            }
            set
            {
                if (this._labrecommendation != value)
                {
                    this.OnPropertyChanging("LABRECOMMENDATION");
                    this._labrecommendation = value;
                    this.OnPropertyChanged("LABRECOMMENDATION");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public string CONTRAINDICATION
        {
            get
            {
                return this._contraindication;
            }
            set
            {
                if (this._contraindication != value)
                {
                    this.OnPropertyChanging("CONTRAINDICATION");
                    this._contraindication = value;
                    this.OnPropertyChanged("CONTRAINDICATION");
                }
            }
        }

        #region Notify handlers

        /// <summary>
        /// The handler field is not serialized, so subscribers are lost after binary
        /// deserialization and the field comes back null.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler __propertyChanged;
        /// <summary>
        /// Explicit accessors replace the compiler's default event storage, so the delegate lives
        /// in the NonSerialized field declared just above.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // The first snapshot seeds the loop; each retry reuses the value CompareExchange
                // returned instead of reading the field again.
                PropertyChangedEventHandler handler = this.__propertyChanged;
                PropertyChangedEventHandler handler2;
                // This is a lock-free add: it combines with a snapshot and retries until no other
                // thread has replaced the delegate in the meantime.
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)System.Delegate.Combine(handler2, value);
                    // CompareExchange stores the combined delegate only if the field still equals
                    // the snapshot, and it returns the prior value. If another thread changed the
                    // field, that value differs, so the loop repeats with it.
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.__propertyChanged, handler3, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                PropertyChangedEventHandler handler = this.__propertyChanged;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    // Delegate.Remove removes the last matching occurrence, so a handler added
                    // twice needs two removals; removing the only handler leaves the field null.
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)System.Delegate.Remove(handler2, value);
                    // Removal uses the same compare-and-swap retry. Removing a handler that was
                    // never added leaves the list unchanged.
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.__propertyChanged, handler3, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Each setter calls this after storing its field, so handlers run synchronously on the
        /// setter's thread and see the new value. Being virtual, derived types can change or
        /// suppress the notice.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is read once into a local, so a concurrent unsubscribe cannot null it
            // between the check and the call.
            PropertyChangedEventHandler handler = this.__propertyChanged;
            // With no subscribers, nothing is allocated and nothing is raised.
            if (!(handler == null))
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Like the PropertyChanged field, this field is NonSerialized, so binary serialization
        /// leaves its subscribers out.
        /// </summary>
        [NonSerialized]
        private PropertyChangingEventHandler _propertyChanging;
        /// <summary>
        /// Mirrors PropertyChanged, with its own delegate field, so the two events can have
        /// different subscribers.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler handler = this._propertyChanging;
                PropertyChangingEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangingEventHandler handler3 = (PropertyChangingEventHandler)System.Delegate.Combine(handler2, value);
                    // The same compare-and-swap retry as for PropertyChanged, applied to the
                    // changing delegate.
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this._propertyChanging, handler3, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                PropertyChangingEventHandler handler = this._propertyChanging;
                PropertyChangingEventHandler handler2;
                do
                {
                    handler2 = handler;
                    // A remove for a handler that is not subscribed returns the list unchanged, so
                    // the swap succeeds and the loop ends on its first pass.
                    PropertyChangingEventHandler handler3 = (PropertyChangingEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this._propertyChanging, handler3, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Setters call this before writing the field, so a handler can compare the current value
        /// with the one about to be stored.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName)
        {
            // Uses the same snapshot-then-invoke pattern as OnPropertyChanged.
            PropertyChangingEventHandler handler = this._propertyChanging;
            // An empty subscriber list skips building the event arguments.
            if (!(handler == null))
                handler(this, new PropertyChangingEventArgs(propertyName));
        }

        #endregion
    }
}
