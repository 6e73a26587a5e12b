/*
 * An Entity Framework EntityObject subclass holding an Id, a Name and a checked flag. Its setters
 * raise the change notifications EntityObject supplies, while SetCheckValue changes the flag
 * without them.
 */
using System.Data.Entity;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.ModelConfiguration;
using System.Windows;

namespace OrderingSystem.Models
{
    public class OrthoticOption : EntityObject
    {
        private int _id;
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id != value)
                {
                    OnPropertyChanging("Id");
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        private string _name ;
        public string Name
        {
            get
            {
                return _name ;
            }
            set
            {
                if (_name  != value)
                {
                    OnPropertyChanging("Name");
                    _name  = value;
                    OnPropertyChanged("Name");
                }
            }
        }


        /// <summary>
        /// Starts false; the setter fires events only when the flag actually flips.
        /// </summary>
        private bool _isChecked = false;
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    OnPropertyChanging("IsChecked");
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Writes the field directly, skipping the equality test and both notifications, so
        /// listeners watching IsChecked are not told of the new value.
        /// </summary>
        public void SetCheckValue(bool itemChecked)
        {
            _isChecked = itemChecked;
        }
    }
}
