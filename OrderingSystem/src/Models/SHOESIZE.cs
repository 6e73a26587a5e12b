/*
 * Holds one row of shoe-size data: a short key, optional sizes in the US, EUR, UK and AUS scales,
 * foot and heel-to-ball lengths in both inches and centimetres, and a gender string. Every setter
 * compares the incoming value with the stored one and returns early when they match. Otherwise it
 * raises PropertyChanging, stores the value, and then raises PropertyChanged. Listeners therefore
 * see the old value first and the new value second. The two virtual On methods are the only places
 * that raise the events.
 */
using System;
using System.ComponentModel;
using System.Data.Entity;
using System.Data.Entity.Spatial;

namespace OrderingSystem.Models
{
    public class SHOESIZE : INotifyPropertyChanged, INotifyPropertyChanging
    {
        private short id;
        /// <summary>
        /// A null size means no value is recorded. The setters treat null followed by null as no
        /// change, so that assignment raises no events.
        /// </summary>
        private double? usSizes;
        private double? eurSizes;
        private double? ukSizes;
        private double? ausSizes;
        /// <summary>
        /// The inch and centimetre lengths are stored independently, and nothing here converts
        /// between them. Setting FOOTLENGTH_CM leaves FOOTLENGTH_INCHES untouched.
        /// </summary>
        private double? footLengthInches;
        private double? footLengthCm;
        private double? heelToBallLengthCm;
        private double? heelToBallLengthInches;
        private string gender;

        /// <summary>
        /// The field: target puts the attribute on the event's compiler-generated backing field, so
        /// under binary serialization the subscriber list is left out of the serialized state.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        public short ID
        {
            get { return id; }
            set
            {
                // The early return keeps repeated assignments quiet. Setting ID to 5 twice raises
                // the events only on the first assignment.
                if (id == value) return;
                OnPropertyChanging("ID");
                id = value;
                OnPropertyChanged("ID");
            }
        }

        public double? USSIZES
        {
            get { return usSizes; }
            set
            {
                // Nullable.Equals handles nulls. For example, 9.5 then 9.5 raises nothing, while
                // null then 9.5 raises both events. Because it relies on double.Equals, assigning
                // NaN over NaN also counts as no change.
                if (Nullable.Equals(usSizes, value)) return;
                OnPropertyChanging("USSIZES");
                usSizes = value;
                OnPropertyChanged("USSIZES");
            }
        }

        public double? EURSIZES
        {
            get { return eurSizes; }
            set
            {
                if (Nullable.Equals(eurSizes, value)) return;
                OnPropertyChanging("EURSIZES");
                eurSizes = value;
                OnPropertyChanged("EURSIZES");
            }
        }

        public double? UKSIZES
        {
            get { return ukSizes; }
            set
            {
                if (Nullable.Equals(ukSizes, value)) return;
                OnPropertyChanging("UKSIZES");
                ukSizes = value;
                OnPropertyChanged("UKSIZES");
            }
        }

        public double? AUSSIZES
        {
            get { return ausSizes; }
            set
            {
                if (Nullable.Equals(ausSizes, value)) return;
                OnPropertyChanging("AUSSIZES");
                ausSizes = value;
                OnPropertyChanged("AUSSIZES");
            }
        }

        public double? FOOTLENGTH_INCHES
        {
            get { return footLengthInches; }
            set
            {
                if (Nullable.Equals(footLengthInches, value)) return;
                OnPropertyChanging("FOOTLENGTH_INCHES");
                footLengthInches = value;
                OnPropertyChanged("FOOTLENGTH_INCHES");
            }
        }

        public double? FOOTLENGTH_CM
        {
            get { return footLengthCm; }
            set
            {
                if (Nullable.Equals(footLengthCm, value)) return;
                OnPropertyChanging("FOOTLENGTH_CM");
                footLengthCm = value;
                OnPropertyChanged("FOOTLENGTH_CM");
            }
        }

        public double? HEELTOBALLLENGTH_CM
        {
            get { return heelToBallLengthCm; }
            set
            {
                if (Nullable.Equals(heelToBallLengthCm, value)) return;
                OnPropertyChanging("HEELTOBALLLENGTH_CM");
                heelToBallLengthCm = value;
                OnPropertyChanged("HEELTOBALLLENGTH_CM");
            }
        }

        public double? HEELTOBALLLENGTH_INCHES
        {
            get { return heelToBallLengthInches; }
            set
            {
                if (Nullable.Equals(heelToBallLengthInches, value)) return;
                OnPropertyChanging("HEELTOBALLLENGTH_INCHES");
                heelToBallLengthInches = value;
                OnPropertyChanged("HEELTOBALLLENGTH_INCHES");
            }
        }

        public string GENDER
        {
            get { return gender; }
            set
            {
                // The comparison is ordinal and case-sensitive, so changing "Men" to "men" raises
                // events. A null and an empty string also count as different values.
                if (string.Equals(gender, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("GENDER");
                gender = value;
                OnPropertyChanged("GENDER");
            }
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// This runs before the field is written, so a handler that reads the property here still
        /// sees the old value.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName)
        {
            PropertyChangingEventHandler handler = PropertyChanging;
            if (handler != null)
            {
                handler(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}
