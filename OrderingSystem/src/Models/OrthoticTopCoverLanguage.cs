/*
 * Holds one row of top cover text keyed by ORTHOTICTOPCOVERLANGUAGEID, with ORTHOTICTOPCOVERID, a
 * LANG string, a name, a description, a creation time and a short ISACTIVE value. Every setter
 * raises PropertyChanging, writes the field and raises PropertyChanged, but only when the value
 * really differs. Strings are compared with the null-tolerant ordinal string.Equals, and the
 * DateTime and short values with !=, so assigning an equal value raises nothing.
 */
using System;
using System.ComponentModel;

namespace OrderingSystem.Models
{
    public class ORTHOTICTOPCOVERLANGUAGE : INotifyPropertyChanged, INotifyPropertyChanging
    {
        #region Primitive Properties
    
        public string ORTHOTICTOPCOVERLANGUAGEID
        {
            get { return _orthotictopcoverlanguageid; }
            set
            {
                // Ordinal comparison: ids differing only in letter case count as different and
                // notify.
                if (!string.Equals(_orthotictopcoverlanguageid, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("ORTHOTICTOPCOVERLANGUAGEID");
                    _orthotictopcoverlanguageid = value;
                    OnPropertyChanged("ORTHOTICTOPCOVERLANGUAGEID");
                }
            }
        }
        private string _orthotictopcoverlanguageid;
    
        public string ORTHOTICTOPCOVERID
        {
            get { return _orthotictopcoverid; }
            set
            {
                if (!string.Equals(_orthotictopcoverid, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("ORTHOTICTOPCOVERID");
                    _orthotictopcoverid = value;
                    OnPropertyChanged("ORTHOTICTOPCOVERID");
                }
            }
        }
        private string _orthotictopcoverid;
    
        public string LANG
        {
            get { return _lang; }
            set
            {
                // LANG is compared ordinally, so "en" and "EN" count as different values and
                // switching between them raises both events.
                if (!string.Equals(_lang, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("LANG");
                    _lang = value;
                    OnPropertyChanged("LANG");
                }
            }
        }
        private string _lang;
    
        public System.DateTime CREATEDDATE
        {
            get { return _createddate; }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different Kind raises no events and leaves the stored Kind unchanged.
                if (_createddate != value)
                {
                    OnPropertyChanging("CREATEDDATE");
                    _createddate = value;
                    OnPropertyChanged("CREATEDDATE");
                }
            }
        }
        private System.DateTime _createddate;
    
        public short ISACTIVE
        {
            get { return _isactive; }
            set
            {
                // ISACTIVE is a short with no range check; any value from -32768 to 32767 is
                // stored, and only a numeric change notifies, so setting 1 over 1 does nothing.
                if (_isactive != value)
                {
                    OnPropertyChanging("ISACTIVE");
                    _isactive = value;
                    OnPropertyChanged("ISACTIVE");
                }
            }
        }
        private short _isactive;
    
        public string TOPCOVERNAME
        {
            get { return _topcovername; }
            set
            {
                if (!string.Equals(_topcovername, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("TOPCOVERNAME");
                    _topcovername = value;
                    OnPropertyChanged("TOPCOVERNAME");
                }
            }
        }
        private string _topcovername;
    
        /// <summary>
        /// Description text accepts null, empty or any length; only an ordinal difference from the
        /// stored text triggers the notifications.
        /// </summary>
        public string TOPCOVERDESCRIPTION
        {
            get { return _topcoverdescription; }
            set
            {
                if (!string.Equals(_topcoverdescription, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("TOPCOVERDESCRIPTION");
                    _topcoverdescription = value;
                    OnPropertyChanged("TOPCOVERDESCRIPTION");
                }
            }
        }
        private string _topcoverdescription;

        #endregion

        #region INotifyPropertyChanged members

        /// <summary>
        /// Event raised when a property value changes
        /// </summary>
        [field: NonSerializedAttribute()]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    
        /// <summary>
        /// Called when a property value changes
        /// </summary>
        /// <param name="propertyName">Name of the property that changed</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region INotifyPropertyChanging members

        /// <summary>
        /// Event raised before a property value is changed
        /// </summary>
        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
    
        /// <summary>
        /// Called when a property value is about to be changed
        /// </summary>
        /// <param name="propertyName">Name of property that changed</param>
        public virtual void OnPropertyChanging(string propertyName)
        {
            // Raised before the field changes, so a handler reading the getter still sees the old
            // value; with no handlers the call is skipped.
            global::System.ComponentModel.PropertyChangingEventHandler handler = PropertyChanging;
            if (handler != null)
                handler(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
        }

        #endregion
    }
}
