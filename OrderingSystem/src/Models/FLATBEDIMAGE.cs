/*
 * Stores one image record: a string ID, a string DIRECTION, raw bytes in IMAGE and two nullable
 * dates. Each is exposed as a property that raises PropertyChanging before and PropertyChanged
 * after assignment. Unlike the other setters, IMAGE raises both events on every assignment, even
 * when the same array or null is assigned again. The byte array is kept and returned as the same
 * reference, so edits to its contents through either side change the record without any event.
 */
namespace OrderingSystem.Models
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel;

    public class FLATBEDIMAGE : INotifyPropertyChanged, INotifyPropertyChanging
    {
        private string _ID;

        private string _DIRECTION;

        /// <summary>
        /// Keeps the caller's array itself. The class never copies, measures or inspects the bytes.
        /// </summary>
        private byte[] _IMAGE;

        private System.Nullable<System.DateTime> _CREATEDDATE;

        private System.Nullable<System.DateTime> _TDATE;

        public FLATBEDIMAGE()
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
                if ((this._ID != value))
                {
                    this.OnPropertyChanging("ID");
                    this._ID = value;
                    this.OnPropertyChanged("ID");
                }
            }
        }

        public string DIRECTION
        {
            get
            {
                return this._DIRECTION;
            }
            set
            {
                // Ordinal, case-sensitive comparison: "Left" to "left" raises both events, while
                // re-assigning equal text raises none.
                if ((this._DIRECTION != value))
                {
                    this.OnPropertyChanging("DIRECTION");
                    this._DIRECTION = value;
                    this.OnPropertyChanged("DIRECTION");
                }
            }
        }

        public byte[] IMAGE
        {
            get
            {
                // Returns the stored array reference, not a copy. Writing into it alters this
                // record's bytes and raises nothing.
                return this._IMAGE;
            }
            set
            {
                // No equality check. Every set, including the same array again or null over null,
                // raises both events, so listeners may see a change where nothing differs.
                this.OnPropertyChanging("IMAGE");
                this._IMAGE = value;
                this.OnPropertyChanged("IMAGE");
            }
        }

        public System.Nullable<System.DateTime> CREATEDDATE
        {
            get
            {
                return this._CREATEDDATE;
            }
            set
            {
                // Equal ticks count as unchanged even if Kind differs, so such an assignment is
                // dropped silently.
                if ((this._CREATEDDATE != value))
                {
                    this.OnPropertyChanging("CREATEDDATE");
                    this._CREATEDDATE = value;
                    this.OnPropertyChanged("CREATEDDATE");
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
                if ((this._TDATE != value))
                {
                    this.OnPropertyChanging("TDATE");
                    this._TDATE = value;
                    this.OnPropertyChanged("TDATE");
                }
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual and public, so overrides see every notification and outside code may raise any
        /// name.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler h = this.PropertyChanged;

            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public virtual void OnPropertyChanging(string propertyName)
        {
            // Copied to a local so an unsubscribe on another thread between the check and the call
            // cannot cause a null invocation.
            PropertyChangingEventHandler h = this.PropertyChanging;

            if (h != null)
            {
                h(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}
