/*
 * Holds one order-status row, a numeric id plus three text columns, and reports each real change
 * through the changing and changed events. Every setter skips both events when the new value
 * equals the current one. Otherwise it raises PropertyChanging before storing and PropertyChanged
 * after, so a listener on the first event still reads the old value.
 */
namespace OrderingSystem.Models
{
    using System;
    using System.ComponentModel;
    
    public class ORDERSTATU : INotifyPropertyChanged, INotifyPropertyChanging
    {
        private int _statusId;
        private string _status;
        private string _filterDisplay;
        private string _flag;

        public int STATUSID
        {
            get { return _statusId; }
            set
            {
                // Plain integer equality, so setting the same id twice raises the events only the
                // first time.
                if (_statusId != value)
                {
                    OnPropertyChanging("STATUSID");
                    _statusId = value;
                    OnPropertyChanged("STATUSID");
                }
            }
        }

        public string STATUS
        {
            get { return _status; }
            set
            {
                // Same ordinal, case-sensitive test as the other text setters, where null replaced
                // by null counts as unchanged.
                if (!string.Equals(_status, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("STATUS");
                    _status = value;
                    OnPropertyChanged("STATUS");
                }
            }
        }

        public string FILTERDISPLAY
        {
            get { return _filterDisplay; }
            set
            {
                if (!string.Equals(_filterDisplay, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("FILTERDISPLAY");
                    _filterDisplay = value;
                    OnPropertyChanged("FILTERDISPLAY");
                }
            }
        }

        public string FLAG
        {
            get { return _flag; }
            set
            {
                if (!string.Equals(_flag, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("FLAG");
                    _flag = value;
                    OnPropertyChanged("FLAG");
                }
            }
        }

        /// <summary>
        /// The field target puts NonSerialized on the delegate field behind the event, so
        /// subscribers are not carried along when the object is binary-serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local before testing it keeps a concurrent unsubscribe from
            // turning the call into a null reference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Public and virtual, so callers and subclasses can raise the event for any name, and an
        /// override can change how each setter notifies.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName)
        {
            var handler = PropertyChanging;
            if (handler != null)
            {
                handler(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}
