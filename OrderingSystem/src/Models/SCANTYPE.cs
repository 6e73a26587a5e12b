/*
 * Holds a record of an int ID and two strings, and raises the standard before- and after-change
 * events whenever a setter receives a value that differs from the stored one. Setters, event
 * accessors and raise methods follow the same sequence as SCANREVIEWCOMMENT: compare, notify
 * changing, store, notify changed. Subscriber lists are kept in two delegate fields updated by
 * compare-and-swap loops.
 */
namespace OrderingSystem.Models {
    using System;
    using System.ComponentModel;
    
    public class SCANTYPE : INotifyPropertyChanged, INotifyPropertyChanging{
        
        private int iDField;
        
        private string dESCRIPTIONField;
        
        private string sTATUSField;
        
        /// <summary>
        /// Serializers that honour NonSerializedAttribute skip this field, so handlers do not
        /// travel with the data.
        /// </summary>
        [NonSerialized()]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        private PropertyChangingEventHandler PropertyChangingEvent;

        public int ID {
            get { return this.iDField; }
            set {
                // A new instance starts with ID 0, so assigning 0 first raises no events; any
                // other int raises PropertyChanging, then PropertyChanged.
                if ((this.iDField == value) == false) {
                    this.OnPropertyChanging("ID");
                    this.iDField = value;
                    this.OnPropertyChanged("ID");
                }
            }
        }

        public string DESCRIPTION {
            get { return this.dESCRIPTIONField; }
            set {
                // Ordinal equality: "Active" to "active" counts as a change, and null and "" are
                // distinct values, while two nulls are equal.
                if ((string.Equals(dESCRIPTIONField, value, System.StringComparison.Ordinal) == false)) {
                    this.OnPropertyChanging("DESCRIPTION");
                    this.dESCRIPTIONField = value;
                    this.OnPropertyChanged("DESCRIPTION");
                }
            }
        }
        
        public string STATUS {
            get { return this.sTATUSField; }
            set {
                // A change in case or whitespace alone raises both events, because the comparison
                // is ordinal with no trimming.
                if ((string.Equals(sTATUSField, value, System.StringComparison.Ordinal) == false)) {
                    this.OnPropertyChanging("STATUS");
                    this.sTATUSField = value;
                    this.OnPropertyChanged("STATUS");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Reads the current handler list; if another thread replaces it before the swap
                // below, CompareExchange returns the newer list and the loop rebuilds from it.
                System.ComponentModel.PropertyChangedEventHandler h = PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler h2;
                do
                {
                    h2 = h;
                    System.ComponentModel.PropertyChangedEventHandler h3 = (System.ComponentModel.PropertyChangedEventHandler)
                        Delegate.Combine(h2, value);
                    // The write succeeds only when the field still equals the snapshot by
                    // reference, which the object casts in the loop test check.
                    h = System.Threading.Interlocked.CompareExchange(
                        ref PropertyChangedEvent, h3, h2);
                } while ((object)h != (object)h2);
            }
            remove
            {
                // Removing a handler that is not subscribed yields the same list, so the swap
                // stores an identical value and the loop ends after one pass.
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

        public virtual void OnPropertyChanged(string propertyName){ 
            // The local copy keeps a concurrent unsubscribe from turning the field null between
            // the check and the call.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = PropertyChangedEvent;
            if ((propertyChanged != null)) {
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
        /// Setters call this before writing the field, so handlers see the old value, and an
        /// exception from one prevents the store.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName){
            System.ComponentModel.PropertyChangingEventHandler propertyChanging = PropertyChangingEvent;
            if ((propertyChanging != null)) {
                propertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}
