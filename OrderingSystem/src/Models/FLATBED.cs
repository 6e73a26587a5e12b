/*
 * Stores one record of twenty-two properties: eighteen strings, three nullable DateTime values and
 * a nullable short. Each property raises PropertyChanging before and PropertyChanged after an
 * assignment that actually differs from the stored value. Every setter takes the same path:
 * compare with the backing field using !=, call OnPropertyChanging, assign, then call
 * OnPropertyChanged with the property name as a literal. Other records appear only as identifier
 * strings such as DOCTORID, PATIENTID, LEFTIMAGEID and RIGHTIMAGEID, with no object references or
 * lookups. All text fields are stored exactly as given, with no parsing, trimming or validation.
 */
namespace OrderingSystem.Models
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel;

    /// <summary>
    /// Has no base class or shared helper, so each property repeats the compare, notify, assign,
    /// notify sequence. A new property must copy that sequence exactly, including its name string,
    /// for listeners to be told of changes.
    /// </summary>
    public class FLATBED : INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// Every backing field stays null until set. Nothing here requires SCANID or any other
        /// identifier to be present or unique.
        /// </summary>
        private string _SCANID;

        private string _DOCTORID;

        private string _PATIENTID;

        private string _LEFTIMAGEID;

        private string _RIGHTIMAGEID;

        private System.Nullable<System.DateTime> _CREATEDDATE;

        private System.Nullable<short> _DELETIONCODE;

        private string _LEFTLANDMARKS;

        private string _RIGHTLANDMARKS;

        private string _RIGHTMODIFIEDLANDMARKS;

        private string _LEFTMODIFIEDLANDMARKS;

        private System.Nullable<System.DateTime> _LASTLANDMARKSMODIFIEDDATE;

        private string _LEFTPAIN;

        private string _RIGHTPAIN;

        private string _LEFTCALLUS;

        private string _RIGHTCALLUS;

        private string _DETECTEDUSSIZE;

        private string _DETECTEDUKSIZE;

        private string _DETECTEDEUROSIZE;

        private string _DETECTEDAUSSIZE;

        private string _DETECTEDFOOTWIDTHTYPE;

        private System.Nullable<System.DateTime> _TDATE;

        /// <summary>
        /// Leaves every property null. Because nothing can subscribe until construction and any
        /// object initializer complete, assignments made there notify nobody.
        /// </summary>
        public FLATBED()
        {
        }

        public string SCANID
        {
            get
            {
                return this._SCANID;
            }
            set
            {
                // The ordinal, case-sensitive string comparison means setting "A1" over an equal
                // "A1" raises nothing and keeps the old instance. "A1" to "a1", or null to "",
                // raises both events.
                if ((this._SCANID != value))
                {
                    // Handlers of PropertyChanging still read the old SCANID through the getter.
                    // If one of them throws, the field keeps its old value and PropertyChanged
                    // never fires.
                    this.OnPropertyChanging("SCANID");
                    this._SCANID = value;
                    this.OnPropertyChanged("SCANID");
                }
            }
        }

        public string DOCTORID
        {
            get
            {
                return this._DOCTORID;
            }
            set
            {
                if ((this._DOCTORID != value))
                {
                    this.OnPropertyChanging("DOCTORID");
                    this._DOCTORID = value;
                    this.OnPropertyChanged("DOCTORID");
                }
            }
        }

        public string PATIENTID
        {
            get
            {
                return this._PATIENTID;
            }
            set
            {
                if ((this._PATIENTID != value))
                {
                    this.OnPropertyChanging("PATIENTID");
                    this._PATIENTID = value;
                    this.OnPropertyChanged("PATIENTID");
                }
            }
        }

        /// <summary>
        /// Holds only an identifier string. Changing it does not load, check or release any image
        /// data.
        /// </summary>
        public string LEFTIMAGEID
        {
            get
            {
                return this._LEFTIMAGEID;
            }
            set
            {
                if ((this._LEFTIMAGEID != value))
                {
                    this.OnPropertyChanging("LEFTIMAGEID");
                    this._LEFTIMAGEID = value;
                    this.OnPropertyChanged("LEFTIMAGEID");
                }
            }
        }

        public string RIGHTIMAGEID
        {
            get
            {
                return this._RIGHTIMAGEID;
            }
            set
            {
                if ((this._RIGHTIMAGEID != value))
                {
                    this.OnPropertyChanging("RIGHTIMAGEID");
                    this._RIGHTIMAGEID = value;
                    this.OnPropertyChanged("RIGHTIMAGEID");
                }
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
                // Nullable DateTime equality looks at ticks and ignores Kind. A Utc value
                // replacing a Local one with equal ticks raises no events and leaves the stored
                // Kind as it was.
                if ((this._CREATEDDATE != value))
                {
                    this.OnPropertyChanging("CREATEDDATE");
                    this._CREATEDDATE = value;
                    this.OnPropertyChanged("CREATEDDATE");
                }
            }
        }

        public System.Nullable<short> DELETIONCODE
        {
            get
            {
                return this._DELETIONCODE;
            }
            set
            {
                // The lifted != on short? makes null and 0 different, so null to 0 raises both
                // events and 0 to 0 raises none. Any short, negative values included, is accepted.
                if ((this._DELETIONCODE != value))
                {
                    this.OnPropertyChanging("DELETIONCODE");
                    this._DELETIONCODE = value;
                    this.OnPropertyChanged("DELETIONCODE");
                }
            }
        }

        public string LEFTLANDMARKS
        {
            get
            {
                return this._LEFTLANDMARKS;
            }
            set
            {
                // Compared as one whole string, so changing a single character of a long landmark
                // text raises both events, while assigning identical text raises none.
                if ((this._LEFTLANDMARKS != value))
                {
                    this.OnPropertyChanging("LEFTLANDMARKS");
                    this._LEFTLANDMARKS = value;
                    this.OnPropertyChanged("LEFTLANDMARKS");
                }
            }
        }

        public string RIGHTLANDMARKS
        {
            get
            {
                return this._RIGHTLANDMARKS;
            }
            set
            {
                if ((this._RIGHTLANDMARKS != value))
                {
                    this.OnPropertyChanging("RIGHTLANDMARKS");
                    this._RIGHTLANDMARKS = value;
                    this.OnPropertyChanged("RIGHTLANDMARKS");
                }
            }
        }

        public string RIGHTMODIFIEDLANDMARKS
        {
            get
            {
                return this._RIGHTMODIFIEDLANDMARKS;
            }
            set
            {
                if ((this._RIGHTMODIFIEDLANDMARKS != value))
                {
                    this.OnPropertyChanging("RIGHTMODIFIEDLANDMARKS");
                    this._RIGHTMODIFIEDLANDMARKS = value;
                    this.OnPropertyChanged("RIGHTMODIFIEDLANDMARKS");
                }
            }
        }

        public string LEFTMODIFIEDLANDMARKS
        {
            get
            {
                return this._LEFTMODIFIEDLANDMARKS;
            }
            set
            {
                if ((this._LEFTMODIFIEDLANDMARKS != value))
                {
                    this.OnPropertyChanging("LEFTMODIFIEDLANDMARKS");
                    this._LEFTMODIFIEDLANDMARKS = value;
                    this.OnPropertyChanged("LEFTMODIFIEDLANDMARKS");
                }
            }
        }

        /// <summary>
        /// Not touched by any landmark setter. A caller that edits landmarks and also wants this
        /// date updated must set it separately, and that produces its own pair of events, so
        /// listeners see two distinct changes.
        /// </summary>
        public System.Nullable<System.DateTime> LASTLANDMARKSMODIFIEDDATE
        {
            get
            {
                return this._LASTLANDMARKSMODIFIEDDATE;
            }
            set
            {
                if ((this._LASTLANDMARKSMODIFIEDDATE != value))
                {
                    this.OnPropertyChanging("LASTLANDMARKSMODIFIEDDATE");
                    this._LASTLANDMARKSMODIFIEDDATE = value;
                    this.OnPropertyChanged("LASTLANDMARKSMODIFIEDDATE");
                }
            }
        }

        public string LEFTPAIN
        {
            get
            {
                return this._LEFTPAIN;
            }
            set
            {
                if ((this._LEFTPAIN != value))
                {
                    this.OnPropertyChanging("LEFTPAIN");
                    this._LEFTPAIN = value;
                    this.OnPropertyChanged("LEFTPAIN");
                }
            }
        }

        public string RIGHTPAIN
        {
            get
            {
                return this._RIGHTPAIN;
            }
            set
            {
                if ((this._RIGHTPAIN != value))
                {
                    this.OnPropertyChanging("RIGHTPAIN");
                    this._RIGHTPAIN = value;
                    this.OnPropertyChanged("RIGHTPAIN");
                }
            }
        }

        public string LEFTCALLUS
        {
            get
            {
                return this._LEFTCALLUS;
            }
            set
            {
                if ((this._LEFTCALLUS != value))
                {
                    this.OnPropertyChanging("LEFTCALLUS");
                    this._LEFTCALLUS = value;
                    this.OnPropertyChanged("LEFTCALLUS");
                }
            }
        }

        public string RIGHTCALLUS
        {
            get
            {
                return this._RIGHTCALLUS;
            }
            set
            {
                if ((this._RIGHTCALLUS != value))
                {
                    this.OnPropertyChanging("RIGHTCALLUS");
                    this._RIGHTCALLUS = value;
                    this.OnPropertyChanged("RIGHTCALLUS");
                }
            }
        }

        /// <summary>
        /// Each size string is independent. Setting DETECTEDUSSIZE does not derive, check or clear
        /// DETECTEDUKSIZE, DETECTEDEUROSIZE or DETECTEDAUSSIZE.
        /// </summary>
        public string DETECTEDUSSIZE
        {
            get
            {
                return this._DETECTEDUSSIZE;
            }
            set
            {
                if ((this._DETECTEDUSSIZE != value))
                {
                    this.OnPropertyChanging("DETECTEDUSSIZE");
                    this._DETECTEDUSSIZE = value;
                    this.OnPropertyChanged("DETECTEDUSSIZE");
                }
            }
        }

        public string DETECTEDUKSIZE
        {
            get
            {
                return this._DETECTEDUKSIZE;
            }
            set
            {
                if ((this._DETECTEDUKSIZE != value))
                {
                    this.OnPropertyChanging("DETECTEDUKSIZE");
                    this._DETECTEDUKSIZE = value;
                    this.OnPropertyChanged("DETECTEDUKSIZE");
                }
            }
        }

        public string DETECTEDEUROSIZE
        {
            get
            {
                return this._DETECTEDEUROSIZE;
            }
            set
            {
                if ((this._DETECTEDEUROSIZE != value))
                {
                    this.OnPropertyChanging("DETECTEDEUROSIZE");
                    this._DETECTEDEUROSIZE = value;
                    this.OnPropertyChanged("DETECTEDEUROSIZE");
                }
            }
        }

        public string DETECTEDAUSSIZE
        {
            get
            {
                return this._DETECTEDAUSSIZE;
            }
            set
            {
                if ((this._DETECTEDAUSSIZE != value))
                {
                    this.OnPropertyChanging("DETECTEDAUSSIZE");
                    this._DETECTEDAUSSIZE = value;
                    this.OnPropertyChanged("DETECTEDAUSSIZE");
                }
            }
        }

        /// <summary>
        /// Stored as free text. No set of allowed values is enforced here, so any string or null is
        /// kept.
        /// </summary>
        public string DETECTEDFOOTWIDTHTYPE
        {
            get
            {
                return this._DETECTEDFOOTWIDTHTYPE;
            }
            set
            {
                if ((this._DETECTEDFOOTWIDTHTYPE != value))
                {
                    this.OnPropertyChanging("DETECTEDFOOTWIDTHTYPE");
                    this._DETECTEDFOOTWIDTHTYPE = value;
                    this.OnPropertyChanged("DETECTEDFOOTWIDTHTYPE");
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

        /// <summary>
        /// Marks the delegate field as non-serialized, so attached handlers do not travel with a
        /// formatter-serialized FLATBED.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual and public. An override intercepts every setter's notification, and callers can
        /// raise the event for any name, including names no property has.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the call on one delegate, even if another
            // thread unsubscribes in between.
            PropertyChangedEventHandler h = this.PropertyChanged;

            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public virtual void OnPropertyChanging(string propertyName)
        {
            PropertyChangingEventHandler h = this.PropertyChanging;

            // With no subscribers, h is null and no event args are allocated, so a setter then
            // costs only the comparison and the store.
            if (h != null)
            {
                h(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}
