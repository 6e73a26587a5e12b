/*
 * Entity Framework entity holding an orthotic type's int id and name together with a Count and an
 * IsChecked flag, raising the inherited EntityObject change notifications around each setter only
 * when the new value differs from the stored one.
 */
using System.Data.Entity.Core.Objects.DataClasses;
using System.Xml.Serialization;

namespace OrderingSystem.Models
{
    public class OrthoticType : EntityObject
    {
        #region Primitive Properties
    
        public int OrthoticTypeId
        {
            get { return _orthoticTypeId; }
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
        private int _orthoticTypeId;
    
        public string OrthoticTypeName
        {
            get { return _orthoticTypeName; }
            set
            {
                // The string != operator compares ordinally and handles null, so "abc" to "ABC"
                // notifies while null over null does not.
                if (_orthoticTypeName != value)
                {
                    OnPropertyChanging("OrthoticTypeName");
                    _orthoticTypeName = value;
                    OnPropertyChanged("OrthoticTypeName");
                }
            }
        }
        private string _orthoticTypeName;
    
        public int Count
        {
            get { return _count; }
            set
            {
                // Count has no range check; negative values are stored like any other int.
                if (_count != value)
                {
                    OnPropertyChanging("Count");
                    _count = value;
                    OnPropertyChanged("Count");
                }
            }
        }
        private int _count;
    
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Notifies only on an actual flip: setting true on a false flag raises the events
                // once, and setting true again raises nothing.
                if (_isChecked != value)
                {
                    OnPropertyChanging("IsChecked");
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
        private bool _isChecked;

        #endregion

    }
}
