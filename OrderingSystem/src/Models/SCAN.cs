/*
 * Carries one scan record's string ids, a nullable type code, nullable created, review and TDATE
 * dates, a nullable review state and a deletion code, and implements INotifyPropertyChanging and
 * INotifyPropertyChanged itself instead of going through EntityObject. Each setter returns early
 * on an equal value, then raises PropertyChanging, writes the field and raises PropertyChanged, so
 * subscribers see the old value first and the new one after.
 */
using System;
using System.ComponentModel;

namespace OrderingSystem.Models
{
    public class SCAN : INotifyPropertyChanged, INotifyPropertyChanging
    {
        private string _id;
        private string _sCANID;
        private string _dOCTORID;
        private string _pATIENTID;
        private short? _sCANTYPEID;
        /// <summary>
        /// All dates and codes are nullable, so a record can leave any of them unset, and the
        /// equality checks treat null as a state of its own.
        /// </summary>
        private DateTime? _cREATEDDATE;
        private DateTime? _rEVIEWDATE;
        private int? _rEVIEWSTATE;
        private short? _dELETIONCODE;
        private DateTime? _tDATE;

        public string ID
        {
            get => _id;
            set
            {
                // Ordinal comparison is case-sensitive, and two nulls are equal, so clearing an ID
                // that is already null raises nothing.
                if (string.Equals(_id, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("ID");
                _id = value;
                OnPropertyChanged("ID");
            }
        }

        public string SCANID
        {
            get => _sCANID;
            set
            {
                if (string.Equals(_sCANID, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("SCANID");
                _sCANID = value;
                OnPropertyChanged("SCANID");
            }
        }

        public string DOCTORID
        {
            get => _dOCTORID;
            set
            {
                if (string.Equals(_dOCTORID, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("DOCTORID");
                _dOCTORID = value;
                OnPropertyChanged("DOCTORID");
            }
        }

        public string PATIENTID
        {
            get => _pATIENTID;
            set
            {
                if (string.Equals(_pATIENTID, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("PATIENTID");
                _pATIENTID = value;
                OnPropertyChanged("PATIENTID");
            }
        }

        public short? SCANTYPEID
        {
            get => _sCANTYPEID;
            set
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the values, so
                // null to 0 is a change while 5 to 5 is not.
                if (Nullable.Equals(_sCANTYPEID, value)) return;
                OnPropertyChanging("SCANTYPEID");
                _sCANTYPEID = value;
                OnPropertyChanged("SCANTYPEID");
            }
        }

        public DateTime? CREATEDDATE
        {
            get => _cREATEDDATE;
            set
            {
                // DateTime equality compares ticks only, so the same instant with a different Kind
                // counts as unchanged and raises no notification.
                if (Nullable.Equals(_cREATEDDATE, value)) return;
                OnPropertyChanging("CREATEDDATE");
                _cREATEDDATE = value;
                OnPropertyChanged("CREATEDDATE");
            }
        }

        public DateTime? REVIEWDATE
        {
            get => _rEVIEWDATE;
            set
            {
                if (Nullable.Equals(_rEVIEWDATE, value)) return;
                OnPropertyChanging("REVIEWDATE");
                _rEVIEWDATE = value;
                OnPropertyChanged("REVIEWDATE");
            }
        }

        public int? REVIEWSTATE
        {
            get => _rEVIEWSTATE;
            set
            {
                if (Nullable.Equals(_rEVIEWSTATE, value)) return;
                OnPropertyChanging("REVIEWSTATE");
                _rEVIEWSTATE = value;
                OnPropertyChanged("REVIEWSTATE");
            }
        }

        public short? DELETIONCODE
        {
            get => _dELETIONCODE;
            set
            {
                if (Nullable.Equals(_dELETIONCODE, value)) return;
                OnPropertyChanging("DELETIONCODE");
                _dELETIONCODE = value;
                OnPropertyChanged("DELETIONCODE");
            }
        }

        public DateTime? TDATE
        {
            get => _tDATE;
            set
            {
                if (Nullable.Equals(_tDATE, value)) return;
                OnPropertyChanging("TDATE");
                _tDATE = value;
                OnPropertyChanged("TDATE");
            }
        }

        #region INotifyPropertyChanged members

        /// <summary>
        ///     Event raised when a property on this object has a new value.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the delegate to a local means the null check and the call use the same
        /// subscriber list, even if a handler unsubscribes on another thread in between.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region INotifyPropertyChanging members

        /// <summary>
        ///     Event raised when a property on this object is about to get a new value.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Raised before the field is written, so a handler that reads the property still sees the
        /// old value; it uses the same local-copy pattern as OnPropertyChanged.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName)
        {
            var handler = PropertyChanging;
            handler?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        #endregion
    }
}
