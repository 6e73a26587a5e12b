/*
 * Holds one brand's id, name, logo path, colour value and two logo images as a bindable model.
 * Each setter raises PropertyChanging before storing the value and PropertyChanged after it, so
 * listeners see the old value first and the new one second. String and int setters return early on
 * an unchanged value, so no events fire. The two byte array setters raise both events on every
 * assignment.
 */
using System;

namespace OrderingSystem.Models
{
    /// <summary>
    /// Footwear Brand Logo Image
    /// </summary>
    public class FOOTWEARBRANDLOGOIMAGE : System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyPropertyChanging
    {
        private string _fOOTWEARBRANDID;
        public string FOOTWEARBRANDID
        {
            get { return _fOOTWEARBRANDID; }
            set
            {
                // Ordinal comparison is case sensitive and treats two nulls as equal. Changing
                // "abc" to "ABC" raises both events, null to null raises none, and null to an
                // empty string counts as a change.
                if (string.Equals(_fOOTWEARBRANDID, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("FOOTWEARBRANDID");
                _fOOTWEARBRANDID = value;
                OnPropertyChanged("FOOTWEARBRANDID");
            }
        }

        private string _bRANDNAME;
        public string BRANDNAME
        {
            get { return _bRANDNAME; }
            set
            {
                if (string.Equals(_bRANDNAME, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("BRANDNAME");
                _bRANDNAME = value;
                OnPropertyChanged("BRANDNAME");
            }
        }

        private string _bRANDLOGOPATH;// Logo path of file.
        public string BRANDLOGOPATH
        {
            get { return _bRANDLOGOPATH; }
            set
            {
                if (string.Equals(_bRANDLOGOPATH, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("BRANDLOGOPATH");
                _bRANDLOGOPATH = value;
                OnPropertyChanged("BRANDLOGOPATH");
            }
        }

        private string _bRANDLOGOCOLOR;
        public string BRANDLOGOCOLOR
        {
            get { return _bRANDLOGOCOLOR; }
            set
            {
                if (string.Equals(_bRANDLOGOCOLOR, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("BRANDLOGOCOLOR");
                _bRANDLOGOCOLOR = value;
                OnPropertyChanged("BRANDLOGOCOLOR");
            }
        }

        private byte[] _bRANDLOGOIMAGE;
        public byte[] BRANDLOGOIMAGE
        {
            get { return _bRANDLOGOIMAGE; }
            set
            {
                // There is no equality check here, so assigning the same array reference again
                // still raises both events.
                OnPropertyChanging("BRANDLOGOIMAGE");
                _bRANDLOGOIMAGE = value;
                OnPropertyChanged("BRANDLOGOIMAGE");
            }
        }

        private byte[] _bRANDLOGOCOLORIMAGE;
        public byte[] BRANDLOGOCOLORIMAGE
        {
            get { return _bRANDLOGOCOLORIMAGE; }
            set
            {
                OnPropertyChanging("BRANDLOGOCOLORIMAGE");
                _bRANDLOGOCOLORIMAGE = value;
                OnPropertyChanged("BRANDLOGOCOLORIMAGE");
            }
        }

        private int _iD;
        public int ID
        {
            get { return _iD; }
            set
            {
                if (_iD == value)
                    return;
                OnPropertyChanging("ID");
                _iD = value;
                OnPropertyChanged("ID");
            }
        }

        /// <summary>
        /// The attribute keeps the delegate's backing field out of binary serialization, so
        /// subscribed listeners are not serialized with the object.
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local before the null check means a listener that
            // unsubscribes on another thread between the check and the call cannot cause a null
            // reference. With no subscribers the method does nothing.
            var handler = PropertyChanged;
            if (null != handler)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// Setters pass the property name as a literal string, and bindings react only if that
        /// string matches the property's real name.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName)
        {
            var handler = PropertyChanging;
            if (null != handler)
                handler(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
        }
    }
}
