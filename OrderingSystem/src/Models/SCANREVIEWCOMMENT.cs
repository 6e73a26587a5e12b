/*
 * Holds one record of ten values and announces every change to them through the two standard
 * change-notification events. Each public property wraps a private backing field. Its setter
 * compares the incoming value with the stored one and acts only when they differ: it calls
 * OnPropertyChanging, stores the value, then calls OnPropertyChanged with the property's name as a
 * literal string. Subscribers attach through custom event accessors that swap the shared delegate
 * fields with a compare-and-swap loop instead of a lock, and the two raise methods read those same
 * fields. Values are stored as given, with no range or format checks.
 */
namespace OrderingSystem.Models {
    using System;
    using System.ComponentModel;
    
    
    public class SCANREVIEWCOMMENT : INotifyPropertyChanged, INotifyPropertyChanging {
        
        private string cOMMENTIDField;
        
        private string sCANIDField;
        
        private string uSERIDField;
        
        private string cOMMENTSField;
        
        private Nullable<int> pARTYIDField;
        
        private string pARTYField;
        
        private Nullable<int> fLAGField;
        
        private Nullable<System.DateTime> uPDATEDONField;
        
        private short dELETIONCODEField;
        
        private Nullable<System.DateTime> tDATEField;
        
        /// <summary>
        /// Serializers that honour NonSerializedAttribute skip this subscriber list, so attached
        /// handlers are not written out with the record's values.
        /// </summary>
        [NonSerialized()]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// Holds the combined PropertyChanging handlers; null means nobody is subscribed, and it
        /// changes only through the PropertyChanging accessors below.
        /// </summary>
        private System.ComponentModel.PropertyChangingEventHandler PropertyChangingEvent;

        public string COMMENTID {
            get { return this.cOMMENTIDField; }
            set {
                // Ordinal comparison matches exact characters: "abc" to "ABC" counts as a change
                // and raises both events, null to null does not, and null to "" does.
                if ((string.Equals(cOMMENTIDField, value, System.StringComparison.Ordinal) == false)) {
                    // Raised before the field changes, so PropertyChanging handlers still read the
                    // old value; if one throws, the exception leaves the setter and the field
                    // keeps its old value.
                    this.OnPropertyChanging("COMMENTID");
                    this.cOMMENTIDField = value;
                    // Raised after the store, so handlers read the new value; an exception thrown
                    // here leaves the new value in place.
                    this.OnPropertyChanged("COMMENTID");
                }
            }
        }
        
        public string SCANID {
            get { return this.sCANIDField; }
            set {
                if ((string.Equals(sCANIDField, value, System.StringComparison.Ordinal) == false)) {
                    this.OnPropertyChanging("SCANID");
                    this.sCANIDField = value;
                    this.OnPropertyChanged("SCANID");
                }
            }
        }
        
        public string USERID {
            get { return this.uSERIDField; }
            set {
                if ((string.Equals(uSERIDField, value, System.StringComparison.Ordinal) == false)) {
                    this.OnPropertyChanging("USERID");
                    this.uSERIDField = value;
                    this.OnPropertyChanged("USERID");
                }
            }
        }
        
        public string COMMENTS {
            get { return this.cOMMENTSField; }
            set {
                if ((string.Equals(cOMMENTSField, value, System.StringComparison.Ordinal) == false)) {
                    this.OnPropertyChanging("COMMENTS");
                    this.cOMMENTSField = value;
                    this.OnPropertyChanged("COMMENTS");
                }
            }
        }
        
        public Nullable<int> PARTYID {
            get { return this.pARTYIDField; }
            set {
                // Nullable Equals treats two nulls as equal and otherwise compares the wrapped
                // ints: null to 5 raises both events, while 5 to 5 or null to null raises none.
                if ((pARTYIDField.Equals(value) == false)) {
                    this.OnPropertyChanging("PARTYID");
                    this.pARTYIDField = value;
                    this.OnPropertyChanged("PARTYID");
                }
            }
        }
        
        public string PARTY {
            get { return this.pARTYField; }
            set {
                if ((string.Equals(pARTYField, value, System.StringComparison.Ordinal) == false)) {
                    this.OnPropertyChanging("PARTY");
                    this.pARTYField = value;
                    this.OnPropertyChanged("PARTY");
                }
            }
        }
        
        public Nullable<int> FLAG {
            get { return this.fLAGField; }
            set {
                if ((fLAGField.Equals(value) == false)) {
                    this.OnPropertyChanging("FLAG");
                    this.fLAGField = value;
                    this.OnPropertyChanged("FLAG");
                }
            }
        }
        
        public Nullable<System.DateTime> UPDATEDON {
            get { return this.uPDATEDONField; }
            set {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different DateTimeKind counts as no change: neither event fires and the stored
                // Kind stays as it was.
                if ((uPDATEDONField.Equals(value) == false)) {
                    this.OnPropertyChanging("UPDATEDON");
                    this.uPDATEDONField = value;
                    this.OnPropertyChanged("UPDATEDON");
                }
            }
        }
        
        public short DELETIONCODE {
            get { return this.dELETIONCODEField; }
            set {
                // Unlike the nullable properties, this short has no null state; a new instance
                // starts at 0, and assigning 0 before any other value raises no events.
                if ((this.dELETIONCODEField == value) == false) {
                    this.OnPropertyChanging("DELETIONCODE");
                    this.dELETIONCODEField = value;
                    this.OnPropertyChanged("DELETIONCODE");
                }
            }
        }
        
        public Nullable<System.DateTime> TDATE {
            get { return this.tDATEField; }
            set {
                if ((tDATEField.Equals(value) == false)) {
                    this.OnPropertyChanging("TDATE");
                    this.tDATEField = value;
                    this.OnPropertyChanged("TDATE");
                }
            }
        }

        /// <summary>
        /// Adding a handler swaps a new combined delegate into the field without taking a lock, so
        /// subscriptions made from several threads at once are all kept.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Snapshot of the current list; the loop below retries with a fresh snapshot
                // whenever another thread changed the field in between.
                System.ComponentModel.PropertyChangedEventHandler h = PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler h2;
                do
                {
                    h2 = h;
                    // Delegate.Combine returns a new delegate and leaves h2 untouched; with h2
                    // null the result is just value, and a handler added twice runs twice per
                    // change.
                    System.ComponentModel.PropertyChangedEventHandler h3 = (System.ComponentModel.PropertyChangedEventHandler)
                        Delegate.Combine(h2, value);
                    // CompareExchange stores h3 only if the field still holds h2, and returns what
                    // it found. The object casts in the loop test compare references rather than
                    // using delegate equality, which matches by content, so the loop ends exactly
                    // when the swap took effect.
                    h = System.Threading.Interlocked.CompareExchange(
                        ref PropertyChangedEvent, h3, h2);
                } while ((object)h != (object)h2);
            }
            remove
            {
                // Delegate.Remove drops the last occurrence of value's invocation list. Removing a
                // handler that was never added leaves the list unchanged, and removing the only
                // one sets the field back to null.
                System.ComponentModel.PropertyChangedEventHandler h = PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler h2;
                do
                {
                    h2 = h;
                    System.ComponentModel.PropertyChangedEventHandler h3 = (System.ComponentModel.PropertyChangedEventHandler)
                        Delegate.Remove(h2, value);
                    h = System.Threading.Interlocked.CompareExchange(
                        ref PropertyChangedEvent, h3, h2);
                } while ((object)h != (object)h2);
            }
        }

        /// <summary>
        /// Public and virtual, so derived classes can hook every change, and outside callers can
        /// raise the event for any name, including one that matches no property.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName){
            // Copying to a local before the null test means a handler removed on another thread
            // between the test and the call cannot cause a null dereference.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = PropertyChangedEvent;
            if ((propertyChanged != null)) {
                // Handlers run synchronously on the setter's thread, in the order they were added,
                // before the setter returns.
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                System.ComponentModel.PropertyChangingEventHandler h = PropertyChangingEvent;
                System.ComponentModel.PropertyChangingEventHandler h2;
                do
                {
                    h2 = h;
                    System.ComponentModel.PropertyChangingEventHandler h3 = (System.ComponentModel.PropertyChangingEventHandler)
                        Delegate.Combine(h2, value);
                    h = System.Threading.Interlocked.CompareExchange(
                        ref PropertyChangingEvent, h3, h2);
                } while ((object)h != (object)h2);
            }
            remove
            {
                System.ComponentModel.PropertyChangingEventHandler h = PropertyChangingEvent;
                System.ComponentModel.PropertyChangingEventHandler h2;
                do
                {
                    h2 = h;
                    System.ComponentModel.PropertyChangingEventHandler h3 = (System.ComponentModel.PropertyChangingEventHandler)
                        Delegate.Remove(h2, value);
                    h = System.Threading.Interlocked.CompareExchange(
                        ref PropertyChangingEvent, h3, h2);
                } while ((object)h != (object)h2);
            }
        }

        /// <summary>
        /// Mirrors OnPropertyChanged for the before-change event; setters call it first, then
        /// store, then call OnPropertyChanged.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName){ 
            System.ComponentModel.PropertyChangingEventHandler propertyChanging = PropertyChangingEvent;
            if ((propertyChanging != null)) {
                propertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}
