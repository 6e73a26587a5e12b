/*
 * Holds one named parameter row with an optional stock-update date and reports each real change to
 * listeners. Both setters compare the old and new values first, then raise PropertyChanging, store
 * the value and raise PropertyChanged, in that order, so nothing fires when a property is set to
 * the value it already holds.
 */
namespace OrderingSystem.Models
{
    using System;
    using System.ComponentModel;
    
    public class ORDERINGSYSTEMPARAMETER : INotifyPropertyChanged, INotifyPropertyChanging
    {
        private string _name;
        private Nullable<System.DateTime> _stockUpdateDate;

        public string NAME
        {
            get { return _name; }
            set
            {
                // Ordinal comparison is case-sensitive, so replacing "abc" with "ABC" counts as a
                // change and raises both events.
                if (!string.Equals(_name, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("NAME");
                    _name = value;
                    OnPropertyChanged("NAME");
                }
            }
        }

        public Nullable<System.DateTime> STOCKUPDATEDATE
        {
            get { return _stockUpdateDate; }
            set
            {
                // Nullable.Equals treats two nulls as equal, so clearing an already empty date
                // raises nothing, while null to a date, or a date to null, raises both events.
                if (!Nullable.Equals(_stockUpdateDate, value))
                {
                    OnPropertyChanging("STOCKUPDATEDATE");
                    _stockUpdateDate = value;
                    OnPropertyChanged("STOCKUPDATEDATE");
                }
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a listener that unsubscribes on another
            // thread between the null check and the call cannot cause a null reference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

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
