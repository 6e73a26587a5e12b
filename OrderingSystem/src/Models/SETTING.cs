/*
 * Holds one record of twenty-one values, and raises the standard before- and after-change events
 * when a setter receives a value that differs from the stored one. The values are seventeen
 * nullable shorts, two strings, an int ID and a nullable date. Every setter runs one sequence:
 * equality test, OnPropertyChanging, store, OnPropertyChanged. As a result, subscribers see the
 * old value in the first event and the new one in the second. No value is range-checked, and null
 * is a state distinct from every number, including 0. Handler lists live in two delegate fields
 * shared by the event accessors and the raise methods, and compare-and-swap loops replace them so
 * subscription needs no lock.
 */
namespace OrderingSystem.Models {
    using System;
    using System.ComponentModel;
    
    
    public class SETTING : INotifyPropertyChanged, INotifyPropertyChanging {
        
        private int iDField;
        
        private string dOCTORIDField;
        
        /// <summary>
        /// Every short field here is Nullable&lt;short&gt;, so a new instance starts with each one
        /// null rather than 0, and reading .Value on one that was never set throws
        /// InvalidOperationException.
        /// </summary>
        private Nullable<short> lENGTHUNITField;
        
        private Nullable<short> wEIGHTUNITField;
        
        private Nullable<short> sHOESIZEUNITField;
        
        private Nullable<short> hASVOICEField;
        
        private Nullable<short> sCANAUTOSAVEField;
        
        private Nullable<short> dOSTATICField;
        
        private Nullable<short> dOPOSTURALField;
        
        private Nullable<short> rTSPEEDField;
        
        private Nullable<short> pATIENTSORTMODEField;
        
        private Nullable<short> pATIENTINFOOPTIONField;
        
        private Nullable<short> aRCHITECHDEFAULTVIEWField;
        
        private Nullable<short> sHOWNAVIGATIONPANEField;
        
        private Nullable<short> hASGAITSCANField;
        
        private Nullable<short> hASARCHITECHField;
        
        /// <summary>
        /// A free-form string stored as given; nothing here parses or checks its format.
        /// </summary>
        private string rESOURCEDISPLAYORDERField;
        
        private Nullable<short> iSSHOWADDMODSINONEVIEWField;
        
        private Nullable<System.DateTime> cREATEDDATEField;
        
        private Nullable<short> dELETIONCODEField;
        
        private Nullable<short> pROMPTONEXITField;
        
        /// <summary>
        /// Serializers that honour NonSerializedAttribute skip this subscriber list, so handlers
        /// are not stored with the settings.
        /// </summary>
        [NonSerialized()]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        private PropertyChangingEventHandler PropertyChangingEvent;

        /// <summary>
        /// ID is a plain int, so it can never be null and starts at 0; the setter raises events for
        /// any other value.
        /// </summary>
        public int ID
        {
            get
            {
                return this.iDField;
            }

            set
            {
                // Plain == on int: assigning the current value is a no-op with no notifications.
                if ((this.iDField == value) == false)
                {
                    this.OnPropertyChanging("ID");
                    this.iDField = value;
                    this.OnPropertyChanged("ID");
                }
            }
        }
        
        public string DOCTORID {
            get { return this.dOCTORIDField; }
            set {
                // Ordinal comparison: strings differing only in case count as different, null and
                // "" count as different, and two nulls count as equal.
                if ((string.Equals(dOCTORIDField, value, System.StringComparison.Ordinal) == false)) {
                    this.OnPropertyChanging("DOCTORID");
                    this.dOCTORIDField = value;
                    this.OnPropertyChanged("DOCTORID");
                }
            }
        }
        
        public Nullable<short> LENGTHUNIT {
            get { return this.lENGTHUNITField; }
            set {
                // Nullable<short>.Equals is true for two nulls or two equal numbers: null to 0
                // raises both events, 0 to 0 raises none, and 0 to null raises both again.
                if ((lENGTHUNITField.Equals(value) == false)) {
                    // PropertyChanging handlers see the old LENGTHUNIT because the field has not
                    // been written yet; an exception from one leaves it unwritten.
                    this.OnPropertyChanging("LENGTHUNIT");
                    this.lENGTHUNITField = value;
                    this.OnPropertyChanged("LENGTHUNIT");
                }
            }
        }
        
        public Nullable<short> WEIGHTUNIT {
            get { return this.wEIGHTUNITField; }
            set {
                if ((wEIGHTUNITField.Equals(value) == false)) {
                    this.OnPropertyChanging("WEIGHTUNIT");
                    this.wEIGHTUNITField = value;
                    this.OnPropertyChanged("WEIGHTUNIT");
                }
            }
        }
        
        public Nullable<short> SHOESIZEUNIT {
            get { return this.sHOESIZEUNITField; }
            set {
                if ((sHOESIZEUNITField.Equals(value) == false)) {
                    this.OnPropertyChanging("SHOESIZEUNIT");
                    this.sHOESIZEUNITField = value;
                    this.OnPropertyChanged("SHOESIZEUNIT");
                }
            }
        }
        
        public Nullable<short> HASVOICE {
            get { return this.hASVOICEField; }
            set {
                if ((hASVOICEField.Equals(value) == false)) {
                    this.OnPropertyChanging("HASVOICE");
                    this.hASVOICEField = value;
                    this.OnPropertyChanged("HASVOICE");
                }
            }
        }
        
        public Nullable<short> SCANAUTOSAVE {
            get { return this.sCANAUTOSAVEField; }
            set {
                if ((sCANAUTOSAVEField.Equals(value) == false)) {
                    this.OnPropertyChanging("SCANAUTOSAVE");
                    this.sCANAUTOSAVEField = value;
                    this.OnPropertyChanged("SCANAUTOSAVE");
                }
            }
        }
        
        public Nullable<short> DOSTATIC {
            get { return this.dOSTATICField; }
            set {
                if ((dOSTATICField.Equals(value) == false)) {
                    this.OnPropertyChanging("DOSTATIC");
                    this.dOSTATICField = value;
                    this.OnPropertyChanged("DOSTATIC");
                }
            }
        }
        
        public Nullable<short> DOPOSTURAL {
            get { return this.dOPOSTURALField; }
            set {
                if ((dOPOSTURALField.Equals(value) == false)) {
                    this.OnPropertyChanging("DOPOSTURAL");
                    this.dOPOSTURALField = value;
                    this.OnPropertyChanged("DOPOSTURAL");
                }
            }
        }
        
        public Nullable<short> RTSPEED {
            get { return this.rTSPEEDField; }
            set {
                // Same rule as the other nullable shorts: only a switch between null and a number,
                // or between two different numbers, raises events.
                if ((rTSPEEDField.Equals(value) == false)) {
                    this.OnPropertyChanging("RTSPEED");
                    this.rTSPEEDField = value;
                    this.OnPropertyChanged("RTSPEED");
                }
            }
        }
        
        public Nullable<short> PATIENTSORTMODE {
            get { return this.pATIENTSORTMODEField; }
            set {
                if ((pATIENTSORTMODEField.Equals(value) == false)) {
                    this.OnPropertyChanging("PATIENTSORTMODE");
                    this.pATIENTSORTMODEField = value;
                    this.OnPropertyChanged("PATIENTSORTMODE");
                }
            }
        }
        
        public Nullable<short> PATIENTINFOOPTION {
            get { return this.pATIENTINFOOPTIONField; }
            set {
                if ((pATIENTINFOOPTIONField.Equals(value) == false)) {
                    this.OnPropertyChanging("PATIENTINFOOPTION");
                    this.pATIENTINFOOPTIONField = value;
                    this.OnPropertyChanged("PATIENTINFOOPTION");
                }
            }
        }
        
        public Nullable<short> ARCHITECHDEFAULTVIEW {
            get { return this.aRCHITECHDEFAULTVIEWField; }
            set {
                if ((aRCHITECHDEFAULTVIEWField.Equals(value) == false)) {
                    this.OnPropertyChanging("ARCHITECHDEFAULTVIEW");
                    this.aRCHITECHDEFAULTVIEWField = value;
                    this.OnPropertyChanged("ARCHITECHDEFAULTVIEW");
                }
            }
        }
        
        public Nullable<short> SHOWNAVIGATIONPANE {
            get { return this.sHOWNAVIGATIONPANEField; }
            set {
                if ((sHOWNAVIGATIONPANEField.Equals(value) == false)) {
                    this.OnPropertyChanging("SHOWNAVIGATIONPANE");
                    this.sHOWNAVIGATIONPANEField = value;
                    this.OnPropertyChanged("SHOWNAVIGATIONPANE");
                }
            }
        }
        
        public Nullable<short> HASGAITSCAN {
            get { return this.hASGAITSCANField; }
            set {
                if ((hASGAITSCANField.Equals(value) == false)) {
                    this.OnPropertyChanging("HASGAITSCAN");
                    this.hASGAITSCANField = value;
                    this.OnPropertyChanged("HASGAITSCAN");
                }
            }
        }
        
        public Nullable<short> HASARCHITECH {
            get { return this.hASARCHITECHField; }
            set {
                if ((hASARCHITECHField.Equals(value) == false)) {
                    this.OnPropertyChanging("HASARCHITECH");
                    this.hASARCHITECHField = value;
                    this.OnPropertyChanged("HASARCHITECH");
                }
            }
        }
        
        public string RESOURCEDISPLAYORDER {
            get { return this.rESOURCEDISPLAYORDERField; }
            set {
                // A change in case or whitespace alone raises both events, because the comparison
                // is ordinal with no trimming.
                if ((string.Equals(rESOURCEDISPLAYORDERField, value, System.StringComparison.Ordinal) == false)) {
                    this.OnPropertyChanging("RESOURCEDISPLAYORDER");
                    this.rESOURCEDISPLAYORDERField = value;
                    this.OnPropertyChanged("RESOURCEDISPLAYORDER");
                }
            }
        }
        
        public Nullable<short> ISSHOWADDMODSINONEVIEW {
            get { return this.iSSHOWADDMODSINONEVIEWField; }
            set {
                if ((iSSHOWADDMODSINONEVIEWField.Equals(value) == false)) {
                    this.OnPropertyChanging("ISSHOWADDMODSINONEVIEW");
                    this.iSSHOWADDMODSINONEVIEWField = value;
                    this.OnPropertyChanged("ISSHOWADDMODSINONEVIEW");
                }
            }
        }
        
        public Nullable<System.DateTime> CREATEDDATE {
            get { return this.cREATEDDATEField; }
            set {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different DateTimeKind raises no events and keeps the stored Kind.
                if ((cREATEDDATEField.Equals(value) == false)) {
                    this.OnPropertyChanging("CREATEDDATE");
                    this.cREATEDDATEField = value;
                    this.OnPropertyChanged("CREATEDDATE");
                }
            }
        }
        
        public Nullable<short> DELETIONCODE {
            get { return this.dELETIONCODEField; }
            set {
                // Nullable here, unlike the non-nullable DELETIONCODE in SCANREVIEWCOMMENT, so
                // null and 0 are separate states, and moving between them raises both events.
                if ((dELETIONCODEField.Equals(value) == false)) {
                    this.OnPropertyChanging("DELETIONCODE");
                    this.dELETIONCODEField = value;
                    this.OnPropertyChanged("DELETIONCODE");
                }
            }
        }
        
        public Nullable<short> PROMPTONEXIT {
            get { return this.pROMPTONEXITField; }
            set {
                if ((pROMPTONEXITField.Equals(value) == false)) {
                    this.OnPropertyChanging("PROMPTONEXIT");
                    this.pROMPTONEXITField = value;
                    this.OnPropertyChanged("PROMPTONEXIT");
                }
            }
        }

        /// <summary>
        /// Subscribing swaps a new combined delegate into PropertyChangedEvent without a lock, so
        /// concurrent subscribers from several threads are all kept.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Snapshot of the list; the retry loop below rebuilds from the latest value
                // whenever another thread wins the race.
                System.ComponentModel.PropertyChangedEventHandler h = PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler h2;
                do
                {
                    h2 = h;
                    // Combine builds a new delegate and leaves h2 untouched; a null h2 yields
                    // value alone, and a handler added twice runs twice per change.
                    System.ComponentModel.PropertyChangedEventHandler h3 = (System.ComponentModel.PropertyChangedEventHandler)
                        Delegate.Combine(h2, value);
                    // Writes h3 only if the field still holds h2, and returns the value it found.
                    // The reference comparison in the loop test ends the loop exactly when the
                    // write took effect, rather than using delegate ==, which matches by content.
                    h = System.Threading.Interlocked.CompareExchange(
                        ref PropertyChangedEvent, h3, h2);
                } while ((object)h != (object)h2);
            }
            // Unsubscribing uses the same retry loop with Delegate.Remove, which drops the last
            // matching occurrence; removing the only handler leaves the field null, and removing
            // one never added leaves it unchanged.
            remove
            {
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
        /// Public and virtual: derived classes can override it to observe every change, and any
        /// caller can raise the event for an arbitrary name.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName) {
            // Reading the field once into a local keeps a concurrent unsubscribe from nulling it
            // between the null test and the call.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = PropertyChangedEvent;
            // With no subscribers the field is null and nothing is raised, so setting properties
            // on a fresh instance costs only the comparison and store.
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Same lock-free add and remove as PropertyChanged, but on the separate
        /// PropertyChangingEvent field, so handlers of one event never receive the other.
        /// </summary>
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
                    // The write lands only when no other thread changed the list since the
                    // snapshot; otherwise the loop retries with the value returned.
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
                    // Delegate.Remove on a null list returns null, so unsubscribing before anyone
                    // subscribed leaves the field null.
                    System.ComponentModel.PropertyChangingEventHandler h3 = (System.ComponentModel.PropertyChangingEventHandler)
                        Delegate.Remove(h2, value);
                    h = System.Threading.Interlocked.CompareExchange(
                        ref PropertyChangingEvent, h3, h2);
                } while ((object)h != (object)h2);
            }
        }

        /// <summary>
        /// Setters call this before storing, so handlers see the old value; handlers run
        /// synchronously on the setter's thread, in subscription order.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName)
        {
            System.ComponentModel.PropertyChangingEventHandler propertyChanging = PropertyChangingEvent;
            if ((propertyChanging != null)) {
                propertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}
