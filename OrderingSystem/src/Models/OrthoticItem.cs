/*
 * Extends Product with an orthotic type id and description plus shoe and patient selection
 * strings, each setter using the inherited change notifications, and reports a fixed ProductKind.
 */
namespace OrderingSystem.Models
{
    public class OrthoticItem : Product
    {
        /// <summary>
        /// Starts at 0, so assigning 0 to a new item is treated as no change and raises neither
        /// event.
        /// </summary>
        private int _orthoticTypeId;
        public int OrthoticTypeId
        {
            get
            {
                return _orthoticTypeId;
            }
            set
            {
                if (_orthoticTypeId != value)
                {
                    OnPropertyChanging("OrthoticTypeId");
                    _orthoticTypeId = value;
                    OnPropertyChanged("OrthoticTypeId");
                }
            }
        }

        /// <summary>
        /// Returns the constant 1 for every instance, whatever its fields hold; it has no setter
        /// and raises no notifications.
        /// </summary>
        public override int ProductKind { get { return 1; } }

        private string _orthoticTypeDesc;
        public string OrthoticTypeDesc
        {
            get
            {
                return _orthoticTypeDesc;
            }
            set
            {
                if (_orthoticTypeDesc != value)
                {
                    OnPropertyChanging("OrthoticTypeDesc");
                    _orthoticTypeDesc = value;
                    OnPropertyChanged("OrthoticTypeDesc");
                }
            }
        }

        private string _shoeSelection;
        public string ShoeSelection
        {
            get
            {
                return _shoeSelection;
            }
            set
            {
                // Ordinal string comparison: null replaced by an empty string counts as a change,
                // while an equal string from elsewhere does not.
                if (_shoeSelection != value)
                {
                    OnPropertyChanging("ShoeSelection");
                    _shoeSelection = value;
                    OnPropertyChanged("ShoeSelection");
                }
            }
        }

        private string _patientSelection;
        public string PatientSelection
        {
            get
            {
                return _patientSelection;
            }
            set
            {
                if (_patientSelection != value)
                {
                    OnPropertyChanging("PatientSelection");
                    _patientSelection = value;
                    OnPropertyChanged("PatientSelection");
                }
            }
        }
    }
}
