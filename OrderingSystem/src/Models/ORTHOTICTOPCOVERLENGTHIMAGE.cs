/*
 * Holds one record's image data as eleven strings (TOPCOVERLENGTHID plus ten paths for thumbnail,
 * detail, large and tiny variants) and ten matching byte arrays, and reports each change through
 * the standard property change events. Every setter calls OnPropertyChanging, stores the value,
 * then calls OnPropertyChanged, so listeners are told before and after the write. String setters
 * skip both calls when the new value is ordinally equal to the stored one, while byte array
 * setters raise both on every assignment. Within the class, the events are raised only through
 * those two public virtual On methods, so an override there changes the behaviour of every
 * property at once.
 */
using System;
using System.ComponentModel;

namespace OrderingSystem.Models
{
    /// <summary>
    /// Marked Serializable so the whole image set can be serialized. The NonSerialized field
    /// attribute on PropertyChanged and PropertyChanging keeps subscribed handlers out of the
    /// serialized data.
    /// </summary>
    [global::System.Serializable]
    public class ORTHOTICTOPCOVERLENGTHIMAGE : INotifyPropertyChanged, INotifyPropertyChanging
    {

        #region Primitive Properties
    
        /// <summary>
        /// Key compared ordinally and case-sensitively: changing "a1" to "A1" raises both events,
        /// while assigning the same text again, or null over null, raises none.
        /// </summary>
        public string TOPCOVERLENGTHID
        {
            get { return _topcoverlengthid; }
            set
            {
                // The static string.Equals accepts null on either side without throwing, and
                // treats null and the empty string as different, so switching between them still
                // notifies.
                if (!string.Equals(_topcoverlengthid, value, StringComparison.Ordinal))
                {
                    // Raising Changing before the write lets a handler read the old value through
                    // the getter; Changed after the write exposes the new one, so swapping these
                    // three lines would give both handlers the same value.
                    OnPropertyChanging("TOPCOVERLENGTHID");
                    _topcoverlengthid = value;
                    OnPropertyChanged("TOPCOVERLENGTHID");
                }
            }
        }
        private string _topcoverlengthid;
    
        /// <summary>
        /// Each path property from here to TINYIMAGEPATH repeats the compare, notify, store, notify
        /// sequence; the string passed to the On methods must match the property name exactly,
        /// since a handler receives only that text to learn which property moved.
        /// </summary>
        public string THUMBNAILSIDEIMAGEPATH
        {
            get { return _thumbnailsideimagepath; }
            set
            {
                if (!string.Equals(_thumbnailsideimagepath, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("THUMBNAILSIDEIMAGEPATH");
                    _thumbnailsideimagepath = value;
                    OnPropertyChanged("THUMBNAILSIDEIMAGEPATH");
                }
            }
        }
        private string _thumbnailsideimagepath;
    
        public string THUMBNAILTOPIMAGEPATH
        {
            get { return _thumbnailtopimagepath; }
            set
            {
                if (!string.Equals(_thumbnailtopimagepath, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("THUMBNAILTOPIMAGEPATH");
                    _thumbnailtopimagepath = value;
                    OnPropertyChanged("THUMBNAILTOPIMAGEPATH");
                }
            }
        }
        private string _thumbnailtopimagepath;
    
        /// <summary>
        /// The path strings are not checked for format, existence or length; any string, including
        /// null or empty, is stored once it differs from the current value.
        /// </summary>
        public string THUMBNAILIMAGEPATH
        {
            get { return _thumbnailimagepath; }
            set
            {
                if (!string.Equals(_thumbnailimagepath, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("THUMBNAILIMAGEPATH");
                    _thumbnailimagepath = value;
                    OnPropertyChanged("THUMBNAILIMAGEPATH");
                }
            }
        }
        private string _thumbnailimagepath;
    
        public string DETAILIMAGEPATH
        {
            get { return _detailimagepath; }
            set
            {
                if (!string.Equals(_detailimagepath, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("DETAILIMAGEPATH");
                    _detailimagepath = value;
                    OnPropertyChanged("DETAILIMAGEPATH");
                }
            }
        }
        private string _detailimagepath;
    
        public string DETAILSIDEIMAGEPATH
        {
            get { return _detailsideimagepath; }
            set
            {
                if (!string.Equals(_detailsideimagepath, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("DETAILSIDEIMAGEPATH");
                    _detailsideimagepath = value;
                    OnPropertyChanged("DETAILSIDEIMAGEPATH");
                }
            }
        }
        private string _detailsideimagepath;
    
        public string DETAILTOPIMAGEPATH
        {
            get { return _detailtopimagepath; }
            set
            {
                if (!string.Equals(_detailtopimagepath, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("DETAILTOPIMAGEPATH");
                    _detailtopimagepath = value;
                    OnPropertyChanged("DETAILTOPIMAGEPATH");
                }
            }
        }
        private string _detailtopimagepath;
    
        public string LARGEIMAGEPATH
        {
            get { return _largeimagepath; }
            set
            {
                if (!string.Equals(_largeimagepath, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("LARGEIMAGEPATH");
                    _largeimagepath = value;
                    OnPropertyChanged("LARGEIMAGEPATH");
                }
            }
        }
        private string _largeimagepath;
    
        public string LARGESIDEIMAGEPATH
        {
            get { return _largesideimagepath; }
            set
            {
                if (!string.Equals(_largesideimagepath, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("LARGESIDEIMAGEPATH");
                    _largesideimagepath = value;
                    OnPropertyChanged("LARGESIDEIMAGEPATH");
                }
            }
        }
        private string _largesideimagepath;
    
        public string LARGETOPIMAGEPATH
        {
            get { return _largetopimagepath; }
            set
            {
                if (!string.Equals(_largetopimagepath, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("LARGETOPIMAGEPATH");
                    _largetopimagepath = value;
                    OnPropertyChanged("LARGETOPIMAGEPATH");
                }
            }
        }
        private string _largetopimagepath;
    
        /// <summary>
        /// Last of the path strings; it has no link in code to TINYIMAGE, so setting one never
        /// updates the other.
        /// </summary>
        public string TINYIMAGEPATH
        {
            get { return _tinyimagepath; }
            set
            {
                if (!string.Equals(_tinyimagepath, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("TINYIMAGEPATH");
                    _tinyimagepath = value;
                    OnPropertyChanged("TINYIMAGEPATH");
                }
            }
        }
        private string _tinyimagepath;
    
        /// <summary>
        /// Unlike the strings, the byte array setters compare nothing, so assigning the same array
        /// again, or null over null, still raises both events. The array is kept by reference, so
        /// later edits to its bytes by the caller change what the getter returns without raising
        /// any event.
        /// </summary>
        public byte[] THUMBNAILSIDEIMAGE
        {
            get { return _thumbnailsideimage; }
            set
            {
                OnPropertyChanging("THUMBNAILSIDEIMAGE");
                _thumbnailsideimage = value;
                OnPropertyChanged("THUMBNAILSIDEIMAGE");
            }
        }
        private byte[] _thumbnailsideimage;
    
        public byte[] THUMBNAILTOPIMAGE
        {
            get { return _thumbnailtopimage; }
            set
            {
                OnPropertyChanging("THUMBNAILTOPIMAGE");
                _thumbnailtopimage = value;
                OnPropertyChanged("THUMBNAILTOPIMAGE");
            }
        }
        private byte[] _thumbnailtopimage;
    
        public byte[] THUMBNAILIMAGE
        {
            get { return _thumbnailimage; }
            set
            {
                OnPropertyChanging("THUMBNAILIMAGE");
                _thumbnailimage = value;
                OnPropertyChanged("THUMBNAILIMAGE");
            }
        }
        private byte[] _thumbnailimage;
    
        /// <summary>
        /// Same unconditional notify pattern; a caller that wants to avoid redundant notifications
        /// must compare arrays itself before assigning.
        /// </summary>
        public byte[] DETAILIMAGE
        {
            get { return _detailimage; }
            set
            {
                OnPropertyChanging("DETAILIMAGE");
                _detailimage = value;
                OnPropertyChanged("DETAILIMAGE");
            }
        }
        private byte[] _detailimage;
    
        public byte[] DETAILSIDEIMAGE
        {
            get { return _detailsideimage; }
            set
            {
                OnPropertyChanging("DETAILSIDEIMAGE");
                _detailsideimage = value;
                OnPropertyChanged("DETAILSIDEIMAGE");
            }
        }
        private byte[] _detailsideimage;
    
        public byte[] DETAILTOPIMAGE
        {
            get { return _detailtopimage; }
            set
            {
                OnPropertyChanging("DETAILTOPIMAGE");
                _detailtopimage = value;
                OnPropertyChanged("DETAILTOPIMAGE");
            }
        }
        private byte[] _detailtopimage;
    
        public byte[] LARGEIMAGE
        {
            get { return _largeimage; }
            set
            {
                OnPropertyChanging("LARGEIMAGE");
                _largeimage = value;
                OnPropertyChanged("LARGEIMAGE");
            }
        }
        private byte[] _largeimage;
    
        public byte[] LARGESIDEIMAGE
        {
            get { return _largesideimage; }
            set
            {
                OnPropertyChanging("LARGESIDEIMAGE");
                _largesideimage = value;
                OnPropertyChanged("LARGESIDEIMAGE");
            }
        }
        private byte[] _largesideimage;
    
        public byte[] LARGETOPIMAGE
        {
            get { return _largetopimage; }
            set
            {
                OnPropertyChanging("LARGETOPIMAGE");
                _largetopimage = value;
                OnPropertyChanged("LARGETOPIMAGE");
            }
        }
        private byte[] _largetopimage;
    
        /// <summary>
        /// Last of the ten byte array properties; like the others it accepts null and arrays of any
        /// length without checks.
        /// </summary>
        public byte[] TINYIMAGE
        {
            get { return _tinyimage; }
            set
            {
                OnPropertyChanging("TINYIMAGE");
                _tinyimage = value;
                OnPropertyChanged("TINYIMAGE");
            }
        }
        private byte[] _tinyimage;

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
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            // With no subscribers the delegate is null and the call is skipped, so setters work
            // normally on an object nobody listens to.
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region INotifyPropertyChanging members

        /// <summary>
        /// Event raised before a property value is changed
        /// </summary>
        [field: NonSerializedAttribute()]
        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
    
        /// <summary>
        /// Called when a property value is about to be changed
        /// </summary>
        /// <param name="propertyName">Name of property that changed</param>
        public virtual void OnPropertyChanging(string propertyName)
        {
            // Same local copy and null check as OnPropertyChanged, for the event raised before the
            // field is written, when the getter still returns the old value.
            global::System.ComponentModel.PropertyChangingEventHandler handler = PropertyChanging;
            if (handler != null)
                handler(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
        }

        #endregion
    }
}
