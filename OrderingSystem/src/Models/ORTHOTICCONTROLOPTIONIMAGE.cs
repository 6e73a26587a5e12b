/*
 * Pairs an int ID with thickness and control-option text, a thumbnail path and the thumbnail
 * bytes, and notifies listeners before and after each property change. The string and int setters
 * skip both events when the new value equals the stored one, but the byte-array setter has no such
 * check. Each property is declared ahead of its private backing field, which does not change
 * behaviour.
 */
using System;
using System.ComponentModel;
using OrderingSystem.Models;


namespace OrderingSystem.Models
{
    public class ORTHOTICCONTROLOPTIONIMAGE : INotifyPropertyChanged, INotifyPropertyChanging
    {


        #region Primitive Properties

        /// <summary>
        /// Backed by a plain int that starts at 0, so assigning 0 to a new instance raises no
        /// events.
        /// </summary>
        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                if (_ID != value)
                {
                    OnPropertyChanging("ID");
                    _ID = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        private int _ID;
    
        public string THICKNESSNAME
        {
            get
            {
                return _THICKNESSNAME;
            }
            set
            {
                // Ordinal string comparison, so an equal string from elsewhere is no change, while
                // null replaced by an empty string is one.
                if (_THICKNESSNAME != value)
                {
                    OnPropertyChanging("THICKNESSNAME");
                    _THICKNESSNAME = value;
                    OnPropertyChanged("THICKNESSNAME");
                }
            }
        }
        private string _THICKNESSNAME;
    
        public string THUMBNAILIMAGEPATH
        {
            get
            {
                return _THUMBNAILIMAGEPATH;
            }
            set
            {
                if (_THUMBNAILIMAGEPATH != value)
                {
                    OnPropertyChanging("THUMBNAILIMAGEPATH");
                    _THUMBNAILIMAGEPATH = value;
                    OnPropertyChanged("THUMBNAILIMAGEPATH");
                }
            }
        }
        private string _THUMBNAILIMAGEPATH;
    
        public byte[] THUMBNAILIMAGE
        {
            get
            {
                return _THUMBNAILIMAGE;
            }
            // With no equality guard, every assignment raises both events, even when the very same
            // array reference is assigned again.
            set
            {
                OnPropertyChanging("THUMBNAILIMAGE");
                _THUMBNAILIMAGE = value;
                OnPropertyChanged("THUMBNAILIMAGE");
            }
        }
        /// <summary>
        /// Arrays are reference types, so the stored array is the caller's own. Changing its
        /// elements after assignment alters the held image without raising any event.
        /// </summary>
        private byte[] _THUMBNAILIMAGE;
    
        public string CONTROLOPTIONDESCRIPTION
        {
            get
            {
                return _CONTROLOPTIONDESCRIPTION;
            }
            set
            {
                if (_CONTROLOPTIONDESCRIPTION != value)
                {
                    OnPropertyChanging("CONTROLOPTIONDESCRIPTION");
                    _CONTROLOPTIONDESCRIPTION = value;
                    OnPropertyChanged("CONTROLOPTIONDESCRIPTION");
                }
            }
        }
        private string _CONTROLOPTIONDESCRIPTION;
    
        public string THICKNESSID
        {
            get
            {
                return _THICKNESSID;
            }
            set
            {
                if (_THICKNESSID != value)
                {
                    OnPropertyChanging("THICKNESSID");
                    _THICKNESSID = value;
                    OnPropertyChanged("THICKNESSID");
                }
            }
        }
        private string _THICKNESSID;

        #endregion
    
        #region Events
    
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
    
        /// <summary>
        /// The handler is read into a local once, so a subscriber removed between the null check
        /// and the call cannot cause a NullReferenceException.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler eventHandler = PropertyChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        public event PropertyChangingEventHandler PropertyChanging;
    
        /// <summary>
        /// Runs before the field is written, so a handler that reads the property sees the old
        /// value, and an exception it throws leaves that value in place.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName)
        {
            PropertyChangingEventHandler eventHandler = PropertyChanging;
            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        #endregion

    }
}
