/*
 * Holds one scan record as an identifier, a date and a set of image payloads kept as raw byte
 * arrays, most of them in left and right pairs, and tells listeners about each assignment through
 * the standard property-change events. Every setter follows the same three steps: raise
 * PropertyChanging with the property name, store the value, then raise PropertyChanged with the
 * same name. Only SCANID and TDATE compare the incoming value first and stay silent when it is
 * unchanged. Every byte-array setter raises both events on each assignment. The two raise methods
 * are public and virtual, so callers can raise notifications themselves and subclasses can reshape
 * them.
 */
using System;
using System.ComponentModel;

namespace OrderingSystem.Models
{
    /// <summary>
    /// No validation is done: any string, array, null or date is accepted as is, and nothing ties a
    /// left image to its right counterpart.
    /// </summary>
    public class SCANIMAGE : INotifyPropertyChanged, INotifyPropertyChanging
    {
        #region Private Fields

        /// <summary>
        /// The scan identifier is held as text and compared ordinally in its setter, so values that
        /// differ only in case count as different and raise events.
        /// </summary>
        private string _SCANID;
        /// <summary>
        /// Image fields hold array references, not copies: the setter stores the caller's array and
        /// the getter hands out that same array, so editing its bytes in place changes the stored
        /// image without raising any event.
        /// </summary>
        private byte[] _LEFTACTUALIMAGE;
        private byte[] _RIGHTACTUALIMAGE;
        private byte[] _LEFTIMAGE;
        private byte[] _RIGHTIMAGE;
        private byte[] _LEFTIMAGEWGL;
        private byte[] _RIGHTIMAGEWGL;
        private byte[] _LEFTIMAGEWPC;
        private byte[] _RIGHTIMAGEWPC;
        private byte[] _LEFTACTUALIMAGEWPC;
        private byte[] _RIGHTACTUALIMAGEWPC;
        private byte[] _LEFTZONEIMAGE;
        private byte[] _RIGHTZONEIMAGE;
        private byte[] _LEFTCHARTIMAGE;
        private byte[] _RIGHTCHARTIMAGE;
        private byte[] _LEFTIMAGEWGA;
        private byte[] _RIGHTIMAGEWGA;
        private byte[] _LEFTIMAGEALL;
        private byte[] _RIGHTIMAGEALL;
        private byte[] _STATICIMAGE;
        /// <summary>
        /// Nullable, so a record with no date holds null rather than DateTime.MinValue.
        /// </summary>
        private DateTime? _TDATE;

        #endregion
        public string SCANID
        {
            get
            {
                return this._SCANID;
            }
            set
            {
                // An ordinal comparison treats null and null as equal, so assigning null over null
                // does nothing, while null versus "" counts as a change.
                if (string.Equals(this._SCANID, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Changing is raised before the field is written so handlers can still read the
                // old value through the getter; Changed follows once the new value is stored.
                this.OnPropertyChanging("SCANID");
                this._SCANID = value;
                this.OnPropertyChanged("SCANID");
            }
        }

        public byte[] LEFTACTUALIMAGE
        {
            get
            {
                return this._LEFTACTUALIMAGE;
            }
            set
            {
                // There is no equality check here: assigning the same array, or null over null,
                // still raises both events, so listeners can be notified with nothing different to
                // see.
                this.OnPropertyChanging("LEFTACTUALIMAGE");
                this._LEFTACTUALIMAGE = value;
                this.OnPropertyChanged("LEFTACTUALIMAGE");
            }
        }

        public byte[] RIGHTACTUALIMAGE
        {
            get
            {
                return this._RIGHTACTUALIMAGE;
            }
            set
            {
                this.OnPropertyChanging("RIGHTACTUALIMAGE");
                this._RIGHTACTUALIMAGE = value;
                this.OnPropertyChanged("RIGHTACTUALIMAGE");
            }
        }

        public byte[] LEFTIMAGE
        {
            get
            {
                return this._LEFTIMAGE;
            }
            set
            {
                this.OnPropertyChanging("LEFTIMAGE");
                this._LEFTIMAGE = value;
                this.OnPropertyChanged("LEFTIMAGE");
            }
        }

        public byte[] RIGHTIMAGE
        {
            get
            {
                return this._RIGHTIMAGE;
            }
            set
            {
                this.OnPropertyChanging("RIGHTIMAGE");
                this._RIGHTIMAGE = value;
                this.OnPropertyChanged("RIGHTIMAGE");
            }
        }

        public byte[] LEFTIMAGEWGL
        {
            get
            {
                return this._LEFTIMAGEWGL;
            }
            set
            {
                this.OnPropertyChanging("LEFTIMAGEWGL");
                this._LEFTIMAGEWGL = value;
                this.OnPropertyChanged("LEFTIMAGEWGL");
            }
        }

        public byte[] RIGHTIMAGEWGL
        {
            get
            {
                return this._RIGHTIMAGEWGL;
            }
            set
            {
                this.OnPropertyChanging("RIGHTIMAGEWGL");
                this._RIGHTIMAGEWGL = value;
                this.OnPropertyChanged("RIGHTIMAGEWGL");
            }
        }

        public byte[] LEFTIMAGEWPC
        {
            get
            {
                return this._LEFTIMAGEWPC;
            }
            set
            {
                this.OnPropertyChanging("LEFTIMAGEWPC");
                this._LEFTIMAGEWPC = value;
                this.OnPropertyChanged("LEFTIMAGEWPC");
            }
        }

        public byte[] RIGHTIMAGEWPC
        {
            get
            {
                return this._RIGHTIMAGEWPC;
            }
            set
            {
                this.OnPropertyChanging("RIGHTIMAGEWPC");
                this._RIGHTIMAGEWPC = value;
                this.OnPropertyChanged("RIGHTIMAGEWPC");
            }
        }

        public byte[] LEFTACTUALIMAGEWPC
        {
            get
            {
                return this._LEFTACTUALIMAGEWPC;
            }
            set
            {
                this.OnPropertyChanging("LEFTACTUALIMAGEWPC");
                this._LEFTACTUALIMAGEWPC = value;
                this.OnPropertyChanged("LEFTACTUALIMAGEWPC");
            }
        }

        public byte[] RIGHTACTUALIMAGEWPC
        {
            get
            {
                return this._RIGHTACTUALIMAGEWPC;
            }
            set
            {
                this.OnPropertyChanging("RIGHTACTUALIMAGEWPC");
                this._RIGHTACTUALIMAGEWPC = value;
                this.OnPropertyChanged("RIGHTACTUALIMAGEWPC");
            }
        }

        public byte[] LEFTZONEIMAGE
        {
            get
            {
                return this._LEFTZONEIMAGE;
            }
            set
            {
                this.OnPropertyChanging("LEFTZONEIMAGE");
                this._LEFTZONEIMAGE = value;
                this.OnPropertyChanged("LEFTZONEIMAGE");
            }
        }

        public byte[] RIGHTZONEIMAGE
        {
            get
            {
                return this._RIGHTZONEIMAGE;
            }
            set
            {
                this.OnPropertyChanging("RIGHTZONEIMAGE");
                this._RIGHTZONEIMAGE = value;
                this.OnPropertyChanged("RIGHTZONEIMAGE");
            }
        }

        public byte[] LEFTCHARTIMAGE
        {
            get
            {
                return this._LEFTCHARTIMAGE;
            }
            set
            {
                this.OnPropertyChanging("LEFTCHARTIMAGE");
                this._LEFTCHARTIMAGE = value;
                this.OnPropertyChanged("LEFTCHARTIMAGE");
            }
        }

        public byte[] RIGHTCHARTIMAGE
        {
            get
            {
                return this._RIGHTCHARTIMAGE;
            }
            set
            {
                this.OnPropertyChanging("RIGHTCHARTIMAGE");
                this._RIGHTCHARTIMAGE = value;
                this.OnPropertyChanged("RIGHTCHARTIMAGE");
            }
        }

        public byte[] LEFTIMAGEWGA
        {
            get
            {
                return this._LEFTIMAGEWGA;
            }
            set
            {
                this.OnPropertyChanging("LEFTIMAGEWGA");
                this._LEFTIMAGEWGA = value;
                this.OnPropertyChanged("LEFTIMAGEWGA");
            }
        }

        public byte[] RIGHTIMAGEWGA
        {
            get
            {
                return this._RIGHTIMAGEWGA;
            }
            set
            {
                this.OnPropertyChanging("RIGHTIMAGEWGA");
                this._RIGHTIMAGEWGA = value;
                this.OnPropertyChanged("RIGHTIMAGEWGA");
            }
        }

        public byte[] LEFTIMAGEALL
        {
            get
            {
                return this._LEFTIMAGEALL;
            }
            set
            {
                this.OnPropertyChanging("LEFTIMAGEALL");
                this._LEFTIMAGEALL = value;
                this.OnPropertyChanged("LEFTIMAGEALL");
            }
        }

        public byte[] RIGHTIMAGEALL
        {
            get
            {
                return this._RIGHTIMAGEALL;
            }
            set
            {
                this.OnPropertyChanging("RIGHTIMAGEALL");
                this._RIGHTIMAGEALL = value;
                this.OnPropertyChanged("RIGHTIMAGEALL");
            }
        }

        /// <summary>
        /// A single image with no left or right counterpart, using the same always-notify setter as
        /// the paired images.
        /// </summary>
        public byte[] STATICIMAGE
        {
            get
            {
                return this._STATICIMAGE;
            }
            set
            {
                this.OnPropertyChanging("STATICIMAGE");
                this._STATICIMAGE = value;
                this.OnPropertyChanged("STATICIMAGE");
            }
        }

        public DateTime? TDATE
        {
            get
            {
                return this._TDATE;
            }
            set
            {
                // Lifted == on DateTime? is true when both are null or both hold equal DateTime
                // values, with Kind ignored by DateTime equality, so only a real change raises
                // events.
                if (this._TDATE == value)
                {
                    return;
                }
                this.OnPropertyChanging("TDATE");
                this._TDATE = value;
                this.OnPropertyChanged("TDATE");
            }
        }

        /// <summary>
        /// The field: target puts NonSerialized on the compiler-generated delegate field behind the
        /// event, so when the object is serialized the subscriber list and the handlers' objects
        /// are skipped.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every setter calls this after the backing field is assigned; an override that does not
        /// call the base silences all PropertyChanged notifications.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                // Handlers run synchronously inside the setter, so a handler that throws makes the
                // setter throw after the field has already been updated.
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// Every setter calls this before the backing field is written; a handler that throws here
        /// aborts the setter and leaves the old value in place.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName)
        {
            // The delegate is copied to a local for the same reason as in OnPropertyChanged.
            PropertyChangingEventHandler propertyChanging = this.PropertyChanging;
            if (propertyChanging != null)
            {
                propertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}
