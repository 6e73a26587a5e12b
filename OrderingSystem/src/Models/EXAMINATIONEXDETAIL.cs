/*
 * Stores a string ID, nine nullable integer measurements and a nullable TDATE, each exposed as a
 * property that notifies listeners around every real change. Every setter follows the same path.
 * It compares the new value with the backing field, and only if they differ it calls
 * OnPropertyChanging, assigns, then calls OnPropertyChanged, passing the property name as a
 * literal string. No range or validation checks apply, so any int or null is accepted. Renaming a
 * property without also editing its two name strings leaves listeners hearing the old name.
 */
namespace OrderingSystem.Models
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel;

    public class EXAMINATIONEXDETAIL : INotifyPropertyChanged, INotifyPropertyChanging
    {
        private string _ID;

        private System.Nullable<int> _BIGTOEDORSIFLEXION;

        private System.Nullable<int> _ONESTRAYPOSITION;

        private System.Nullable<int> _ONESTRAYMOVEMENT;

        private System.Nullable<int> _FOREFOOTROM;

        private System.Nullable<int> _MIDFOOTROM;

        private System.Nullable<int> _ARCHHEIGHTNONWEIGHTBEARING;

        private System.Nullable<int> _ANKLEDORSIFLEXION;

        private System.Nullable<int> _STATICPOSITIONOFKNEE;

        private System.Nullable<int> _TYPEOFSHOEWORN;

        private System.Nullable<System.DateTime> _TDATE;

        /// <summary>
        /// Sets nothing, so every property reads as null on a new instance. Assignments made in an
        /// object initializer reach no listener, because none can subscribe before the initializer
        /// finishes.
        /// </summary>
        public EXAMINATIONEXDETAIL()
        {
        }

        public string ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                // String != compares contents ordinally and case-sensitively. Assigning an equal
                // string held in another instance raises nothing and keeps the old instance. "a"
                // to "A", or null to an empty string, counts as a change.
                if ((this._ID != value))
                {
                    // Raised before the field is written, so a handler reading ID still sees the
                    // old value. If a handler throws, the assignment and PropertyChanged are both
                    // skipped.
                    this.OnPropertyChanging("ID");
                    this._ID = value;
                    // Raised after the store; if this handler throws, the new value has already
                    // been kept.
                    this.OnPropertyChanged("ID");
                }
            }
        }

        public System.Nullable<int> BIGTOEDORSIFLEXION
        {
            get
            {
                return this._BIGTOEDORSIFLEXION;
            }
            set
            {
                // The lifted != on int? treats null as equal only to null. Setting 5 over 5 raises
                // nothing, while null to 0 or 0 to null raises both events.
                if ((this._BIGTOEDORSIFLEXION != value))
                {
                    this.OnPropertyChanging("BIGTOEDORSIFLEXION");
                    this._BIGTOEDORSIFLEXION = value;
                    this.OnPropertyChanged("BIGTOEDORSIFLEXION");
                }
            }
        }

        public System.Nullable<int> ONESTRAYPOSITION
        {
            get
            {
                return this._ONESTRAYPOSITION;
            }
            set
            {
                if ((this._ONESTRAYPOSITION != value))
                {
                    this.OnPropertyChanging("ONESTRAYPOSITION");
                    this._ONESTRAYPOSITION = value;
                    this.OnPropertyChanged("ONESTRAYPOSITION");
                }
            }
        }

        public System.Nullable<int> ONESTRAYMOVEMENT
        {
            get
            {
                return this._ONESTRAYMOVEMENT;
            }
            set
            {
                if ((this._ONESTRAYMOVEMENT != value))
                {
                    this.OnPropertyChanging("ONESTRAYMOVEMENT");
                    this._ONESTRAYMOVEMENT = value;
                    this.OnPropertyChanged("ONESTRAYMOVEMENT");
                }
            }
        }

        public System.Nullable<int> FOREFOOTROM
        {
            get
            {
                return this._FOREFOOTROM;
            }
            set
            {
                if ((this._FOREFOOTROM != value))
                {
                    this.OnPropertyChanging("FOREFOOTROM");
                    this._FOREFOOTROM = value;
                    this.OnPropertyChanged("FOREFOOTROM");
                }
            }
        }

        public System.Nullable<int> MIDFOOTROM
        {
            get
            {
                return this._MIDFOOTROM;
            }
            set
            {
                if ((this._MIDFOOTROM != value))
                {
                    this.OnPropertyChanging("MIDFOOTROM");
                    this._MIDFOOTROM = value;
                    this.OnPropertyChanged("MIDFOOTROM");
                }
            }
        }

        public System.Nullable<int> ARCHHEIGHTNONWEIGHTBEARING
        {
            get
            {
                return this._ARCHHEIGHTNONWEIGHTBEARING;
            }
            set
            {
                if ((this._ARCHHEIGHTNONWEIGHTBEARING != value))
                {
                    this.OnPropertyChanging("ARCHHEIGHTNONWEIGHTBEARING");
                    this._ARCHHEIGHTNONWEIGHTBEARING = value;
                    this.OnPropertyChanged("ARCHHEIGHTNONWEIGHTBEARING");
                }
            }
        }

        public System.Nullable<int> ANKLEDORSIFLEXION
        {
            get
            {
                return this._ANKLEDORSIFLEXION;
            }
            set
            {
                if ((this._ANKLEDORSIFLEXION != value))
                {
                    this.OnPropertyChanging("ANKLEDORSIFLEXION");
                    this._ANKLEDORSIFLEXION = value;
                    this.OnPropertyChanged("ANKLEDORSIFLEXION");
                }
            }
        }

        public System.Nullable<int> STATICPOSITIONOFKNEE
        {
            get
            {
                return this._STATICPOSITIONOFKNEE;
            }
            set
            {
                if ((this._STATICPOSITIONOFKNEE != value))
                {
                    this.OnPropertyChanging("STATICPOSITIONOFKNEE");
                    this._STATICPOSITIONOFKNEE = value;
                    this.OnPropertyChanged("STATICPOSITIONOFKNEE");
                }
            }
        }

        public System.Nullable<int> TYPEOFSHOEWORN
        {
            get
            {
                return this._TYPEOFSHOEWORN;
            }
            set
            {
                if ((this._TYPEOFSHOEWORN != value))
                {
                    this.OnPropertyChanging("TYPEOFSHOEWORN");
                    this._TYPEOFSHOEWORN = value;
                    this.OnPropertyChanged("TYPEOFSHOEWORN");
                }
            }
        }

        public System.Nullable<System.DateTime> TDATE
        {
            get
            {
                return this._TDATE;
            }
            set
            {
                // DateTime equality compares ticks only. A value with the same ticks but a
                // different Kind is treated as unchanged, so no events fire and the stored Kind is
                // kept.
                if ((this._TDATE != value))
                {
                    this.OnPropertyChanging("TDATE");
                    this._TDATE = value;
                    this.OnPropertyChanged("TDATE");
                }
            }
        }

        /// <summary>
        /// Keeps the delegate field out of formatter-based serialization, so subscribers are not
        /// written along with the record.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public and virtual. Each setter routes through here, so an override sees every change
        /// notification, and outside code can call it with any name, even one no property has.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler h = this.PropertyChanged;

            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Same shape as OnPropertyChanged. Setters call this one first and that one second, so the
        /// pair brackets each real assignment.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName)
        {
            PropertyChangingEventHandler h = this.PropertyChanging;

            if (h != null)
            {
                h(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}
